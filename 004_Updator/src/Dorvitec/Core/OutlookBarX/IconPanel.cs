/*
 * A vertical, non-wrapping, scrolling list of flat buttons, one per icon. All the buttons share
 * one ToolTip.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dorvitec.Core.OutlookBarX
{
    /// <summary>
    /// One band's icons: each a clickable button with its image above its caption.
    /// </summary>
    public class IconPanel : FlowLayoutPanel
    {
        readonly ToolTip _tips = new ToolTip();

        public IconPanel()
        {
            FlowDirection = FlowDirection.TopDown;
            WrapContents = false;
            AutoScroll = true;
        }

        public void AddIcon(string text, Image image, EventHandler click, int size, string tip)
        {
            var icon = new Button
            {
                Text = text,
                Image = image,
                TextImageRelation = image == null ? TextImageRelation.Overlay : TextImageRelation.ImageAboveText,
                FlatStyle = FlatStyle.Flat,
                Size = new Size(Math.Max(size + 16, 96), image == null ? 32 : size + 32)
            };
            icon.FlatAppearance.BorderSize = 0;
            icon.Click += click;
            _tips.SetToolTip(icon, tip);
            Controls.Add(icon);
        }
    }
}
