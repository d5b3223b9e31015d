// Stand-in for Telerik UI for WinForms (not served here): the root element of a control, whose
// MinSize becomes the control's minimum size.
using System.Drawing;
using System.Windows.Forms;

namespace Telerik.WinControls
{
    public class RootRadElement
    {
        readonly Control _owner;

        public RootRadElement(Control owner)
        {
            _owner = owner;
        }

        public Size MinSize
        {
            get { return _owner.MinimumSize; }
            set { _owner.MinimumSize = value; }
        }
    }
}
