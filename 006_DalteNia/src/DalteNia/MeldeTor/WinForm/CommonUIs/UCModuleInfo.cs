/*
 * Lists the .exe, .dll and .ocx files found under the application directory in a grid, with each
 * file's relative name, product version and build time. The grid is bound to a BindingList of
 * DllItemInfo, whose DisplayName attributes supply the column headers and whose Browsable(false)
 * attribute hides the company column. The list is filled once, from the constructor, so files
 * added later do not show.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dorvitec.Core;
using Dorvitec.Core.Reflects;

namespace DalteNia.MeldeTor.WinForm.CommonUIs
{
    public class UCModuleInfo : UserControl
    {
        DataGridView _view = new DataGridView();
        BindingList<DllItemInfo> _list = new BindingList<DllItemInfo>(); 
        private IContainer components = null;

        public UCModuleInfo() 
        {  
            InitializeComponent();
            _view.Dock = DockStyle.Fill;
            Controls.Add(_view);
            gridviewhelper.SetDefaultStyle(_view,true);
            // A binding context of its own lets the grid generate its columns now, before the
            // control has a parent; the BuildTime lookup two lines below needs that column to
            // exist.
            _view.BindingContext = new BindingContext();
            _view.DataSource = _list;
            // Shows build times year first with a 24-hour clock, down to seconds.
            _view.Columns.Cast<DataGridViewColumn>().First(c => c.DataPropertyName == "BuildTime").DefaultCellStyle.Format = "yyyy-MM-dd HH:mm:ss";
            GetItems();
        }
        public string Title
        {
            get { return "模块信息"; }
        }
        void GetItems()
        {
            Dorvitec.Core.UDirectory.SetAppDirectory();
            string appdir = Dorvitec.Core.UDirectory.GetAppDirectory();
            List<string> files = Dorvitec.Core.UDirectory.GetAllSubFiles(".\\", "*.*");
            foreach (var f in files)
            {
                try
                {
                    // Extensions are compared lower-cased, so A.DLL counts just like a.dll; all
                    // other files are skipped.
                    if (!f.ToLower().EndsWith(".exe") && !f.ToLower().EndsWith(".dll") && !f.ToLower().EndsWith(".ocx")) continue;
                    string version = "";
                    // A file whose version cannot be read is still listed, with an empty version.
                    try
                    {
                        version = AssembleVerInfo.FromFile(System.IO.Path.Combine(appdir, f)).getProductVersion();
                    }
                    catch
                    {

                    }
                    var buildtime = DalteNia.MeldeTor.Service.VersionHelper.GetPe32Time(f);
                    // The relative name drops the app directory plus one separator: with app
                    // directory C:\App and file C:\App\bin\x.dll it is bin\x.dll. Any failure here
                    // or in the build-time read skips only that file.
                    _list.Add(new DllItemInfo() { Name = f.Substring(appdir.Length + 1), BuildTime = buildtime, Version = version});
                }
                catch { }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "UCModuleInfo";
            this.Size = new Size(680, 460);
            this.ResumeLayout(false);
        }
       
    }

    /// <summary>
    /// One grid row per module; the lister never sets Company, and the grid hides it.
    /// </summary>
    public class DllItemInfo 
    {
        [DisplayName("名称")]
        public string Name { get; set; }
        [DisplayName("版本")]
        public string Version { get; set; }
        [DisplayName("编译时间")]
        public DateTime BuildTime { get; set; }
        [DisplayName("公司")]
        [Browsable(false)]
        public string Company { get; set; }
    }
}
