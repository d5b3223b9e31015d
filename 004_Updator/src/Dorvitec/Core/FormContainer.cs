/*
 * Hosts one control in a Telerik form, docking it to fill the form and sizing the client area to
 * match it.
 */
using Telerik.WinControls.UI;
using System.Windows.Forms;

namespace Dorvitec.Core
{
    public  class FormContainer: RadForm
    {
        public void SetControl(Control ctl)
        {
            ctl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ClientSize = ctl.Size;
            this.Controls.Add(ctl);
        }
    }
}
