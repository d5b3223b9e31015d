/*
 * Refreshes the updater's own exe once a check finds updates. For an entry whose relative path is
 * exactly updator.exe in any case, it downloads the file into the download folder and then applies
 * the entry's operation to the app folder. Unlike Task40DownLoadFiles it checks no hash. Unlike
 * Task50LocalFileSync it catches a failed forced copy and reports it as an error. A failed
 * download or copy returns false; with no such entry the task returns true.
 */
using System;
using System.IO;
using Dorvitec.Core.Network;
using UpdateMaker;

namespace Updator.Tasks
{
    public class TaskUpdateUpdator : IUpdateTask
    {
        #region Member
        public string Name
        {
            get
            {
                return "TaskUpdateUpdator";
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
        void _http_DownloadProgressed(object sender, HttpDownloaderArgs e)
        {
            if (!e.HasErr)
            {
                this.StatusChanged?.Invoke(this, new UpateTaskArgs { Msg = "下载" + e.FileName, ProcStatus = EUpdateTaskProcessStatus.eProcessing });
            }
            else
            {
                this.StatusChanged?.Invoke(this, new UpateTaskArgs { Msg = "下载服务器文件 " + e.FileName + " 出错:\n" + e.ErrMsg, ProcStatus = EUpdateTaskProcessStatus.eEnd });
            }
        }

        public bool Run(object param)
        {
            //需要检查自身的更新
            TaskUpdateParam p = param as TaskUpdateParam;
            foreach(var item in p.Items)
            {
                if (item.FileRelPath.ToLower() != "updator.exe")
                    continue;

               //下载
                 HttpDownloader http = new HttpDownloader();
                http.DownloadProgressed += _http_DownloadProgressed;
                StatusChanged?.Invoke(this, new UpateTaskArgs { Msg = "下载文件" + item.FileRelPath ,ProcStatus= EUpdateTaskProcessStatus.eStart });

                string url = p.ServerCfg.URLPackage + "/" + item.FileRelPath;
                string fname = Path.Combine(p.LocalDownloadFilesDir,item.FileRelPath);
                Directory.CreateDirectory(Path.GetDirectoryName(fname));
                bool result = http.Download(url, fname,int.MaxValue);
                // A failed download returns false before any copy, so the app's exe stays
                // unchanged.
                if (!result)
                    return result;

                http.DownloadProgressed -= _http_DownloadProgressed;
                StatusChanged?.Invoke(this, new UpateTaskArgs { Msg = "下载文件" + item.FileRelPath , ProcStatus = EUpdateTaskProcessStatus.eEnd });

                //这里要覆盖，因为必须覆盖
                StatusChanged?.Invoke(this, new UpateTaskArgs { Msg = "同步文件" + item.FileRelPath, ProcStatus = EUpdateTaskProcessStatus.eStart });

                string sfrom = Path.Combine(p.LocalDownloadFilesDir, item.FileRelPath);
                string sto = Path.Combine(p.LocalAppFilesDir, item.FileRelPath);
                Directory.CreateDirectory(Path.GetDirectoryName(sto));
                // Overwriting is done here because Task50LocalFileSync skips this exe. A copy
                // failure, such as a file in use, ends the task with an error status.
                if (item.Ope == EUpdateFileOpe.eForceUpdate)
                {
                    try
                    {
                        File.Copy(sfrom, sto, true);
                    }
                    catch (Exception err)
                    {
                        this.StatusChanged?.Invoke(this, new UpateTaskArgs { Msg = "同步文件" + item.FileRelPath + "失败" + Environment.NewLine + err.ToString(), ProcStatus = EUpdateTaskProcessStatus.eEnd, RunningRusult = EUpdateTaskRunningResult.eError });
                        return false;

                    }

                }
                if (item.Ope == EUpdateFileOpe.eRemove)
                {
                    if (File.Exists(sto))
                        File.Delete(sto);
                }
                // eNone copies only when the app folder lacks the exe.
                if (item.Ope == EUpdateFileOpe.eNone)
                {
                    if (!File.Exists(sto))
                    {
                        File.Copy(sfrom, sto, true);
                    }
                }
                StatusChanged?.Invoke(this, new UpateTaskArgs { Msg = "同步文件" + item.FileRelPath, ProcStatus = EUpdateTaskProcessStatus.eEnd });
            }

            return true;
        }
    }
}
