/*
 * Stand-in for SunnyUI's UIIntegerUpDown (the library is not served by NuGet): a whole-number box
 * whose ValueChanged event hands on the new value.
 */
using System;
using System.Windows.Forms;

namespace Sunny.UI
{
    public class UIIntegerUpDown : UserControl
    {
        public delegate void OnValueChanged(object sender, int value);

        public event OnValueChanged ValueChanged;

        private readonly NumericUpDown box = new NumericUpDown() { Dock = DockStyle.Fill, Maximum = int.MaxValue };

        public UIIntegerUpDown()
        {
            this.Height = this.box.Height;
            this.box.ValueChanged += (s, e) => this.ValueChanged?.Invoke(this, this.Value);
            this.Controls.Add(this.box);
        }

        public int Value
        {
            get { return (int)this.box.Value; }
            set { this.box.Value = value; }
        }
    }
}
