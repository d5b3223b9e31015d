/*
 * Applies the downloaded files to the application folder according to each entry's operation.
 * eForceUpdate copies over the existing file, eRemove deletes the local file, and eNone copies
 * only when the app doesn't have the file yet. Entries whose source or target would resolve
 * outside its folder are skipped. It runs after Task40DownLoadFiles, which doesn't download
 * eRemove entries, and it returns true unless an exception escapes.
 */
using System;
using System.IO;
using UpdateMaker;

namespace Updator
{
    public class Task50LocalFileSync : IUpdateTask
    {
        #region Member
        public string Name
        {
            get
            {
                return "Task50LocalFileSync";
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

        static bool _isUnderDir(string dir, string path)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "." : dir);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
      
        public bool Run(object param)
        {

            TaskUpdateParam p = param as TaskUpdateParam;
            foreach (var item in p.Items)
            {
                StatusChanged?.Invoke(this, new UpateTaskArgs { Msg="同步文件" + item.FileRelPath, ProcStatus = EUpdateTaskProcessStatus.eStart });

                string sfrom = Path.Combine(p.LocalDownloadFilesDir, item.FileRelPath);
                string sto = Path.Combine(p.LocalAppFilesDir, item.FileRelPath);
                // Both paths must stay inside their base folders. An entry such as "..\x" is
                // passed over after its start message and gets no end message.
                if (!_isUnderDir(p.LocalDownloadFilesDir, sfrom) || !_isUnderDir(p.LocalAppFilesDir, sto))
                {
                    continue;
                }
                Directory.CreateDirectory(  Path.GetDirectoryName (sto ));
                if (item.Ope == EUpdateFileOpe.eForceUpdate)
                {
                    // The updater's own exe is left to TaskUpdateUpdator, which copies it in its
                    // own step. Because this is a suffix test, "myupdator.exe" is passed over as
                    // well.
                    if (sfrom.ToLower().EndsWith("updator.exe"))
                    {
                        continue;
                    }
                    File.Copy(sfrom, sto, true);
                }
                if (item.Ope == EUpdateFileOpe.eRemove)
                {
                    if(File.Exists(sto))
                        File.Delete(sto);
                }
                // eNone keeps an existing local file, such as an .ini that FromFileExt marked
                // eNone, and supplies the file only when it is missing.
                if (item.Ope == EUpdateFileOpe.eNone)
                {
                    if (!File.Exists(sto))
                    {
                        File.Copy(sfrom, sto, true);
                    }
                }
                StatusChanged?.Invoke(this, new UpateTaskArgs { Msg="同步文件" + item.FileRelPath, ProcStatus = EUpdateTaskProcessStatus.eEnd });
            }

            return true;
        }
    }
}
