/*
 * Collects every file under the current directory whose path ends in ".verinfo.cfg", leaving out
 * paths that contain the download temp name. It stores the list in TaskUpdateParam and resets the
 * current index to 0. The first path containing "update" is moved to the end of the list, so its
 * product comes last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Updator;
using Dorvitec.Core;
using UpdateMaker;

namespace Updator
{
    public class Task10UpdateCfgFileFinder : IUpdateTask
    {
        #region IUpdateTask 成员

        public string Name
        {
            get { return "查找本地版本配置文件"; }
        }

        public string Description
        {
            get { return this.Name; }
        }

        public event EventHandler<UpateTaskArgs> StatusChanged;

        public object GetResult()
        {
            return null;
        }

        public bool Run(object param)
        {
            TaskUpdateParam ps = param as TaskUpdateParam;
            if (this.StatusChanged != null)
                this.StatusChanged(this, new UpateTaskArgs
                {
                    Msg = "查找本地版本信息文件",
                    ProcStatus = EUpdateTaskProcessStatus.eStart
                });

            List<string> foundfiles =  UDirectory.GetAllSubFiles(".", "*.*");
            // Both tests are case-sensitive substring checks on the whole path returned by
            // GetAllSubFiles.
            List<string> fs = foundfiles.Where(o => (o.EndsWith(".verinfo.cfg")) && o.IndexOf(UpdateFileConsts.DownloadTmp) == -1).ToList();
            // Example: [a/update.verinfo.cfg, b/x.verinfo.cfg] becomes [b/x.verinfo.cfg,
            // a/update.verinfo.cfg]. Only the first match moves; any other "update" paths keep
            // their places.
            if(fs.Where(o=>o.IndexOf("update")!= -1).Count() > 0){
                string s = fs.Where(o => o.IndexOf("update") != -1).First();
                fs.Remove(s);
                fs.Add(s);
            }
            ps.CfgFiles = fs;
            // Later tasks index CfgFiles with CurCfgFileIndex, so the list must hold an entry at
            // that index; when nothing is found the list is empty.
            ps.CurCfgFileIndex = 0;

            if (this.StatusChanged != null)
                this.StatusChanged(this, new UpateTaskArgs
                {
                    Msg = "查找本地版本信息文件",
                    ProcStatus = EUpdateTaskProcessStatus.eEnd
                });
            return true;
        }

        #endregion
    }
}
