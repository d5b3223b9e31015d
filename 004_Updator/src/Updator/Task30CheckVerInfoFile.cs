/*
 * Compares the server config's file list with the local application directory. It collects the
 * items that need action into ps.Items and returns true only when that list is non-empty. It needs
 * ServerCfg and LocalAppFilesDir to be set; when ServerCfg is null it returns false, after
 * ps.Items has already been reset to an empty list.
 */
using System;
using System.Collections.Generic;
using UpdateMaker.Utils;
using System.IO;
using Dorvitec.Core;
using UpdateMaker;
using System.ComponentModel;

namespace Updator
{
    public class Task30CheckVerInfoFile : IUpdateTask
    {
        #region IUpdateTask 成员

        public string Name
        {
            get { return "Task30CheckVerInfoFile"; }
        }

        public string Description
        {
            get { return this.Name; }
        }

        public event EventHandler<UpateTaskArgs> StatusChanged;
        /// <summary>
        /// True when the given server time is not earlier than the last-changed time that
        /// AssembleHelper reports for the local file.
        /// </summary>
        bool CheckBuildTime(DateTime Serverfiletime, string localfile)
        {
            DateTime time = AssembleHelper.GetLastChangedTime(localfile);
            return Serverfiletime >= time;
        }
        /// <summary>
        /// Linear search by exact, case-sensitive FileRelPath; returns null for a null list or when
        /// nothing matches.
        /// </summary>
        static UpdateFileItem GetByFileName(BindingList<UpdateFileItem> items, string fname)
        {
            if (items != null)
            {
                foreach (UpdateFileItem it in items)
                {
                    if (it.FileRelPath == fname) return it;
                }
            }
            return null;
        }
        public bool Run(object param)
        {
            bool hasNewVer = false;
            TaskUpdateParam ps = param as TaskUpdateParam;

            if (StatusChanged != null)
                StatusChanged(this, new UpateTaskArgs
                {
                    Msg = "比较服务器版本与本地版本",
                    ProcStatus = EUpdateTaskProcessStatus.eStart
                });

            ps.Items = new List<UpdateFileItem>();

            if (ps.ServerCfg == null) return false;
            // Per operation: eForceUpdate is queued when the local file's MD5 differs from the
            // server's FileMD5, and eNone only when the local file is absent. An item with any
            // other Ope value is never queued.
            foreach (UpdateFileItem item in ps.ServerCfg.Items)
            {
                string f = Path.Combine(ps.LocalAppFilesDir,item.FileRelPath);
                // A file to remove counts only while it is still there.
                if (item.Ope == EUpdateFileOpe.eRemove && File.Exists(f))
                {
                    ps.Items.Add(item);
                }
                if (item.Ope == EUpdateFileOpe.eForceUpdate)
                {
                    // Uses ordinal string equality, so the computed hash text must match FileMD5
                    // exactly, including letter case.
                    if (item.FileMD5 != Hasher.HashFile(f, HashType.MD5))
                        ps.Items.Add(item);
                    
                }
                if (item.Ope == EUpdateFileOpe.eNone)
                {
                    if (!File.Exists(f))
                    {
                        ps.Items.Add(item);
                    }
                }
            }
            if (ps.Items.Count > 0)
            {
                hasNewVer = true;
            }
            else
            {
                hasNewVer = false;
            }

            if (StatusChanged != null)
                StatusChanged(this, new UpateTaskArgs
                {
                    Msg = "比较服务器版本与本地版本",
                    ProcStatus = EUpdateTaskProcessStatus.eEnd
                });
            return hasNewVer;
        }
        #endregion
    }
}
