/*
 * Hosts a Telerik RadDock inside a user control that shows a plugin outlook bar on the left and an
 * output pane at the bottom, and opens each plugin picked in the bar as a document. The
 * constructor installs the dock. The bar and pane are built only once the window handle exists,
 * and the layout is saved when the handle is destroyed. Before the factory builds a plugin's
 * control, the plugin's path is added to the process PATH. WindowChanged reports activation of
 * host windows other than the bar and output pane.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DalteNia.MeldeTor.WinForm.CommonUIs;
using Dorvitec.Core;
using Telerik.WinControls.UI.Docking;
using DalteNia.MeldeTor.Service;

namespace Dorvitec.SharpCTPClient.App.Dock
{
    public class WindowChangedEventArgs : EventArgs
    {
        public Control Ctrl { get; set; }
    }
    public partial class UCDockHostView : UserControl
    {


        public event EventHandler<WindowChangedEventArgs> WindowChanged;
        RadDock _docker;



        public UCDockHostView()
        {
            InitializeComponent();
            _docker = this.SetFormDockMode();
            _docker.ActiveWindowChanged += _docker_ActiveWindowChanged;
            this.HandleCreated += UCDockHost_HandleCreated;
            this.HandleDestroyed += UCDockHost_HandleDestroyed;
            // Keeps the most recently constructed view in a static field so the parameterless
            // DockHelper.SaveLayOut can reach it without a reference.
            _curinstance = this;
        }

        private void _docker_ActiveWindowChanged(object sender, DockWindowEventArgs e)
        {
            var host = e.DockWindow as HostWindow;
            if (host != null)
            {
                var ctrl = host.Content;

                // The bar and output pane are tool panes, so activating them raises no
                // WindowChanged; only other hosted content, such as plugin documents, is reported.
                if (ctrl is PluginOutlookBar || ctrl is UCOutput)
                {
                    return;
                }
                WindowChanged?.Invoke(this, new WindowChangedEventArgs() { Ctrl = ctrl });
            }

        }
        public void InitUI()
        {
            bar = new PluginOutlookBar();
            bar.Dock = DockStyle.Fill;

            bar.OutlookItemClick += Bar_OutlookItemClick;
            this.AddControl(bar, DockPosition.Left);
            var host = this.AddControl(new UCOutput(), DockPosition.Bottom);
            // AutoHide collapses the output pane to a tab on the bottom edge until it is shown.
            host.DockState = DockState.AutoHide;
        }



        private PluginOutlookBar bar;
        public static UCDockHostView _curinstance;

        /// <summary>添加动态连接库路径
        /// 
        /// </summary>
        /// <param name="Paths"></param>
        public static void SetPath(params string[] Paths)
        {
            // Only the current process's PATH is read and written, so the change lasts only as
            // long as the process; if PATH is unset the method does nothing. Example: PATH "A;B"
            // with Paths {"B", "C"} ends as "A;B;C".
            var OldPath = Environment.GetEnvironmentVariable("PATH", EnvironmentVariableTarget.Process);
            if (OldPath == null)
                return;
            for (int i = 0; i < Paths.Length; i++)
            {
                // A path already on PATH is not appended again, so clicking the same plugin again
                // leaves PATH as it is.
                if (!OldPath.Split(';').Contains(Paths[i]))
                    OldPath = OldPath + ";" + Paths[i];
            }
            Environment.SetEnvironmentVariable("PATH", OldPath, EnvironmentVariableTarget.Process);
        }
        /// <summary>
        /// Maps each plugin config object to its host window; a repeated click with the same config
        /// replaces the entry.
        /// </summary>
        Dictionary<object, HostWindow> _windows = new Dictionary<object, HostWindow>();
        private void Bar_OutlookItemClick(object sender, TiEventArgs<FormPluginConfig> e)
        {
            var config = e.Data;
            // Extending PATH first lets the plugin's libraries be found while the factory builds
            // its control.
            UCDockHostView.SetPath(config.PluginPath);
            var ctl = FormPluginFactory.CreateControl(config);
            // If a host named after this control already exists, AddDockControl activates that one
            // and the newly created control is not docked.
            var host = DockHelper.AddDockControl(this, ctl, DockPosition.Fill, DockType.Document);
            _windows[config] = host;
        }

        private void UCDockHost_HandleCreated(object sender, EventArgs e)
        {
            // The layout is applied after InitUI adds the bar and output pane, so closing either
            // hides it instead of disposing it.
            this.InitUI();
            DockHelper.LoadLayOut(this);
        }



        private void LoadDefaultLayOut()
        {

        }
        private void UCDockHost_HandleDestroyed(object sender, EventArgs e)
        {
            // Writes the dock layout to the config file each time the view's handle goes away.
            DockHelper.SaveLayOut(this);
        }


        public HostWindow AddControl(Control child, DockPosition pos)
        {
            var host = DockHelper.AddDockControl(this, child, pos);
            // Only controls added through AddControl are tracked here; plugin documents go through
            // DockHelper directly and are not.
            _instances.Add(child);
            return host;
        }
        public void AddControl(Type child, DockPosition pos)
        {
            // The type needs a public parameterless constructor.
            var ctl = Activator.CreateInstance(child) as Control;
            this.AddControl(ctl, pos);
            
        }

        List<Control> _instances = new List<Control>();

        public Control GetDockControl(Type type)
        {
            // Matches the exact runtime type, not subclasses, and First throws if no such control
            // was added.
            var ins = _instances.Where(o => o.GetType() == type).First();
            return ins;
        }



    }


}
