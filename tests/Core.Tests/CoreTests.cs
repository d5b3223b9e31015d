using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dorvitec.Core;
using Dorvitec.Core.Network;
using Tests.Common;
using Xunit;

namespace Core.Tests
{
    public class IniSettingsTests
    {
        static string NewIni() => Path.Combine(TempDir.Make(), "DALLAVEX.ini");

        [Fact]
        public void ValueSetIsReadBackByANewCfgOnTheSameFile()
        {
            var file = NewIni();
            Assert.True(new UIniCfg(file).SetValue("SettingApp", "WebHost", "http://127.0.0.1:1"));
            var again = new UIniCfg();
            again.Load(file);
            Assert.Equal("http://127.0.0.1:1", again.GetValue("SettingApp", "WebHost", "x"));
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
            Assert.Equal(new[] { "A", "B" }, cfg.GetAllSesstions());
            Assert.Equal(new[] { "k1", "k2" }, cfg.GetAllKeys("A"));
            cfg.ClearSection("A");
            Assert.Equal(new[] { "B" }, cfg.GetAllSesstions());
            Assert.Equal("", cfg.GetValue("A", "k1", ""));
            Assert.Equal("3", cfg.GetValue("B", "k3", ""));
        }

        [Fact]
        public void DeletingAKeyLeavesTheOthers()
        {
            var cfg = new UIniCfg(NewIni());
            cfg.SetValue("A", "k1", "1");
            cfg.SetValue("A", "k2", "2");
            cfg.SetValue("A", "k1", null);
            Assert.Equal(new[] { "k2" }, cfg.GetAllKeys("A"));
        }

        [Fact]
        public void LongValueIsCutToTheBuffer()
        {
            var file = NewIni();
            var cfg = new UIniCfg(file);
            cfg.SetValue("A", "long", new string('x', 2000));
            Assert.Equal(1023, cfg.GetValue("A", "long").Length);
        }

        [Fact]
        public void CachedValuesAreKeptAndFlushCacheWritesThem()
        {
            var file = NewIni();
            var cached = new UIniCfg(file, true);
            cached.SetValue("A", "k", "1");
            // The cache answers without reading the file again.
            new UIniCfg(file).SetValue("A", "k", "changed");
            Assert.Equal("1", cached.GetValue("A", "k"));
            cached.FlushCache();
            Assert.Equal("1", new UIniCfg(file).GetValue("A", "k"));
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
            var tabs = CtrlFormExt.CreateTabs(titled, untitled, other);
            Assert.Equal(new[] { "关于", "plain", "noTitleProperty" },
                tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
        }
    }

    public class HttpDownloaderTests
    {
        [Fact]
        public void DownloadsAFileAndReportsProgress()
        {
            var root = TempDir.Make();
            File.WriteAllBytes(Path.Combine(root, "pkg.bin"), new byte[2500]);
            using (var host = new WebHost(root))
            {
                var target = Path.Combine(TempDir.Make(), "pkg.bin");
                var totals = new List<int>();
                var dl = new HttpDownloader();
                dl.DownloadProgressed += (s, e) => totals.Add(e.SumDownLoad);
                Assert.True(dl.Download(host.Url + "/pkg.bin", target));
                Assert.Equal(2500, new FileInfo(target).Length);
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
                Assert.False(dl.Download(host.Url + "/missing.bin", Path.Combine(TempDir.Make(), "m.bin")));
                Assert.True(Assert.Single(errors).HasErr);
            }
        }
    }

    public class GridViewHelperTests
    {
        [Fact]
        public void WriteGrid2XLSWritesTabSeparatedHeaderAndRows()
        {
            var grid = new DataGridView { AllowUserToAddRows = false };
            grid.Columns.Add("Name", "Name");
            grid.Columns.Add("Size", "Size");
            grid.Rows.Add("a.dll", "12");
            grid.Rows.Add("b.dll", "34");
            var sw = new StringWriterStream();
            gridviewhelper.WriteGrid2XLS(sw.Writer, true, grid);
            Assert.Equal("Name\tSize\na.dll\t12\nb.dll\t34\n", sw.Text().Replace("\r\n", "\n"));
        }

        class StringWriterStream
        {
            readonly MemoryStream _ms = new MemoryStream();
            public StreamWriter Writer { get; }
            public StringWriterStream() { Writer = new StreamWriter(_ms); }
            public string Text() { Writer.Flush(); return System.Text.Encoding.UTF8.GetString(_ms.ToArray()).TrimStart('\uFEFF'); }
        }
    }
}
