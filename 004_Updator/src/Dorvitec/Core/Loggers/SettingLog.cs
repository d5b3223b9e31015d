/*
 * Log settings, marked with TSettingAttribue. The two flags are read from and written to the INI
 * store under section "SettingLog" on every access and are not cached here. The four name and
 * version properties are held only in memory, and ILoggerMgr.Error reads ModuleName.
 */
using System;

namespace Dorvitec.Core.Loggers
{
    [Serializable]
    [TSettingAttribue]
    public class SettingLog : ITSetting
    {
        public string Name => "SettingLog";

        public bool EnableWebLog
        {
            get
            {
                return Singleton<UIniCfg>.Instance.GetValue("SettingLog", "EnableWebLog", "").ToBool();
            }
            set
            {
                // Stored as bool.ToString(), that is "True" or "False".
                Singleton<UIniCfg>.Instance.SetValue("SettingLog", "EnableWebLog", value.ToString());
            }
        }

        public bool EnableConsole
        {
            get
            {
                return Singleton<UIniCfg>.Instance.GetValue("SettingLog", "EnableConsole", "").ToBool();
            }
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingLog", "EnableConsole", value.ToString());
            }
        }

        public string AppName { get; set; }
        public string AppVersion { get; set; }
        public string ModuleName { get; set; }
        public string ModuleVersion { get; set; }
    }
}
