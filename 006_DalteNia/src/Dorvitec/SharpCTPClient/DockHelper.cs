/*
 * Extension and static helpers that give any WinForms control a single Telerik RadDock child, dock
 * controls into it, activate windows, and save the dock layout to an XML file in the application
 * directory. Each helper that needs the dock first calls SetFormDockMode, which creates the
 * RadDock only when the control has none, so callers need no set-up order. Docked controls are
 * found again by a host name built from the control's name, which keeps one host per name.
 * LoadLayOut only switches the close action of existing windows to hide and does not read the
 * saved file.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Dorvitec.SharpCTPClient.App.Dock;
using Telerik.WinControls.UI.Docking;
using System.IO;
using Dorvitec.Core;
using Telerik.WinControls;

namespace Dorvitec.SharpCTPClient
{
    public static class DockHelper
    {
        public static RadDock SetFormDockMode(this Control form)
        {
            // A control that already holds a RadDock among its direct children gets that one back,
            // so repeated calls never add a second dock.
            if (form._isDockMode())
                return GetDock(form);

            RadDock radDock1 = null;
            try
            {
                radDock1 = new RadDock();
            }
            catch
            {
            }
            // This container becomes the main document container, the area where DockType.Document
            // windows open.
            var documentContainer1 = new DocumentContainer();

            // Close buttons are hidden on both documents and tool windows, and InFront puts each
            // new document tab first.
            radDock1.ShowDocumentCloseButton = false;
            radDock1.ShowToolCloseButton = false;
            radDock1.Controls.Add(documentContainer1);

            radDock1.AutoDetectMdiChildren = true;
            radDock1.Dock = DockStyle.Fill;
            radDock1.DocumentManager.DocumentInsertOrder = DockWindowInsertOrder.InFront;
            radDock1.Location = new System.Drawing.Point(0, 0);
            radDock1.MainDocumentContainer = documentContainer1;
            radDock1.Name = "radDock1";
            radDock1.RootElement.MinSize = new System.Drawing.Size(25, 25);
            radDock1.Size = new System.Drawing.Size(616, 369);
            radDock1.TabIndex = 3;
            radDock1.TabStop = false;
            radDock1.Text = "radDock1";
            // documentContainer1
            documentContainer1.Location = new System.Drawing.Point(0, 0);
            documentContainer1.Name = "documentContainer1";
            documentContainer1.RootElement.MinSize = new System.Drawing.Size(25, 25);
            documentContainer1.Size = new System.Drawing.Size(616, 369);
            documentContainer1.SizeInfo.SizeMode = Telerik.WinControls.UI.Docking.SplitPanelSizeMode.Fill;
            documentContainer1.TabIndex = 0;
            documentContainer1.TabStop = false;

            form.Controls.Add(radDock1);


            return radDock1;
        }
        /// <summary>
        /// Checks direct children only; a RadDock nested deeper is not found.
        /// </summary>
        private static bool _isDockMode(this Control form)
        {
            if (form.Controls.Count > 0)
            {
                foreach (Control ctl in form.Controls)
                    if (ctl is RadDock) return true;
            }
            return false;
        }
        private static RadDock GetDock(Control ctl)
        {
            // Returns the first RadDock among the direct children, or null.
            foreach (var ctrl in ctl.Controls)
            {
                var t = ctrl as RadDock;
                if (t != null) return t;
            }
            return null;
        }

        public static void LoadLayOut(Control form)
        {
            form.SetFormDockMode();
            RadDock dock = GetDock(form);
            if (dock == null) return;

            // Every window present at this point, including the bar and output pane, is hidden
            // rather than disposed when closed; windows docked later keep the CloseAndDispose set
            // by AddDockControl.
            foreach (HostWindow hostWindow in dock.DockWindows)
            {
                hostWindow.CloseAction = DockWindowCloseAction.Hide;
            }
        }


        public static void DeleteLayOutCfg()
        {
            if (File.Exists(_layoutcfgfile))
            {
                File.Delete(_layoutcfgfile);
            }
        }

        public static bool SaveLayOut(Control form)
        {
            if (form == null) return false;
            RadDock dock = GetDock(form);
            if (dock == null)
                return false;
            // The layout is written to a .tmp file and then copied over the real file, so if
            // SaveToXml throws, the previous layout file is left as it was.
            if (File.Exists(_layoutcfgfile + ".tmp"))
            {
                File.Delete(_layoutcfgfile + ".tmp");
            }
            dock.SaveToXml(_layoutcfgfile + ".tmp");
            File.Copy(_layoutcfgfile + ".tmp", _layoutcfgfile, true);
            File.Delete(_layoutcfgfile + ".tmp");
            return true;
        }

        public static void SaveLayOut()
        {
            // Uses the last constructed UCDockHostView; if none exists, the overload gets null and
            // returns false.
            DockHelper.SaveLayOut(UCDockHostView._curinstance);
        }

        private static string _layoutcfgfile
        {
            get
            {
                // Recomputed on every access from the application directory.
                var cfgfile = Path.Combine(UDirectory.GetAppDirectory(), "dock.Layoutcfg.xml");
                return cfgfile;
            }
        }

        private static string _defaultlaycoutcfgfile
        {
            get
            {
                return null;
            }
        }

        public static string GetCtrlTitle(this Control ctl)
        {
            if (ctl == null) return "";
            // Title is tried first, then Text, and a null or empty result falls through to the
            // control's Name.
            var str = Reflect.GetPropertyValue(ctl, "Title") as string;
            if (!string.IsNullOrEmpty(str))
            {
                return str;
            }
            str = Reflect.GetPropertyValue(ctl, "Text") as string;
            if (!string.IsNullOrEmpty(str))
            {
                return str;
            }
            return ctl.Name;
        }
        public static void ActivateWindow(Control form, HostWindow hw)
        {
            form.SetFormDockMode();
            foreach (var ctrl in form.Controls)
            {
                var dock = ctrl as RadDock;
                if (dock != null)
                {
                    // Only the first RadDock child is used.
                    dock.ActivateWindow(hw);
                    return;
                }
            }
        }
        public static HostWindow AddDockControl(Control form, Control ctl, DockPosition pos, DockType thetype = DockType.ToolWindow)
        {
            form.SetFormDockMode();
            // Takes the RadDock to be the form's first child, which holds when SetFormDockMode
            // created it on a control with no other children.
            var dock = form.Controls[0] as RadDock;
            // Hosts are matched by the name ctl.Name + "_host", so a second control with the same
            // Name reuses the first host.
            var hwctls = from o in dock.DockWindows where o.Name == ctl.Name + "_host" select o;
            if (hwctls.Count() == 0)
            {
                ctl.Anchor = AnchorStyles.None;
                ctl.Dock = DockStyle.Fill;
                var host = dock.DockControl(ctl, pos, thetype);
                host.AutoScroll = true;
                // The host scrolls once it is smaller than the control's MinimumSize instead of
                // squeezing the control.
                host.AutoScrollMinSize = ctl.MinimumSize;
                // CloseAndDispose frees the control when its window is closed.
                host.CloseAction = DockWindowCloseAction.CloseAndDispose;
                host.Name = ctl.Name + "_host";
                host.Text = GetCtrlTitle(ctl);
                dock.ActivateWindow(host);
                return host;
            }
            else
            {
                // In this branch ctl is not docked; the existing host and its original content are
                // activated and returned.
                ctl.Dock = DockStyle.Fill;
                var host = hwctls.First() as HostWindow;
                dock.ActivateWindow(host);
                return host;
            }
        }
    }
}
