/*
 * Applies the queued items to the application directory. Forced updates overwrite the target with
 * the downloaded copy, eNone items are copied only when the target is missing, and removals delete
 * the target if it is present. Targets outside LocalAppFilesDir are skipped, as are sources
 * outside LocalDownloadFilesDir for items that are not removals. A forced update whose source ends
 * with "updator.exe" is also skipped.
 */
using System;
using Dorvitec.Core;
using System.IO;
using UpdateMaker;

namespace Updator
{
    public class Task50LocalFileSync : IUpdateTask
    {
        #region IUpdateTask 成员

        public string Name
        {
            get { return "Task50LocalFileSync"; }
        }

        public string Description
        {
            get { return this.Name; }
        }

        public event EventHandler<UpateTaskArgs> StatusChanged;

        public bool Run(object param)
        {
            TaskUpdateParam ps = param as TaskUpdateParam;
            foreach (UpdateFileItem fi in ps.Items)
            {
                string src = Path.Combine(ps.LocalDownloadFilesDir, fi.FileRelPath);
                string des = Path.Combine(ps.LocalAppFilesDir, fi.FileRelPath);
                if (!IsUnderDir(ps.LocalAppFilesDir, des)) continue;
                // A removal has no downloaded source, so only its target path is checked.
                if (fi.Ope != EUpdateFileOpe.eRemove && !IsUnderDir(ps.LocalDownloadFilesDir, src)) continue;
                if (this.StatusChanged != null)
                    this.StatusChanged(this, new UpateTaskArgs
                    {
                        Msg = "同步文件" + fi.FileRelPath,
                        ProcStatus = EUpdateTaskProcessStatus.eStart
                    });
                // Runs for every item, removals included, before the operation is chosen.
                Directory.CreateDirectory(Path.GetDirectoryName(des));
                if (fi.Ope == EUpdateFileOpe.eForceUpdate)
                {
                    // The path is lowercased first, so any letter case of the name matches. The
                    // continue also skips this item's end status event.
                    if (src.ToLower().EndsWith("updator.exe")) continue;
                    File.Copy(src, des, true);
                }
                if (fi.Ope == EUpdateFileOpe.eRemove)
                {
                    if (File.Exists(des))
                        File.Delete(des);

                }
                if (fi.Ope == EUpdateFileOpe.eNone)
                {
                    // An existing target is left untouched, which matches Task30 queuing eNone
                    // items only when the file is absent.
                    if (!File.Exists(des)){
                    File.Copy(src, des, true);
                    }
                }
                if (this.StatusChanged != null)
                    this.StatusChanged(this, new UpateTaskArgs
                    {
                        Msg = "同步文件" + fi.FileRelPath,
                        ProcStatus = EUpdateTaskProcessStatus.eEnd
                    });
            }
            return true;
        }

        /// <summary>
        /// Same containment check as in Task40DownLoadFiles: full paths are compared, ignoring
        /// case, against the base plus a trailing separator.
        /// </summary>
        private static bool IsUnderDir(string baseDir, string path)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        #endregion
    }
}
