/*
 * First update step: collects every local version config file so that later steps can handle them
 * one at a time. It stores the list in the shared TaskUpdateParam and resets the current index to
 * zero, reporting start and end through StatusChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dorvitec.Core;
using UpdateMaker;
using DalteNia.MeldeTor.Settings;
namespace Updator
{
    public class Task10UpdateCfgFileFinder : IUpdateTask
    {
        public string Name
        {
            get
            {
                return "查找本地版本配置文件";
            }
        }
        public string Description
        {
            get
            {
                return this.Name;
            }
        }

        public event EventHandler<UpateTaskArgs> StatusChanged;

        public object GetResult()
        {
            return null;
        }
        public bool Run(object param)
        {
            TaskUpdateParam t = param as TaskUpdateParam;
            this.StatusChanged?.Invoke(this, new UpateTaskArgs() { Msg = "查找本地版本信息文件", ProcStatus = EUpdateTaskProcessStatus.eStart});
            var files = UDirectory.GetAllSubFiles("."
           ,"*.*");

            // Paths containing the download temp folder name are excluded, so downloaded server
            // copies are never taken for local configs.
            var lst = files.Where(o => o.EndsWith(".verinfo.cfg") && o.IndexOf(UpdateFileConsts.DownloadTmp) == -1).ToList();
            
            // The first path containing update, matched case-sensitively, is moved to the end: the
            // list a, update, b becomes a, b, update. Only that one file is moved.
            if (lst.Where(o=>o.IndexOf("update")!=-1).Count() > 0)
            {
                var t1 = lst.Where(o => o.IndexOf("update") != -1).First();
                lst.Remove(t1);
                lst.Add(t1);
            }
            t.CfgFiles= lst;
            t.CurCfgFileIndex = 0;
            this.StatusChanged?.Invoke(this, new UpateTaskArgs() { Msg = "查找本地版本信息文件", ProcStatus = EUpdateTaskProcessStatus.eEnd });
            return true;
        }

    }
}
