/*
 * Exposes the main program's settings as typed properties whose values all live in the store
 * returned by Singleton<UIniCfg>.Instance, under section "SettingApp" with one key per property.
 * Apart from the PropertyChanged event the class holds no state, so every instance reads and
 * writes the same entries. Getters turn the stored text into typed values, several of them falling
 * back to a built-in default when the entry is empty, and setters write value.ToString() back.
 * InitSettingFile.Init loads that same store from DALLAVEX.ini. The password goes through UBase64
 * and can only be read back with GetWAPassword. IsTimeOutUpdateCheck combines LastCheckUpdate with
 * RunUpdateCheckAtStartTimeSpan.
 */
using System;

using System.ComponentModel;
using Dorvitec.Core;

namespace DalteNia.MeldeTor.Settings
{
    [Serializable]
    [TSettingAttribue]
    public class SettingApp : ITSetting, INotifyPropertyChanged
    {

        [Browsable(false)]
        public string ClientToken
        {
            get
            {
                var tmp = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "ClientToken", "");
                return tmp;
            }
            set
            {
                // For a null value, value.ToString() throws NullReferenceException, so null cannot
                // clear this entry, but assigning "" does. The other string setters below behave
                // the same way, except WAPassword, which checks for null first.
                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "ClientToken", value.ToString());
            }
        }

        public bool UpdateNeed
        {
            // Returns false only when the current directory path contains "DALLAVEXWinFormDebug"
            // (a case-sensitive match), and true otherwise; nothing is read from the settings
            // store.
            get
            {
                if (UDirectory.GetCurrentDirectory().IndexOf("DALLAVEXWinFormDebug") != -1)
                    return false;
                return true;
            }
        }

        [Browsable(false)]
        public string WebHost
        {
            get
            {
                var tmp = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "WebHost", "");
                // An empty entry yields the built-in host address. That default is returned but
                // not written back, so the stored entry stays empty until a value is assigned.
                if (string.IsNullOrEmpty(tmp))
                {
                    tmp = "http://update.example:8095";
                }
                return tmp;
            }
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "WebHost", value.ToString());
            }
        }

        [DisplayName("最小化到Tray")]
        public bool MintoTray
        {
            get
            {
                bool tmp = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "MintoTray", "").ToBool();
                return tmp;
            }
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "MintoTray", value.ToString());
            }
        }

        /// <summary>
        /// 主程序名称
        /// </summary>
        [Browsable(false)]
        public string MainAppName
        {
            get
            {
                var tmp = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "MainAppName", "");
                return tmp;
            }
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "MainAppName", value.ToString());
            }
        }
        [Browsable(false)]
        public int BarIconSize
        {
            get
            {
                var tmp = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "BarIconSize", "");
                // An empty entry gives 48. Any other text goes to int.Parse, so an entry such as
                // "abc" throws FormatException, and no range check is applied to the number.
                if (string.IsNullOrEmpty(tmp))
                {
                    return 48;
                }
                return int.Parse(tmp);
            }
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "BarIconSize", value.ToString());
            }
        }

        public string AppMutexID
        {
            get
            {
                var tmp = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "AppMutexID", "");
                // An empty entry falls back to "DalteNia.MeldeTor.WinForm" without storing it.
                if (string.IsNullOrEmpty(tmp))
                {
                    tmp = "DalteNia.MeldeTor.WinForm";
                }
                return tmp;
            }
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "AppMutexID", value.ToString());
            }
        }
       

        [DisplayName("显示高级设置")]
        [Browsable(false)]
        public bool ShowAdvSetting
        {
            get
            {
                var tmp = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "ShowAdvSetting", "");
                // Empty means false. The setter writes bool.ToString(), i.e. "True" or "False",
                // which bool.Parse reads back in any letter case; other text such as "1" throws
                // FormatException.
                if (string.IsNullOrEmpty(tmp))
                    return false;
                return bool.Parse(tmp);
            }
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "ShowAdvSetting", value.ToString());
            }
        }

        [Browsable(false)]
        public string WAAccount
        {
            get
            {
                var tmp = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "WAAccount", "");
                return tmp;
            }
            set
            {
                // Comparing with the stored value first means that assigning the current account
                // neither rewrites the entry nor raises PropertyChanged. The event name
                // "WAAccount" must stay equal to the property name for bindings to pick it up.
                if (value != WAAccount)
                {
                    Singleton<UIniCfg>.Instance.SetValue("SettingApp", "WAAccount", value.ToString());
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("WAAccount"));
                }
            }
        }

        public bool EnableFindPlugins
        {
            get
            {
                bool tmp = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "EnableFindPlugins", "").ToBool();
                return tmp;
            }
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "EnableFindPlugins", value.ToString());
            }
        }
        [Browsable(false)]
        public string WAEmail
        {
            get
            {
                var tmp = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "WAEmail", "");
                return tmp;
            }
            set
            {
                // Uses the same change check as WAAccount, but no PropertyChanged is raised for
                // this property.
                if (value != WAEmail)
                {
                    Singleton<UIniCfg>.Instance.SetValue("SettingApp", "WAEmail", value.ToString());
                }
            }
        }
        [Browsable(false)]
        public string WAPassword
        {
            // Never returns the stored text: readers, including anything bound to this property,
            // always get the fixed mask. The real value is available only through GetWAPassword.
            get
            {
                return "******";
            }
            set
            {
                // Null or empty clears the entry by writing "" directly, so UBase64.Encrypt is
                // never called with such a value.
                if (string.IsNullOrEmpty(value))
                {
                    Singleton<UIniCfg>.Instance.SetValue("SettingApp", "WAPassword", "");
                    return;
                }
                string oldpassword = value;
                // Only the output of UBase64.Encrypt is stored; GetWAPassword applies
                // UBase64.Decrypt to get the assigned text back.
                string newencpassword = UBase64.Encrypt(oldpassword);
                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "WAPassword", newencpassword);

            }
        }
        /// <summary>
        /// Reverses the setter: an empty entry is returned as "" without calling Decrypt, and
        /// anything else goes through UBase64.Decrypt.
        /// </summary>
        public string GetWAPassword()
        {
            var oldvalue = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "WAPassword", "");
            if (string.IsNullOrEmpty(oldvalue))
                return oldvalue;
            else
            {
                oldvalue = UBase64.Decrypt(oldvalue);
            }
            return oldvalue;
        }
        [Browsable(false)]
        public int ExpiredDate
        {
            get
            {
                int tmp = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "ExpiredDate", "").ToInt();
                return tmp;
            }
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "ExpiredDate", value.ToString());
            }
        }

        [Browsable(false)]
        [DisplayName("主程序名称")]
        public string MainAppFileName
        {
            get
            {
                var tmp = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "MainAppFileName", "");
                return tmp;
            }
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "MainAppFileName", value.ToString());
            }
        }

        [DisplayName("启动时启动自我升级检测")]
        public bool RunUpdateCheckAtStart
        {
            get
            {
                string tmp = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "RunUpdateCheckAtStart", "");
                // An empty entry means the check is on by default. Stored text is read with
                // bool.Parse, which accepts the "True" or "False" the setter writes.
                if (string.IsNullOrEmpty(tmp))
                    return true;
                return bool.Parse(tmp);
            }
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "RunUpdateCheckAtStart", value.ToString());
            }
        }
        [DisplayName("启动时候自我升级检测时间间隔")]
        public TimeSpan RunUpdateCheckAtStartTimeSpan
        {
            get
            {
                var tmp = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "RunUpdateCheckAtStartTimeSpan", "");
                if (string.IsNullOrEmpty(tmp))
                {
                    // The default interval is 10 days. The setter stores TimeSpan.ToString(), e.g.
                    // "10.00:00:00" for this value, which TimeSpan.Parse reads back; malformed
                    // text throws FormatException.
                    return new TimeSpan(10, 0, 0, 0);
                }
                return TimeSpan.Parse(tmp);
            }
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "RunUpdateCheckAtStartTimeSpan", value.ToString());
            }
        }
        /// <summary>
        /// 最后使用时间
        /// </summary>
        [Browsable(false)]
        [DisplayName("最后使用时间")]
        public DateTime? LastUsed
        {
            get
            {
                var tmp = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "LastUsed", "");
                if (string.IsNullOrEmpty(tmp))
                {
                    return null;
                }
                // DateTime.Parse uses the current culture, as does the ToString call in the
                // setter, so a stored time reads back correctly only while the culture stays the
                // same.
                return DateTime.Parse(tmp);

            }
            set
            {

                // For a null value, Nullable<DateTime>.ToString() gives "", so assigning null
                // empties the entry and the getter then returns null.
                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "LastUsed", value.ToString());
            }
        }
        [Browsable(false)]
        [DisplayName("最后检查更新时间")]
        public DateTime? LastCheckUpdate
        {
            get
            {
                var tmp = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "LastCheckUpdate", "");
                if (string.IsNullOrEmpty(tmp))
                {
                    return null;
                }
                return DateTime.Parse(tmp);

            }
            set
            {

                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "LastCheckUpdate", value.ToString());
            }
        }

        /// <summary>
        /// Stamps LastUsed with the local time, which the LastUsed setter writes as
        /// culture-formatted text.
        /// </summary>
        public void UpdateLastUsed()
        {
            LastUsed = DateTime.Now;
        }

        public string GetPluginInfoURL
        {
            get
            {
                var tmp = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "GetPluginInfoURL", "");
                if (string.IsNullOrEmpty(tmp))
                {
                    // With no stored URL, the address is derived from WebHost at each read, e.g.
                    // host H gives H/software/download/getpluginsinfo, so it follows later WebHost
                    // changes. It goes through Singleton<SettingApp>.Instance, which reads the
                    // same stored entry this instance would.
                    return Singleton<SettingApp>.Instance.WebHost + "/software/download/getpluginsinfo";
                }

                return tmp;
            }
            set
            {

                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "GetPluginInfoURL", value.ToString());
            }
        }

        public bool IsTimeOutUpdateCheck()
        {
            var now = DateTime.Now;
            // An empty LastCheckUpdate entry counts as timed out, so the method reports true until
            // a check time is stored.
            if (!LastCheckUpdate.HasValue)
                return true;
            // Subtracting a nullable DateTime gives a nullable TimeSpan, which is compared with
            // the interval. A last check 12 days ago with the default 10-day interval gives true;
            // 3 days ago gives false.
            if (now - LastCheckUpdate > RunUpdateCheckAtStartTimeSpan)
                return true;
            return false;
        }

        [DisplayName("应用标题")]
        public string FormMainTitle
        {
            get
            {
                string tmp = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "FormMainTitle", "");
                if (string.IsNullOrEmpty(tmp))
                {
                    tmp = "KTH5701EVM";
                }
                return tmp;
            }
            set
            {
                // The comparison uses the getter, which includes the default title. While the
                // entry is empty, assigning that same default text is ignored, so nothing is
                // stored or raised.
                if (FormMainTitle != value)
                {
                    Singleton<UIniCfg>.Instance.SetValue("SettingApp", "FormMainTitle", value.ToString());

                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("FormMainTitle"));

                }
            }
        }

        public bool ShowDllTreeView
        {
            get
            {
                bool tmp = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "ShowDllTreeView", "").ToBool();
                return tmp;
            }
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "ShowDllTreeView", value.ToString());
            }
        }

        #region ITSetting 成员

        /// <summary>
        /// Fixed display name for ITSetting, meaning "main program"; it is not stored.
        /// </summary>
        public string Name
        {
            get { return "主程序"; }
        }

        #endregion

        #region INotifyPropertyChanged 成员

        /// <summary>
        /// Raised only by the WAAccount and FormMainTitle setters, and only when the assigned value
        /// differs.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
