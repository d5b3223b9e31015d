/*
 * Loads the settings store shared through Singleton<UIniCfg> from DALLAVEX.ini in the application
 * directory.
 */
using Dorvitec.Core;
using System.IO;

namespace DalteNia.MeldeTor.Service.Settings
{
    public class InitSettingFile
    {
        public static void Init()
        {
            Singleton<UIniCfg>.Instance.Load(Path.Combine(UDirectory.GetAppDirectory(), "DALLAVEX.ini"));
        }
    }
}
