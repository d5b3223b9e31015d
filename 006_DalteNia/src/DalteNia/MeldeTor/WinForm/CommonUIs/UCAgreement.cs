/*
 * Fills the control with a read-only, vertically scrolling text box holding the text of
 * agreement.txt, as located by ResoucesPath.GetPath for this type. When that file does not exist,
 * the box stays empty.
 */
using System.IO;
using System.Windows.Forms;
using DalteNia.MeldeTor.Service;

namespace DalteNia.MeldeTor.WinForm.CommonUIs
{
    /// <summary>
    /// 用户协议：显示程序 Resources 目录下的 agreement.txt
    /// </summary>
    public class UCAgreement : UserControl
    {
        public UCAgreement()
        {
            Name = "UCAgreement";
            var file = ResoucesPath.GetPath(typeof(UCAgreement), "agreement.txt");
            Controls.Add(new TextBox
            {
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Vertical,
                Dock = DockStyle.Fill,
                Text = File.Exists(file) ? File.ReadAllText(file) : ""
            });
        }

        public string Title => "用户协议";
    }
}
