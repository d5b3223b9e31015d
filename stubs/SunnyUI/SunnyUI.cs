// Stand-in for SunnyUI (not served here): the text box, check box and corner enum that
// RegMapManager uses, on top of the plain WinForms controls.
using System.Drawing;
using System.Windows.Forms;

namespace Sunny.UI
{
    public enum UICornerRadiusSides
    {
        None = 0,
        LeftTop = 1,
        RightTop = 2,
        RightBottom = 4,
        LeftBottom = 8,
        All = 15
    }

    public class UITextBox : TextBox
    {
        Color _fillReadOnlyColor = SystemColors.Control;

        public UITextBox()
        {
            AutoSize = false;
        }

        /// <summary>
        /// RadiusSides is only stored here and no corner is drawn rounded, while SunnyUI rounds the
        /// chosen corners of the box.
        /// </summary>
        public UICornerRadiusSides RadiusSides { get; set; } = UICornerRadiusSides.All;

        /// <summary>
        /// The fill colour while the box is read-only.
        /// </summary>
        public Color FillReadOnlyColor
        {
            get { return _fillReadOnlyColor; }
            set
            {
                _fillReadOnlyColor = value;
                if (ReadOnly) BackColor = value;
            }
        }

        public new bool ReadOnly
        {
            get { return base.ReadOnly; }
            set
            {
                base.ReadOnly = value;
                BackColor = value ? _fillReadOnlyColor : SystemColors.Window;
            }
        }

        ContentAlignment _textAlignment = ContentAlignment.MiddleLeft;

        public ContentAlignment TextAlignment
        {
            get { return _textAlignment; }
            set
            {
                _textAlignment = value;
                switch (value)
                {
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.BottomCenter:
                        TextAlign = HorizontalAlignment.Center;
                        break;
                    case ContentAlignment.TopRight:
                    case ContentAlignment.MiddleRight:
                    case ContentAlignment.BottomRight:
                        TextAlign = HorizontalAlignment.Right;
                        break;
                    default:
                        TextAlign = HorizontalAlignment.Left;
                        break;
                }
            }
        }
    }

    public class UICheckBox : CheckBox
    {
        public UICheckBox()
        {
            AutoSize = true;
        }
    }
}
