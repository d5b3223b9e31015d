/*
 * Runs the updater executable with a "background" argument and blocks until it exits.
 */
using System.Diagnostics;

namespace DalteNia.MeldeTor.WinForm
{
    /// <summary>
    /// 静默方式运行
    /// </summary>
    public class RunUpdateUtils
    {
        public void RunUpdateBackGround()
        {
            string strApp = "Updator.exe";
            ProcessStartInfo psi = new ProcessStartInfo();
            psi.Arguments = "background";
            psi.FileName = strApp;
            // The calling thread waits here for the whole updater run, and the Process handle is
            // disposed afterwards.
            using (Process exep = Process.Start(psi))
                exep.WaitForExit();
        }
        /// <summary>
        /// 查询是否有更新
        /// </summary>
        public void RunCheck()
        {
            Updator.Task10UpdateCfgFileFinder task10 = new Updator.Task10UpdateCfgFileFinder();

        }
    }
}
