/*
 * Copies the current version-list file, chosen by CurCfgFileIndex from CfgFiles, into the
 * application folder under its own name, overwriting any earlier copy. Any failure, including a
 * missing parameter, is reported as an error status and returns false.
 */
using System;
using System.IO;
using UpdateMaker;

namespace Updator
{
    public class Task55CopyVersionFile : IUpdateTask
    {
        #region Member
        public string Name
        {
            get
            {
                return "Task55CopyVersionFile";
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
            try
            {
                TaskUpdateParam me = param as TaskUpdateParam;

                // Only the name part is kept: a list at "tmp\1.0.verinfo.cfg" lands as
                // "1.0.verinfo.cfg".
                FileInfo cfile = new FileInfo(me.CfgFiles[me.CurCfgFileIndex]);

                File.Copy(me.CfgFiles[me.CurCfgFileIndex], Path.Combine(me.LocalAppFilesDir, cfile.Name), true);
                return true;
            }
            catch(Exception e)
            {
                StatusChanged?.Invoke(this, new UpateTaskArgs { Msg = "同步版本  出错:\n" + e.ToString(), RunningRusult = EUpdateTaskRunningResult.eError });
                return false;
            }
        }
    }
}
