/*
 * Downloads each queued item other than removals from the server package URL into the local
 * download directory and checks it against the item's MD5. A file whose MD5 does not match is
 * downloaded again. The task fails after three mismatches for one file, or at the first failed
 * download. Items whose relative path resolves outside the download directory are skipped.
 */
using System;
using System.IO;
using Dorvitec.Core.Network;
using Updator;
using UpdateMaker;
using UpdateMaker.Utils;

namespace Updator
{
    public class Task40DownLoadFiles : IUpdateTask
    {
        HttpDownloader _http;

        #region IUpdateTask 成员

        public string Name
        {
            get { return "Task40DownLoadFiles"; }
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
                if (fi.Ope == EUpdateFileOpe.eRemove) continue;
                // Paths are compared after full resolution, so a FileRelPath such as "../x.dll"
                // lands outside LocalDownloadFilesDir and the item is skipped.
                if (!IsUnderDir(ps.LocalDownloadFilesDir, Path.Combine(ps.LocalDownloadFilesDir, fi.FileRelPath))) continue;
                // Each file gets a new downloader with its own handler subscription.
                _http = new HttpDownloader();
                _http.DownloadProgressed += new EventHandler<HttpDownloaderArgs>(_http_DownloadProgressed);

                if (this.StatusChanged != null)
                    this.StatusChanged(this, new UpateTaskArgs
                    {
                        Msg = "下载文件" + fi.FileRelPath,
                        ProcStatus = EUpdateTaskProcessStatus.eStart
                    });


                // The relative path is appended to the server URL unchanged, so the remote layout
                // and the local layout match.
                string remotePath = ps.ServerCfg.URLPackage + "/" + fi.FileRelPath;

                string lp = Path.Combine(ps.LocalDownloadFilesDir, fi.FileRelPath);

                // Creates any nested folders in the relative path before the download writes the
                // file.
                Directory.CreateDirectory(Path.GetDirectoryName(lp));
                int cSum = 0;
                // Example: two mismatches leave cSum at 2 and the download runs again; a third
                // mismatch sets cSum to 3 and the task returns false. A match at any point resets
                // cSum and leaves the loop.
                while (true)
                {
                    bool ok = _http.Download(remotePath, lp, int.MaxValue);
                    if (!ok) return ok;
                    if (Hasher.HashFile(lp, HashType.MD5) == fi.FileMD5)
                    {
                        cSum = 0;
                        break;
                    }
                    cSum++;
                    if (cSum == 3) return false;
                }

                _http.DownloadProgressed -= new EventHandler<HttpDownloaderArgs>(_http_DownloadProgressed);
                if (this.StatusChanged != null)
                    this.StatusChanged(this, new UpateTaskArgs
                    {
                        Msg = "下载文件" + fi.FileRelPath,
                        ProcStatus = EUpdateTaskProcessStatus.eEnd
                    });
            }
            return true;
        }

        /// <summary>
        /// Resolves both paths to absolute form and checks, ignoring case, that path starts with
        /// baseDir plus a trailing separator; an empty baseDir stands for the current directory.
        /// The separator stops a sibling such as "dl2" from counting as under "dl", and the base
        /// directory itself does not count as under itself.
        /// </summary>
        private static bool IsUnderDir(string baseDir, string path)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Forwards a processing event with the file name and byte count, or an end event carrying
        /// the error message.
        /// </summary>
        void _http_DownloadProgressed(object sender, HttpDownloaderArgs e)
        {
            if (!e.HasErr)
            {
                if (this.StatusChanged == null) return;

                this.StatusChanged(this, new UpateTaskArgs
                {
                    Msg = "下载服务器文件 " + e.FileName + ":" + e.SumDownLoad.ToString() + "bytes",
                    ProcStatus = EUpdateTaskProcessStatus.eProcessing
                });
            }
            else
            {
                if (this.StatusChanged != null)
                    this.StatusChanged(this, new UpateTaskArgs { Msg = "下载服务器文件 " + e.FileName + " 出错:\n" + e.ErrMsg, ProcStatus = EUpdateTaskProcessStatus.eEnd });
            }
        }

        #endregion
    }
}
