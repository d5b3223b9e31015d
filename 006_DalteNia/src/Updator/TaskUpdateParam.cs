/*
 * Shared state passed from one update task to the next. The config finder fills CfgFiles and
 * resets CurCfgFileIndex, the download step adds LocalCfg, ServerCfg and both directories, and the
 * check step fills Items. A task that runs before the step that fills its inputs sees those
 * members still unset.
 */
using System.Collections.Generic;
using UpdateMaker;
using Dorvitec.Core;
using DalteNia.MeldeTor.Settings;

namespace Updator
{
    public class TaskUpdateParam
    {
        /// <summary>
        /// 应用程序的文件名
        /// </summary>
        public string AppPath
        {
            // Reads through to the application settings; when nothing is stored there it falls
            // back to the main WinForm executable's file name.
            get
            {
                var apppath = SettingApp.Instance.MainAppFileName;
                if (string.IsNullOrEmpty(apppath))
                {
                    apppath = "DalteNia.MeldeTor.WinForm.exe";
                }
                return apppath;
            }
            // Writes to the shared settings object, not to this instance, so every TaskUpdateParam
            // sees the new value.
            set
            {
                 SettingApp.Instance.MainAppFileName = value;
            }
        }
        /// <summary>
        /// 所有的本地版本配置文件路径
        /// </summary>
        public List<string> CfgFiles { get; set; }
        
        
        /// <summary>
        /// 本地处理中的版本配置文件序号
        /// </summary>
        public int CurCfgFileIndex;
        
        /// <summary>
        /// 本地版本下载到本地的配置文件
        /// </summary>
        public UpdateMaker.UpdatePackageCfg LocalCfg { get; set; }
        /// <summary>
        /// 服务器端的版本配置文件
        /// </summary>
        public UpdateMaker.UpdatePackageCfg ServerCfg { get; set; }
        /// <summary>
        /// 下载到本地的目录
        /// </summary>
        public string LocalDownloadFilesDir { get; set; }
        /// <summary>
        /// 本地去操作的目录
        /// </summary>
        public string LocalAppFilesDir { get; set; }
        /// <summary>
        /// 编辑相关的更新文件
        /// </summary>
        public List<UpdateFileItem> Items { get; set; }
        
    }
}
