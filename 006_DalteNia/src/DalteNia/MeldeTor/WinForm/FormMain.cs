/*
 * Builds the shell window with the document host filling it and the dynamic toolbar above.
 * Whenever the host reports a changed window, the toolbar is rebuilt from the export methods of
 * that window's control type, each bound to that control. A quit message from the updater closes
 * the form.
 */
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Dorvitec.Core;
using Dorvitec.SharpCTPClient.App.Dock;
using DalteNia.MeldeTor.Service;
using DalteNia.MeldeTor.Settings;
using DalteNia.MeldeTor.WinForm.CommonUIs;
using Updator.Utils;

namespace DalteNia.MeldeTor.WinForm
{
    /// <summary>
    /// 主窗口：插件栏、输出窗口和文档区（UCDockHostView），上方是当前文档导出方法的工具栏
    /// </summary>
    public class FormMain : RadForm
    {
        readonly DynamicToolStrip _toolStrip = new DynamicToolStrip { Dock = DockStyle.Top };
        readonly UCDockHostView _dockView = new UCDockHostView { Dock = DockStyle.Fill };

        public FormMain()
        {
            Text = Singleton<SettingApp>.Instance.FormMainTitle;
            ClientSize = new Size(1024, 680);
            StartPosition = FormStartPosition.CenterScreen;
            // The toolbar is added last, so WinForms docks it first, at the top, and the host
            // fills what remains.
            Controls.Add(_dockView);
            Controls.Add(_toolStrip);
            _dockView.WindowChanged += (s, e) =>
            {
                var methods = FormPluginFactory.GetExportMethod(e.Ctrl.GetType());
                methods.ForEach(m => m.BindControl = e.Ctrl);
                _toolStrip.LoadIntoUI(methods);
            };
        }

        /// <summary>
        /// The updater posts WM_MyMsgQuitApp to ask the shell to quit.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == ProcsMsg.WM_MyMsgQuitApp)
            {
                Close();
                return;
            }
            base.WndProc(ref m);
        }
    }
}
