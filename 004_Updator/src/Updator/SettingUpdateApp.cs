/*
 * Keeps the updater window's title in the shared INI configuration, under section SettingUpdateApp
 * and key Title. A missing or empty value reads back as the built-in default title, and Name
 * always returns one fixed label.
 */
using System;
using Dorvitec.Core;

namespace Updator
{
    [Serializable]
    [TSettingAttribue]
    public class SettingUpdateApp : ITSetting
    {
        /// <summary>
        /// 更新程序窗口标题
        /// </summary>
        public string Title
        {
            get
            {
                var tmp = Singleton<UIniCfg>.Instance.GetValue("SettingUpdateApp", "Title", "");
                if (string.IsNullOrEmpty(tmp))
                {
                    tmp = "软件更新";
                }
                return tmp;
            }
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingUpdateApp", "Title", value.ToString());
            }
        }

        public string Name
        {
            get { return "更新程序"; }
        }
    }
}
