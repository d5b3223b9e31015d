/*
 * Deletes the per-product download directory after an update and raises start and end status
 * events around the work. It always returns true: a null parameter or a missing directory skips
 * the delete, and any exception from UDirectory.DeleteDir is swallowed.
 */
using System;
using System.IO;
using Dorvitec.Core;

namespace Updator
{
    public class Task60ClearResource : IUpdateTask
    {
        #region IUpdateTask 成员

        public string Name
        {
            get { return "Task60ClearResource"; }
        }

        public string Description
        {
            get { return this.Name; }
        }

        public event EventHandler<UpateTaskArgs> StatusChanged;

        public bool Run(object param)
        {
            TaskUpdateParam ps = param as TaskUpdateParam;
            if (this.StatusChanged != null)
                this.StatusChanged(this, new UpateTaskArgs
                {
                    Msg = "清理环境",
                    ProcStatus = EUpdateTaskProcessStatus.eStart
                });

            if (ps != null && Directory.Exists(ps.LocalDownloadFilesDir))
            {
                try
                {
                    // Removes only the product folder that Task20DownLoadVerInfoFile set, not the
                    // whole download temp root.
                    UDirectory.DeleteDir(ps.LocalDownloadFilesDir);
                }
                catch
                { }
            }


            if (this.StatusChanged != null)
                this.StatusChanged(this, new UpateTaskArgs
                {
                    Msg = "清理环境",
                    ProcStatus = EUpdateTaskProcessStatus.eEnd
                });
            return true;
        }

        #endregion
    }
}
