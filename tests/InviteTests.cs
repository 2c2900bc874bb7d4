using DYHelper.WeiXin;
using Sunny.UI.Demo.WeiXin;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using 启动程序.Model.WeiXin;
using 启动程序.Utils;

namespace Sunny.UI.Demo.Tests
{
    [Collection("page")]
    public class InviteTests
    {
        private readonly PageFixture page;

        public InviteTests(PageFixture page)
        {
            this.page = page;
            page.NewServer();
            page.SetLicence();
            page.Ui(() => page.Find<UIIntegerUpDown>("InviteJG").Value = 0);
        }

        private void SetContact(string name)
        {
            this.page.Click("InviteContact");
            WeiXinContact dialog = this.page.WaitForForm<WeiXinContact>();
            this.page.Ui(() => this.page.Find<TextBox>("contactName", dialog).Text = name);
            this.page.Click("SaveBtn", dialog);
            // Waiting for the page's label to show the name makes sure the dialog's save has
            // reached the page before the next click.
            this.page.WaitFor(() => this.page.Text("inviteContactLbl") == name, "the contact");
        }

        [Fact]
        public void Batch_InvitesTheTickedCreatorsAndSkipsThoseInvitedBefore()
        {
            this.page.Search("1", new[] { "6033" });
            this.SetContact("王经理");
            this.page.Ui(() => this.page.Page.GetContact());
            // The quota must read 5 before the batch, so that the drop to 3 below counts exactly
            // the invitations made.
            this.page.WaitFor(() => this.page.Text("InviteTimesLbl") == "今日剩余邀约可用次数{5}", "the quota");
            this.page.Tick("林小美", "穿搭日记Coco", "时尚先生Leo");
            // With no product chosen, the first click opens ChoosePromotion instead of inviting.
            // Ticking the first item and pressing OK must leave one product, and the second click
            // then runs the batch.
            WeiXinExpertNew.PromotionModels = new List<WeiXinPromotionModel>();
            this.page.Click("BatchBtn");
            ChoosePromotion chooser = this.page.WaitForForm<ChoosePromotion>();
            this.page.Ui(() => this.page.Find<CheckedListBox>("list", chooser).SetItemChecked(0, true));
            this.page.Click("OkBtn", chooser);
            this.page.WaitFor(() => WeiXinExpertNew.PromotionModels.Count == 1, "the product");

            this.page.Ui(() => this.page.Find<Label>("InviteTips").Text = "");
            this.page.Click("BatchBtn");
            this.page.WaitFor(() => this.page.Text("InviteTips").StartsWith("邀约完成"), "the batch");

            // data.json marks 穿搭日记Coco as invited, so only the other two are sent. The quota goes
            // from 5 to 5 − 2 = 3, and the skipped creator costs nothing.
            Assert.Equal(new[] { "v2_finder01@finder", "v2_finder12@finder" }, this.page.Server.Invitations.Select(i => (string)i["finderUsername"]));
            Assert.Equal("10001", (string)this.page.Server.Invitations[0]["productIds"][0]);
            Assert.Equal("王经理", (string)this.page.Server.Invitations[0]["contactName"]);
            Assert.Equal(3, WeiXinExpertNew.InviteCount);
            Assert.Equal("今日剩余邀约可用次数{3}", this.page.Text("InviteTimesLbl"));
            // Every row, the skipped one included, must now show addCompare as true.
            Assert.All(this.page.Ui(() => this.page.Grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["addCompare"].Value).ToArray()), v => Assert.Equal(true, v));
            Result log = this.page.OpenLog<Result>("InviteResult");
            string text = this.page.Text("log", log);
            this.page.Ui(() => log.Close());
            Assert.Contains("林小美 邀约成功", text);
            Assert.Contains("穿搭日记Coco-已邀约或者等待达人回复中", text);
            Assert.Contains("时尚先生Leo 邀约成功", text);
        }

