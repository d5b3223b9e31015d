/*
 * Reads and writes the base address for package downloads as the PackDownLoadBaseURL key in the
 * SettingUpdateMaker section of the shared ini store, on every access, with empty text as the read
 * default.
 */
using Dorvitec.Core;

namespace UpdateMaker
{
    //发布程序配置
    public class SettingUpdateMaker
    {
        public string PackDownLoadBaseURL
        {
            get
            {
                string sval = Singleton<UIniCfg>.Instance.GetValue("SettingUpdateMaker", "PackDownLoadBaseURL", "");
                if (string.IsNullOrEmpty(sval))
                {
                }
                return sval;
            }
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingUpdateMaker", "PackDownLoadBaseURL", value.ToString());

            }
        }
    }
}
