/*
 * Bound log rows: the items live in a BindingList that AttachGrid sets as the grid's data source.
 * Items logged before a grid is attached are still kept and appear once it is bound. Adds from
 * other threads are posted to the grid's thread.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Dorvitec.Core.Loggers
{
    /// <summary>
    /// Shows the logged items as rows of a grid; items may come from any thread.
    /// </summary>
    public class LoggerGridView : ILogger
    {
        readonly BindingList<LogItem> _items = new BindingList<LogItem>();
        DataGridView _grid;

        public string GetName()
        {
            return "LoggerGridView";
        }

        public void AttachGrid(DataGridView grid)
        {
            _grid = grid;
            grid.AutoGenerateColumns = false;
            grid.AllowUserToAddRows = false;
            // Each column's DataPropertyName matches a LogItem property, which binds the column to
            // that property because columns are not generated automatically.
            foreach (var name in new[] { "Time", "Level", "Module", "Message" })
                grid.Columns.Add(new DataGridViewTextBoxColumn { Name = name, HeaderText = name, DataPropertyName = name });
            grid.Columns["Message"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            grid.DataSource = _items;
        }

        /// <summary>
        /// "enabled": whether the user may edit the grid's cells.
        /// </summary>
        public bool SetConfig(object param)
        {
            var cfg = param as Dictionary<string, string>;
            if (_grid != null && cfg != null && cfg.ContainsKey("enabled"))
                _grid.ReadOnly = !cfg["enabled"].ToBool();
            return true;
        }

        public void Log(LogItem item)
        {
            if (_grid != null && _grid.InvokeRequired)
                _grid.BeginInvoke((MethodInvoker)(() => _items.Add(item)));
            else
                _items.Add(item);
        }

        public void Close()
        {
        }
    }
}
