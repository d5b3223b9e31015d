/*
 * Update step that fetches the server's version config for the current local config file. It reads
 * the local config at CfgFiles[CurCfgFileIndex], downloads Product.verinfo.cfg from that config's
 * package URL into a per-product temp folder and parses it. Only when both files have been read
 * does it store both configs and both directories in the TaskUpdateParam for the comparison step.
 * Download progress and errors are forwarded as StatusChanged events.
 */
using System;
using System.IO;
using Dorvitec.Core.Network;
using Dorvitec.Core;
using UpdateMaker;
using DalteNia.MeldeTor.Settings;
namespace Updator
{
    public class Task20DownLoadVerInfoFile : IUpdateTask
    {
        HttpDownloader _http;
        public string Name
        {
            get
            {
                return "Task20DownLoadVerInfoFile";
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

        public bool Run(object param)
        {
            this.StatusChanged?.Invoke(this, new UpateTaskArgs() { Msg = "下载服务器版本信息文件", ProcStatus = EUpdateTaskProcessStatus.eStart });
            
            TaskUpdateParam t = param as TaskUpdateParam;
            // Needs the finder step to have filled CfgFiles and an index inside its range.
            var curcfg =USerialize.FromXML<UpdateMaker.UpdatePackageCfg>(t.CfgFiles[t.CurCfgFileIndex]);
            // The folder that holds the local config becomes the application folder the later
            // steps work on.
            string dir =Path.GetDirectoryName( t.CfgFiles[t.CurCfgFileIndex]);
            // With package URL P and product App, the file requested is P/App.verinfo.cfg.
            var url = curcfg.URLPackage + "/" + curcfg.Product + ".verinfo.cfg";
            var dirtmp = Path.Combine(UpdateFileConsts.DownloadTmp,curcfg.Product);
            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(dirtmp);
            var dirtmpfile = Path.Combine(dirtmp, curcfg.Product + ".verinfo.cfg");
            _http = new HttpDownloader();
            _http.DownloadProgressed += _http_DownloadProgressed;
            bool ret = _http.Download(url,dirtmpfile, int.MaxValue);
            // Detached once Download returns, so this task's handler is not left on the
            // downloader.
            _http.DownloadProgressed -= _http_DownloadProgressed;
            // A failed download returns false and leaves every TaskUpdateParam field as it was.
            if (!ret)
                return ret;
            UpdatePackageCfg server = null;
            try
            {
                server = USerialize.FromXML<UpdatePackageCfg>(dirtmpfile);
            }
            catch (Exception ex) 
            {
                // The exception text is appended to the message so the status line carries the
                // parse error.
                this.StatusChanged?.Invoke(this, new UpateTaskArgs() { Msg = "下载服务器版本信息文件" + ex.ToString(), ProcStatus = EUpdateTaskProcessStatus.eEnd, 
                    RunningRusult = EUpdateTaskRunningResult.eError});
                ret = false;
                return ret;
            }
    
            // These four fields are set only after both configs have been read successfully.
            t.LocalCfg = curcfg;
            t.ServerCfg = server;
            t.LocalDownloadFilesDir = dirtmp;
            t.LocalAppFilesDir = dir;
            this.StatusChanged?.Invoke(this, new UpateTaskArgs() { Msg = "下载服务器版本信息文件", ProcStatus = EUpdateTaskProcessStatus.eEnd });
            
            return true;
        }
        /// <summary>
        /// Progress events report the running byte total; an error event reports the file name and
        /// message and is marked as the end.
        /// </summary>
        void _http_DownloadProgressed(object sender, HttpDownloaderArgs e)
        {
            if (!e.HasErr)
            {
                this.StatusChanged?.Invoke(this, new UpateTaskArgs() { Msg = "下载服务器版本信息文件" + e.SumDownLoad.ToString() + "Bytes",
                    ProcStatus = EUpdateTaskProcessStatus.eProcessing });
            }
            else 
            {
                this.StatusChanged?.Invoke(this, new UpateTaskArgs() { Msg = "下载服务器版本信息文件 " + e.FileName+ " 出错:\n" + e.ErrMsg,
                    ProcStatus = EUpdateTaskProcessStatus.eEnd });
            }
        }
    }
}
