/*
 * Defines the status event payload for update tasks, plus extension methods that map
 * process-status and running-result values to short Chinese labels. eNone, and any value not
 * listed, maps to an empty string.
 */
using System;
using System.Windows.Forms;
using Dorvitec.Core;
using UpdateMaker;
using Dorvitec.Core.Network;

namespace Updator
{
    #region enmus
    public static class EUpdateTaskProcessStatusExt
    {
        public static string ToCHNStr(this EUpdateTaskProcessStatus status)
        {
            if (status == EUpdateTaskProcessStatus.eNone) return "";

            if (status == EUpdateTaskProcessStatus.eStart) return "开始";
            if (status == EUpdateTaskProcessStatus.eProcessing) return "进行";
            if (status == EUpdateTaskProcessStatus.eEnd) return "结束";
            return "";
        }
    }
    public static class EUpdateTaskRunningResultExt
    {
        public static string ToCHNStr(this EUpdateTaskRunningResult status)
        {
            if (status == EUpdateTaskRunningResult.eNone) return "";

            if (status == EUpdateTaskRunningResult.eGood) return "成功";
            if (status == EUpdateTaskRunningResult.eError) return "失败";
            return "";
        }
    }
    #endregion

    /// <summary>
    /// ToString joins the status label, the message and the result label; for example ProcStatus
    /// eStart, Msg "x" and RunningRusult eGood give "开始:x 成功".
    /// </summary>
    public class UpateTaskArgs : EventArgs
    {
        public string Msg { get; set; }
        public EUpdateTaskProcessStatus ProcStatus { get; set; }
        public EUpdateTaskRunningResult RunningRusult { get; set; }

        public override string ToString()
        {
            // A null or empty Msg writes a marker to the console, and the string is still built,
            // with an empty message part.
            if (string.IsNullOrEmpty(Msg))
            {
                Console.Write("eer");
            }
            return ProcStatus.ToCHNStr() + ":" + Msg + " " + RunningRusult.ToCHNStr();
        }
    }
}
