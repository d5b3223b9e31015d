/*
 * Turns on visual styles and GDI+ text rendering, then runs the message loop on the shared main
 * register window until it closes.
 */
using System.Windows.Forms;

namespace mellenex_DigOutput
{
    public static class Program
    {
        /// <summary>
        /// 启动寄存器配置窗口
        /// </summary>
        public static void RunJob()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(SensorControl.FormMain.GetInstance());
        }
    }
}
