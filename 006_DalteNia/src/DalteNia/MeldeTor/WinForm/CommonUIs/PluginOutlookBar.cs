/*
 * Hosts an OutlookBar navigation panel with one band per plugin category and one icon per plugin,
 * and raises OutlookItemClick when an icon is chosen. Plugins that carry an AuthCfg are gated: the
 * user must have an account and a client token valid for this machine before the event fires.
 * LoadPlugins rebuilds the bands from the configs the plugin factory finds. The most recently
 * built instance is reachable through CurInstance, so other views can trigger that rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dorvitec.Core;
using DorviTec.Core;
using Dorvitec.Core.OutlookBarX;
using DalteNia.MeldeTor.Service;
using DalteNia.MeldeTor.Settings;
using DalteNia.MeldeTor.WinForm.Account;

namespace DalteNia.MeldeTor.WinForm.CommonUIs
{
    [AuthorizeAttribute]
    public partial class PluginOutlookBar : UserControl
    {
        /// <summary>
        /// Assigned as the last step of each constructor, so it holds the latest bar created. It
        /// stays null until one is built.
        /// </summary>
        static PluginOutlookBar _instance;
        OutlookBar _bar;
        public PluginOutlookBar()
        {
            _bar = new OutlookBar();
            _bar.Dock = DockStyle.Fill;
            this.Controls.Add(_bar);
            // The bands are filled before Initialize is called on the bar.
            LoadPlugins();
            _bar.Initialize();
            _bar.MouseClick += _bar_MouseClick;
            _instance = this;
        }

        public static PluginOutlookBar CurInstance => _instance;

        private void _bar_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                ContextMenu menu = new ContextMenu();
                MenuItem m = new MenuItem();
                m.Text = "加载";
                m.Click += (object sender1, EventArgs e1) => {
                    OpenFileDialog dlg = new OpenFileDialog();
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        string filename = dlg.FileName;
                      
                    }

                };
            }
        }

        public string Title => "导航";

        /// <summary>
        /// Clears every band, groups the plugin configs by Cat, and adds icons within each group in
        /// ascending Index order. Each icon is scaled to a square of BarIconSize. The method runs
        /// again after a plugin install to rebuild the whole bar.
        /// </summary>
        public  void LoadPlugins()
        {
            this._bar.DelAllBand();
            int size = Singleton<SettingApp>.Instance.BarIconSize;
            List<FormPluginConfig> plugins = Singleton<FormPluginFactory>.Instance.GetPluginCfgsFromCurDir();
            var groups = plugins.GroupBy(o => o.Cfg.Cat);
            foreach (var g in groups)
            {
                var items = g.OrderBy(o => o.Cfg.Index);
                var b = this._bar.AddBand(g.Key) as IconPanel;
                foreach (var cfg in items)
                {
                    b.AddIcon(cfg.Cfg.DisplayName, ImageUtils.Change2Size(cfg.Cfg.Icon, size, size), new EventHandler((object sender, EventArgs args) =>
                    {
                        FormPluginConfig cfgInner = cfg;
                        OnBarItemClick(cfgInner);
                    }), size, cfg.Cfg.Help);
                }
            }
       


        }

        /// <summary>
        /// True only when AuthorizeHelper matches the stored ClientToken to this machine's hardware
        /// IDs.
        /// </summary>
        public bool IsValidClientToken() {
            if (AuthorizeHelper.IsMyHardwareIDs( Singleton<SettingApp>.Instance.ClientToken))
                return true;
            else
                return false;
        }
        /// <summary>
        /// For gated plugins there are three steps. With no account, it shows the register form and
        /// stops. A non-empty token from another machine brings up a login dialog, and the method
        /// stops unless that returns OK. The key-input dialog then repeats until the token checks
        /// valid or the user cancels. An OK login does not skip that loop, so the token is checked
        /// again.
        /// </summary>
        void OnBarItemClick(FormPluginConfig cfg)
        {
            if (cfg.AuthCfg != null)
            {
                if (string.IsNullOrEmpty(Singleton<SettingApp>.Instance.WAAccount) == true)
                {
                    MessageBoxEx.Show(ControlExt.GetHostForm(this), "非注册用户，请先注册", "错误");
                    UCAccountRegister ctrl = new UCAccountRegister();
                    ctrl.ShowInForm();
                    return;
                }
                if (string.IsNullOrEmpty(Singleton<SettingApp>.Instance.ClientToken) == false)
                {
                    if (!IsValidClientToken())
                    {
                        var ctrl = new UCAccountLogin();
                        ctrl.Title += "-你的授权码不是此电脑的，请重新登录";
                        System.Windows.Forms.DialogResult dlgret = ctrl.ShowInDialog();
                        if (dlgret != System.Windows.Forms.DialogResult.OK)
                        {
                            return;
                        }
                    }
                }
     
                while (!IsValidClientToken())
                {
                    var ctrl1 = new UCAuthorizeKeyInput();
                    var dlgret1 = ctrl1.ShowInDialog();
                    if (dlgret1 == System.Windows.Forms.DialogResult.Cancel)
                    {
                        return;
                    }
                }
            }
         
            // Ungated plugins reach this straight away; gated ones reach it only after the token
            // validates.
            OutlookItemClick?.Invoke(this, new TiEventArgs<FormPluginConfig>(cfg));
            
        }
        public event EventHandler<TiEventArgs<FormPluginConfig>> OutlookItemClick;
    }
}
