/*
 * Lists plugin packages that a web service offers and that are not yet installed, and installs the
 * selected one. On load, LoadWebPlugins fetches a JSON index and downloads each package's XML
 * config. It keeps only configs with a plain Product name and no plugins folder yet, and caches
 * each under the download temp folder. The install button hands that cached config to an install
 * task on a worker thread and reports progress in the label. On success it asks the outlook bar to
 * reload its plugins.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DalteNia.MeldeTor.WinForm.CommonUIs;
using DalteNia.MeldeTor.Settings;
using UpdateMaker;
using Updator;
using Dorvitec.Core.Network;
using ZXing;
using Dorvitec.Core;

namespace DalteNia.MeldeTor.WinForm.UIs
{
    public partial class UCPluginAvailable : UserControl
    {
        /// <summary>
        /// Bound to the grid, so the rows and this list share order. The install handler relies on
        /// that to map the selected row back to its package.
        /// </summary>
        BindingList<UpdatePackageCfg> _list = new BindingList<UpdatePackageCfg>();

        /// <summary>
        /// Read once when the control is created, so a later change to the setting reaches only new
        /// instances.
        /// </summary>
        string pluginurl = Singleton<SettingApp>.Instance.GetPluginInfoURL;
        public UCPluginAvailable()
        {
            InitializeComponent();
            gridviewhelper.SetDefaultStyle(this.dataGridView1, true);
            dataGridView1.DataSource = _list;
            gridviewhelper.AutoSizeColumn(dataGridView1);
            this.Load += UCPluginAvailable_Load;
            // Runs after DataSource is set, because the grid generates its columns from the bound
            // type's properties and only then are they there to hide. Names with no matching
            // column are skipped.
            _hideclomnus("PackageMainFile", "FormatVersion", "URLBase", "ShortCompany", "URLPackage", "Items");

            this.label1.Text = "";
        }
        private void _hideclomnus(params string[] keys)
        {
            if (keys == null && keys.Length == 0)
            {

            }
            else
            {
                foreach (var k in keys)
                {
                    if (dataGridView1.Columns.Contains(k))
                        dataGridView1.Columns[k].Visible = false;
                }
            }
        }
        private void UCPluginAvailable_Load(object sender, EventArgs e)
        {
            if (Singleton<SettingApp>.Instance.EnableFindPlugins)
            {
                // An unreachable web host or an answer that is no plugin list shows in the label.
                try
                {
                    LoadWebPlugins();
                }
                catch (Exception ex)
                {
                    label1.Text = ex.Message;
                }
            }
        }
        void LoadWebPlugins()
        {
            UDirectory.SetAppDirectory();
            _list.Clear();
            var web = new Dorvitec.Core.HttpWebRequester();
            var rlt = web.Get(this.pluginurl);
            var r = Newtonsoft.Json.Linq.JObject.Parse(rlt);
            // Expects an object whose code is 0 and whose data is an array of config URLs. Any
            // other code leaves the list empty.
            if (int.Parse(r["code"].ToString()) == 0)
            {
                var a = Newtonsoft.Json.Linq.JArray.Parse(r["data"].ToString());
                foreach (var l in a)
                {
                    var dl = new HttpDownloader();

                    // Every config downloads to this one temp file, which is overwritten per item;
                    // each kept config is copied away before the next download. A failed download
                    // is skipped silently.
                    var cfgf = Path.Combine(UDirectory.GetTempDirectory(), "xx");
                    var suc = dl.Download(l.ToString(), cfgf, int.MaxValue);
                    if (suc)
                    {
                        var c = USerialize.FromXML<UpdatePackageCfg>(cfgf);
                        if (!IsPlainName(c.Product))
                        {
                            continue;
                        }
                        // A plugins folder named after the product marks the package as installed,
                        // so it is not offered.
                        if (System.IO.Directory.Exists(Path.Combine("plugins", c.Product)))
                        {
                            continue;
                        }
                        _list.Add(c);
                        // The install handler rebuilds this same folder and file name to find the
                        // cached config.
                        var fd = Path.Combine(UpdateFileConsts.DownloadTmp, c.Product);
                        System.IO.Directory.CreateDirectory(fd);
                        var fcfg = Path.Combine(fd, c.Product + ".verinfo.cfg");
                        System.IO.File.Copy(cfgf, fcfg, true);
                    }

                }
            }
        }

        /// <summary>
        /// Rejects empty names, "." and "..", invalid file-name characters, and any name with a
        /// directory part. This keeps Product a single folder name when it is joined to the plugins
        /// and download paths.
        /// </summary>
        private static bool IsPlainName(string name)
        {
            return !string.IsNullOrEmpty(name)
                && name != "." && name != ".."
                && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && name == Path.GetFileName(name);
        }

        public string Title => "可用";

        /// <summary>
        /// Does nothing when no row is selected. The button stays disabled while the task runs on a
        /// worker thread, and ret is read only after the await completes.
        /// </summary>
        private async void btnInstall_Click(object sender, EventArgs e)
        {
            bool ret = false;
            if (this.dataGridView1.SelectedRows.Count > 0)
            {

                var info = this._list[this.dataGridView1.SelectedRows[0].Index];

                this.btnInstall.Enabled = false;
                await Task.Run(() => {

                    var t = new Updator.Tasks.TaskInstallPlugin();

                    // Status events arrive on the worker thread, and the handler is detached once
                    // Run returns.
                    t.StatusChanged += Tasker_StatusChanged;
                    var fd = Path.Combine(UpdateFileConsts.DownloadTmp, info.Product);
                    var fcfg = Path.Combine(fd, info.Product + ".verinfo.cfg");
                    var p = new TaskUpdateParam();
                    p.CfgFiles = new List<string>() { fcfg };
                    p.CurCfgFileIndex = 0;
                    p.ServerCfg = info;
                    p.LocalCfg = null;
                    p.LocalAppFilesDir = Path.Combine("plugins", info.Product);
                    p.LocalDownloadFilesDir = Path.Combine(UpdateFileConsts.DownloadTmp, info.Product);
                    ret = t.Run(p);
                    t.StatusChanged -= Tasker_StatusChanged;
                });
                this.btnInstall.Enabled = true;
                if (ret)
                {
                    // Needs a PluginOutlookBar to have been constructed already, because
                    // CurInstance is null before that.
                    CommonUIs.PluginOutlookBar.CurInstance.LoadPlugins();
                }
            }



        }

        /// <summary>
        /// When called from the worker, it re-posts itself to the UI thread with BeginInvoke and
        /// returns. Refresh then repaints the label at once.
        /// </summary>
        private void Tasker_StatusChanged(object sender, UpateTaskArgs e)
        {
            if (label1.InvokeRequired)
            {
                label1.BeginInvoke(new Action<object,UpateTaskArgs>(Tasker_StatusChanged), new object[] { sender, e });
                return;
            }
            label1.Text = e.ToString();
            label1.Refresh();
        }

    }
}
