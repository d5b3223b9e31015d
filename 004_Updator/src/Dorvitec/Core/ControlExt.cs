/*
 * Extension helpers for WinForms controls. They detect whether code runs inside a designer, build
 * a dotted identifier from a control's parent chain, find the enclosing form, and measure text in
 * a control's font. Each method reads only the control and the framework state it is given, and
 * keeps no state of its own.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Dorvitec.Core
{
    public static class ControlExt
    {

        public static bool IsDesignMode()
        {
            bool returnFlag = false;

            // LicenseManager reports design time first; otherwise the process name is compared
            // with "devenv", which also makes this true when the code runs inside that process
            // outside any designer.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                returnFlag = true;
            }
            else
            {
                using (Process process = Process.GetCurrentProcess())
                    returnFlag = process.ProcessName == "devenv";
            }

            return returnFlag;
        }


        public static bool IsDesignMode(this Control ctl)
        {
            // The control is not consulted, so every control gives the same answer.
            return IsDesignMode();
        }
        public static string GetCtrlID(this Control ctl)
        {
            string id = "";
            // The loop walks from the control up to the top-level parent and prepends
            // "Type.TabIndex." at each step, so the outermost ancestor comes first. For a Button
            // with TabIndex 2 on a form with TabIndex 0, the result is
            // "FormType.0.System.Windows.Forms.Button.2.", and the trailing dot is then removed.
            for (; ctl != null; ctl = ctl.Parent)
            {
                id = string.Join(".", ctl.GetType(), ctl.TabIndex, id);
            }
            if (id.EndsWith("."))
            {
                id = id.Substring(0, id.Length - 1);
            }
            return id;
        }
        /// <summary>
        /// 获取最终的控件对应的窗口
        /// </summary>
        /// <param name="ctl"></param>
        /// <returns></returns>
        public static System.Windows.Forms.Form GetHostForm(this Control ctl)
        {
            // Starts at the control itself, so a Form passed in is returned directly; null is
            // returned when no ancestor is a Form.
            while (true)
            {
                if (ctl == null)
                {
                    break;
                }
                else if (ctl as Form != null)
                {
                    break;
                }
                else
                    ctl = ctl.Parent;
            }
            return ctl as System.Windows.Forms.Form;
        }

        /// <summary>
        /// 计算控件显示文本时理想的宽度
        /// </summary>
        /// <param name="ctl"></param>
        /// <param name="str"></param>
        /// <returns></returns>
        public static SizeF GetTextSize(this Control ctl, string str)
        {
            SizeF size;
            // CreateGraphics needs the control's window handle, and the Graphics is disposed once
            // the string is measured.
            using (Graphics g = ctl.CreateGraphics())
            {
                size = g.MeasureString(str, ctl.Font);
            }
            return size;
        }
    }
}
