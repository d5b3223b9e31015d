// Stand-in for Telerik UI for WinForms (not served here): RadForm is a plain Form.
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    public class RadForm : Form
    {
    }
}
