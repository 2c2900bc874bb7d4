namespace Sunny.UI.Demo.WeiXin
{
    using System.Drawing;
    using System.Windows.Forms;

    partial class WeiXinExpertNew
    {
        private void InitializeComponent()
        {
            this.type_cbx = new ComboBox() { Name = "type_cbx", DropDownStyle = ComboBoxStyle.DropDownList, Width = 110 };
            this.MinPage = new UIIntegerUpDown() { Name = "MinPage", Width = 60, Value = 1 };
            this.MaxPage = new UIIntegerUpDown() { Name = "MaxPage", Width = 60, Value = 5 };
            this.AutoPage = new UIIntegerUpDown() { Name = "AutoPage", Width = 60, Value = 5 };
            this.SearchAll = new Button() { Name = "SearchAll", Text = "获取数据", AutoSize = true, BackColor = Color.FromArgb(24, 188, 156) };
            this.StopBtn = new Button() { Name = "StopBtn", Text = "停止获取", AutoSize = true };
            this.totalCount = new Label() { Name = "totalCount", AutoSize = true };
            this.totalPage = new Label() { Name = "totalPage", AutoSize = true };
            this.InviteJG = new UIIntegerUpDown() { Name = "InviteJG", Width = 60, Value = 5 };
            this.InviteContact = new Button() { Name = "InviteContact", Text = "邀约联系方式", AutoSize = true };
            this.inviteContactLbl = new Label() { Name = "inviteContactLbl", AutoSize = true };
            this.BatchBtn = new Button() { Name = "BatchBtn", Text = "批量邀约", AutoSize = true };
            this.StopInvite = new Button() { Name = "StopInvite", Text = "停止邀约", AutoSize = true, Enabled = false };
            this.InviteResult = new Button() { Name = "InviteResult", Text = "邀约日志", AutoSize = true };
            this.InviteTimesLbl = new Label() { Name = "InviteTimesLbl", AutoSize = true, Text = "今日剩余邀约可用次数{0}" };
            this.InviteTips = new Label() { Name = "InviteTips", AutoSize = true };
            this.GetWechat = new Button() { Name = "GetWechat", Text = "采集达人主页", AutoSize = true };
            this.GetContactStop = new Button() { Name = "GetContactStop", Text = "停止采集", AutoSize = true };
            this.ContactLog = new Button() { Name = "ContactLog", Text = "采集日志", AutoSize = true };
            this.getwechatlbl = new Label() { Name = "getwechatlbl", AutoSize = true };
            this.GetWechatAndMobileBtn = new Button() { Name = "GetWechatAndMobileBtn", Text = "获取微信手机号", AutoSize = true };
            this.GetMobileStop = new Button() { Name = "GetMobileStop", Text = "停止获取微信手机号", AutoSize = true };
            this.MobileLog = new Button() { Name = "MobileLog", Text = "微信手机号日志", AutoSize = true };
            this.GetMobileTips = new Label() { Name = "GetMobileTips", AutoSize = true };
            this.JSONBtn = new Button() { Name = "JSONBtn", Text = "导出JSON", AutoSize = true };
            this.AllExportBtn = new Button() { Name = "AllExportBtn", Text = "导出全部", AutoSize = true };
            this.ExportBtn = new Button() { Name = "ExportBtn", Text = "导出当前", AutoSize = true };
            this.cate_tree = new TreeView() { Name = "cate_tree", CheckBoxes = true, Dock = DockStyle.Left, Width = 150 };
            this.columncb = new DataGridViewCheckBoxColumn() { Name = "cb_check", HeaderText = "👆 全选", Width = 70 };
            this.uiDataGridView1 = new DataGridView() { Name = "uiDataGridView1", Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false, RowHeadersVisible = false };
            FlowLayoutPanel toolbar = new FlowLayoutPanel() { Dock = DockStyle.Top, AutoSize = true };
            //
            // uiDataGridView1: column 0 ticks the row, column 1 marks invited creators, and from
            // column 2 on each column is the Finder property of its Name.
            //
            this.uiDataGridView1.Columns.Add(this.columncb);
            this.uiDataGridView1.Columns.Add(new DataGridViewCheckBoxColumn() { Name = "addCompare", DataPropertyName = "addCompare", HeaderText = "已邀约", ReadOnly = true, Width = 60 });
            foreach (string[] column in new string[][]
            {
                new string[] { "finderNickname", "昵称" }, new string[] { "finderUsername", "视频号账号" },
                new string[] { "fansNumber", "粉丝数" }, new string[] { "finderSexType", "性别" },
                new string[] { "gmv", "带货GMV" }, new string[] { "perUvPrice", "客单价" },
                new string[] { "windowsScore", "橱窗评分" }, new string[] { "liveCnt", "直播场次" },
                new string[] { "liveAvgUv", "场均观看" }, new string[] { "liveGmv", "直播GMV" },
                new string[] { "liveGpm", "直播GPM" }, new string[] { "livePerUvPrice", "直播客单价" },
                new string[] { "videoCnt", "视频数" }, new string[] { "videoAvgUv", "视频均播" },
                new string[] { "videoGmv", "视频GMV" }, new string[] { "videoGpm", "视频GPM" },
                new string[] { "videoPerUvPrice", "视频客单价" }, new string[] { "canInvoice", "可开票" },
                new string[] { "hasContact", "有联系方式" }, new string[] { "introduction", "简介" },
                new string[] { "wechat", "微信号" }, new string[] { "mobile", "手机号" },
            })
            {
                this.uiDataGridView1.Columns.Add(new DataGridViewTextBoxColumn() { Name = column[0], DataPropertyName = column[0], HeaderText = column[1], ReadOnly = true });
            }
            this.uiDataGridView1.CellClick += new DataGridViewCellEventHandler(this.uiDataGridView1_CellClick);
            // Mono raises no CellClick for a click on a column header, only ColumnHeaderMouseClick.
            if (System.Type.GetType("Mono.Runtime") != null)
            {
                this.uiDataGridView1.ColumnHeaderMouseClick += (sender, e) => this.uiDataGridView1_CellClick(sender, new DataGridViewCellEventArgs(e.ColumnIndex, e.RowIndex));
            }
            //
            // toolbar: search, invite, collect, phone and export, each group on its own line
            //
            toolbar.Controls.AddRange(new Control[] { new Label() { Text = "达人类型", AutoSize = true }, this.type_cbx, new Label() { Text = "页码", AutoSize = true }, this.MinPage, this.MaxPage, new Label() { Text = "页数", AutoSize = true }, this.AutoPage, this.SearchAll, this.StopBtn, this.totalCount, this.totalPage });
            toolbar.SetFlowBreak(this.totalPage, true);
            toolbar.Controls.AddRange(new Control[] { new Label() { Text = "邀约间隔(秒)", AutoSize = true }, this.InviteJG, this.InviteContact, this.inviteContactLbl, this.BatchBtn, this.StopInvite, this.InviteResult, this.InviteTimesLbl, this.InviteTips });
            toolbar.SetFlowBreak(this.InviteTips, true);
            toolbar.Controls.AddRange(new Control[] { this.GetWechat, this.GetContactStop, this.ContactLog, this.getwechatlbl });
            toolbar.SetFlowBreak(this.getwechatlbl, true);
            toolbar.Controls.AddRange(new Control[] { this.GetWechatAndMobileBtn, this.GetMobileStop, this.MobileLog, this.GetMobileTips });
            toolbar.SetFlowBreak(this.GetMobileTips, true);
            toolbar.Controls.AddRange(new Control[] { this.JSONBtn, this.AllExportBtn, this.ExportBtn });
            this.SearchAll.Click += new System.EventHandler(this.SearchAll_Click);
            this.StopBtn.Click += new System.EventHandler(this.StopBtn_Click);
            this.MinPage.ValueChanged += new UIIntegerUpDown.OnValueChanged(this.MinPage_ValueChanged);
            this.MaxPage.ValueChanged += new UIIntegerUpDown.OnValueChanged(this.MaxPage_ValueChanged);
            this.AutoPage.ValueChanged += new UIIntegerUpDown.OnValueChanged(this.AutoPage_ValueChanged);
            this.InviteContact.Click += new System.EventHandler(this.InviteContact_Click);
            this.BatchBtn.Click += new System.EventHandler(this.BatchBtn_Click);
            this.StopInvite.Click += new System.EventHandler(this.StopInvite_Click);
            this.InviteResult.Click += new System.EventHandler(this.InviteResult_Click);
            this.GetWechat.Click += new System.EventHandler(this.GetWechat_Click);
            this.GetContactStop.Click += new System.EventHandler(this.GetContactStop_Click);
            this.ContactLog.Click += new System.EventHandler(this.ContactLog_Click);
            this.GetWechatAndMobileBtn.Click += new System.EventHandler(this.GetWechatAndMobileBtn_Click);
            this.GetMobileStop.Click += new System.EventHandler(this.GetMobileStop_Click);
            this.MobileLog.Click += new System.EventHandler(this.MobileLog_Click);
            this.JSONBtn.Click += new System.EventHandler(this.JSONBtn_Click);
            this.AllExportBtn.Click += new System.EventHandler(this.AllExportBtn_Click);
            this.ExportBtn.Click += new System.EventHandler(this.ExportBtn_Click);
            //
            // WeiXinExpertNew: the grid fills what the toolbar and the category tree leave
            //
            this.Text = "视频号优选达人广场";
            this.Size = new Size(1280, 760);
            this.Controls.Add(this.uiDataGridView1);
            this.Controls.Add(this.cate_tree);
            this.Controls.Add(toolbar);
            this.uiDataGridView1.BringToFront();
        }

        private ComboBox type_cbx;
        private UIIntegerUpDown MinPage;
        private UIIntegerUpDown MaxPage;
        private UIIntegerUpDown AutoPage;
        private Button SearchAll;
        private Button StopBtn;
        private Label totalCount;
        private Label totalPage;
        private UIIntegerUpDown InviteJG;
        private Button InviteContact;
        private Label inviteContactLbl;
        private Button BatchBtn;
        private Button StopInvite;
        private Button InviteResult;
        private Label InviteTimesLbl;
        private Label InviteTips;
        private Button GetWechat;
        private Button GetContactStop;
        private Button ContactLog;
        private Label getwechatlbl;
        private Button GetWechatAndMobileBtn;
        private Button GetMobileStop;
        private Button MobileLog;
        private Label GetMobileTips;
        private Button JSONBtn;
        private Button AllExportBtn;
        private Button ExportBtn;
        private TreeView cate_tree;
        private DataGridViewCheckBoxColumn columncb;
        private DataGridView uiDataGridView1;
    }
}
