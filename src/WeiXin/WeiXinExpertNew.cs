/*
 * Runs a creator-search page. GetAll pulls result pages into a list that becomes the static
 * Finders collection bound to the grid, and the batch actions then walk the grid rows whose
 * cb_check box is ticked. Long loops run on thread-pool threads and change controls only through
 * BeginInvoke or Invoke, so control values they need are read on the UI thread before they start.
 * Shared flags coordinate them: isStart blocks inviting while a search runs, and isStop,
 * IsAutoInvite, isStopGetContact and IsStopGetWechatAndMobile are polled once per page or row, so
 * a stop button takes effect at the next iteration. Each batch appends its messages to a log
 * string and raises an event, so an open log window receives new lines as they happen. Inviting
 * needs a contact set through the contact dialog, at least one chosen product and a positive
 * InviteCount, which GetContact loads from the server.
 */
namespace Sunny.UI.Demo.WeiXin
{
    using DouYin;
    using DouYin.Http;
    using DYHelper.Model;
    using DYHelper.Model.Tabbles;
    using DYHelper.WeiXin;
    using 启动程序.Model.WeiXin;
    using 启动程序.Service.WeiXin;
    using 启动程序.Utils;
    using NodaTime;
    using NPOI.HSSF.UserModel;
    using NPOI.SS.UserModel;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Web;
    using System.Windows.Forms;

    public partial class WeiXinExpertNew : UIPage
    {
        /// <summary>
        /// True while GetAll runs a search; BatchBtn_Click refuses to start meanwhile.
        /// </summary>
        private bool isStart = false;
        /// <summary>
        /// Set by StopBtn_Click; GetAll checks it before each page.
        /// </summary>
        private bool isStop = false;
        private bool headCkBoxIsChecked = false;
        /// <summary>
        /// The invite log of the current batch, shown by the invite log window.
        /// </summary>
        private string result = "";
        /// <summary>
        /// The contact that invitations give, set through the contact dialog.
        /// </summary>
        private WeiXinContactModel ContactModel = null;

        public WeiXinExpertNew()
        {
            this.InitializeComponent();
            this.type_cbx.DisplayMember = "Name";
            this.type_cbx.ValueMember = "Id";
            this.type_cbx.DataSource = new List<CbxItem>()
            {
                new CbxItem() { Id = "1", Name = "直播达人" },
                new CbxItem() { Id = "2", Name = "短视频达人" },
                new CbxItem() { Id = "3", Name = "图文达人" },
            };
            this.cate_tree.Nodes.AddRange(WeiXinExpertNew.Cates.ToArray());
            this.Load += (sender, e) => this.GetContact();
        }

        /// <summary>
        /// Loads the server's remaining daily invite quota into the static InviteCount, which
        /// BatchBtn_Click checks before starting and lowers after each success. A response whose
        /// code is not "0" is turned into an exception carrying its msg and shown as an error tip,
        /// and the old count stays in place.
        /// </summary>
        public async void GetContact()
        {
            try
            {
                string data = await WeiXinHttp.GetAsync(WeiXinExpertNew.ContactUrl, true, true);

                JObject res = JObject.Parse(data);
                if (res["code"].ToString() != "0")
                {
                    throw new Exception(res["msg"].ToString());
                }
                // Convert.ToInt32 throws if limitCnt is missing or not numeric; the catch below
                // shows that as an error tip and leaves the label unchanged.
                WeiXinExpertNew.InviteCount = Convert.ToInt32(res["limitCnt"].ToString());
                this.InviteTimesLbl.Text = "今日剩余邀约可用次数{" + WeiXinExpertNew.InviteCount.ToString() + "}";
            }
            catch (Exception ex)
            {
                ShowErrorTip(ex.Message);
            }
        }

