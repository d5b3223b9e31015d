// Stand-in for Telerik UI for WinForms (not served here): a docking host that really lays out.
// Tool windows dock at their side, documents are tabs of the main document container, an
// AutoHide window folds to a strip at its side that opens it again, and SaveToXml writes the
// windows and their state.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace Telerik.WinControls.UI.Docking
{
    public class RadDock : Panel
    {
        readonly List<DockWindow> _windows = new List<DockWindow>();
        readonly Dictionary<DockWindow, Button> _strips = new Dictionary<DockWindow, Button>();
        DocumentContainer _main;
        DockWindow _active;

        public RadDock()
        {
            RootElement = new RootRadElement(this);
        }

        /// <summary>
        /// These three flags are only stored here; Telerik's RadDock uses them to show close
        /// buttons on document tabs and tool captions and to dock MDI child forms.
        /// </summary>
        public bool ShowDocumentCloseButton { get; set; }
        public bool ShowToolCloseButton { get; set; }
        public bool AutoDetectMdiChildren { get; set; }
        public DocumentManager DocumentManager { get; } = new DocumentManager();
        public RootRadElement RootElement { get; }

        public DocumentContainer MainDocumentContainer
        {
            get { return _main; }
            set
            {
                _main = value;
                _main.Dock = DockStyle.Fill;
                if (!Controls.Contains(_main)) Controls.Add(_main);
                _main.BringToFront();
                _main.Tabs.SelectedIndexChanged += (s, e) =>
                {
                    var page = _main.Tabs.SelectedTab;
                    if (page != null) SetActive(page.Controls.OfType<DockWindow>().FirstOrDefault());
                };
            }
        }

        public IEnumerable<DockWindow> DockWindows => _windows.ToList();

        public DockWindow ActiveWindow => _active;

        public event EventHandler<DockWindowEventArgs> ActiveWindowChanged;

        public HostWindow DockControl(Control control, DockPosition position, DockType type)
        {
            var host = new HostWindow { Owner = this, Content = control, DockType = type, Position = position };
            host.Controls.Add(control);
            _windows.Add(host);
            if (type == DockType.Document || position == DockPosition.Fill)
            {
                host.DockType = DockType.Document;
                host.Dock = DockStyle.Fill;
                var page = new TabPage();
                page.Controls.Add(host);
                if (DocumentManager.DocumentInsertOrder == DockWindowInsertOrder.InFront)
                {
                    // Mono's TabControl keeps the selected index on Insert, so the selected tab
                    // is chosen again to keep its page shown until the new one is activated.
                    var selected = _main.Tabs.SelectedTab;
                    _main.Tabs.TabPages.Insert(0, page);
                    if (selected != null) _main.Tabs.SelectedTab = selected;
                }
                else
                    _main.Tabs.TabPages.Add(page);
                host.DockState = DockState.TabbedDocument;
            }
            else
            {
                host.Controls.Add(host.Caption);
                host.Dock = (DockStyle)Enum.Parse(typeof(DockStyle), position.ToString());
                if (position == DockPosition.Left || position == DockPosition.Right)
                    host.Width = Math.Max(200, control.Width / 2);
                else
                    host.Height = Math.Max(150, Math.Min(control.Height, 250));
                Controls.Add(host);
                _main?.BringToFront();
                host.DockState = DockState.Docked;
            }
            return host;
        }

        public void ActivateWindow(DockWindow window)
        {
            if (window.DockType == DockType.Document)
            {
                var page = (TabPage)window.Parent;
                if (_main.Tabs.SelectedTab != page) _main.Tabs.SelectedTab = page;
            }
            else if (window.DockState == DockState.Hidden)
            {
                window.DockState = DockState.Docked;
            }
            SetActive(window);
        }

        void SetActive(DockWindow window)
        {
            if (window == null || window == _active) return;
            _active = window;
            ActiveWindowChanged?.Invoke(this, new DockWindowEventArgs(window));
        }

        internal void WindowTextChanged(DockWindow window)
        {
            if (window.Parent is TabPage page) page.Text = window.Text;
            if (_strips.TryGetValue(window, out var strip)) strip.Text = window.Text;
        }

        internal void ApplyState(DockWindow window)
        {
            if (window.DockType == DockType.Document) return;
            if (window.DockState == DockState.AutoHide)
            {
                if (!_strips.ContainsKey(window))
                {
                    var strip = new Button { Text = window.Text, Dock = window.Dock, FlatStyle = FlatStyle.Flat, BackColor = SystemColors.Control };
                    if (strip.Dock == DockStyle.Left || strip.Dock == DockStyle.Right) strip.Width = 24; else strip.Height = 24;
                    strip.Click += (s, e) => { window.Visible = !window.Visible; if (window.Visible) window.BringToFront(); };
                    _strips[window] = strip;
                    Controls.Add(strip);
                    strip.SendToBack();
                }
                window.Visible = false;
            }
            else
            {
                if (_strips.TryGetValue(window, out var strip))
                {
                    _strips.Remove(window);
                    strip.Dispose();
                }
                window.Visible = window.DockState != DockState.Hidden;
            }
            _main?.BringToFront();
        }

        /// <summary>
        /// Writes a flat list of windows with name, text, type, position and state, not the full
        /// layout of split containers and sizes that Telerik's SaveToXml stores.
        /// </summary>
        public void SaveToXml(string file)
        {
            using (var writer = XmlWriter.Create(file, new XmlWriterSettings { Indent = true }))
            {
                writer.WriteStartElement("RadDock");
                foreach (var window in _windows)
                {
                    writer.WriteStartElement("DockWindow");
                    writer.WriteAttributeString("Name", window.Name);
                    writer.WriteAttributeString("Text", window.Text);
                    writer.WriteAttributeString("DockType", window.DockType.ToString());
                    writer.WriteAttributeString("Position", window.Position.ToString());
                    writer.WriteAttributeString("DockState", window.DockState.ToString());
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
    }
}
