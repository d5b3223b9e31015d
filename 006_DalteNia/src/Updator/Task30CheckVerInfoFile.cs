/*
 * Update step that compares the server's file list with the local application folder and collects
 * the files that need action. Each server item is resolved under LocalAppFilesDir and ignored if
 * it would land outside it. Remove items count while the file still exists, force-update items
 * when the local MD5 differs, and plain items when the file is missing. A non-empty result is
 * written to updateitems.log and makes Run return true, so the return value means an update is
 * needed, not that the step succeeded.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using UpdateMaker;
using UpdateMaker.Utils;
using Dorvitec.Core;
namespace Updator
{
    public class Task30CheckVerInfoFile : IUpdateTask
    {
        public string Name
        {
            get
            {
                return "Task30CheckVerInfoFile";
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

        /// <summary>
        /// True when the server time is the same as or later than the local file's last change
        /// time.
        /// </summary>
        bool CheckBuildTime(DateTime Serverfiletime, string localfile) 
        {
            var t2 =Dorvitec.Core.AssembleHelper.GetLastChangedTime(localfile);
            return Serverfiletime >= t2;
        }

        /// <summary>
        /// Both paths are made absolute and the base gets a trailing separator, so C:\AppOld never
        /// counts as inside C:\App, and a relative path like ..\x.dll resolves outside and gives
        /// false; an empty base means the current directory.
        /// </summary>
        static bool IsUnderDirectory(string baseDir, string path)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Linear search by exact, case-sensitive relative path; a null list or no match gives
        /// null.
        /// </summary>
        static UpdateFileItem GetByFileName(BindingList<UpdateFileItem> items, string fname)
        {
            if (items != null)
            {
                foreach (var i in items)
                {
                    if (i.FileRelPath == fname)
                        return i;
                }
            }
            return null;
        }
        public bool Run(object param)
        {
            
            TaskUpdateParam t = param as TaskUpdateParam;
            this.StatusChanged?.Invoke(this, new UpateTaskArgs() { Msg = "比较服务器版本与本地版本", ProcStatus = EUpdateTaskProcessStatus.eStart });
            bool needUpdate = true;
            // Items is reset before the null check, so a missing server config also leaves an
            // empty list behind.
            t.Items = new List<UpdateFileItem>();
            if (t.ServerCfg == null) return false;
            
            foreach (UpdateFileItem i in t.ServerCfg.Items)
            {
                var localpath = Path.Combine(t.LocalAppFilesDir, i.FileRelPath);
                if (!IsUnderDirectory(t.LocalAppFilesDir, localpath))
                {
                    continue;
                }
                if (i.Ope == EUpdateFileOpe.eRemove)
                {
                    // A file to remove counts only while it is still there.
                    if (File.Exists(localpath))
                        t.Items.Add(i);
                    continue;
                }
                if (i.Ope == EUpdateFileOpe.eForceUpdate)
                {
                    if (i.FileMD5 != Hasher.HashFile(localpath, HashType.MD5))
                        t.Items.Add(i);
                    continue;
                }
                if (i.Ope == EUpdateFileOpe.eNone)
                {
                    if (!File.Exists(localpath))
                    {
                        t.Items.Add(i);
                        continue;
                    }
                    continue;

                }
                // Any other operation value adds nothing.
                continue;
               
            }
            if (t.Items.Count > 0)
            {
                // The whole parameter object is written relative to the current directory, not to
                // the app folder.
                USerialize.ToXML<TaskUpdateParam>(t, "updateitems.log");
                needUpdate = true;
            }
            else 
            {
                needUpdate = false;
            }
           
            this.StatusChanged?.Invoke(this, new UpateTaskArgs() { Msg = "比较服务器版本与本地版本", ProcStatus = EUpdateTaskProcessStatus.eEnd });
            return needUpdate;
        }

    }
}
