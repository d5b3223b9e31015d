/*
 * Defines the event arguments that update tasks raise through StatusChanged, and extension methods
 * that turn the process-status and result enums into short Chinese labels for display. ToString
 * joins the status label, the message and the result label into one line. An enum value without a
 * label maps to an empty string instead of failing.
 */
using System;
using Dorvitec.Core;
namespace Updator
{
    public static class EUpdateTaskProcessStatusExt
    {
        /// <summary>
        /// Maps eStart, eProcessing and eEnd to labels; eNone and any other value give an empty
        /// string.
        /// </summary>
        public static string ToCHNStr(this EUpdateTaskProcessStatus status) 
        {
            if (status == EUpdateTaskProcessStatus.eNone)
                return "";
            else if (status == EUpdateTaskProcessStatus.eStart)
                return "开始";
            else if (status == EUpdateTaskProcessStatus.eProcessing)
                return "进行";
            else if (status == EUpdateTaskProcessStatus.eEnd)
                return "结束";
            else 
            {
                return "";
            }
        }
    }
    public static class EUpdateTaskRunningResultExt
    {
        /// <summary>
        /// Maps eGood and eError to labels; eNone and any other value give an empty string.
        /// </summary>
        public static string ToCHNStr(this EUpdateTaskRunningResult status)
        {
            if (status == EUpdateTaskRunningResult.eNone)
                return "";
            else if (status == EUpdateTaskRunningResult.eGood)
                return "成功";
            else if (status == EUpdateTaskRunningResult.eError)
                return "失败";
            else
            {
                return "";
            }
        }
    }
    public class UpateTaskArgs : EventArgs
    {
        public string Msg { get; set; }
        public EUpdateTaskProcessStatus ProcStatus { get; set; }
        public EUpdateTaskRunningResult RunningRusult { get; set; }
        /// <summary>
        /// Format is status label, colon, message, space, result label: eStart, message X and eGood
        /// give 开始:X 成功, while both enums at eNone give just :X followed by a space.
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(this.Msg))
            {
                Console.Write("eer");
            }
            string p1 = this.ProcStatus.ToCHNStr();
            string p3 = this.RunningRusult.ToCHNStr();
            return p1 + ":" + Msg + " " + p3;
        }
    }
}
