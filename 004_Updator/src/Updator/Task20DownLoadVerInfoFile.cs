/*
 * Reads the local version config at the current index and downloads the server copy of
 * <Product>.verinfo.cfg from the package URL into a per-product folder under the download temp
 * directory, then parses it. On success it fills LocalCfg, ServerCfg, LocalDownloadFilesDir and
 * LocalAppFilesDir for the later tasks. A failed download or an unparsable file returns false and
 * leaves these four unset. _http_DownloadProgressed forwards download progress to StatusChanged.
 */
using System;
using System.IO;
using Dorvitec.Core;
using Updator;
using Dorvitec.Core.Network;
using UpdateMaker;

namespace Updator
{
    public class Task20DownLoadVerInfoFile : IUpdateTask
    {
        HttpDownloader _http;

        #region IUpdateTask 成员

        public string Name
        {
            get { return "Task20DownLoadVerInfoFile"; }
        }

        public string Description
        {
            get { return this.Name; }
        }

        public event EventHandler<UpateTaskArgs> StatusChanged;

        public bool Run(object param)
        {

            if (this.StatusChanged != null)
                this.StatusChanged(this, new UpateTaskArgs
                {
                    Msg = "下载服务器版本信息文件",
                    ProcStatus = EUpdateTaskProcessStatus.eStart
                });


            TaskUpdateParam ps = param as TaskUpdateParam;
            // Requires CfgFiles to hold an entry at CurCfgFileIndex; that entry decides which
            // product is being updated.
            UpdatePackageCfg localcfg = USerialize.FromXML<UpdatePackageCfg>(ps.CfgFiles[ps.CurCfgFileIndex]);
            // The folder holding the local config becomes the application directory, and Task50
            // later syncs files relative to it.
            string Localpath = Path.GetDirectoryName(ps.CfgFiles[ps.CurCfgFileIndex]);
                // Example: URLPackage "U" and Product "App" give the remote path
                // "U/App.verinfo.cfg", which is saved as "<DownloadTmp>/App/App.verinfo.cfg".
                string remotePath = localcfg.URLPackage + "/" + localcfg.Product + ".verinfo.cfg";
                string ldir = Path.Combine(UpdateFileConsts.DownloadTmp, localcfg.Product);
                Directory.CreateDirectory(ldir);
                string lp = Path.Combine(ldir, localcfg.Product + ".verinfo.cfg");

                _http = new HttpDownloader();
                _http.DownloadProgressed += new EventHandler<HttpDownloaderArgs>(_http_DownloadProgressed);
                // The handler is detached before the result is checked, so it is also removed when
                // the download fails.
                bool ok = _http.Download(remotePath, lp, int.MaxValue);
                _http.DownloadProgressed -= new EventHandler<HttpDownloaderArgs>(_http_DownloadProgressed);
                if (!ok)
                {
                    return ok;
                }

                UpdatePackageCfg cfg = null;
                try
                {
                    // A parse failure raises an error status carrying the exception text and ends
                    // the task with false.
                    cfg = USerialize.FromXML<UpdatePackageCfg>(lp);
                }
                catch (Exception e)
                {

                    if (this.StatusChanged != null)
                        this.StatusChanged(this, new UpateTaskArgs { Msg = "下载服务器版本信息文件" + e.ToString(), ProcStatus = EUpdateTaskProcessStatus.eEnd, RunningRusult = EUpdateTaskRunningResult.eError });
                    ok = false;
                    return ok;
                }

                // These are assigned only after both configs have been read successfully.
                ps.LocalCfg = localcfg;
                ps.ServerCfg = cfg;
                ps.LocalDownloadFilesDir = ldir;
                ps.LocalAppFilesDir = Localpath;
            if (this.StatusChanged != null)
                this.StatusChanged(this, new UpateTaskArgs
                {
                    Msg = "下载服务器版本信息文件",
                    ProcStatus = EUpdateTaskProcessStatus.eEnd
                });
            return true;

        }
        /// <summary>
        /// Turns downloader callbacks into StatusChanged events: a processing event with the bytes
        /// downloaded so far, or an end event carrying the file name and error message.
        /// </summary>
        void _http_DownloadProgressed(object sender, HttpDownloaderArgs e)
        {

            if (!e.HasErr)
            {
                if (this.StatusChanged != null)
                    this.StatusChanged(this, new UpateTaskArgs
                    {
                        Msg = "下载服务器版本信息文件" + e.SumDownLoad.ToString() + "Bytes",
                        ProcStatus = EUpdateTaskProcessStatus.eProcessing
                    });

            }
            else
            {
                if (this.StatusChanged != null)
                    this.StatusChanged(this, new UpateTaskArgs { Msg = "下载服务器版本信息文件 " + e.FileName + " 出错:\n" + e.ErrMsg, ProcStatus = EUpdateTaskProcessStatus.eEnd });
            }
        }
        #endregion
    }
}
