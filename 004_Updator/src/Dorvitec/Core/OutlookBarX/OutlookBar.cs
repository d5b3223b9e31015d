/*
 * Keeps caption buttons and icon panels in parallel lists, indexed together. SelectBand shows only
 * the chosen panel and asks for a layout. OnLayout places captions up to the selected one at the
 * top, the rest at the bottom, and stretches the selected panel between them.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Dorvitec.Core.OutlookBarX
{
    /// <summary>
    /// Bands with a caption button each; the bands above the selected one stack at the top, the
    /// rest at the bottom, and only the selected band's icons show between them.
    /// </summary>
    public class OutlookBar : Panel
    {
        const int CaptionHeight = 28;
        readonly List<Button> _captions = new List<Button>();
        readonly List<IconPanel> _bands = new List<IconPanel>();
        int _selected = -1;

        public IconPanel AddBand(string caption)
        {
            var button = new Button { Text = caption, FlatStyle = FlatStyle.Flat };
            var band = new IconPanel { Visible = false };
            // The index is captured per band, so each caption selects its own band. After
            // DelAllBand, new bands number from 0 again.
            int index = _bands.Count;
            button.Click += (s, e) => SelectBand(index);
            _captions.Add(button);
            _bands.Add(band);
            Controls.Add(button);
            Controls.Add(band);
            return band;
        }

        public void DelAllBand()
        {
            foreach (Control ctl in _captions) ctl.Dispose();
            foreach (Control ctl in _bands) ctl.Dispose();
            _captions.Clear();
            _bands.Clear();
            // With -1 no band is shown until SelectBand or Initialize runs again.
            _selected = -1;
        }

        public void Initialize()
        {
            // This does nothing when there are no bands.
            SelectBand(0);
        }

        public void SelectBand(int index)
        {
            if (index < 0 || index >= _bands.Count) return;
            _selected = index;
            for (int i = 0; i < _bands.Count; i++)
                _bands[i].Visible = i == index;
            PerformLayout();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            int top = 0;
            // This is where the captions below the selected band begin. With height 400, 5
            // captions and band 1 selected, bottom is 400-3×28=316. Captions 0 and 1 sit at 0 and
            // 28, captions 2 to 4 at 316, 344 and 372. The band then spans 56 to 316, a height of
            // 260. With _selected at -1, every caption stacks at the bottom.
            int bottom = ClientSize.Height - (_captions.Count - _selected - 1) * CaptionHeight;
            for (int i = 0; i < _captions.Count; i++)
            {
                int y = i <= _selected ? top + i * CaptionHeight : bottom + (i - _selected - 1) * CaptionHeight;
                _captions[i].SetBounds(0, y, ClientSize.Width, CaptionHeight);
            }
            if (_selected >= 0)
            {
                int bandTop = (_selected + 1) * CaptionHeight;
                // The height is clamped to 0 when the captions leave no room.
                _bands[_selected].SetBounds(0, bandTop, ClientSize.Width, System.Math.Max(0, bottom - bandTop));
            }
        }
    }
}
