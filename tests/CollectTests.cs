using DYHelper.Model.Tabbles;
using DYHelper.WeiXin;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using 启动程序.Service.WeiXin;

namespace Sunny.UI.Demo.Tests
{
    [Collection("page")]
    public class CollectTests
    {
        private readonly PageFixture page;

        /// <summary>
        /// A new server for each test means its phone-view count and invitations start from zero,
        /// and SetLicence puts the test past the licence checks.
        /// </summary>
        public CollectTests(PageFixture page)
        {
            this.page = page;
            page.NewServer();
            page.SetLicence();
        }

        /// <summary>
        /// Runs a batch until its label shows the last line, then returns what its log window
        /// shows once the end line has come, and waits for the button to be enabled again.
        /// </summary>
        private string RunBatch(string button, string label, string lastLine, string logButton, string endLine)
        {
            // The label is cleared first, so a last line left over from an earlier batch cannot
            // satisfy the wait below.
            this.page.Ui(() => this.page.Find<Label>(label).Text = "");
            this.page.Click(button);
            // The label holds only the latest line followed by CRLF, and the whole text must equal
            // exactly that.
            this.page.WaitFor(() => this.page.Find<Label>(label).Text == lastLine + "\r\n", lastLine);
            SendLog log = this.page.OpenLog<SendLog>(logButton);
            string text;
            try
            {
                this.page.WaitFor(() => this.page.Find<TextBox>("log", log).Text.Contains(endLine), endLine);
                text = this.page.Text("log", log);
            }
            finally
            {
                // Closed in finally so that a timed-out wait does not leave the log window open
                // for the next test, which shares the same page.
                this.page.Ui(() => log.Close());
            }
            // Waiting for the button to be enabled again keeps the next batch or test from
            // clicking while this batch is still ending.
            this.page.WaitFor(() => this.page.Find<Button>(button).Enabled, button);
            return text;
        }

        [Fact]
        public void Collect_StoresEachTickedCreatorOnceWithLinkAndQRCode()
        {
            // Removing the store means nothing is stored from before, so both ticked creators must
            // report success rather than 已获取过.
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "finder.db"));
            this.page.Search("1", new[] { "6033" });
            this.page.Tick("林小美", "时尚先生Leo");

            string first = this.RunBatch("GetWechat", "getwechatlbl", "达人时尚先生Leo获取成功。", "ContactLog", "获取结束");
            FinderData row = new FinderService().Get("o_finder01");
            Assert.Equal("林小美", row.finderNickname);
            Assert.Contains("\"finderUserName\":\"v2_finder01@finder\"", row.link);
            // The decoded QR code must begin with the PNG signature bytes.
            Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, Convert.FromBase64String(row.qrcode).Take(4));
            Assert.NotNull(new FinderService().Get("o_finder12"));
            // Only two creators were ticked, so o_finder04 must not have been stored.
            Assert.Null(new FinderService().Get("o_finder04"));
            Assert.Contains("达人林小美获取成功", first);

            // The same two rows run again against the store the first run filled, and each must
            // now be reported as fetched before.
            string second = this.RunBatch("GetWechat", "getwechatlbl", "达人时尚先生Leo已获取过。", "ContactLog", "获取结束");
            Assert.Contains("达人林小美已获取过", second);
            Assert.Contains("达人时尚先生Leo已获取过", second);
        }

        [Fact]
        public void Phone_FillsWeChatAndPhoneUntilTheDailyLimit()
        {
            // Every creator of type 1 is ticked, more than the day's phone views allow, so the
            // batch must end on the limit message.
            this.page.Search("1", new string[0]);
            this.page.Tick(this.page.Nicknames());

            string text = this.RunBatch("GetWechatAndMobileBtn", "GetMobileTips", "本日号码查看次数已用完。", "MobileLog", "获取手机微信结束");

            string[][] contacts = this.page.Ui(() => this.page.Grid.Rows.Cast<DataGridViewRow>().Take(4).Select(r => new[] { (string)r.Cells["wechat"].Value, (string)r.Cells["mobile"].Value }).ToArray());
            // The first three rows get their contacts, and the fourth stays empty once the server
            // has refused with the limit message.
            Assert.Equal(new[] { new[] { "wx_finder01", "13800000001" }, new[] { "wx_finder02", "13800000002" }, new[] { "wx_finder04", "13800000004" }, new string[] { null, null } }, contacts);
            Assert.Contains("达人林小美微信：wx_finder01，手机号：13800000001。", text);
            Assert.Contains("本日号码查看次数已用完。", text);
        }

        [Fact]
        public void Phone_LogsACreatorWithoutContactAndGoesOn()
        {
            this.page.Search("1", new[] { "1972", "6153" });
            this.page.Tick("数码阿伟", "宝妈小雅");

            // The stub answers 该达人未留联系方式 for 数码阿伟, and the batch must log it and still go on to
            // 宝妈小雅, whose contact line ends the run.
            string text = this.RunBatch("GetWechatAndMobileBtn", "GetMobileTips", "达人宝妈小雅微信：wx_finder08，手机号：13800000008。", "MobileLog", "获取手机微信结束");

            Assert.Contains("达人数码阿伟该达人未留联系方式。", text);
        }

        [Fact]
        public void EmptyList_StopsTheBatchesAndTheExports()
        {
            // Type 3 in category 6033 finds no creators, so each batch and export button must
            // refuse with a tip.
            this.page.Search("3", new[] { "6033" });

            this.page.ClickForTip("GetWechat", "请先查询达人数据");
            this.page.ClickForTip("GetWechatAndMobileBtn", "请先查询达人数据");
            this.page.ClickForTip("JSONBtn", "暂无数据");
            this.page.ClickForTip("ExportBtn", "暂无数据");
        }
    }
}
