/*
 * Tabs placed on the left are drawn owner-draw, filling each tab and centring its caption as
 * horizontal text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Dorvitec.Core
{
    public static class TabControlExt
    {
        /// <summary>
        /// Tabs on the left with level, readable captions.
        /// </summary>
        public static void SetupLeftTabStyle(this TabControl tabs)
        {
            tabs.Alignment = TabAlignment.Left;
            tabs.SizeMode = TabSizeMode.Fixed;
            tabs.ItemSize = new Size(32, 110);
            tabs.DrawMode = TabDrawMode.OwnerDrawFixed;
            // Each call adds another DrawItem handler, so the setup is meant to be called once per
            // control.
            tabs.DrawItem += (s, e) =>
            {
                var page = tabs.TabPages[e.Index];
                // The selected tab uses the window colour and the others the control colour.
                var back = e.State == DrawItemState.Selected ? SystemBrushes.Window : SystemBrushes.Control;
                e.Graphics.FillRectangle(back, e.Bounds);
                using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    e.Graphics.DrawString(page.Text, tabs.Font, SystemBrushes.ControlText, e.Bounds, format);
            };
        }
    }
}
