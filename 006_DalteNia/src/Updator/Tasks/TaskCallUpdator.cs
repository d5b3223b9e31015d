/*
 * Starts the updater exe from the application folder with the auto-start argument and returns
 * without waiting for it. The exe name is relative, so SetAppDirectory runs before the lookup. If
 * the file is missing, an error status is raised and false is returned.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Dorvitec.Core;

namespace Updator.Tasks
{
    public class TaskCallUpdator : IUpdateTask
    {
        #region Member
        public string Name
        {
            get
            {
                return "TaskCallUpdator";
            }
        }

        public string Description
        {
            get
            {
                return Name;
            }
        }

        public event EventHandler<UpateTaskArgs> StatusChanged;
        #endregion

        public bool Run(object param)
        {
            StatusChanged?.Invoke(this, new UpateTaskArgs { Msg = "调用升级程序", ProcStatus = EUpdateTaskProcessStatus.eStart });
            UDirectory.SetAppDirectory();
            // These are the same texts as UpdateFileConsts.UpdatorExe and ArgsAutoStart, written
            // out here.
            string updator = "updator.exe";
            if (File.Exists(updator))
            {
                ProcessStartInfo info = new ProcessStartInfo();
                info.FileName = updator;
                info.Arguments = "autostart";
                Process.Start(info);
                return true;
            }
            else
            {
                StatusChanged?.Invoke(this, new UpateTaskArgs { Msg = "没有找到升级程序", ProcStatus = EUpdateTaskProcessStatus.eEnd, RunningRusult = EUpdateTaskRunningResult.eError });
                return false;
            }
        }
    }
}
