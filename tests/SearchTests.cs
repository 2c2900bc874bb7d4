using Sunny.UI.Demo.WeiXin;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Sunny.UI.Demo.Tests
{
    [Collection("page")]
    public class SearchTests
    {
        private readonly PageFixture page;

        public SearchTests(PageFixture page)
        {
            this.page = page;
            page.NewServer();
        }

        [Fact]
        public void Search_ShowsTheCreatorsOfTheTypeAndCategory()
        {
            this.page.Search("1", new[] { "6033" }, 1, 2);

            Assert.Equal(new[] { "林小美", "穿搭日记Coco", "时尚先生Leo" }, this.page.Nicknames());
            Assert.Equal("共计3个达人", this.page.Text("totalCount"));
            Assert.Equal("当前第1-2页", this.page.Text("totalPage"));
            // addCompare comes from the stub's invited set, which data.json fills only with
            // 穿搭日记Coco among these three.
            Assert.Equal(new object[] { false, true, false }, this.page.Ui(() => this.page.Grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["addCompare"].Value).ToArray()));
        }

        [Fact]
        public void NoCategory_MeansAllCategories()
        {
            // An empty category list makes the stub match every creator of the type, so all eight
            // type-1 creators must show.
            this.page.Search("1", new string[0]);

            Assert.Equal(new[] { "林小美", "阿杰户外", "穿搭日记Coco", "萌宠大王", "数码阿伟", "宝妈小雅", "酒仙老李", "时尚先生Leo" }, this.page.Nicknames());
        }

        [Fact]
        public void FailedPage_EndsTheLoopAndKeepsTheEarlierPages()
        {
            // AutoPromoters is read by reflection. The wait below needs a new, non-empty list,
            // which means the search has replaced the earlier list and holds its first page.
            FieldInfo fetched = typeof(WeiXinExpertNew).GetField("AutoPromoters", BindingFlags.NonPublic | BindingFlags.Static);
            object before = fetched.GetValue(null);
            this.page.Ui(() => this.page.Find<Label>("tip").Text = "");

            this.page.StartSearch("2", new string[0], 1, 3);
            this.page.WaitFor(() => fetched.GetValue(null) != before && ((IList)fetched.GetValue(null)).Count > 0, "the first page");
            // Stopping the server makes the remaining page requests fail, so the loop must end
            // with an error tip and keep the five creators it already has.
            this.page.Server.Stop();
            this.page.WaitFor(() => this.page.Text("totalCount").StartsWith("共计"), "the search");

            Assert.Equal(new[] { "林小美", "厨房里的老张", "小鱼美妆", "宝妈小雅", "书香小筑" }, this.page.Nicknames());
            Assert.NotEqual("", this.page.Text("tip"));
        }

        [Fact]
        public void SecondClick_LeavesTheRunningSearchBlockingInvites()
        {
            this.page.SetLicence();
            // The licence and a quota of five are set, so that neither of those checks is what
            // answers the batch click below.
            WeiXinExpertNew.InviteCount = 5;
            this.page.StartSearch("2", new string[0], 1, 3);
            this.page.WaitFor(() => this.page.Text("totalCount").StartsWith("当前已获取"), "the first page");

            this.page.Click("SearchAll");
            // The second SearchAll click is given 300 ms to act. The running search must still
            // block the batch, and the test then waits for the search to end so the next test
            // finds the page idle.
            Thread.Sleep(300);

            this.page.ClickForTip("BatchBtn", "正执行批量操作，请稍后");
            this.page.WaitFor(() => this.page.Text("totalCount").StartsWith("共计"), "the search");
        }

        [Fact]
        public void HeaderClick_TicksAllRowsThenClearsThem()
        {
            this.page.Search("1", new[] { "6033" });
            object[] ticks() => this.page.Ui(() => this.page.Grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["cb_check"].Value).ToArray());
            void clickHeader() => this.page.Ui(() =>
            {
                // Row -1 gives the header cell of column 0, and the click is aimed at its centre.
                Rectangle header = this.page.Grid.GetCellDisplayRectangle(0, -1, false);
                MouseEventArgs mouse = new MouseEventArgs(MouseButtons.Left, 1, header.X + header.Width / 2, header.Y + header.Height / 2, 0);
                foreach (string name in new[] { "OnMouseDown", "OnMouseUp", "OnMouseClick" })
                {
                    // The protected mouse handlers are called in the order a real click raises
                    // them, since no real input reaches the grid here.
                    typeof(DataGridView).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this.page.Grid, new object[] { mouse });
                }
            });

            clickHeader();
            Assert.Equal(new object[] { true, true, true }, ticks());

            clickHeader();
            Assert.Equal(new object[] { false, false, false }, ticks());
        }
    }
}
