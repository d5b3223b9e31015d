// Stand-in for Telerik UI for WinForms (not served here): the area that shows documents as tabs.
using System.Windows.Forms;

namespace Telerik.WinControls.UI.Docking
{
    public class DocumentContainer : Panel
    {
        internal readonly TabControl Tabs = new TabControl { Dock = DockStyle.Fill };

        public DocumentContainer()
        {
            RootElement = new RootRadElement(this);
            Controls.Add(Tabs);
        }

        public RootRadElement RootElement { get; }

        public SplitPanelSizeInfo SizeInfo { get; } = new SplitPanelSizeInfo();
    }
}
