using 启动程序.Model.WeiXin;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DYHelper.WeiXin
{
    /// <summary>
    /// The product chooser: lists the shop's products with a check box each; 确定 closes it with
    /// DialogResult.OK, and CheckedPromotions holds the ticked ones.
    /// </summary>
    public class ChoosePromotion : Form
    {
        private readonly CheckedListBox list = new CheckedListBox() { Name = "list", Dock = DockStyle.Fill, CheckOnClick = true };

        public ChoosePromotion(List<WeiXinPromotionModel> promotions)
        {
            this.Text = "选择邀约商品";
            this.Size = new Size(420, 360);
            this.StartPosition = FormStartPosition.CenterParent;
            this.list.Items.AddRange(promotions.ToArray());
            Button okBtn = new Button() { Name = "OkBtn", Text = "确定", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            this.Controls.Add(this.list);
            this.Controls.Add(okBtn);
        }

        public List<WeiXinPromotionModel> CheckedPromotions
        {
            get { return this.list.CheckedItems.Cast<WeiXinPromotionModel>().ToList(); }
        }
    }
}
