// Stand-in for Telerik UI for WinForms (not served here): the docking enums and event data.
using System;

namespace Telerik.WinControls.UI.Docking
{
    public enum DockPosition { Left, Top, Right, Bottom, Fill }

    public enum DockType { ToolWindow, Document }

    public enum DockState { Docked, TabbedDocument, AutoHide, Hidden, Floating }

    public enum DockWindowCloseAction { Close, CloseAndDispose, Hide }

    public enum DockWindowInsertOrder { Default, InFront, ToBack }

    public enum SplitPanelSizeMode { Auto, Absolute, Relative, Fill }

    public class DockWindowEventArgs : EventArgs
    {
        public DockWindowEventArgs(DockWindow window)
        {
            DockWindow = window;
        }

        public DockWindow DockWindow { get; }
    }

    public class DocumentManager
    {
        public DockWindowInsertOrder DocumentInsertOrder { get; set; }
    }

    public class SplitPanelSizeInfo
    {
        /// <summary>
        /// SizeMode is only stored here and nothing lays out by it, while in Telerik it decides how
        /// a split panel is sized.
        /// </summary>
        public SplitPanelSizeMode SizeMode { get; set; }
    }
}
