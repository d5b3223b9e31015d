/*
 * Shows log output in a grid by registering a grid-backed logger with the global logger manager
 * for as long as the control lives. The logger gets its config, with enabled set to False, before
 * it is registered, and it is unregistered again on dispose.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dorvitec.Core;
using Dorvitec.Core.Loggers;

namespace DalteNia.MeldeTor.WinForm.CommonUIs
{
    public class UCOutput : UserControl
    {
        DataGridView _grid;
        LoggerGridView mylogger = new LoggerGridView();
        private IContainer components = null;
        public UCOutput()
        {
            InitializeComponent();
            _grid = new DataGridView();
            _grid.Dock = DockStyle.Fill;
            Controls.Add(_grid);
            mylogger.AttachGrid(_grid);
            var cfg =new System.Collections.Generic.Dictionary<string,string>();
            // false.ToString() gives the string False, which is what is stored under the enabled
            // key.
            cfg["enabled"] = false.ToString();
            mylogger.SetConfig(cfg);
            Singleton<ILoggerMgr>.Instance.AddLogger(mylogger);
            // The Time column has to exist once the logger is attached to the grid; a time then
            // shows as 14:03:07 042, meaning hours, minutes, seconds and milliseconds.
            _grid.Columns["Time"].DefaultCellStyle.Format = "HH:mm:ss fff";
        }
        public string Title
        {
            get { return "日志输出"; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The disposed grid gets no more log lines.
            if (disposing)
                Singleton<ILoggerMgr>.Instance.RemoveLogger(mylogger);
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "UCOutput";
            this.Size = new Size(824, 259);
            this.ResumeLayout(false);
        }
    }
}
