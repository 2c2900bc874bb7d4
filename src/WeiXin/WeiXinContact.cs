/*
 * A small dialog that asks for a contact name and phone number. Saving trims both values, passes
 * them to every SetContactEvent handler as one WeiXinContactModel, and then closes the dialog.
 */
using 启动程序.Model.WeiXin;
using System;
using System.Windows.Forms;

namespace DYHelper.WeiXin
{
    /// <summary>
    /// The invite contact dialog: the name and phone that invitations give the creators. Saving
    /// hands them on through SetContactEvent and closes the dialog.
    /// </summary>
    public class WeiXinContact : Form
    {
        /// <summary>
        /// If no handler is attached, the invoke is skipped and the entered values are lost when
        /// the dialog closes.
        /// </summary>
        public event Action<WeiXinContactModel> SetContactEvent;

        private readonly TextBox contactName = new TextBox() { Name = "contactName", Width = 220 };
        private readonly TextBox contactPhone = new TextBox() { Name = "contactPhone", Width = 220 };

        public WeiXinContact()
        {
            this.Text = "邀约联系方式";
            this.StartPosition = FormStartPosition.CenterParent;
            this.AutoSize = true;
            Button saveBtn = new Button() { Name = "SaveBtn", Text = "保存", AutoSize = true };
            saveBtn.Click += this.SaveBtn_Click;
            FlowLayoutPanel panel = new FlowLayoutPanel() { FlowDirection = FlowDirection.TopDown, Dock = DockStyle.Fill, AutoSize = true };
            // The panel flows top-down, so the controls stack in array order: each label sits
            // above its box, and the save button comes last.
            panel.Controls.AddRange(new Control[] { new Label() { Text = "联系人", AutoSize = true }, this.contactName, new Label() { Text = "手机号", AutoSize = true }, this.contactPhone, saveBtn });
            this.Controls.Add(panel);
        }

        private void SaveBtn_Click(object sender, EventArgs e)
        {
            // Text is never null, so empty boxes give empty strings. Nothing is checked before the
            // handlers run.
            this.SetContactEvent?.Invoke(new WeiXinContactModel() { contactName = this.contactName.Text.Trim(), contactPhone = this.contactPhone.Text.Trim() });
            // Close runs only after every handler has returned, so the handlers see the dialog
            // still open.
            this.Close();
        }
    }
}
