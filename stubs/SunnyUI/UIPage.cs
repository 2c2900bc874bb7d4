/*
 * Stand-in for SunnyUI's UIPage (the library is not served by NuGet): a plain Form, so a page can
 * be the program's main window, with the tip and dialog calls that the pages make. A tip is shown
 * in a line at the foot of the page and may be called from any thread.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Sunny.UI
{
    public class UIPage : Form
    {
        private readonly Label tip = new Label() { Name = "tip", Dock = DockStyle.Bottom, Height = 24 };

        public UIPage()
        {
            this.Controls.Add(this.tip);
        }

        public void ShowErrorTip(string text)
        {
            this.ShowTip(text, Color.Red);
        }

        public void ShowSuccessTip(string text)
        {
            this.ShowTip(text, Color.Green);
        }

        private void ShowTip(string text, Color color)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => this.ShowTip(text, color)));
                return;
            }
            this.tip.ForeColor = color;
            this.tip.Text = text;
        }

        public void ShowErrorDialog(string text)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => this.ShowErrorDialog(text)));
                return;
            }
            MessageBox.Show(this, text, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
