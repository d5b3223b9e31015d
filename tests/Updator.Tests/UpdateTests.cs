/*
 * Runs the updater end to end against a temporary installation folder and a local web host that
 * serves a package manifest and its files. Installation builds both: its constructor points the
 * process-wide ini singleton at the host and changes the current directory, Serve adds one file
 * and manifest entry per call, and Run drives a fresh UCUpdator. Because the singleton and current
 * directory are shared by the whole process, test parallelization is disabled. The last test
 * instead invokes the program's entry point with the autostart argument and watches its window
 * from a second thread.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Dorvitec.Core;
using Tests.Common;
using UpdateMaker;
using Updator;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Updator.Tests
{
    /// <summary>
    /// An installation (a folder with Demo.verinfo.cfg) and a web host serving the package
    /// laid out as URLPackage says.
    /// </summary>
    sealed class Installation : IDisposable
    {
        public string Dir { get; } = TempDir.Make();
        public WebHost Host { get; } = new WebHost(TempDir.Make());
        /// <summary>
        /// Server manifest at 1.1.0 against the local 1.0.0 written by the constructor, so the two
        /// versions always differ; Serve grows its Items.
        /// </summary>
        readonly UpdatePackageCfg _server = new UpdatePackageCfg { Product = "Demo", ShortCompany = "kt", PackageVersion = "1.1.0" };
        string PackageDir => Path.Combine(Host.Root, "software", "download", "kt", "Demo", "windows", "latest");

        public Installation()
        {
            // The ini is loaded from the installation folder before WebHost is set, so the updater
            // reads this host's URL.
            Singleton<UIniCfg>.Instance.Load(Path.Combine(Dir, "DALLAVEX.ini"));
            Singleton<UIniCfg>.Instance.SetValue("SettingApp", "WebHost", Host.Url);
            Directory.CreateDirectory(PackageDir);
            USerialize.ToXML(new UpdatePackageCfg { Product = "Demo", ShortCompany = "kt", PackageVersion = "1.0.0" }, Path.Combine(Dir, "Demo.verinfo.cfg"));
            // Set last so relative paths resolve inside Dir; Dispose does not restore it.
            Directory.SetCurrentDirectory(Dir);
        }

        public void Local(string rel, string text) => File.WriteAllText(Path.Combine(Dir, rel), text);
        public string Read(string rel) => File.ReadAllText(Path.Combine(Dir, rel));
        public bool Has(string rel) => File.Exists(Path.Combine(Dir, rel));

        public void Serve(string rel, EUpdateFileOpe ope, string text, string md5 = null)
        {
            var file = Path.Combine(PackageDir, rel);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
            // Without an md5 the written file's own digest is used, so the entry matches; passing
            // one lets a test serve a digest the bytes do not hash to.
            md5 = md5 ?? TestUi.Md5(file);
            _server.Items.Add(new UpdateFileItem { FileRelPath = rel, Ope = ope, FileMD5 = md5 });
            // Rewritten on every call, so the manifest lists every item served so far.
            USerialize.ToXML(_server, Path.Combine(PackageDir, "Demo.verinfo.cfg"));
        }

        /// <summary>
        /// Counts host requests whose path ends in /latest/ plus rel, e.g. 3 for bad.txt after
        /// three attempts.
        /// </summary>
        public int Requests(string rel) => Host.Requests.Count(r => r.EndsWith("/latest/" + rel));

        public UCUpdator Run()
        {
            var uc = new UCUpdator();
            uc.RunUpdate(new TaskUpdateParam());
            return uc;
        }

        /// <summary>
        /// Only the host is disposed; the temp folders stay on disk.
        /// </summary>
        public void Dispose() => Host.Dispose();
    }

    public class UpdateTests
    {
        [Fact]
        public void AnOlderInstallationIsUpdated()
        {
            using (var inst = new Installation())
            {
                inst.Serve("new.txt", EUpdateFileOpe.eNone, "new");
                inst.Serve("force.txt", EUpdateFileOpe.eForceUpdate, "server");
                inst.Serve("keep.txt", EUpdateFileOpe.eNone, "server keep");
                inst.Serve("old.txt", EUpdateFileOpe.eRemove, "");
                inst.Serve("updator.exe", EUpdateFileOpe.eForceUpdate, "server updator");
                inst.Local("force.txt", "local");
                inst.Local("keep.txt", "local keep");
                inst.Local("old.txt", "old");
                inst.Local("updator.exe", "local updator");

                var uc = inst.Run();

                Assert.Equal("new", inst.Read("new.txt"));
                Assert.Equal("server", inst.Read("force.txt"));
                Assert.Equal("local keep", inst.Read("keep.txt"));
                Assert.False(inst.Has("old.txt"));
                // updator.exe is marked for forced update, yet the test expects the local copy to
                // remain.
                Assert.Equal("local updator", inst.Read("updator.exe"));
                // The per-product download folder must be removed after the run.
                Assert.False(Directory.Exists(Path.Combine(UpdateFileConsts.DownloadTmp, "Demo")));
                var lines = uc.Controls.OfType<ListBox>().Single().Items.Cast<string>();
                Assert.Contains(lines, l => l.Contains("同步文件new.txt"));
                Assert.DoesNotContain(lines, l => l.Contains("同步版本"));
                // After a successful run the local manifest carries the server's version.
                Assert.Equal("1.1.0", USerialize.FromXML<UpdatePackageCfg>(Path.Combine(inst.Dir, "Demo.verinfo.cfg")).PackageVersion);
            }
        }

        [Fact]
        public void NothingDiffersSoNoFileIsTouched()
        {
            using (var inst = new Installation())
            {
                inst.Serve("same.txt", EUpdateFileOpe.eForceUpdate, "same");
                inst.Serve("gone.txt", EUpdateFileOpe.eRemove, "");
                inst.Local("same.txt", "same");
                var before = File.GetLastWriteTimeUtc(Path.Combine(inst.Dir, "same.txt"));
                var ps = new TaskUpdateParam();
                // Runs the first three steps by hand: the manifest downloads, but the check
                // reports nothing to do because same.txt matches and gone.txt is already absent,
                // even though the versions differ.
                new Task10UpdateCfgFileFinder().Run(ps);
                Assert.True(new Task20DownLoadVerInfoFile().Run(ps));
                Assert.False(new Task30CheckVerInfoFile().Run(ps));

                inst.Run();
                Assert.Equal(0, inst.Requests("same.txt"));
                // An unchanged write time shows same.txt was not rewritten.
                Assert.Equal(before, File.GetLastWriteTimeUtc(Path.Combine(inst.Dir, "same.txt")));
            }
        }

        [Fact]
        public void APackageOfAnotherVersionNeedsAnUpdate()
        {
            var local = new UpdatePackageCfg { PackageVersion = "1.0.0" };
            // Only the version strings differ between these manifests: different gives true, equal
            // gives false.
            Assert.True(local.IsUpdateNeed(new UpdatePackageCfg { PackageVersion = "1.1.0" }));
            Assert.False(local.IsUpdateNeed(new UpdatePackageCfg { PackageVersion = "1.0.0" }));
        }

        [Fact]
        public void ADownloadWhoseMd5NeverMatchesGivesUpAfterThreeTries()
        {
            using (var inst = new Installation())
            {
                inst.Serve("bad.txt", EUpdateFileOpe.eNone, "content", md5: "0123");
                inst.Serve("old.txt", EUpdateFileOpe.eRemove, "");
                inst.Local("old.txt", "old");
                inst.Run();
                Assert.Equal(3, inst.Requests("bad.txt"));
                Assert.False(inst.Has("bad.txt"));
                // old.txt survives, so the failed download stops the run before removals.
                Assert.True(inst.Has("old.txt"));
            }
        }

        [Fact]
        public void APathClimbingOutOfTheFolderIsNeitherDownloadedNorWritten()
        {
            using (var inst = new Installation())
            {
                // A unique name keeps leftovers in the parent folder from affecting the check.
                var outside = "escape" + Guid.NewGuid().ToString("N") + ".txt";
                inst.Serve("../" + outside, EUpdateFileOpe.eNone, "evil");
                inst.Serve("fine.txt", EUpdateFileOpe.eNone, "fine");
                inst.Run();
                Assert.Equal(0, inst.Requests(outside));
                Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(inst.Dir), outside)));
                // The climbing entry is neither requested nor written beside Dir, while fine.txt
                // from the same manifest is still installed.
                Assert.Equal("fine", inst.Read("fine.txt"));
            }
        }

        [Fact]
        public void AutostartOpensTheTitledWindowRunsTheUpdateAndStartsTheShell()
        {
            var appDir = UDirectory.GetAppDirectory();
            var shell = Path.Combine(appDir, "FakeShell.exe");
            var marker = Path.Combine(appDir, "shell-started.txt");
            File.Delete(marker);
            // The fake shell writes the marker through a relative path, and the test expects it in
            // the app directory.
            TestUi.Compile(shell, true, "class P { static void Main() { System.IO.File.WriteAllText(\"shell-started.txt\", \"\"); } }");
            var ini = new UIniCfg(Path.Combine(appDir, "DALLAVEX.ini"));
            ini.SetValue("SettingApp", "MainAppFileName", "FakeShell.exe");
            ini.SetValue("SettingUpdateApp", "Title", "更新测试");

            string title = null;
            ListBox seen = null;
            bool running = true;
            // Watches the open window from another thread while Main runs its message loop.
            var watcher = new System.Threading.Thread(() =>
            {
                while (running)
                {
                    var form = Application.OpenForms.Cast<Form>().FirstOrDefault();
                    var uc = form?.Controls.OfType<UCUpdator>().FirstOrDefault();
                    if (uc != null)
                    {
                        title = form.Text;
                        // The first ListBox found is kept so its items can still be read after the
                        // window closes.
                        seen = seen ?? uc.Controls.OfType<ListBox>().FirstOrDefault();
                    }
                    System.Threading.Thread.Sleep(5);
                }
            });
            watcher.Start();
            // Main gets a thread of its own: the quit that Task70 posted in the other tests stays
            // in the test thread's message queue.
            var program = typeof(UCUpdator).Assembly.GetType("Updator.Program");
            var main = new System.Threading.Thread(() => program.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new[] { "autostart" } }));
            main.Start();
            // Join returns once Main finishes; only then is the watcher told to stop.
            main.Join();
            running = false;
            watcher.Join();
            Assert.Equal("更新测试", title);
            Assert.Contains(seen.Items.Cast<string>(), l => l.Contains("退出本程序，启动App"));
            // The shell runs as a separate process, so the marker is polled up to 100 times at 100
            // ms, about ten seconds.
            for (int i = 0; i < 100 && !File.Exists(marker); i++)
                System.Threading.Thread.Sleep(100);
            Assert.True(File.Exists(marker));
        }
    }
}
