/*
 * Shows three information controls as pages of a left-styled tab control, titles each page from
 * the control's GetCtrlTitle, and lets Esc close the host form.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Dorvitec.Core;
using Dorvitec.SharpCTPClient;
using DalteNia.MeldeTor.WinForm.Account;

namespace DalteNia.MeldeTor.WinForm.CommonUIs
{
    public partial class UCAboutContainer : UserControl
    {
        TabControl _tabs;
        public UCAboutContainer()
        {
            InitializeComponent();
            _tabs = new TabControl();
            InitUI(new List<UserControl>() { new UCAbout(), new UCAgreement() , new UCModuleInfo() });
            _tabs.Dock = DockStyle.Fill;
            _tabs.SetupLeftTabStyle();
            this.Controls.Add(_tabs);
            ControlExt.GetHostForm(this).SetKeyEscCloseForm(true);
        }
        /// <summary>
        /// Each control fills its page, and the pages appear in list order.
        /// </summary>
        void InitUI(List<UserControl> ctrls)
        {
            foreach (var ctrl in ctrls)
            {
                TabPage p = new TabPage();
                p.Controls.Add(ctrl);
                p.Text = ctrl.GetCtrlTitle();
                ctrl.Dock = DockStyle.Fill;
                _tabs.TabPages.Add(p);
            }
        }
    }
}
