/*
 * Turns a list of attribute records into toolbar buttons and shows them: LoadFrom builds one
 * button per record, and LoadIntoUI sorts the list, builds its buttons once per list instance and
 * swaps them into the strip. Clicking a button invokes the record's method by reflection on its
 * bound control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DalteNia.MeldeTor.Service;

namespace DalteNia.MeldeTor.WinForm.CommonUIs
{
    public class DynamicToolStrip: ToolStrip
    {
       /// <summary>
       /// Shows only the icon when one loads, otherwise the record's Name as text. A record with no
       /// BindControl yields a button whose click does nothing.
       /// </summary>
       public ToolStripButton LoadFrom(PluginControlMethodAttribute att) {
            var r = new ToolStripButton();
            r.Text = att.Name;
            // Without a bound control the icon is looked up beside the method's own class.
            r.Image = ResoucesPath.LoadImage(att.BindControl?.GetType() ?? att.Method.DeclaringType, att.ImageRelPath);
            if (r.Image != null)
            {
                r.DisplayStyle = ToolStripItemDisplayStyle.Image;
            }
            else
            {
                r.DisplayStyle = ToolStripItemDisplayStyle.Text;
            }
            r.Click += (sender, e) =>
            {
                if (att.BindControl != null)
                {
                    att.Method.Invoke(att.BindControl, new object[] { });
                }
            };
            return r;
        }
        /// <summary>
        /// Keys compare by list reference, not contents. Passing the same list object again reuses
        /// its buttons, while a new list with equal items builds new ones.
        /// </summary>
        Dictionary<List<PluginControlMethodAttribute>, List<ToolStripButton>> _cache = new Dictionary<List<PluginControlMethodAttribute>, List<ToolStripButton>>();
        public void LoadIntoUI(List<PluginControlMethodAttribute> attrs) {
            // Sorts the caller's own list in place by ascending Index, so button order follows
            // Index.
            attrs.Sort((a, b) => a.Index - b.Index);
            //读取缓存
            if (!_cache.ContainsKey(attrs)) {
                List<ToolStripButton> lst = new List<ToolStripButton>();
                foreach (var att in attrs)
                {
                    var r = this.LoadFrom(att);
                    lst.Add(r);
                }
                _cache[attrs] = lst;
            }
            var lst1 = _cache[attrs];
            this.Items.Clear();
            if (lst1 != null)
            {
                foreach (var r in lst1)
                {
                    this.Items.Add(r);
                }
            }
        }
    }

}
