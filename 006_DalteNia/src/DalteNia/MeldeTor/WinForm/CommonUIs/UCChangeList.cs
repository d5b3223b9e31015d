/*
 * Shows the text of a change-log file in a rich text box that fills the control. Assigning
 * ChangeListFilePath loads the file, and a missing file gives an empty box.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace DalteNia.MeldeTor.WinForm.CommonUIs
{
    public class UCChangeList : UserControl
    {
        RichTextBox _richbox;
        private IContainer components = null;
        public UCChangeList()
        {
            InitializeComponent();
            _richbox = new RichTextBox();
            _richbox.Dock = DockStyle.Fill;
            Controls.Add(_richbox);
        }

        public string Title
        {
            get
            {
                return "变更记录";
            }
        }
        void LoadFile(string fname)
        {
            // File.Exists returns false for a null or empty path, so those also give an empty box
            // instead of an exception.
            _richbox.Text = System.IO.File.Exists(fname) ? System.IO.File.ReadAllText(fname) : "";
        }
        string _changelistfilepath;
        public string ChangeListFilePath
        {
            get { return _changelistfilepath; }
            set
            {
                // Assigning the same path again does not re-read the file, so edits made on disk
                // after loading only appear once a different path has been set in between.
                if (value != _changelistfilepath)
                {
                    _changelistfilepath = value;
                    LoadFile(_changelistfilepath);
                }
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
            this.Name = "UCChangeList";
            this.Size = new Size(680, 460);
            this.ResumeLayout(false);
        }
    }
}
