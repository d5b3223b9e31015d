/*
 * Exposes splash-screen settings as properties. Each one reads or writes the SettingSplashForm
 * section of the shared UIniCfg store on every access and supplies a default when its key is
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dorvitec.Core;

namespace DalteNia.MeldeTor.WinForm.Settings
{
    [TSettingAttribue]
    [Serializable]
    public class SettingSplashForm : ITSetting
    {
        /// <summary>
        /// Stored as a comma-separated list of bare file names. The getter drops empty entries and
        /// roots each name in Resources, so "a.png,,b.png" gives Resources\a.png and
        /// Resources\b.png. If no entries remain, it falls back to the two default images.
        /// </summary>
        public List<string> ImagePath
        {
            get
            {
                var raw = Singleton<UIniCfg>.Instance.GetValue("SettingSplashForm", "ImagePath", "");
                var vs = raw.Split(',');
                var rlt = new List<string>();
                foreach (var v in vs)
                {
                    if (string.IsNullOrEmpty(v)) continue;
                    var img = System.IO.Path.Combine("Resources", v);
                    rlt.Add(img);
                }
                if (rlt.Count == 0)
                {
                    rlt.Add(System.IO.Path.Combine("Resources", "splash.png"));
                    rlt.Add(System.IO.Path.Combine("Resources", "splash2.png"));
                }
                return rlt;
            }
            set
            {
                // Only file names are kept, so any folder in the assigned paths is lost and later
                // reads come back under Resources.
                Singleton<UIniCfg>.Instance.SetValue("SettingSplashForm", "ImagePath", string.Join(",", value.Select(v => System.IO.Path.GetFileName(v))));
            }
        }
        public string Title
        {
            get
            {
                return "启动画面";
            }
        }
        /// <summary>
        /// Defaults to 22 when unset. A non-numeric stored value makes int.Parse throw
        /// FormatException on read.
        /// </summary>
        public int TitilFontSize
        {
            get
            {
                var st = Singleton<UIniCfg>.Instance.GetValue("SettingSplashForm", "TitilFontSize", "");
                if (string.IsNullOrEmpty(st) == true)
                {
                    return 22;
                }
                return int.Parse(st); ;
            }

            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingSplashForm", "TitilFontSize", value.ToString());
            }
        }

        public string SplashTitle
        {
            get
            {
                var st = Singleton<UIniCfg>.Instance.GetValue("SettingSplashForm", "SplashTitle", "");
                if (string.IsNullOrEmpty(st) == true)
                {
                    st = "汇泉润州成人达己\r\n让美好世界更美好\r\n";
                }
                return st;
            }

            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingSplashForm", "SplashTitle", value.ToString());
            }
        }

        public bool  SplashTitleVisible
        {
            get
            {
                // The setter writes bool.ToString, that is True or False, and this getter reads it
                // back through ToBool.
                bool st = Singleton<UIniCfg>.Instance.GetValue("SettingSplashForm", "SplashTitleVisible", "").ToBool();
                return st;
            }

            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingSplashForm", "SplashTitleVisible", value.ToString());
            }
        }

        /// <summary>
        /// Defaults to 6000 when unset. As with the font size, a non-numeric stored value throws on
        /// read.
        /// </summary>
        public int Duration
        {
            get
            {

                var st = Singleton<UIniCfg>.Instance.GetValue("SettingSplashForm", "Duration", "");
                if (string.IsNullOrEmpty(st) == true)
                {
                    return 6000;
                }
                return int.Parse(st); ; ;
            }

            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingSplashForm", "Duration", value.ToString());
            }
        }
        public string Name => $"Splash界面";
    }
}
