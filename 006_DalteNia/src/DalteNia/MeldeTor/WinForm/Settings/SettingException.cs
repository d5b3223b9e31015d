/*
 * Exposes a single INI-backed flag, ReportWeb, which decides whether Program's global exception
 * handlers pass errors to the logger.
 */
using System;
using Dorvitec.Core;

namespace DalteNia.MeldeTor.WinForm.Settings
{
    //异常
    [Serializable]
    [TSettingAttribue]
    public class SettingException : ITSetting
    {
        /// <summary>
        /// 是否记录未处理的异常
        /// </summary>
        public bool ReportWeb
        {
            get
            {
                bool val = Singleton<UIniCfg>.Instance.GetValue("SettingException", "ReportWeb", "").ToBool() ;
                return val;
            }
            set
            {
                // Stored as the text of bool.ToString, which is "True" or "False".
                Singleton<UIniCfg>.Instance.SetValue("SettingException", "ReportWeb", value.ToString());

            }
        }
        public string Name => "异常";
    }
}
