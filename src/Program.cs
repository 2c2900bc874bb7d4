using Sunny.UI.Demo.WeiXin;
using System;
using System.Windows.Forms;

namespace Sunny.UI.Demo
{
    internal static class Program
    {
        /// <summary>
        /// Opens the promoter-square page as the main window.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new WeiXinExpertNew());
        }
    }
}
