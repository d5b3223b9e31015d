// Stand-in for Telerik UI for WinForms (not served here): a window that RadDock lays out,
// with a caption when it is a tool window.
using System.Windows.Forms;

namespace Telerik.WinControls.UI.Docking
{
    public class DockWindow : Panel
    {
        DockState _state;
        internal RadDock Owner;
        internal DockType DockType;
        internal DockPosition Position;
        internal readonly Label Caption = new Label { Dock = DockStyle.Top, Height = 22, BackColor = System.Drawing.SystemColors.ActiveCaption, ForeColor = System.Drawing.SystemColors.ActiveCaptionText, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };

        public DockWindowCloseAction CloseAction { get; set; }

        public DockState DockState
        {
            get { return _state; }
            set
            {
                _state = value;
                Owner?.ApplyState(this);
            }
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            Caption.Text = Text;
            Owner?.WindowTextChanged(this);
        }
    }

    /// <summary>
    /// The window that holds one docked control (its Content).
    /// </summary>
    public class HostWindow : DockWindow
    {
        public Control Content { get; internal set; }
    }
}
