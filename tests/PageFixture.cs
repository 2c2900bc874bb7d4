using Sunny.UI.Demo.DouYin.Http;
using Sunny.UI.Demo.WeiXin;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using WeiXinServer;
using 启动程序.Utils;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sunny.UI.Demo.Tests
{
    [CollectionDefinition("page")]
    public class PageCollection : ICollectionFixture<PageFixture>
    {
    }

    /// <summary>
    /// Runs the page as the program does, as the main window of a UI thread, against a stand-in
    /// server that each test starts anew.
    /// </summary>
    public class PageFixture
    {
        public WeiXinExpertNew Page;
        public Server Server;

        public PageFixture()
        {
            this.NewServer();
            ManualResetEventSlim shown = new ManualResetEventSlim();
            Thread ui = new Thread(() =>
            {
                this.Page = new WeiXinExpertNew();
                this.Page.Shown += (s, e) => shown.Set();
                Application.Run(this.Page);
            });
            ui.IsBackground = true;
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(shown.Wait(30000), "the page did not open");
        }

        public void NewServer()
        {
            this.Server?.Stop();
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            this.Server = new Server(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json"));
            this.Server.Start(port);
            WeiXinHttp.Server = $"http://127.0.0.1:{port}";
        }

        /// <summary>
        /// Sets the licence as an activation and a shop binding would, so the test begins behind it.
        /// </summary>
        public void SetLicence()
        {
            UserConfig.ExpireTime = DateTime.Now.AddDays(1);
            BindShops.IsBindShop = true;
        }

        public T Ui<T>(Func<T> func)
        {
            return (T)this.Page.Invoke(func);
        }

        public void Ui(Action action)
        {
            this.Page.Invoke(action);
        }

        public T Find<T>(string name, Control parent = null) where T : Control
        {
            return this.Ui(() => (T)(parent ?? this.Page).Controls.Find(name, true).First());
        }

        public string Text(string name, Control parent = null)
        {
            return this.Ui(() => this.Find<Control>(name, parent).Text);
        }

        /// <summary>
        /// Clicks as a user would: the click is queued, so a dialog it opens does not hold the test.
        /// </summary>
        public void Click(string name, Control parent = null)
        {
            Button button = this.Find<Button>(name, parent);
            this.Page.BeginInvoke(new Action(() => button.PerformClick()));
        }

        public void WaitFor(Func<bool> done, string what)
        {
            for (DateTime end = DateTime.Now.AddSeconds(30); !this.Ui(done); Thread.Sleep(50))
            {
                Assert.True(DateTime.Now < end, "timed out waiting for " + what);
            }
        }

        public T WaitForForm<T>(Func<T, bool> match = null) where T : Form
        {
            Func<T, bool> open = f => f.Visible && (match == null || match(f));
            this.WaitFor(() => Application.OpenForms.OfType<T>().Any(open), typeof(T).Name);
            return this.Ui(() => Application.OpenForms.OfType<T>().First(open));
        }

        /// <summary>
        /// Answers the save dialog that a click opened: under Mono it is a form of the program.
        /// </summary>
        public void AnswerSaveDialog(string path)
        {
            Form dialog = this.WaitForForm<Form>(f => f.GetType().Name == "DialogForm");
            this.Ui(() =>
            {
                dialog.Controls.OfType<ComboBox>().Where(c => c.GetType() == typeof(ComboBox)).ElementAt(1).Text = path;
                ((Button)dialog.AcceptButton).PerformClick();
            });
        }

        /// <summary>
        /// Clicks with the tip cleared and waits for the tip to say the message.
        /// </summary>
        public void ClickForTip(string name, string message)
        {
            this.Ui(() => this.Find<Label>("tip").Text = "");
            this.Click(name);
            this.WaitFor(() => this.Find<Label>("tip").Text == message, message);
        }

        public DataGridView Grid => this.Find<DataGridView>("uiDataGridView1");

        public string[] Nicknames()
        {
            return this.Ui(() => this.Grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["finderNickname"].Value).ToArray());
        }

        /// <summary>
        /// Searches pages minPage to maxPage for the type and categories and waits for the end.
        /// </summary>
        public void Search(string type, string[] categoryIds, int minPage = 1, int maxPage = 1)
        {
            this.StartSearch(type, categoryIds, minPage, maxPage);
            this.WaitFor(() => this.Find<Label>("totalCount").Text.StartsWith("共计"), "the search");
        }

        public void StartSearch(string type, string[] categoryIds, int minPage, int maxPage)
        {
            this.Ui(() =>
            {
                this.Find<ComboBox>("type_cbx").SelectedValue = type;
                foreach (TreeNode node in WeiXinExpertNew.Cates)
                {
                    node.Checked = categoryIds.Contains(node.Name);
                }
                this.Find<UIIntegerUpDown>("MaxPage").Value = maxPage;
                this.Find<UIIntegerUpDown>("MinPage").Value = minPage;
                this.Find<Label>("totalCount").Text = "";
            });
            this.Click("SearchAll");
        }

        /// <summary>
        /// Opens the page's log window with this button and returns it.
        /// </summary>
        public T OpenLog<T>(string button) where T : Form
        {
            this.Click(button);
            return this.WaitForForm<T>();
        }

        public void Tick(params string[] nicknames)
        {
            this.Ui(() =>
            {
                foreach (DataGridViewRow row in this.Grid.Rows)
                {
                    row.Cells["cb_check"].Value = nicknames.Contains((string)row.Cells["finderNickname"].Value);
                }
            });
        }
    }
}
