/*
 * Names the stages of an update run and keeps the current one as text under the CurStatus key of
 * the UpdateStatus section in the shared ini store, read and written on each access.
 */
using Dorvitec.Core;

namespace UpdateMaker.Utils
{
    public class UpdatesStatus
    {
        public const string UpdateNone = "UpdateNone";
        public const string UpdateCheckFinish = "UpdateCheckFinish";
        public const string UpdateDown = "UpdateDown";
        public const string UpdateNotifyInstall = "UpdateNotifyInstall";//通知要安装了
        public const string UpdateFinish = "UpdateFinish";//通知更新成功

        public static string CurStatus
        {
            get { return Singleton<UIniCfg>.Instance.GetValue("UpdateStatus", "CurStatus", ""); }
            set{ Singleton<UIniCfg>.Instance.SetValue("UpdateStatus", "CurStatus", value); }
        }
    }
}
