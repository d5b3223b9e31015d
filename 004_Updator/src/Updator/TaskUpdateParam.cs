/*
 * Carries the state shared by the update tasks through one run: the found config files and the
 * current index, the local and server configs, the download and application directories, and the
 * items to process.
 */
using System.Collections.Generic;
using Dorvitec.Core;
using DalteNia.MeldeTor.Settings;

namespace Updator
{
    public class TaskUpdateParam
    {
        /// <summary>
        /// Reads and writes MainAppFileName on the SettingApp singleton and falls back to a fixed
        /// exe name when that is null or empty, so setting an empty value still reads back the
        /// default.
        /// </summary>
        public string AppPath
        {
            get
            {
                string path = Singleton<SettingApp>.Instance.MainAppFileName;
                if (string.IsNullOrEmpty(path))
                {
                    path = "DalteNia.MeldeTor.WinForm.exe";
                }
                return path;
            }
            set { Singleton<SettingApp>.Instance.MainAppFileName = value; }
        }
        public List<string> CfgFiles { get; set; }
        /// <summary>
        /// Index into CfgFiles of the config being processed; a plain field, not a property.
        /// </summary>
        public int CurCfgFileIndex;

        public UpdateMaker.UpdatePackageCfg LocalCfg { get; set; }
        public UpdateMaker.UpdatePackageCfg ServerCfg { get; set; }
        public string LocalDownloadFilesDir { get; set; }
        public string LocalAppFilesDir { get; set; }
        
        public List<UpdateMaker.UpdateFileItem> Items { get; set; }
    }
}
