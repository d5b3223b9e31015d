/*
 * Entry point runs on a single-threaded apartment thread and hands all work to RunJob.
 */
using System;

namespace Caltavex.Kth57xx.WinformApp
{
    public class _main
    {
        [STAThread]
        static void Main()
        {
            mellenex_DigOutput.Program.RunJob();
        }
    }
}
