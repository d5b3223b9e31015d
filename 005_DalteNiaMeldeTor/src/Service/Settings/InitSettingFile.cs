using Dorvitec.Core;
using System.IO;

namespace DalteNia.MeldeTor.Service.Settings
{
    public class InitSettingFile
    {
        /// <summary>
        /// 初始化全局配置
        /// </summary>
        public static void Init()
        {
            // Loads the INI file from the application directory into the shared UIniCfg singleton.
            // SettingApp properties then read their values from it.
            Singleton<UIniCfg>.Instance.Load(Path.Combine(UDirectory.GetAppDirectory(),"DALLAVEX.ini"));
        }
    }
}
