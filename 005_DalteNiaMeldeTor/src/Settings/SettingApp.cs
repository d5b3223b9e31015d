/*
 * Exposes application settings as properties. Each one reads or writes a key in the SettingApp
 * section of the shared UIniCfg singleton on every access, so nothing is cached here. Getters
 * supply defaults for missing or empty keys, and several parse the stored text into numbers,
 * booleans, time spans or dates. Browsable and DisplayName control how the properties appear in a
 * property grid. WAAccount and FormMainTitle raise PropertyChanged when a different value is
 * written. IsTimeOutUpdateCheck combines LastCheckUpdate with RunUpdateCheckAtStartTimeSpan to
 * decide whether an update check is due.
 */
using System;
using System.ComponentModel;
using System.IO;
using DalteNia.MeldeTor.Service;
using Dorvitec.Core;
using DalteNia.MeldeTor.Settings;

namespace DalteNia.MeldeTor.Settings
{
    [Serializable]
    [TSettingAttribue]
    public class SettingApp : ITSetting, INotifyPropertyChanged
    {
        /// <summary>
        /// Any SettingApp instance reads the same INI keys; this property only gives one shared
        /// instance.
        /// </summary>
        public static SettingApp Instance => Singleton<SettingApp>.Instance;

        [Browsable(false)]
        public String ClientToken
        {
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "ClientToken", value.ToString());
            }
            get
            {
                var v = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "ClientToken", "");
                return v;
            }
        }

        public Boolean UpdateNeed
        {
            get
            {
                // The marker file name is relative, so it is looked up in the current working
                // directory. FormPluginFactory may have changed that directory to the plugins
                // folder.
                if(File.Exists("__noupdate"))return false;
                return true;
            }
        }

        public String WebHost
        {
            set
            {
                Dorvitec.Core.Singleton<UIniCfg>.Instance.SetValue("SettingApp", "WebHost", value.ToString());
            }
            get
            {
                var v = Dorvitec.Core.Singleton<UIniCfg>.Instance.GetValue("SettingApp", "WebHost", "");

                // A missing or empty key falls back to a built-in host. LicenseManager and
                // GetPluginInfoURL both build their URLs on this value.
                if (string.IsNullOrEmpty(v))
                {
                    v = "http://updates.example:8095";
                }

                return v;
            }
        }

        [DisplayName("最小化到Tray")]
        public Boolean MintoTray
        {
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "MintoTray", value.ToString());
            }
            get
            {
                // The stored text is converted through the ToBool extension.
                var v = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "MintoTray", "").ToBool();
                return v;
            }
        }

        [Browsable(false)]
        public String MainAppName
        {
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "MainAppName", value.ToString());
            }
            get
            {
                var v = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "MainAppName", "");
                return v;
            }
        }


        [Browsable(false)]
        public int BarIconSize
        {
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "BarIconSize", value.ToString());
            }
            get
            {
                var v = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "BarIconSize", "");
                // Unset gives 48. Stored text that is not an integer makes int.Parse throw a
                // FormatException.
                if (string.IsNullOrEmpty(v))
                {
                    return 48;
                }
                return int.Parse(v);
            }
        }

        public String AppMutexID{
             set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "AppMutexID", value.ToString());
            }
            get
            {
                var v = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "AppMutexID", "");
                // A built-in identifier is used when no value is stored.
                if (string.IsNullOrEmpty(v))
                {
                    v = "DalteNia.MeldeTor.WinForm";
                }
                return v;
            }
        }

        [DisplayName("显示高级设置")]
        [Browsable(false)]
        public bool ShowAdvSetting
        {
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "ShowAdvSetting", value.ToString());
            }
            get
            {
                var v = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "ShowAdvSetting", "");
                // A missing or empty key reads as false.
                return v.ToBool();

            }
        }

        //"SettingApp", "WAAccount"
        [Browsable(false)]
        public string WAAccount
        {
            set
            {
                // The new value is compared with the stored one first, so writing the same account
                // neither writes the file nor raises PropertyChanged.
                if (value!=WAAccount)
                {
                    Singleton<UIniCfg>.Instance.SetValue("SettingApp", "WAAccount", value.ToString());

                    //通知属性发生了变化
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("WAAccount"));
                    }
                }
                
            }
            get
            {
                var v = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "WAAccount", "");
                return v;

            }
        }

        public bool EnableFindPlugins
        {
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "EnableFindPlugins", value.ToString());
            }
            get
            {
                var v = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "EnableFindPlugins", "").ToBool();
                return v;

            }
        }


        [Browsable(false)]
        public string WAEmail
        {
            set
            {
                // Writes only when the value differs from the stored one, and raises no event.
                if (value!=WAEmail)
                {
                    Singleton<UIniCfg>.Instance.SetValue("SettingApp", "WAEmail", value.ToString());
                }
                
            }
            get
            {
                var v = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "WAEmail", "");
                return v;

            }
        }

        [Browsable(false)]
        public string WAPassword
        {
            set
            {
                // Null or empty clears the stored password; any other value is stored only as the
                // output of the Encrypt extension.
                if (string.IsNullOrEmpty(value))
                {
                    Singleton<UIniCfg>.Instance.SetValue("SettingApp", "WAPassword", "");
                    return;
                }
                var enc_pwd = value.Encrypt();
                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "WAPassword", enc_pwd);
            }
            get
            {
                // The getter returns only a mask, never the password; GetWAPassword returns the
                // decrypted text.
                return "******";
            }
        }

        /// <summary>
        /// 转义后获取密码
        /// </summary>
        /// <returns></returns>
        public String GetWAPassword()
        {
            var pwd = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "WAPassword", "");
            // An empty stored value is returned as is and Decrypt is not called.
            if (string.IsNullOrEmpty(pwd)) return pwd;

            var ret = pwd.Decrypt();
            return ret;
        }

        [Browsable(false)]
        public int ExpiredDate
        {
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "ExpiredDate", value.ToString());
            }
            get
            {
                // The stored text is converted through the ToInt extension.
                var v = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "ExpiredDate", "").ToInt();
                return v;
            }
        }

        [Browsable(false)]
        [DisplayName("主程序名称")]
        public string MainAppFileName
        {
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "MainAppFileName", value.ToString());
            }
            get
            {
                var v = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "MainAppFileName", "");
                return v;
            }
        }

        [DisplayName("启动时启动自我升级检测")]
        public bool RunUpdateCheckAtStart
        {
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "RunUpdateCheckAtStart", value.ToString());
            }
            get
            {
                var v = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "RunUpdateCheckAtStart", "");
                // Unset gives true. The setter stores "True" or "False", which bool.Parse reads
                // back; any other text makes it throw.
                if (string.IsNullOrEmpty(v)) return true;
                return bool.Parse(v);
            }
        }

        [DisplayName("启动时候自我升级检测时间间隔")]
        public TimeSpan RunUpdateCheckAtStartTimeSpan
        {
            set
            {
                // Stored in TimeSpan's default text form, for example 10.00:00:00 for ten days,
                // which TimeSpan.Parse reads back.
                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "RunUpdateCheckAtStartTimeSpan", value.ToString());
            }
            get
            {
                var v = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "RunUpdateCheckAtStartTimeSpan", "");
                if (string.IsNullOrEmpty(v))
                {
                    //10天
                    return TimeSpan.FromDays(10);
                }
                return TimeSpan.Parse(v);
            }
        }

        [Browsable(false)]
        [DisplayName("最后使用时间")]
        public DateTime? LastUsed
        {
            set
            {
                // A null value writes empty text, because ToString on an empty Nullable returns
                // "", and the getter reads that back as null. Dates are written and parsed with
                // the current culture's format.
                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "LastUsed", value.ToString());
            }
            get
            {
                var v = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "LastUsed", "");
                if (string.IsNullOrEmpty(v))
                {
                    return null;
                }
                return DateTime.Parse(v);
            }
        }

        [Browsable(false)]
        [DisplayName("最后检查更新时间")]
        public DateTime? LastCheckUpdate
        {
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "LastCheckUpdate", value.ToString());
            }
            get
            {
                var v = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "LastCheckUpdate", "");
                if (string.IsNullOrEmpty(v))
                {
                    return null;
                }
                return DateTime.Parse(v);
            }
        }
        public void UpdateLastUsed()
        {
            // Stores the local current time.
            LastUsed = DateTime.Now;
        }

        public String GetPluginInfoURL
        {
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "GetPluginInfoURL", value.ToString());
            }
            get
            {
                var v = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "GetPluginInfoURL", "");
                if (string.IsNullOrEmpty(v))
                {
                    // Without its own key, the URL is built from WebHost, so changing WebHost also
                    // changes this URL.
                    return Singleton<SettingApp>.Instance.WebHost + "/software/download/getpluginsinfo";
                }
                return v;
            }
        }

        public bool IsTimeOutUpdateCheck()
        {
            var now = DateTime.Now;
            // A check that was never recorded counts as due.
            if (this.LastCheckUpdate == null) return true;

            // diff is a nullable TimeSpan. The result is true only when the elapsed time exceeds
            // the span: with the 10-day default, a check 11 days ago gives true and one 9 days ago
            // gives false.
            var diff = now - this.LastCheckUpdate;
            var span = RunUpdateCheckAtStartTimeSpan;

            if (diff > span) return true;
            return false;
        }

        [DisplayName("应用标题")]
        public string FormMainTitle
        {
            set
            {
                // Compares with the getter's result. PropertyChanged is raised only after a
                // differing value has been stored.
                if (FormMainTitle != value)
                {
                    Singleton<UIniCfg>.Instance.SetValue("SettingApp", "FormMainTitle", value.ToString());
                    
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("FormMainTitle"));
                    }
                }
            }
            get
            {
                var v = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "FormMainTitle", "");
                if (string.IsNullOrEmpty(v))
                {
                    v = "昆泰芯EVM";
                }
                return "昆泰芯EVM";
            }
        }
        public bool ShowDllTreeView
        {
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingApp", "ShowDllTreeView", value.ToString());
            }
            get
            {
                // The stored text is converted through the ToBool extension.
                var v = Singleton<UIniCfg>.Instance.GetValue("SettingApp", "ShowDllTreeView", "").ToBool();
                return v;

            }
        }



        public string Name
        {
            get
            {
                // Fixed display name of this settings group.
                return "主程序";
            }
        }


        /// <summary>
        /// Raised only by the WAAccount and FormMainTitle setters, because an event can be raised
        /// only inside its declaring class.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

    }
    

}
