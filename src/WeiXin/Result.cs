using System.Drawing;
using System.Windows.Forms;

namespace DYHelper.WeiXin
{
    /// <summary>
    /// The invite log window: shows the log so far and appends each line that AddExpertorResult
    /// brings while it is open.
    /// </summary>
    public class Result : Form
    {
        private readonly TextBox log = new TextBox() { Name = "log", Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };

        public Result(string result)
        {
            this.Text = "邀约日志";
            this.Size = new Size(520, 400);
            this.StartPosition = FormStartPosition.CenterParent;
            this.log.Text = result;
            this.Controls.Add(this.log);
        }

        public void AddExpertorResult(string line)
        {
            this.log.AppendText(line);
        }
    }

    /// <summary>
    /// The log window of the collect and phone batches: the same window as the invite log.
    /// </summary>
    public class SendLog : Result
    {
        public SendLog(string result) : base(result)
        {
            this.Text = "获取日志";
        }
    }
}
