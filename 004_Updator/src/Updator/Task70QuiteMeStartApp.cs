/*
 * Ends the updater and launches the main application. It hides the first open form, starts
 * ps.AppPath if that file exists, and then asks WinForms to exit. It returns true whether or not
 * the application was started.
 */
using System;
using System.Diagnostics;

namespace Updator
{
    public class Task70QuiteMeStartApp : IUpdateTask
    {
        #region IUpdateTask 成员

        public string Name
        {
            get { return "Task70QuiteMeStartApp"; }
        }

        public string Description
        {
            get { return this.Name; }
        }

        public event EventHandler<UpateTaskArgs> StatusChanged;

        public object GetResult()
        {
            return true;
        }

        public bool Run(object param)
        {
            TaskUpdateParam ps = param as TaskUpdateParam;
            if (this.StatusChanged != null)
                this.StatusChanged(this, new UpateTaskArgs { Msg = "退出本程序，启动App" });
            if (System.Windows.Forms.Application.OpenForms != null && System.Windows.Forms.Application.OpenForms.Count > 0)
            {
                System.Windows.Forms.Application.OpenForms[0].Hide();
            }
            // AppPath falls back to a default exe name when the setting is empty, and File.Exists
            // checks a relative path against the current directory.
            if (System.IO.File.Exists(ps.AppPath))
            {
                System.Diagnostics.Process.Start(ps.AppPath);
            }
            // Requests shutdown of the message loop, and Run still returns normally to its caller.
            System.Windows.Forms.Application.Exit();
            return true;
        }

        #endregion
    }
}
