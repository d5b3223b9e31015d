/*
 * Overwrites the local version config at the current index with the server config downloaded into
 * LocalDownloadFilesDir, so the local file then holds the server's contents. Any exception,
 * including a missing parameter or file, is reported as an error status and returns false.
 */
using System;
using System.IO;

namespace Updator
{
    public class Task55CopyVersionFile : IUpdateTask
    {
        #region IUpdateTask 成员

        public string Name
        {
            get { return "Task55CopyVersionFile"; }
        }

        public string Description
        {
            get { return this.Name; }
        }

        public event EventHandler<UpateTaskArgs> StatusChanged;

        public bool Run(object param)
        {
            try
            {
                TaskUpdateParam ps = param as TaskUpdateParam;
                // The source is the file Task20DownLoadVerInfoFile saved,
                // <LocalDownloadFilesDir>/<Product>.verinfo.cfg, and the target is the local
                // config that was read from CfgFiles.
                File.Copy(Path.Combine(ps.LocalDownloadFilesDir, ps.LocalCfg.Product + ".verinfo.cfg"), ps.CfgFiles[ps.CurCfgFileIndex], true);

                return true;
            }catch(Exception e)
            {
                if (this.StatusChanged != null)
                    this.StatusChanged(this, new UpateTaskArgs
                    {
                        Msg = "同步版本  出错:\n" + e.ToString(),
                        RunningRusult = EUpdateTaskRunningResult.eError
                    });

                return false;
            }
        }

        #endregion
    }
}
