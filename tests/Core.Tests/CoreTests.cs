/*
 * Tests the core library through its public members: UIniCfg reading, writing, deleting and
 * caching values in temp INI files; CtrlFormExt tabs, hidden forms and drag-to-move;
 * HttpDownloader against a local WebHost; and gridviewhelper export and header-click sorting. Each
 * test makes its own temp folder, so tests share no files. Protected WinForms handlers are called
 * through reflection to simulate mouse input without real clicks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Dorvitec.Core;
using Dorvitec.Core.Network;
using Tests.Common;
using Xunit;

namespace Core.Tests
{
    public class IniSettingsTests
    {
        /// <summary>
        /// Each call gives a new folder, so the INI file does not yet exist when a test starts.
        /// </summary>
        static string NewIni() => Path.Combine(TempDir.Make(), "DALLAVEX.ini");

        [Fact]
        public void ValueSetIsReadBackByANewCfgOnTheSameFile()
        {
            var file = NewIni();
            // SetValue returns true on success; a second instance made without a path and then
            // loaded reads the same file, showing the value reached disk.
            Assert.True(new UIniCfg(file).SetValue("SettingApp", "WebHost", "http://127.0.0.1:1"));
            var again = new UIniCfg();
            again.Load(file);
            Assert.Equal("http://127.0.0.1:1", again.GetValue("SettingApp", "WebHost", "x"));
            // A missing key and a missing section both return the given default.
            Assert.Equal("dflt", again.GetValue("SettingApp", "Missing", "dflt"));
            Assert.Equal("dflt", again.GetValue("NoSection", "Missing", "dflt"));
        }

        [Fact]
        public void SectionsAndKeysListAndClearSectionRemovesOne()
        {
            var file = NewIni();
            var cfg = new UIniCfg(file);
            cfg.SetValue("A", "k1", "1");
            cfg.SetValue("A", "k2", "2");
            cfg.SetValue("B", "k3", "3");
            // Sections and keys are listed in the order they were first written.
            Assert.Equal(new[] { "A", "B" }, cfg.GetAllSesstions());
            Assert.Equal(new[] { "k1", "k2" }, cfg.GetAllKeys("A"));
            cfg.ClearSection("A");
            Assert.Equal(new[] { "B" }, cfg.GetAllSesstions());
            // After ClearSection, that section's keys read as the default while other sections
            // keep theirs.
            Assert.Equal("", cfg.GetValue("A", "k1", ""));
            Assert.Equal("3", cfg.GetValue("B", "k3", ""));
        }

        [Fact]
        public void DeletingAKeyLeavesTheOthers()
        {
            var cfg = new UIniCfg(NewIni());
            cfg.SetValue("A", "k1", "1");
            cfg.SetValue("A", "k2", "2");
            // Setting a key to null deletes just that key.
            cfg.SetValue("A", "k1", null);
            Assert.Equal(new[] { "k2" }, cfg.GetAllKeys("A"));
        }

        [Fact]
        public void LongValueIsCutToTheBuffer()
        {
            var file = NewIni();
            var cfg = new UIniCfg(file);
            cfg.SetValue("A", "long", new string('x', 2000));
            // Reads are capped: 2000 characters written come back as 1023.
            Assert.Equal(1023, cfg.GetValue("A", "long").Length);
        }

        [Fact]
        public void CachedValuesAreKeptAndFlushCacheWritesThem()
        {
            var file = NewIni();
            // The second argument turns on caching, so this instance answers from values it holds
            // in memory.
            var cached = new UIniCfg(file, true);
            cached.SetValue("A", "k", "1");
            // The cache answers without reading the file again.
            new UIniCfg(file).SetValue("A", "k", "changed");
            Assert.Equal("1", cached.GetValue("A", "k"));
            cached.FlushCache();
            // FlushCache writes the cached value over the file, replacing the changed value the
            // plain instance wrote.
            Assert.Equal("1", new UIniCfg(file).GetValue("A", "k"));
        }

        [Fact]
        public void ClearingSectionsRemovesThemFromTheFileAndTheCache()
        {
            var file = NewIni();
            var cached = new UIniCfg(file, true);
            cached.SetValue("A", "k", "1");
            cached.SetValue("B", "k", "2");
            cached.ClearSection("A");
            // Flushing after ClearSection removes section A from the file, and the cache no longer
            // returns it either.
            cached.FlushCache();
            Assert.Equal(new[] { "B" }, new UIniCfg(file).GetAllSesstions());
            Assert.Equal("", cached.GetValue("A", "k", ""));

            var plain = new UIniCfg(file);
            plain.SetValue("C", "k", "3");
            // ClearAllSection on an uncached instance removes every section, including B written
            // earlier by the cached one.
            plain.ClearAllSection();
            Assert.Equal("gone", plain.GetValue("B", "k", "gone"));
            Assert.Equal("gone", plain.GetValue("C", "k", "gone"));
        }
    }

    public class CtrlFormExtTests
    {
        class TitledControl : UserControl
        {
            public string Title { get; set; }
        }

        [Fact]
        public void CreateTabsTitlesFromTitleAndFallsBackToName()
        {
            var titled = new TitledControl { Title = "关于", Name = "about" };
            var untitled = new TitledControl { Name = "plain" };
            var other = new UserControl { Name = "noTitleProperty" };
            // A non-empty Title gives the tab text; a null Title, or a control with no Title
            // property, falls back to Name.
            var tabs = CtrlFormExt.CreateTabs(titled, untitled, other);
            Assert.Equal(new[] { "关于", "plain", "noTitleProperty" },
                tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
        }

        [Fact]
        public void ShowInInvisibleFormCreatesTheControlButKeepsItsWindowHidden()
        {
            var ctl = new UserControl();
            // The control gets a window handle inside a form that is never shown; the test
            // disposes that form itself.
            ctl.ShowInInvisibleForm();
            Assert.True(ctl.IsHandleCreated);
            Assert.False(ctl.FindForm().Visible);
            ctl.FindForm().Dispose();
        }

        [Fact]
        public void DraggingByAChildMovesTheWindowAsFarAsTheCursor()
        {
            using (var form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(100, 100), Size = new Size(400, 300) })
            {
                var child = new Panel { Location = new Point(50, 40), Size = new Size(100, 50) };
                form.Controls.Add(child);
                child.LeftMouseMoveForm();
                form.Show();
                // Pumping for 200 ms lets the form finish showing and settle its Location before
                // it is read.
                TestUi.Pump(() => false, 200);
                var start = form.Location;
                // The real cursor is placed over the child at (5,5) and then moved by (30,20),
                // matching the event points 5,5 and 35,25.
                Cursor.Position = child.PointToScreen(new Point(5, 5));
                Raise(child, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                Cursor.Position = new Point(Cursor.Position.X + 30, Cursor.Position.Y + 20);
                Raise(child, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 35, 25, 0));
                // The form moves by exactly the cursor's offset: 30 right and 20 down.
                Assert.Equal(new Point(start.X + 30, start.Y + 20), form.Location);
            }
        }

        /// <summary>
        /// Calls a protected Control handler such as OnMouseDown, found by name and argument type;
        /// if none matches, the null-conditional call does nothing.
        /// </summary>
        internal static void Raise(Control ctl, string method, EventArgs e)
        {
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null)
                ?.Invoke(ctl, new object[] { e });
        }
    }

    public class HttpDownloaderTests
    {
        [Fact]
        public void DownloadsAFileAndReportsProgress()
        {
            var root = TempDir.Make();
            // A 2500-byte file of zeros gives a known number for both the size check and the last
            // progress total.
            File.WriteAllBytes(Path.Combine(root, "pkg.bin"), new byte[2500]);
            using (var host = new WebHost(root))
            {
                var target = Path.Combine(TempDir.Make(), "pkg.bin");
                var totals = new List<int>();
                var dl = new HttpDownloader();
                dl.DownloadProgressed += (s, e) => totals.Add(e.SumDownLoad);
                Assert.True(dl.Download(host.Url + "/pkg.bin", target));
                Assert.Equal(2500, new FileInfo(target).Length);
                // SumDownLoad is a running total, so the last report equals the whole file size.
                Assert.Equal(2500, totals.Last());
            }
        }

        [Fact]
        public void AFailingUrlReturnsFalseWithHasErr()
        {
            using (var host = new WebHost(TempDir.Make()))
            {
                var errors = new List<HttpDownloaderArgs>();
                var dl = new HttpDownloader();
                dl.DownloadProgressed += (s, e) => errors.Add(e);
                var installed = Path.Combine(TempDir.Make(), "m.bin");
                File.WriteAllText(installed, "installed");
                // The 404 from WebHost makes Download return false and raise exactly one event
                // with HasErr set, leaving the existing target file unchanged.
                Assert.False(dl.Download(host.Url + "/missing.bin", installed));
                Assert.True(Assert.Single(errors).HasErr);
                Assert.Equal("installed", File.ReadAllText(installed));
            }
        }
    }

    public class GridViewHelperTests
    {
        [Fact]
        public void WriteGrid2XLSWritesTabSeparatedHeaderAndRows()
        {
            // Turning AllowUserToAddRows off keeps the empty new-row line out of the export and
            // the sort.
            var grid = new DataGridView { AllowUserToAddRows = false };
            grid.Columns.Add("Name", "Name");
            grid.Columns.Add("Size", "Size");
            grid.Columns.Add("Note", "Note");
            grid.Rows.Add("a.dll", "12", "x");
            grid.Rows.Add("b.dll", null, "y");
            var sw = new StringWriterStream();
            gridviewhelper.WriteGrid2XLS(sw.Writer, true, grid);
            // A null cell is written as an empty field, so the b.dll row has two tabs together;
            // line endings are normalized before the comparison.
            Assert.Equal("Name\tSize\tNote\na.dll\t12\tx\nb.dll\t\ty\n", sw.Text().Replace("\r\n", "\n"));
        }

        /// <summary>
        /// Calls the protected OnColumnHeaderMouseClick directly, with row index -1 for the header
        /// row, so sorting runs without a real click.
        /// </summary>
        static void ClickHeader(DataGridView grid, int column)
        {
            // A header click reports its point relative to the header cell.
            typeof(DataGridView).GetMethod("OnColumnHeaderMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(grid, new object[] { new DataGridViewCellMouseEventArgs(column, -1, 10, 5, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)) });
        }

        /// <summary>
        /// Returns a column's values as strings in the current row order, to check the order after
        /// a sort.
        /// </summary>
        static IEnumerable<string> Column(DataGridView grid, int column) =>
            grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[column].Value.ToString());

        [Fact]
        public void AHeaderClickSortsUpThenDownAndANumericColumnByValue()
        {
            var grid = new DataGridView { AllowUserToAddRows = false };
            grid.Columns.Add("Name", "Name");
            grid.Columns.Add("Size", "Size");
            grid.Rows.Add("b", "10");
            grid.Rows.Add("a", "9");
            grid.Rows.Add("c", "100");
            // With EDoubleSort the Size column sorts by numeric value, whereas text order would
            // put 10 and 100 before 9.
            grid.SetColumSortable("Size", gridviewhelper.ESortType.EDoubleSort);
            ClickHeader(grid, 1);
            Assert.Equal(new[] { "9", "10", "100" }, Column(grid, 1));
            // A second click on the same header reverses the order, and the header glyph shows
            // Descending.
            ClickHeader(grid, 1);
            Assert.Equal(new[] { "100", "10", "9" }, Column(grid, 1));
            Assert.Equal(SortOrder.Descending, grid.Columns[1].HeaderCell.SortGlyphDirection);
        }

        [Fact]
        public void ABoundGridSortsOnAHeaderClickOncePerClickAfterARebind()
        {
            var table = new DataTable();
            table.Columns.Add("Name");
            table.Rows.Add("b");
            table.Rows.Add("a");
            table.Rows.Add("c");
            using (var form = new Form())
            {
                var grid = new DataGridView { AllowUserToAddRows = false };
                form.Controls.Add(grid);
                // Showing the form gives the grid a binding context, so setting DataSource fills
                // its columns and rows.
                form.Show();
                grid.SetSortable();
                grid.DataSource = table;
                // Rebinding after SetSortable checks that each click still sorts once: the first
                // click gives ascending order, the second descending.
                grid.DataSource = table.Copy();
                ClickHeader(grid, 0);
                Assert.Equal(new[] { "a", "b", "c" }, Column(grid, 0));
                ClickHeader(grid, 0);
                Assert.Equal(new[] { "c", "b", "a" }, Column(grid, 0));
            }
        }

        /// <summary>
        /// Collects in memory what StreamWriter writes; Text flushes first and drops any leading
        /// byte order mark before the text is compared.
        /// </summary>
        class StringWriterStream
        {
            readonly MemoryStream _ms = new MemoryStream();
            public StreamWriter Writer { get; }
            public StringWriterStream() { Writer = new StreamWriter(_ms); }
            public string Text() { Writer.Flush(); return System.Text.Encoding.UTF8.GetString(_ms.ToArray()).TrimStart('\uFEFF'); }
        }
    }
}