        /// <summary>
        /// The guards run in this order and the first failing one ends the click: licence expiry,
        /// shop binding, remaining quota, a search in progress (isStart), a contact name, then at
        /// least one product. The last two open their dialog instead of throwing, so the user can
        /// fill in the missing data at once.
        /// </summary>
        private async void BatchBtn_Click(object sender, EventArgs e)
        {
            try
            {
                if (await UserConfig.IsExpire())
                {
                    throw new Exception("对不起,您的使用资格已失效,请激活有效的激活码");
                }
                if (!BindShops.IsBindShop)
                {
                    throw new Exception("请先绑定此店铺");
                }
                if (WeiXinExpertNew.InviteCount <= 0)
                {
                    throw new Exception("今日邀约次数已用完");
                }
                if (isStart)
                {
                    throw new Exception("正执行批量操作，请稍后");
                }
                if (ContactModel == null)
                {
                    base.ShowErrorTip("请先填写邀约联系方式");
                    this.ShowInviteContact();
                    return;
                }
                if (string.IsNullOrEmpty(ContactModel.contactName))
                {
                    base.ShowErrorTip("请先填写邀约联系方式");
                    this.ShowInviteContact();
                    return;
                }
                if (PromotionModels.Count == 0)
                {
                    base.ShowErrorTip("请先选择邀约达人的商品");
                    ShowPromotion();
                    return;
                }
                // Read on the UI thread before the background task starts. The value is in
                // seconds, so 5 gives a 5000 ms pause after each successful invite.
                int InviteSeconds = this.InviteJG.Value;
                WeiXinExpertNew.IsAutoInvite = true;
                this.StopInvite.Enabled = true;
                this.result = "";
                // The click handler returns to the message loop at the await below while the loop
                // runs on a pool thread; a stop or the quota ending the loop comes back to the
                // catch block as an exception.
                Task t = Task.Run(async () =>
                {
                    foreach (DataGridViewRow row in this.uiDataGridView1.Rows)
                    {
                        // Checked once per row, so StopInvite_Click takes effect before the next
                        // creator. Throwing ends the loop and skips the completion block further
                        // down.
                        if (!WeiXinExpertNew.IsAutoInvite)
                        {
                            throw new Exception("已手动停止邀约");
                        }
                        bool isChecked = Convert.ToBoolean(row.Cells["cb_check"].Value);
                        if (isChecked)
                        {
                            Finder finder = row.DataBoundItem as Finder;
                            // addCompare marks creators already invited or awaiting a reply; they
                            // are logged and skipped without a request and without using quota.
                            if (finder.addCompare)
                            {
                                this.BeginInvoke(new MethodInvoker(() =>
                                {
                                    result += InviteTips.Text = $"{finder.finderNickname}-已邀约或者等待达人回复中。" + "\r\n";
                                    AddResultEvent?.Invoke(this.InviteTips.Text);
                                }));
                            }
                            else
                            {
                                string uid = finder.finderUsername;
                                string ret = await this.Invite(uid);
                                // The flag is set on the matching item in Finders, found by
                                // finderUsername, so the mark is still there when the grid is rebound to
                                // Finders at the end; a creator missing from Finders is marked on the row.
                                Finder model = WeiXinExpertNew.Finders.Where(w => w.finderUsername == uid).FirstOrDefault() ?? finder;
                                // A reply containing this server text also marks the creator as
                                // handled, so later runs skip them, but it still goes through the
                                // failure branch below.
                                if (ret.Contains("未处理您的请求"))
                                {
                                    model.addCompare = true;
                                }
                                // Any reply other than "ok" is logged with the creator's nickname
                                // and followed by a fixed one-second pause instead of the
                                // configured interval.
                                if (ret != "ok")
                                {
                                    this.BeginInvoke(new MethodInvoker(() =>
                                    {
                                        result += $"{finder.finderNickname}{ret}。" + "\r\n";
                                        InviteTips.Text = $"{finder.finderNickname}{ret}。" + "\r\n";
                                        AddResultEvent?.Invoke(this.InviteTips.Text);
                                    }));
                                    Thread.Sleep(1000);
                                }
                                else
                                {
                                    model.addCompare = true;
                                    // The quota is lowered here, before the check below reads
                                    // it, and the UI callback shows it in the label; for example,
                                    // 3 remaining becomes 2 after one success.
                                    int inviteCount = --WeiXinExpertNew.InviteCount;
                                    this.BeginInvoke(new MethodInvoker(() =>
                                    {
                                        //今日剩余邀约可用次数
                                        result += InviteTips.Text = $"{model.finderNickname} 邀约成功。" + "\r\n";
                                        this.InviteTimesLbl.Text = "今日剩余邀约可用次数{" + inviteCount + "}";
                                        AddResultEvent?.Invoke(this.InviteTips.Text);
                                    }));
                                    // When the count read here is zero or less, the batch ends
                                    // with the quota-used-up message instead of moving to the next
                                    // row.
                                    if (WeiXinExpertNew.InviteCount <= 0)
                                    {
                                        throw new Exception("今日邀约次数已用完");
                                    }
                                    Thread.Sleep(InviteSeconds * 1000);
                                }
                            }
                        }
                    }
                    // Reached only when every row has been visited. It rebinds the grid to Finders
                    // to show the updated addCompare flags, clears IsAutoInvite and disables the
                    // stop button.
                    this.BeginInvoke(new MethodInvoker(() =>
                    {
                        this.uiDataGridView1.DataSource = WeiXinExpertNew.Finders;
                        this.uiDataGridView1.Refresh();
                        WeiXinExpertNew.IsAutoInvite = false;
                        this.StopInvite.Enabled = false;
                        result += InviteTips.Text = "邀约完成。" + "\r\n";
                        AddResultEvent?.Invoke(this.InviteTips.Text);

                    }));
                });
                await t;
            }
            catch (Exception ex)
            {
                // Resets the same state as the completion block, so a later batch can start.
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    this.uiDataGridView1.DataSource = WeiXinExpertNew.Finders;
                    this.uiDataGridView1.Refresh();
                    WeiXinExpertNew.IsAutoInvite = false;
                    this.StopInvite.Enabled = false;
                }));
                ShowErrorTip(ex.Message);
            }
        }

        /// <summary>
        /// A click on the header of column 0 (RowIndex -1) toggles every row's checkbox.
        /// headCkBoxIsChecked remembers the current state, so the next header click does the
        /// opposite, and the header text shows which state is active.
        /// </summary>
        private void uiDataGridView1_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // 表头被点击
            if (e.RowIndex == -1 && headCkBoxIsChecked == false && e.ColumnIndex == 0)
            {
                for (int i = 0; i < this.uiDataGridView1.Rows.Count; i++)
                {
                    this.uiDataGridView1.Rows[i].Cells["cb_check"].Value = true;
                }
                headCkBoxIsChecked = true;
                this.columncb.HeaderText = "✋已全选";
            }
            else if (e.RowIndex == -1 && headCkBoxIsChecked == true && e.ColumnIndex == 0)
            {
                for (int i = 0; i < uiDataGridView1.Rows.Count; i++)
                {
                    this.uiDataGridView1.Rows[i].Cells[0].Value = false;
                }
                headCkBoxIsChecked = false;
                this.columncb.HeaderText = "👆 全选";
            }
            // RefreshEdit reloads the cell being edited from its new value, so a focused checkbox
            // does not keep showing its old state.
            this.uiDataGridView1.RefreshEdit();
        }

        /// <summary>
        /// 邀约联系方式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InviteContact_Click(object sender, EventArgs e)
        {
            this.ShowInviteContact();
        }

        /// <summary>
        /// Opens the contact dialog modally. The chosen contact comes back through SetContactEvent,
        /// which stores it in ContactModel for the invite guards.
        /// </summary>
        private void ShowInviteContact()
        {
            try
            {
                WeiXinContact frm = new WeiXinContact();
                frm.SetContactEvent += this.Frm_SetContactEvent;
                frm.ShowDialog();
            }
            catch (Exception ex)
            {
                ShowErrorDialog(ex.Message);
            }
        }

        /// <summary>
        /// Keeps the contact for BatchBtn_Click and shows its name. A null obj makes the label
        /// assignment throw, and that error is shown in a dialog.
        /// </summary>
        private void Frm_SetContactEvent(WeiXinContactModel obj)
        {
            try
            {
                ContactModel = obj;
                inviteContactLbl.Text = ContactModel.contactName;
            }
            catch (Exception ex)
            {
                ShowErrorDialog(ex.Message);
            }
        }

        /// <summary>
        /// Only clears IsAutoInvite; the running invite loop notices at its next row, so a request
        /// already sent still completes.
        /// </summary>
        private void StopInvite_Click(object sender, EventArgs e)
        {
            try
            {
                WeiXinExpertNew.IsAutoInvite = false;
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    this.InviteTips.Text = "已手动停止邀约";
                }));
            }
            catch (Exception ex)
            {
                ShowErrorTip(ex.Message);
            }
        }

        /// <summary>
        /// Resets the stop flag before starting. BatchGetWeChat is async void, so this await
        /// finishes when that method reaches its first pending await, not when its loop ends.
        /// </summary>
        private async void GetWechat_Click(object sender, EventArgs e)
        {
            try
            {
                isStopGetContact = false;
                await Task.Run(() =>
                {
                    this.BatchGetWeChat();
                });
            }
            catch (Exception ex)
            {
                ShowErrorTip(ex.Message);
            }
        }

        /// <summary>
        /// For each ticked row, saves the creator once through FinderService with a profile link
        /// and a base64 QR code built from finderUsername. Records already stored under the same
        /// openfinderid are only reported, so running it again adds nothing new for them.
        /// </summary>
        public async void BatchGetWeChat()
        {
            try
            {
                if (await UserConfig.IsExpire())
                {
                    throw new Exception("对不起,您的使用资格已失效,请激活有效的激活码");
                }
                // The button stays disabled until the finally block queues its re-enable, whether
                // the loop completes, is stopped or fails.
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    this.GetWechat.Enabled = false;
                }));
                // An empty Finders list ends the method before any row is read; the finally block
                // still re-enables the button.
                if (WeiXinExpertNew.Finders.Count <= 0)
                {
                    throw new Exception("请先查询达人数据");
                }
                ContactLogResult = "";
                foreach (DataGridViewRow row in this.uiDataGridView1.Rows)
                {
                    // Polled once per row, so GetContactStop_Click stops the loop before the next
                    // creator.
                    if (isStopGetContact)
                    {
                        this.BeginInvoke(new MethodInvoker(() =>
                        {
                            this.getwechatlbl.Text = $"手动停止";
                        }));
                        break;
                    }
                    bool isChecked = Convert.ToBoolean(row.Cells["cb_check"].Value);
                    if (isChecked)
                    {
                        Finder finder = row.DataBoundItem as Finder;
                        // The lookup by openfinderid decides between creating a record and
                        // reporting it as already collected.
                        var f = new FinderService().Get(finder.openfinderid);
                        if (f == null)
                        {
                            // The link embeds finderUsername in a JSON extInfo parameter; the same
                            // string is encoded as the QR code and stored with the record.
                            string link = "https://channels.weixin.qq.com/mobile/commonFinderJsApi.html?api=openFinderView&extInfo={\"action\":\"openFinderProfile\",\"finderUserName\":\"" + finder.finderUsername + "\",\"commentScene\":\"xxx\"}";
                            string qrcode64 = await QRCodeHelper.GetQRCodeBase64(link);
                            // Copies every metric from the grid's Finder into the stored record,
                            // together with the link and the QR image.
                            string ret = new FinderService().Add(new FinderData()
                            {
                                finderUsername = finder.finderUsername,
                                openfinderid = finder.openfinderid,
                                finderNickname = finder.finderNickname,
                                fansNumber = finder.fansNumber,
                                finderSexType = finder.finderSexType,
                                canInvoice = finder.canInvoice,
                                hasContact = finder.hasContact,
                                headImg = finder.headImg,
                                introduction = finder.introduction,
                                addCompare = finder.addCompare,
                                gmv = finder.gmv,
                                perUvPrice = finder.perUvPrice,
                                windowsScore = finder.windowsScore,
                                liveGpm = finder.liveGpm,
                                liveAvgUv = finder.liveAvgUv,
                                liveGmv = finder.liveGmv,
                                liveCnt = finder.liveCnt,
                                livePerUvPrice = finder.livePerUvPrice,
                                videoGpm = finder.videoGpm,
                                videoAvgUv = finder.videoAvgUv,
                                videoCnt = finder.videoCnt,
                                videoPerUvPrice = finder.videoPerUvPrice,
                                videoGmv = finder.videoGmv,
                                link = link,
                                qrcode = qrcode64
                            });
                            this.BeginInvoke(new MethodInvoker(() =>
                            {
                                ContactLogResult += getwechatlbl.Text = $"达人{finder.finderNickname}获取成功。" + "\r\n";
                                AddContactLogEvent?.Invoke(this.getwechatlbl.Text);
                            }));
                        }
                        else
                        {
                            this.BeginInvoke(new MethodInvoker(() =>
                            {
                                ContactLogResult += getwechatlbl.Text = $"达人{finder.finderNickname}已获取过。" + "\r\n";
                                AddContactLogEvent?.Invoke(this.getwechatlbl.Text);
                            }));
                        }
                    }
                }
                // Runs after normal completion or a manual stop, and appends the end line to both
                // the log string and any open log window.
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    ContactLogResult += "获取结束。" + "\r\n";
                    AddContactLogEvent?.Invoke("获取结束。" + "\r\n");
                    this.uiDataGridView1.DataSource = WeiXinExpertNew.Finders;
                    this.uiDataGridView1.Refresh();
                }));
            }
            catch (Exception ex)
            {
                ShowErrorTip(ex.Message);
            }
            finally
            {
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    this.uiDataGridView1.Refresh();
                    this.GetWechat.Enabled = true;

                }));
            }
        }

        /// <summary>
        /// Sets the flag that BatchGetWeChat polls and re-enables the button at once, before the
        /// loop has noticed the stop.
        /// </summary>
        private void GetContactStop_Click(object sender, EventArgs e)
        {
            try
            {
                isStopGetContact = true;
                this.GetWechat.Enabled = true;
            }
            catch (Exception ex)
            {
                ShowErrorTip(ex.Message);
            }
        }

        /// <summary>
        /// Sets isStop, which GetAll checks at the top of each page, then rebinds the grid and
        /// resets the labels. Finders is still the list from the previous search here, because
        /// GetAll assigns the new list only after its loop.
        /// </summary>
        private async void StopBtn_Click(object sender, EventArgs e)
        {
            try
            {
                this.isStop = true;
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    this.SearchAll.Enabled = true;
                    this.uiDataGridView1.DataSource = WeiXinExpertNew.Finders;
                    this.totalCount.Text = $"共计：{Finders.Count}条数据";
                    this.totalPage.Text = "当前第1页";
                }));
            }
            catch (Exception ex)
            {
                ShowErrorTip(ex.Message);
            }
        }

        /// <summary>
        /// Reads the type, filter and page range on the UI thread, then runs GetAll on a pool
        /// thread with those copies.
        /// </summary>
        private async void SearchAll_Click(object sender, EventArgs e)
        {
            int type = Convert.ToInt32(this.type_cbx.SelectedValue.ToString());
            var condition = this.SearchCondition();
            int minPage = this.MinPage.Value;
            int maxPage = this.MaxPage.Value;
            await Task.Run(() =>
            {
                this.GetAll(type, minPage, maxPage, condition);
            });
        }

        /// <summary>
        /// Fetches pages minPage to maxPage inclusive into AutoPromoters, then publishes them as
        /// Finders. A call that arrives while another search runs returns at once and leaves that
        /// search's isStart in place.
        /// </summary>
        async void GetAll(int type, int minPage, int maxPage, JObject condition = null)
        {
            if (this.isStart)
            {
                return;
            }
            try
            {
                this.isStart = true;
                this.isStop = false;
                this.BeginInvoke(new MethodInvoker(() =>
                {
                }));
                if (this.isStart)
                {
                    // Both lists are replaced, not cleared, so the old Finders list stays
                    // untouched until the assignment after the loop.
                    AllPromoters = new List<Finder>();
                    AutoPromoters = new List<Finder>();
                    // Pages are 1-based in the controls and 0-based in the request: minPage 2 and
                    // maxPage 4 request indices 1, 2 and 3, with PageSize creators each.
                    for (int startIndex = minPage; startIndex <= maxPage; startIndex++)
                    {
                        // Checked before each request, so a stop keeps the pages already fetched
                        // and still publishes them below.
                        if (isStop)
                        {
                            this.BeginInvoke(new MethodInvoker(() =>
                            {
                                this.SearchAll.BackColor = Color.FromArgb(255, 80, 80);
                                this.SearchAll.Text = "获取数据";
                            }));
                            break;
                        }
                        Result<List<Finder>> result = await GetExpertors(WeiXinExpertNew.PageSize, startIndex - 1, type, condition);
                        // A failed page ends the loop but keeps the pages already gathered; they
                        // still become Finders below.
                        if (!result.IsSuccess)
                        {
                            this.Invoke(new Action(() =>
                            {
                                this.SearchAll.Text = "获取数据";
                                this.SearchAll.BackColor = Color.FromArgb(255, 80, 80);
                            }));
                            this.ShowErrorTip(result.Msg);
                            break;
                        }
                        AutoPromoters.AddRange(result.Data);
                        // Spaces the page requests one second apart; the counters are updated
                        // after each page.
                        Thread.Sleep(1000);
                        this.Invoke(new Action(() =>
                        {
                            this.totalCount.Text = $"当前已获取{AutoPromoters.Count}个达人";
                            this.totalPage.Text = $"当前第{startIndex}页";
                        }));

                    }
                    // Finders and AutoPromoters now refer to the same list, and the grid is
                    // rebound to it.
                    Finders = AutoPromoters;
                    this.BeginInvoke(new MethodInvoker(() =>
                    {
                        this.uiDataGridView1.DataSource = WeiXinExpertNew.Finders;
                        this.totalCount.Text = $"共计{Finders.Count}个达人";
                        this.totalPage.Text = $"当前第{minPage}-{maxPage}页";
                    }));
                }
            }
            catch (Exception ex)
            {
                ShowErrorDialog(ex.Message);
            }
            finally
            {
                // Always clears isStart so inviting is allowed again, and restores the button's
                // caption and default colour.
                this.isStart = false;
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    this.SearchAll.Text = "获取数据";
                    this.SearchAll.BackColor = Color.FromArgb(24, 188, 156);
                }));
            }
        }

        /// <summary>
        /// Serializes the whole Finders list with Json.NET into one string and writes it to the
        /// chosen file, replacing any content already there (FileMode.Create). The write runs on a
        /// started Task after the dialog closes.
        /// </summary>
        private async void JSONBtn_Click(object sender, EventArgs e)
        {
            try
            {
                if (await UserConfig.IsExpire())
                {
                    throw new Exception("对不起,您的使用资格已失效,请激活有效的激活码");
                }
                if (Finders.Count == 0)
                {
                    throw new Exception("暂无数据");
                }
                //实例化一个保存文件的对象
                SaveFileDialog sfd = new SaveFileDialog();
                //若要筛选保存文件的类型，则需要用“Filter”属性说明，比如只保存xls文件，则只需要保存类型中出现xls全称即可
                //筛选内容会以 下拉框形式呈现在保存对话框中“保存类型”右侧
                sfd.Title = "请选择要保存JSON的文件路径";
                //打开一个默认的指定路经
                sfd.InitialDirectory = Application.StartupPath;//默认值是MyDocument
                                                               //保存文件的格式

                sfd.Filter = "文本文件|*.txt";
                //判断用户是否点了“保存”按钮
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    //实现保存逻辑
                    Task task = new Task(() =>
                    {
                        string filepath = sfd.FileName;
                        using (FileStream fs = System.IO.File.Open(filepath, FileMode.Create))
                        {
                            StreamWriter writer = new StreamWriter(fs);
                            string json = JsonConvert.SerializeObject(WeiXinExpertNew.Finders);
                            writer.Write(json);
                            // Closing the writer flushes its buffer into the file stream before
                            // the using block disposes the stream.
                            writer.Close();
                            this.ShowSuccessTip(filepath + "资料保存成功");
                        }
                    });
                    task.Start();
                    await task;
                }
            }
            catch (Exception ex)
            {
                ShowErrorTip(ex.Message);
            }
        }
        /// <summary>
        /// Writes AutoPromoters, the full list gathered by the last GetAll, into an NPOI HSSF
        /// workbook; ExportBtn_Click writes Finders instead. The grid's columns decide the sheet's
        /// columns.
        /// </summary>
        private async void AllExportBtn_Click(object sender, EventArgs e)
        {
            try
            {
                if (await UserConfig.IsExpire())
                {
                    throw new Exception("对不起,您的使用资格已失效,请激活有效的激活码");
                }
                if (Finders.Count == 0)
                {
                    throw new Exception("暂无数据");
                }
                //实例化一个保存文件的对象
                SaveFileDialog sfd = new SaveFileDialog();
                //若要筛选保存文件的类型，则需要用“Filter”属性说明，比如只保存xls文件，则只需要保存类型中出现xls全称即可
                //筛选内容会以 下拉框形式呈现在保存对话框中“保存类型”右侧
                sfd.Title = "请选择要保存的文件路径";
                //打开一个默认的指定路经
                sfd.InitialDirectory = Application.StartupPath;//默认值是MyDocument
                                                                //保存文件的格式
                sfd.Filter = "Excel文件|*.xls";
                //判断用户是否点了“保存”按钮
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    //实现保存逻辑
                    Task task = new Task(() =>
                    {
                        string filepath = sfd.FileName;
                        HSSFWorkbook workbook = new HSSFWorkbook();
                        ISheet sheet = workbook.CreateSheet("mySheet");

                        //创建表头
                        IRow header = sheet.CreateRow(0);

                        // Grid columns 0 and 1 are skipped, but cells keep the grid's column
                        // index, so sheet columns A and B stay empty and the headers line up with
                        // the data.
                        for (int i = 0; i < this.uiDataGridView1.ColumnCount; i++)
                        {
                            if (i < 2)
                            {
                                continue;
                            }
                            header.CreateCell(i).SetCellValue(this.uiDataGridView1.Columns[i].HeaderText);
                        }
                        for (int i = 0; i < WeiXinExpertNew.AutoPromoters.Count; i++)
                        {
                            // Data starts under the header row, so item i goes to sheet row i + 1.
                            IRow row = sheet.CreateRow(i + 1);
                            for (int j = 0; j < this.uiDataGridView1.ColumnCount; j++)
                            {
                                if (j < 2)
                                {
                                    continue;
                                }
                                // Each cell's text comes from GetValue with the grid column's
                                // Name; a null result is written as an empty string.
                                string value = WeiXinExpertNew.AutoPromoters[i].GetValue(this.uiDataGridView1.Columns[j].Name) != null ? WeiXinExpertNew.AutoPromoters[i].GetValue(this.uiDataGridView1.Columns[j].Name).ToString() : "";
                                row.CreateCell(j).SetCellValue(value);
                            }
                        }
                        //写
                        using (FileStream fs = System.IO.File.Create(filepath))
                        {
                            // The workbook is written in one call into a newly created file, which
                            // replaces any file already at that path.
                            workbook.Write(fs);
                            this.ShowSuccessTip(filepath + "资料保存成功");
                        }
                    });
                    task.Start();
                    await task;
                }
            }
            catch (Exception ex)
            {
                ShowErrorTip(ex.Message);
            }
        }
        /// <summary>
        /// Same export as AllExportBtn_Click, but the rows come from Finders, the list the grid is
        /// bound to.
        /// </summary>
        private async void ExportBtn_Click(object sender, EventArgs e)
        {
            try
            {
                if (await UserConfig.IsExpire())
                {
                    throw new Exception("对不起,您的使用资格已失效,请激活有效的激活码");
                }
                if (Finders.Count == 0)
                {
                    throw new Exception("暂无数据");
                }
                //实例化一个保存文件的对象
                SaveFileDialog sfd = new SaveFileDialog();
                //若要筛选保存文件的类型，则需要用“Filter”属性说明，比如只保存xls文件，则只需要保存类型中出现xls全称即可
                //筛选内容会以 下拉框形式呈现在保存对话框中“保存类型”右侧
                sfd.Title = "请选择要保存的文件路径";
                //打开一个默认的指定路经
                sfd.InitialDirectory = Application.StartupPath;//默认值是MyDocument
                                                                //保存文件的格式
                sfd.Filter = "Excel文件|*.xls";
                //判断用户是否点了“保存”按钮
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    //实现保存逻辑
                    Task task = new Task(() =>
                    {
                        string filepath = sfd.FileName;
                        HSSFWorkbook workbook = new HSSFWorkbook();
                        ISheet sheet = workbook.CreateSheet("mySheet");

                        //创建表头
                        IRow header = sheet.CreateRow(0);

                        for (int i = 0; i < this.uiDataGridView1.ColumnCount; i++)
                        {
                            if (i < 2)
                            {
                                continue;
                            }
                            header.CreateCell(i).SetCellValue(this.uiDataGridView1.Columns[i].HeaderText);
                        }
                        for (int i = 0; i < WeiXinExpertNew.Finders.Count; i++)
                        {
                            IRow row = sheet.CreateRow(i + 1);
                            for (int j = 0; j < this.uiDataGridView1.ColumnCount; j++)
                            {
                                if (j < 2)
                                {
                                    continue;
                                }
                                string value = WeiXinExpertNew.Finders[i].GetValue(this.uiDataGridView1.Columns[j].Name) != null ? WeiXinExpertNew.Finders[i].GetValue(this.uiDataGridView1.Columns[j].Name).ToString() : "";
                                row.CreateCell(j).SetCellValue(value);
                            }
                        }
                        //写
                        using (FileStream fs = System.IO.File.Create(filepath))
                        {
                            workbook.Write(fs);
                            this.ShowSuccessTip(filepath + "资料保存成功");
                        }
                    });
                    task.Start();
                    await task;
                }
            }
            catch (Exception ex)
            {
                ShowErrorTip(ex.Message);
            }
        }

        /// <summary>
        /// Raised with each contact-collection log line; windows opened by ContactLog_Click
        /// subscribe to it.
        /// </summary>
        public event Action<string> AddContactLogEvent;
        private void ContactLog_Click(object sender, EventArgs e)
        {
            try
            {
                // The window receives the log so far, then further lines through the event while
                // it is open.
                SendLog send = new SendLog(ContactLogResult);
                AddContactLogEvent += send.AddExpertorResult;
                send.ShowDialog();
                AddContactLogEvent -= send.AddExpertorResult;
            }
            catch (Exception ex)
            {
                ShowErrorTip(ex.Message);
            }
        }

        private void AutoPage_ValueChanged(object sender, int value)
        {
            try
            {
                // Only updates the search button's caption to show the chosen page count.
                this.SearchAll.Text = $"获取{value}页数据";
            }
            catch (Exception ex)
            {
                ShowErrorTip(ex.Message);
            }
        }

        /// <summary>
        /// Raised with each invite log line; windows opened by InviteResult_Click subscribe to it.
        /// </summary>
        public event Action<string> AddResultEvent;
        private void InviteResult_Click(object sender, EventArgs e)
        {
            try
            {
                // Result here is a window constructed with the accumulated invite log string, then
                // fed new lines through AddResultEvent.
                Result addinviteresult = new Result(result);
                AddResultEvent += addinviteresult.AddExpertorResult;
                addinviteresult.ShowDialog();
                AddResultEvent -= addinviteresult.AddExpertorResult;
            }
            catch (Exception ex)
            {
                ShowErrorTip(ex.Message);
            }
        }

        /// <summary>
        /// Keeps MinPage below MaxPage: with MaxPage 5, entering 7 resets MinPage to 4. Otherwise
        /// the button caption shows the chosen range.
        /// </summary>
        private void MinPage_ValueChanged(object sender, int value)
        {
            try
            {
                if (value > this.MaxPage.Value)
                {
                    this.MinPage.Value = this.MaxPage.Value - 1;
                }
                else
                {
                    this.SearchAll.Text = $"获取{value}-{this.MaxPage.Value}页数据";
                }
            }
            catch (Exception ex)
            {
                ShowErrorTip(ex.Message);
            }
        }

        /// <summary>
        /// Mirrors MinPage_ValueChanged: with MinPage 3, entering 1 sets MaxPage to 4.
        /// </summary>
        private void MaxPage_ValueChanged(object sender, int value)
        {
            try
            {
                if (this.MinPage.Value > value)
                {
                    this.MaxPage.Value = this.MinPage.Value + 1;
                }
                else
                {
                    this.SearchAll.Text = $"获取{this.MinPage.Value}-{value}页数据";
                }
            }
            catch (Exception ex)
            {
                ShowErrorTip(ex.Message);
            }
        }

        /// <summary>
        /// Resets the static stop flag, then starts BatchGetWechatAndMobile; as that method is
        /// async void, the await ends at its first pending await.
        /// </summary>
        private async void GetWechatAndMobileBtn_Click(object sender, EventArgs e)
        {
            try
            {
                IsStopGetWechatAndMobile = false;
                await Task.Run(() =>
                {
                    this.BatchGetWechatAndMobile();
                });
            }
            catch (Exception ex)
            {
                ShowErrorTip(ex.Message);
            }
        }

        /// <summary>
        /// 批量获取手机微信
        /// </summary>
        public async void BatchGetWechatAndMobile()
        {
            // Calls GetWeChatAndMobile for each ticked row, in grid order, until the rows run out,
            // the stop flag is set or the daily phone-view quota is used up. The button is
            // disabled during the run and re-enabled in the finally block.
            try
            {
                if (await UserConfig.IsExpire())
                {
                    throw new Exception("对不起,您的使用资格已失效,请激活有效的激活码");
                }
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    this.GetWechatAndMobileBtn.Enabled = false;
                }));
                if (WeiXinExpertNew.Finders.Count <= 0)
                {
                    throw new Exception("请先查询达人数据");
                }
                // The log string is cleared per run, so a log window opened afterwards shows only
                // this run.
                MobileLogResult = "";
                foreach (DataGridViewRow row in this.uiDataGridView1.Rows)
                {
                    // Static stop flag polled before each row; the stop message is logged and the
                    // loop ends.
                    if (WeiXinExpertNew.IsStopGetWechatAndMobile)
                    {
                        this.BeginInvoke(new MethodInvoker(() =>
                        {
                            this.GetMobileTips.Text = $"手动停止获取手机微信。" + "\r\n";
                            MobileLogResult += GetMobileTips.Text;
                            AddMobileLogEvent?.Invoke(this.GetMobileTips.Text);
                        }));
                        break;
                    }
                    bool isChecked = Convert.ToBoolean(row.Cells["cb_check"].Value);
                    if (isChecked)
                    {
                        Finder finder = row.DataBoundItem as Finder;
                        // A failed result is ignored unless its message reports the daily
                        // phone-view quota as used up, which ends the loop.
                        var WechatAndMobileRes = await GetWeChatAndMobile(finder);
                        if (!WechatAndMobileRes.IsSuccess)
                        {
                            if (WechatAndMobileRes.Msg.Contains("本日号码查看次数已用完"))
                            {
                                this.BeginInvoke(new MethodInvoker(() =>
                                {
                                    this.GetMobileTips.Text = $"本日号码查看次数已用完。" + "\r\n";
                                    MobileLogResult += GetMobileTips.Text;
                                    AddMobileLogEvent?.Invoke(this.GetMobileTips.Text);
                                }));
                                break;
                            }
                        }
                    }
                }

                // Reached after completion, a stop or a quota break; it logs the end line and
                // rebinds the grid to Finders.
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    MobileLogResult += "获取手机微信结束。" + "\r\n";
                    AddMobileLogEvent?.Invoke("获取手机微信结束。" + "\r\n");
                    this.uiDataGridView1.DataSource = WeiXinExpertNew.Finders;
                    this.uiDataGridView1.Refresh();
                }));
            }
            catch (Exception ex)
            {
                ShowErrorTip(ex.Message);
            }
            finally
            {
                // Queued whatever happened above, so the button is always enabled again.
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    this.uiDataGridView1.Refresh();
                    this.GetWechatAndMobileBtn.Enabled = true;

                }));
            }
        }

        /// <summary>
        /// Raised with each phone-batch log line; windows opened by MobileLog_Click subscribe to
        /// it.
        /// </summary>
        public event Action<string> AddMobileLogEvent;

        /// <summary>
        /// Sets the flag that BatchGetWechatAndMobile polls and re-enables its button at once.
        /// </summary>
        private void GetMobileStop_Click(object sender, EventArgs e)
        {
            try
            {
                IsStopGetWechatAndMobile = true;
                this.GetWechatAndMobileBtn.Enabled = true;
            }
            catch (Exception ex)
            {
                ShowErrorTip(ex.Message);
            }
        }

        private void MobileLog_Click(object sender, EventArgs e)
        {
            try
            {
                // The window receives the phone log so far, then further lines through the event.
                SendLog send = new SendLog(MobileLogResult);
                AddMobileLogEvent += send.AddExpertorResult;
                send.ShowDialog();
                AddMobileLogEvent -= send.AddExpertorResult;
            }
            catch (Exception ex)
            {
                ShowErrorTip(ex.Message);
            }
        }

        /// <summary>
        /// The category condition of a search: the ids of the ticked category nodes; none ticked
        /// means every category.
        /// </summary>
        private JObject SearchCondition()
        {
            return new JObject()
            {
                ["categoryIds"] = new JArray(WeiXinExpertNew.Cates.Where(w => w.Checked).Select(w => w.Name)),
            };
        }

        /// <summary>
        /// Asks Url for one page of the square's creators of this type and condition; pageIndex
        /// starts at 0. The answer's total sets Total and TotalPage. A failed request, or an answer
        /// whose code is not 0, gives a result that is not successful, with the message.
        /// </summary>
        private async Task<Result<List<Finder>>> GetExpertors(int pageSize, int pageIndex, int type, JObject condition)
        {
            try
            {
                JObject body = new JObject()
                {
                    ["pageSize"] = pageSize,
                    ["pageIndex"] = pageIndex,
                    ["type"] = type,
                    ["condition"] = condition,
                };
                JObject res = JObject.Parse(await WeiXinHttp.PostAsync(WeiXinExpertNew.Url, body.ToString(), true, true));
                if (res["code"].ToString() != "0")
                {
                    return new Result<List<Finder>>() { IsSuccess = false, Msg = res["msg"].ToString() };
                }
                WeiXinExpertNew.Total = Convert.ToInt32(res["total"].ToString());
                WeiXinExpertNew.TotalPage = (WeiXinExpertNew.Total + pageSize - 1) / pageSize;
                return new Result<List<Finder>>() { IsSuccess = true, Msg = res["msg"].ToString(), Data = res["list"].ToObject<List<Finder>>() };
            }
            catch (Exception ex)
            {
                return new Result<List<Finder>>() { IsSuccess = false, Msg = ex.Message };
            }
        }

        /// <summary>
        /// Invites the creator to promote the chosen products, giving the contact. Returns "ok" on
        /// success, else the server's msg or the error of the request.
        /// </summary>
        private async Task<string> Invite(string uid)
        {
            try
            {
                JObject body = new JObject()
                {
                    ["finderUsername"] = uid,
                    ["productIds"] = new JArray(WeiXinExpertNew.PromotionModels.Select(w => w.productId)),
                    ["contactName"] = this.ContactModel.contactName,
                    ["contactPhone"] = this.ContactModel.contactPhone,
                };
                JObject res = JObject.Parse(await WeiXinHttp.PostAsync(WeiXinExpertNew.InviteUrl, body.ToString(), true, true));
                return res["code"].ToString() == "0" ? "ok" : res["msg"].ToString();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Loads the shop's products from ProductUrl into the product chooser; confirming it puts
        /// the ticked products into PromotionModels.
        /// </summary>
        private async void ShowPromotion()
        {
            try
            {
                JObject res = JObject.Parse(await WeiXinHttp.GetAsync(WeiXinExpertNew.ProductUrl, true, true));
                if (res["code"].ToString() != "0")
                {
                    throw new Exception(res["msg"].ToString());
                }
                ChoosePromotion frm = new ChoosePromotion(res["list"].ToObject<List<WeiXinPromotionModel>>());
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    WeiXinExpertNew.PromotionModels = frm.CheckedPromotions;
                }
            }
            catch (Exception ex)
            {
                ShowErrorTip(ex.Message);
            }
        }

        /// <summary>
        /// Asks MobileUrl for the creator's contact and, on success, fills the creator's WeChat ID
        /// and phone. Each outcome is logged; a failure carries the server's msg.
        /// </summary>
        private async Task<Result<Finder>> GetWeChatAndMobile(Finder finder)
        {
            Result<Finder> ret = new Result<Finder>() { IsSuccess = false, Data = finder };
            try
            {
                JObject res = JObject.Parse(await WeiXinHttp.GetAsync(WeiXinExpertNew.MobileUrl + "finderUsername=" + HttpUtility.UrlEncode(finder.finderUsername), true, true));
                ret.Msg = res["msg"].ToString();
                if (res["code"].ToString() == "0")
                {
                    finder.wechat = res["wechat"].ToString();
                    finder.mobile = res["mobile"].ToString();
                    ret.IsSuccess = true;
                }
            }
            catch (Exception ex)
            {
                ret.Msg = ex.Message;
            }
            string line = ret.IsSuccess ? $"达人{finder.finderNickname}微信：{finder.wechat}，手机号：{finder.mobile}。" : $"达人{finder.finderNickname}{ret.Msg}。";
            this.BeginInvoke(new MethodInvoker(() =>
            {
                MobileLogResult += this.GetMobileTips.Text = line + "\r\n";
                AddMobileLogEvent?.Invoke(this.GetMobileTips.Text);
            }));
            return ret;
        }

    }
}
