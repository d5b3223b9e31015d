/*
 * Downloads each non-removed file of the package list from the server package folder into the
 * local download folder and checks it against its listed MD5. A fresh downloader is made for each
 * file, and its progress events are passed on as status messages with a readable byte count. A
 * failed download, or three hash mismatches in a row for one file, stops the whole run with false.
 * Paths that resolve outside the download folder are skipped.
 */
using System;
using System.IO;
using Dorvitec.Core;
using Dorvitec.Core.Network;
using UpdateMaker;
using UpdateMaker.Utils;

namespace Updator
{
    public class Task40DownLoadFiles : IUpdateTask
    {
        #region Member
        HttpDownloader _http;
        public string Name
        {
            get
            {
                return "Task40DownLoadFiles";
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

        /// <summary>
        /// Keeps the text after the last backslash for messages: "bin\a.dll" gives "a.dll". Forward
        /// slashes are not split.
        /// </summary>
        static string _getSortFileName(string fname)
        {
            int idx = fname.LastIndexOf("\\");
            if (idx != -1)
            {
                return fname.Substring(idx + 1);
            }
            return fname;
        }

        /// <summary>
        /// True when path resolves inside dir. The added trailing separator stops "C:\dl2\x" from
        /// matching the root "C:\dl"; an empty dir means the current folder.
        /// </summary>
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
                if (item.Ope == EUpdateFileOpe.eRemove)
                {
                    // 不用处理
                    continue;
                }
               
                _http = new HttpDownloader();
                _http.DownloadProgressed += _http_DownloadProgressed;
                StatusChanged?.Invoke(this, new UpateTaskArgs { Msg = "下载文件" + _getSortFileName(item.FileRelPath), ProcStatus = EUpdateTaskProcessStatus.eStart });

                // The relative path goes into the address as stored, backslashes included.
                string url = p.ServerCfg.URLPackage + "/" +  item.FileRelPath;
                string fname = Path.Combine(p.LocalDownloadFilesDir, item.FileRelPath);
                // An entry whose ".." parts climb out of the download folder is skipped, with its
                // handler unhooked, before any folder is created for it.
                if (!_isUnderDir(p.LocalDownloadFilesDir, fname))
                {
                    _http.DownloadProgressed -= _http_DownloadProgressed;
                    continue;
                }
                Directory.CreateDirectory(  Path.GetDirectoryName( fname) );

                // Downloads the same file again until its hash matches: three mismatches bring
                // tryCnt to 3 and fail the run, while a match on the second try moves on to the
                // next file.
                int tryCnt = 0;
                while(true)
                {
                    bool downresult= _http.Download(url, fname, int.MaxValue);
                    // A failed download ends the whole task at once, and later files are not
                    // fetched.
                    if (!downresult)
                        return downresult;

                    string downMD5 = Hasher.HashFile(fname, HashType.MD5);

                    // The hash texts are compared exactly, so the listed MD5 must have the same
                    // case and format that Hasher produces.
                    if (downMD5 == item.FileMD5)
                    {
                        tryCnt = 0;
                        break;
                    }
                    
                    tryCnt++;
                    if (tryCnt == 3)
                    {
                        return false;
                    }
                }

                _http.DownloadProgressed -= _http_DownloadProgressed;
                StatusChanged?.Invoke(this, new UpateTaskArgs { Msg = "下载文件" + _getSortFileName(item.FileRelPath), ProcStatus = EUpdateTaskProcessStatus.eEnd });
            }
            return true;
        }
        

      
        void _http_DownloadProgressed(object sender, HttpDownloaderArgs e)
        {
            if (!e.HasErr)
            {
                this.StatusChanged?.Invoke(this, new UpateTaskArgs { Msg = "下载文件 " + _getSortFileName(e.FileName) + ":" + toReadableBytes(e.SumDownLoad) ,ProcStatus=EUpdateTaskProcessStatus.eProcessing});
            }
            else
            {
                this.StatusChanged?.Invoke(this, new UpateTaskArgs { Msg = "下载文件 " + _getSortFileName(e.FileName) + " 出错:\n" + e.ErrMsg ,ProcStatus=EUpdateTaskProcessStatus.eEnd});
            }
        }

        /// <summary>
        /// Whole bytes below 1024, then kilobytes, then megabytes, each with two decimals in the
        /// current culture: 1536 gives "1.50kb" and 3145728 gives "3.00Mb".
        /// </summary>
        static string toReadableBytes(int bytes)
        {
            if (bytes < 1024)
                return bytes.ToString() + "bytes";
            if (bytes/1024 < 1024)
                return string.Format("{0:F}", bytes / 1024f) + "kb";

            return string.Format("{0:F}", bytes / 1024f/1024f) + "Mb";
        }

   
    }
}