        [Fact]
        public void Guards_StopTheClickBeforeAnyInvitation()
        {
            this.page.Search("1", new[] { "6033" });
            this.page.Tick("林小美");
            WeiXinExpertNew.PromotionModels = new List<WeiXinPromotionModel>() { new WeiXinPromotionModel() { productId = "10001" } };
            // Each guard is tripped on its own: one condition is set to fail, the click must give
            // that guard's tip, and the condition is restored before the next click.
            WeiXinExpertNew.InviteCount = 5;

            UserConfig.ExpireTime = DateTime.Now.AddDays(-1);
            this.page.ClickForTip("BatchBtn", "对不起,您的使用资格已失效,请激活有效的激活码");
            UserConfig.ExpireTime = DateTime.Now.AddDays(1);
            BindShops.IsBindShop = false;
            this.page.ClickForTip("BatchBtn", "请先绑定此店铺");
            BindShops.IsBindShop = true;
            WeiXinExpertNew.InviteCount = 0;
            this.page.ClickForTip("BatchBtn", "今日邀约次数已用完");
            WeiXinExpertNew.InviteCount = 5;
            // An empty contact name makes the click give the contact tip and open WeiXinContact,
            // which the test then closes.
            this.SetContact("");
            this.page.ClickForTip("BatchBtn", "请先填写邀约联系方式");
            WeiXinContact contact = this.page.WaitForForm<WeiXinContact>();
            this.page.Ui(() => contact.Close());
            this.SetContact("王经理");
            WeiXinExpertNew.PromotionModels = new List<WeiXinPromotionModel>();
            this.page.ClickForTip("BatchBtn", "请先选择邀约达人的商品");
            ChoosePromotion chooser = this.page.WaitForForm<ChoosePromotion>();
            this.page.Ui(() => chooser.Close());

            // No click in this test may reach the server.
            Assert.Empty(this.page.Server.Invitations);
        }

        [Fact]
        public void QuotaRunningOut_EndsTheBatch()
        {
            this.page.Search("1", new string[0]);
            this.SetContact("王经理");
            WeiXinExpertNew.PromotionModels = new List<WeiXinPromotionModel>() { new WeiXinPromotionModel() { productId = "10001" } };
            // With one invitation left and every creator of type 1 ticked, the batch must stop
            // with the quota tip after a single invitation.
            WeiXinExpertNew.InviteCount = 1;
            this.page.Tick(this.page.Nicknames());

            this.page.ClickForTip("BatchBtn", "今日邀约次数已用完");

            Assert.Single(this.page.Server.Invitations);
            Assert.Equal(0, WeiXinExpertNew.InviteCount);
            // A disabled StopInvite button is taken as the sign that the batch has ended.
            Assert.False(this.page.Ui(() => this.page.Find<Button>("StopInvite").Enabled));
        }

        [Fact]
        public void NewListBeforeTheGridIsRebound_StillInvitesTheGridsCreators()
        {
            this.page.Search("1", new[] { "6033" });
            this.SetContact("王经理");
            WeiXinExpertNew.PromotionModels = new List<WeiXinPromotionModel>() { new WeiXinPromotionModel() { productId = "10001" } };
            WeiXinExpertNew.InviteCount = 5;
            this.page.Tick("林小美");
            // The page's private static Finders list is swapped for an empty one while the grid
            // still shows the searched rows. The batch must still invite the grid's ticked
            // creator.
            typeof(WeiXinExpertNew).GetField("Finders", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new List<Finder>());

            this.page.Ui(() => this.page.Find<Label>("InviteTips").Text = this.page.Find<Label>("tip").Text = "");
            this.page.Click("BatchBtn");
            // The wait also ends on any tip, so a refusal fails at the assertion below instead of
            // timing out.
            this.page.WaitFor(() => this.page.Text("InviteTips").StartsWith("邀约完成") || this.page.Text("tip") != "", "the batch");

            Assert.Equal("", this.page.Text("tip"));
            Assert.Single(this.page.Server.Invitations);
        }
    }
}
