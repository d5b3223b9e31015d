/*
 * Deletes the local download folder and reports the start and end of the cleanup. A null parameter
 * skips the deletion, and deletion errors are swallowed, so the step returns true whether or not
 * the folder was removed.
 */
using System;
using System.IO;
using Dorvitec.Core;
using UpdateMaker;

namespace Updator
{
    public class Task60ClearResource : IUpdateTask
    {
        #region Member
        public string Name
        {
            get
            {
                return "Task60ClearResource";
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

            TaskUpdateParam p = param as TaskUpdateParam;
            StatusChanged?.Invoke(this, new UpateTaskArgs { Msg = "清理环境", ProcStatus = EUpdateTaskProcessStatus.eStart });

            if (p != null )
            {
                if (Directory.Exists(p.LocalDownloadFilesDir))
                {
                    try
                    {
                        // Any exception here, such as one from a locked file, is ignored and the
                        // run still succeeds.
                        UDirectory.DeleteDir(p.LocalDownloadFilesDir);
                    }
                    catch
                    {

                    }

                }
                
            }



            StatusChanged?.Invoke(this, new UpateTaskArgs { Msg = "清理环境",ProcStatus= EUpdateTaskProcessStatus.eEnd });
            return true;
        }
    }
}
