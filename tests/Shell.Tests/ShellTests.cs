/*
 * Exercises the shell from end to end: start-up through Program.Main, the update check against a
 * local WebHost, the plugin bar built from the plugin that Shell.Prepare compiles, the
 * authorization prompts, the output pane and loggers, the about page, and the plugin list with its
 * install. Settings go through the shared UIniCfg instance, so each test sets the keys it depends
 * on after Prepare. Tests that need the shell as a real process copy it into a fresh folder, start
 * it under mono and judge it by the files it leaves there. Modal dialogs are read and closed by a
 * DialogDriver while the action that opens them runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DalteNia.MeldeTor.Service;
using DalteNia.MeldeTor.Settings;
using DalteNia.MeldeTor.WinForm;
using DalteNia.MeldeTor.WinForm.Account;
using DalteNia.MeldeTor.WinForm.CommonUIs;
using DalteNia.MeldeTor.WinForm.Settings;
using DalteNia.MeldeTor.WinForm.UIs;
using Dorvitec.Core;
using Dorvitec.Core.FormCtl;
using Dorvitec.Core.Loggers;
using Dorvitec.Core.OutlookBarX;
using Telerik.WinControls.UI.Docking;
using Tests.Common;
using UpdateMaker;
using Xunit;

namespace Shell.Tests
{
    public class StartTests
    {
        static UIniCfg Ini => Singleton<UIniCfg>.Instance;

        [Fact]
        public void SplashThenMainWindowSettingsAndLayoutWithNoCheckInsideTheInterval()
        {
            // Program.Main runs once a process: its named mutex stays taken under Mono.
            Shell.Prepare();
            // Clearing these keys lets the assertions at the end show that Main writes them again.
            foreach (var key in new[] { "MainAppFileName", "AppMutexID", "LastUsed" })
                Ini.SetValue("SettingApp", key, null);
            // A short splash keeps the test fast, and the splash title is what the driver records
            // from the splash window.
            Ini.SetValue("SettingSplashForm", "Duration", "300");
            Ini.SetValue("SettingSplashForm", "SplashTitleVisible", "True");
            Ini.SetValue("SettingSplashForm", "SplashTitle", "启动测试");
            // A check made one day ago lies inside the interval, so no update request may reach
            // the host, and the stored value must come back unchanged.
            var last = DateTime.Now.AddDays(-1).ToString();
            Ini.SetValue("SettingApp", "LastCheckUpdate", last);
            var layout = Path.Combine(Shell.AppDir, "dock.Layoutcfg.xml");
            // With no saved layout the default one is used: the output pane auto-hidden, the
            // plugin bar on the left and the toolbar on top.
            File.Delete(layout);
            var seen = new List<string>();
            using (var host = new WebHost(TempDir.Make()))
            {
                // A local version file, so that a check would ask the web host.
                Ini.SetValue("SettingApp", "WebHost", host.Url);
                var cfg = Path.Combine(Shell.AppDir, "Demo.verinfo.cfg");
                USerialize.ToXML(new UpdatePackageCfg { Product = "Demo", ShortCompany = "kt", URLBase = host.Url + "/software/download" }, cfg);
                // The driver records the splash title. Once the main window shows, it records that
                // window's title and the docking of its three parts, then closes it so Main can
                // return.
                using (new DialogDriver(form =>
                {
                    if (form is SplashWnd splash)
                        seen.Add("splash:" + splash.Title);
                    if (form is FormMain main)
                    {
                        var windows = TestUi.Find<RadDock>(main).DockWindows.OfType<HostWindow>().ToList();
                        seen.Add("main:" + main.Text);
                        seen.Add("output:" + windows.Single(h => h.Content is UCOutput).DockState + ",bar:" + windows.Single(h => h.Content is PluginOutlookBar).Dock + ",toolbar:" + TestUi.Find<DynamicToolStrip>(main).Dock);
                        main.Close();
                    }
                }))
                {
                    Shell.RunShellMain();
                }
                File.Delete(cfg);
                // No request reached the host, even though a version file pointed at it.
                Assert.Empty(host.Requests);
            }

            Assert.Equal(new[] { "splash:启动测试", "main:" + SettingApp.Instance.FormMainTitle, "output:AutoHide,bar:Left,toolbar:Top" }, seen);
            // A fresh UIniCfg reads the file itself, so these checks see what Main saved to disk
            // and not only the in-memory values.
            var file = new UIniCfg(Shell.IniFile);
            Assert.Equal("DalteNia.MeldeTor.WinForm.exe", file.GetValue("SettingApp", "MainAppFileName"));
            Assert.NotEqual("", file.GetValue("SettingApp", "AppMutexID"));
            Assert.NotEqual("", file.GetValue("SettingApp", "LastUsed"));
            Assert.Equal(last, file.GetValue("SettingApp", "LastCheckUpdate"));
            // Closing the window wrote the layout.
            Assert.Contains("DockState=\"AutoHide\"", File.ReadAllText(layout));
        }

        [Fact]
        public void SplashShowsItsImagesAndSkipsAMissingOne()
        {
            Shell.Prepare();
            // The configured images are joined by a path that has no file. Only the images that
            // load are kept, and the count of two is read from the private _images field.
            using (var splash = new SplashWnd(Singleton<SettingSplashForm>.Instance.ImagePath.Concat(new[] { "Resources/missing.png" }).ToList(), 100))
            {
                var images = (System.Collections.IList)typeof(SplashWnd).GetField("_images", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(splash);
                Assert.Equal(2, images.Count);
            }
        }
    }

    public class UpdateCheckTests
    {
        /// <summary>
        /// A web host with a Demo package listing one file, and an installation folder with an
        /// older Demo.verinfo.cfg.
        /// </summary>
        static string Installation(WebHost host, string rel, string serverText)
        {
            // The package sits under URLBase, then ShortCompany, Product, windows and latest, and
            // lists the file with its MD5 and a forced update. The local config names the same
            // product but lists no files.
            var inst = TempDir.Make();
            var pkg = Path.Combine(host.Root, "software", "download", "kt", "Demo", "windows", "latest");
            Directory.CreateDirectory(pkg);
            File.WriteAllText(Path.Combine(pkg, rel), serverText);
            var server = new UpdatePackageCfg { Product = "Demo", ShortCompany = "kt", URLBase = host.Url + "/software/download" };
            server.Items.Add(new UpdateFileItem { FileRelPath = rel, Ope = EUpdateFileOpe.eForceUpdate, FileMD5 = TestUi.Md5(Path.Combine(pkg, rel)) });
            USerialize.ToXML(server, Path.Combine(pkg, "Demo.verinfo.cfg"));
            USerialize.ToXML(new UpdatePackageCfg { Product = "Demo", ShortCompany = "kt", URLBase = server.URLBase }, Path.Combine(inst, "Demo.verinfo.cfg"));
            return inst;
        }

        /// <summary>
        /// Copies the shell into the installation with a stand-in updator.exe that writes the
        /// arguments it got, then runs the shell as its own process.
        /// </summary>
        static Process StartShell(string inst, string webHost)
        {
            // Only assemblies, native libraries and the shell executable are copied, so the folder
            // holds nothing else but the empty plugins and Resources folders made below.
            foreach (var f in Directory.GetFiles(Shell.AppDir).Where(f => f.EndsWith(".dll") || f.EndsWith(".so") || f.EndsWith("WinForm.exe")))
                File.Copy(f, Path.Combine(inst, Path.GetFileName(f)));
            Directory.CreateDirectory(Path.Combine(inst, "plugins"));
            Directory.CreateDirectory(Path.Combine(inst, "Resources"));
            // The compiled updator.exe writes its space-joined arguments to updator-args.txt in
            // its working directory. That file shows the test whether the shell started it, and
            // with what.
            TestUi.Compile(Path.Combine(inst, "updator.exe"), true,
                "class P { static void Main(string[] a) { System.IO.File.WriteAllText(\"updator-args.txt\", string.Join(\" \", a)); } }");
            var ini = new UIniCfg(Path.Combine(inst, "DALLAVEX.ini"));
            ini.SetValue("SettingApp", "WebHost", webHost);
            ini.SetValue("SettingSplashForm", "Duration", "300");
            // The installation is the working directory, so relative files such as
            // updator-args.txt land there.
            return Process.Start(new ProcessStartInfo("mono", "DalteNia.MeldeTor.WinForm.exe") { WorkingDirectory = inst, UseShellExecute = false });
        }

        [Fact]
        public void TaskUpdateCheckFindsTheNewerPackageAndReplacesTheUpdator()
        {
            Shell.Prepare();
            using (var host = new WebHost(TempDir.Make()))
            {
                var inst = Installation(host, "updator.exe", "new updator");
                // The local updator differs from the server copy, so the check must download the
                // server copy over it. Run gets null and works from the current directory set
                // next.
                File.WriteAllText(Path.Combine(inst, "updator.exe"), "old updator");
                Directory.SetCurrentDirectory(inst);
                Assert.True(new Updator.Tasks.TaskUpdateCheck().Run(null));
                Assert.Equal("new updator", File.ReadAllText(Path.Combine(inst, "updator.exe")));
            }
        }

        [Fact]
        public void APackageOfAnotherVersionNeedsAnUpdate()
        {
            var local = new UpdatePackageCfg { PackageVersion = "1.0.0" };
            Assert.True(local.IsUpdateNeed(new UpdatePackageCfg { PackageVersion = "1.1.0" }));
            Assert.False(local.IsUpdateNeed(new UpdatePackageCfg { PackageVersion = "1.0.0" }));
        }

        [Fact]
        public void WithANewerPackageTheShellStartsTheUpdatorWithAutostart()
        {
            Shell.Prepare();
            using (var host = new WebHost(TempDir.Make()))
            {
                var inst = Installation(host, "data.txt", "new data");
                var shell = StartShell(inst, host.Url);
                // The shell is expected to exit by itself after starting the updator. After a
                // minute it is killed, so a stuck shell cannot hold up the run.
                if (!shell.WaitForExit(60000)) shell.Kill();
                var args = Path.Combine(inst, "updator-args.txt");
                // The stand-in updator may still be writing after the shell has exited.
                TestUi.Pump(() => File.Exists(args) && File.ReadAllText(args) != "", 10000);
                Assert.True(File.Exists(args), "no updator start in " + inst + ", shell exit code " + shell.ExitCode);
                // The updator gets the single argument autostart.
                Assert.Equal("autostart", File.ReadAllText(args));
            }
        }

        [Fact]
        public void WithTheWebHostUnreachableTheMainWindowOpens()
        {
            Shell.Prepare();
            var inst = TempDir.Make();
            // Port 1 on the loopback address gives the update check a host it cannot reach.
            USerialize.ToXML(new UpdatePackageCfg { Product = "Demo", ShortCompany = "kt", URLBase = "http://127.0.0.1:1/software/download" }, Path.Combine(inst, "Demo.verinfo.cfg"));
            var shell = StartShell(inst, "http://127.0.0.1:1");
            var ini = new UIniCfg(Path.Combine(inst, "DALLAVEX.ini"));
            // LastUsed is written when the splash has closed, just before the main window runs.
            TestUi.Pump(() => ini.GetValue("SettingApp", "LastUsed") != "", 30000);
            // One more second shows that the shell stays running with its main window rather than
            // exiting after the failed check.
            System.Threading.Thread.Sleep(1000);
            Assert.False(shell.HasExited);
            shell.Kill();
            // The check time is recorded even though the check failed, and no updator was started.
            Assert.NotEqual("", ini.GetValue("SettingApp", "LastCheckUpdate"));
            Assert.False(File.Exists(Path.Combine(inst, "updator-args.txt")));
        }
    }

    public class PluginBarTests
    {
        /// <summary>
        /// Waits until the plugin bar exists before the tests use the window.
        /// </summary>
        static FormMain ShowMain()
        {
            var main = new FormMain();
            main.Show();
            TestUi.Pump(() => TestUi.Find<PluginOutlookBar>(main) != null);
            return main;
        }

        /// <summary>
        /// Finds a plugin icon by its text across all bands. Single fails the test if there is none
        /// or more than one.
        /// </summary>
        static Button Icon(FormMain main, string text)
        {
            return TestUi.All(main).OfType<IconPanel>().SelectMany(p => p.Controls.OfType<Button>()).Single(b => b.Text == text);
        }

        static void Band(FormMain main, string caption)
        {
            TestUi.Find<OutlookBar>(main).Controls.OfType<Button>().Single(b => b.Text == caption).PerformClick();
        }

        static TabControl Documents(FormMain main)
        {
            return TestUi.Find<DocumentContainer>(main).Controls.OfType<TabControl>().Single();
        }

        [Fact]
        public void BandsByCategoryInIndexOrderAndAClickOpensADocumentWithItsMethods()
        {
            Shell.Prepare();
            using (var main = ShowMain())
            {
                var bar = TestUi.Find<OutlookBar>(main);
                var bands = bar.Controls.OfType<IconPanel>().ToList();
                // Categories appear as band header buttons, and icons within a band follow Index,
                // so First comes before Second although Second is declared first.
                Assert.Equal(new[] { "Tools", "Misc" }, bar.Controls.OfType<Button>().Select(b => b.Text));
                Assert.Equal(new[] { "First", "Second" }, bands[0].Controls.OfType<Button>().Select(b => b.Text));
                Assert.NotNull(Icon(main, "First").Image);

                Icon(main, "First").PerformClick();
                TestUi.Pump(() => TestUi.Find<DynamicToolStrip>(main).Items.Count > 0);
                var tabs = Documents(main);
                Assert.Equal("First", tabs.SelectedTab.Text);
                var run = TestUi.Find<DynamicToolStrip>(main).Items.Cast<ToolStripItem>().Single(i => i.Text == "Run");
                run.PerformClick();
                // The control in the selected tab is the First instance whose Run was clicked, and
                // its Runs field shows one call.
                var first = tabs.SelectedTab.Controls.OfType<HostWindow>().Single().Content;
                Assert.Equal(1, (int)first.GetType().GetField("Runs").GetValue(first));

                Band(main, "Misc");
                Icon(main, "Other").PerformClick();
                Band(main, "Tools");
                // Clicking the icon of a document that is already open selects its tab again
                // instead of adding one, so there are still two tabs.
                Icon(main, "First").PerformClick();
                Assert.Equal(2, tabs.TabPages.Count);
                Assert.Equal("First", tabs.SelectedTab.Text);
                main.Close();
            }
        }

        [Fact]
        public void AuthorizeRefusesUntilRegisteredAndAuthorized()
        {
            Shell.Prepare();
            var ini = Singleton<UIniCfg>.Instance;
            // With no account and no token, the Licensed icon shows a message and then the
            // register form. The driver answers the message with OK and closes the register form.
            ini.SetValue("SettingApp", "WAAccount", null);
            ini.SetValue("SettingApp", "ClientToken", null);
            using (var main = ShowMain())
            {
                Band(main, "Misc");
                var seen = new List<string>();
                using (new DialogDriver(form =>
                {
                    var text = form.Controls.Find("text", true).FirstOrDefault();
                    if (text != null) { seen.Add(text.Text); form.DialogResult = DialogResult.OK; }
                    else if (TestUi.Find<UCAccountRegister>(form) != null) { seen.Add("register"); form.Close(); }
                }))
                {
                    Icon(main, "Licensed").PerformClick();
                    // Waits until both dialogs have been seen before the driver stops.
                    TestUi.Pump(() => seen.Count == 2);
                }
                Assert.Equal(new[] { "非注册用户，请先注册", "register" }, seen);

                // With an account set but no authorization, the key input is shown instead.
                ini.SetValue("SettingApp", "WAAccount", "user");
                seen.Clear();
                int asked = 0;
                using (new DialogDriver(form =>
                {
                    var text = form.Controls.Find("text", true).FirstOrDefault();
                    var input = TestUi.Find<UCAuthorizeKeyInput>(form);
                    if (text != null) { seen.Add(text.Text); form.DialogResult = DialogResult.OK; return; }
                    if (input == null) return;
                    // On the first prompt, OK with an empty code brings up a message that the
                    // driver answers. A code for another machine then leaves its error in
                    // labelInfo. Answering No brings the prompt back, and Cancel on the second
                    // prompt closes it with no document opened.
                    if (++asked == 1)
                    {
                        var ok = (Button)input.Controls.Find("btnOK", true).Single();
                        ok.PerformClick();
                        input.Controls.Find("textBox1", true).Single().Text = "not-this-machine";
                        ok.PerformClick();
                        seen.Add(input.Controls.Find("labelInfo", true).Single().Text);
                        form.DialogResult = DialogResult.No;
                    }
                    else
                        form.DialogResult = DialogResult.Cancel;
                }))
                {
                    Icon(main, "Licensed").PerformClick();
                }
                Assert.Equal(2, asked);
                Assert.Equal(new[] { "请输入授权码", "你输入的授权码错误" }, seen);
                Assert.Equal(0, Documents(main).TabPages.Count);
                main.Close();
            }
        }

        [Fact]
        public void AMethodWithoutABoundControlStillGetsItsButton()
        {
            // The attribute's Method is a UCOutput method and no control is bound, yet LoadIntoUI
            // still adds a button with the attribute's name.
            var run = new PluginControlMethodAttribute { Name = "Run", ImageRelPath = "icon.png", Method = typeof(UCOutput).GetMethod("Refresh") };
            var strip = new DynamicToolStrip();
            strip.LoadIntoUI(new List<PluginControlMethodAttribute> { run });
            Assert.Equal("Run", strip.Items.Cast<ToolStripItem>().Single().Text);
        }

        [Fact]
        public void AnotherMachinesCodeIsRefused()
        {
            // An encrypted hardware ID that does not belong to this machine is refused.
            Assert.False(AuthorizeHelper.IsMyHardwareIDs("AA:BB:CC:DD:EE:FF0".Encrypt()));
        }
    }

    public class OutputAndLoggerTests
    {
        [Fact]
        public void AnUnhandledExceptionAppearsInTheOutputPaneWithItsTime()
        {
            Shell.Prepare();
            Singleton<SettingException>.Instance.ReportWeb = true;
            var output = new UCOutput();
            var grid = TestUi.Find<DataGridView>(output);
            // The output pane exists before the exception is logged, and the newest grid row must
            // hold the message.
            Shell.CallPrivate(typeof(Program), "LogException", "boom");
            var row = grid.Rows.Cast<DataGridViewRow>().Last();
            Assert.Equal("boom", row.Cells["Message"].Value);
            // The time cell holds a DateTime, so it is compared with now, and the column shows it
            // down to milliseconds.
            Assert.True(DateTime.Now - (DateTime)row.Cells["Time"].Value < TimeSpan.FromMinutes(1));
            Assert.Equal("HH:mm:ss fff", grid.Columns["Time"].DefaultCellStyle.Format);
            Assert.True(grid.ReadOnly);
        }

        [Fact]
        public void TheProgramsLoggerSetUpWritesErrorsToTheLogFile()
        {
            Shell.Prepare();
            Singleton<SettingLog>.Instance.EnableWebLog = true;
            // Even with web logging enabled, InitLoggers leaves no LoggerWeb logger. Errors go to
            // log.txt in the application folder with an [Error] marker, and a fresh GUID tells
            // this test's line apart from older ones.
            Shell.CallPrivate(typeof(Program), "InitLoggers");
            Assert.Null(Singleton<ILoggerMgr>.Instance.GetLogger("LoggerWeb"));
            var marker = Guid.NewGuid().ToString();
            ILoggerMgr.Error(marker);
            Assert.Contains(File.ReadAllLines(Path.Combine(Shell.AppDir, "log.txt")), l => l.Contains("[Error]") && l.Contains(marker));
        }
    }

    public class AboutAndPluginListTests
    {
        [Fact]
        public void AboutShowsCompanyQrAgreementAndModules()
        {
            Shell.Prepare();
            // Removing the key makes ShowAdvSetting false, the starting point for the click count
            // below.
            Singleton<UIniCfg>.Instance.SetValue("SettingApp", "ShowAdvSetting", null);
            Assert.False(SettingApp.Instance.ShowAdvSetting);
            var about = new UCAboutContainer();
            var tabs = TestUi.Find<TabControl>(about);
            Assert.Equal(new[] { "关于", "用户协议", "模块信息" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
            Assert.Equal(Singleton<SettingAbout>.Instance.CompanyPhone, about.Controls.Find("labelPhone", true).Single().Text);
            Assert.NotNull(((PictureBox)about.Controls.Find("pictureBoxQR", true).Single()).Image);
            Assert.Contains("用户协议", TestUi.Find<TextBox>(TestUi.Find<UCAgreement>(about)).Text);
            var modules = TestUi.Find<DataGridView>(TestUi.Find<UCModuleInfo>(about));
            // The module list is bound to a BindingList of DllItemInfo. The shell executable's own
            // row carries its version and build time.
            var shell = ((System.ComponentModel.BindingList<DllItemInfo>)modules.DataSource).Single(r => r.Name == "DalteNia.MeldeTor.WinForm.exe");
            Assert.Equal("0.0.0.0", shell.Version);
            Assert.True(shell.BuildTime > new DateTime(2000, 1, 1));

            var picture = about.Controls.Find("pictureBox1", true).Single();
            var click = typeof(Control).GetMethod("OnMouseClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            var args = new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0);
            // Clicks are raised through the protected OnMouseClick. Two clicks leave advanced
            // settings off, and the third turns them on.
            click.Invoke(picture, new object[] { args });
            click.Invoke(picture, new object[] { args });
            Assert.False(SettingApp.Instance.ShowAdvSetting);
            click.Invoke(picture, new object[] { args });
            Assert.True(SettingApp.Instance.ShowAdvSetting);
        }

        [Fact]
        public void PluginListShowsTheWebPackagesAndInstallPutsOneIntoPlugins()
        {
            Shell.Prepare();
            using (var host = new WebHost(TempDir.Make()))
            {
                var pkg = Path.Combine(host.Root, "software", "download", "kt", "Extra", "windows", "latest");
                Directory.CreateDirectory(pkg);
                TestUi.Compile(Path.Combine(pkg, "Extra.plugin.dll"), false,
                    "[DalteNia.MeldeTor.Service.PluginControl(DisplayName = \"Extra\", Cat = \"Tools\")] public class Extra : System.Windows.Forms.UserControl { }",
                    "System.dll", "System.Windows.Forms.dll", Path.Combine(Shell.AppDir, "DalteNia.MeldeTor.Service.dll"));
                var cfg = new UpdatePackageCfg { Product = "Extra", ShortCompany = "kt", URLBase = host.Url + "/software/download", Description = "额外插件" };
                cfg.Items.Add(new UpdateFileItem { FileRelPath = "Extra.plugin.dll", Ope = EUpdateFileOpe.eNone, FileMD5 = TestUi.Md5(Path.Combine(pkg, "Extra.plugin.dll")) });
                USerialize.ToXML(cfg, Path.Combine(pkg, "Extra.verinfo.cfg"));
                // plugins.json answers with code 0 and a data list of package config URLs. It
                // holds only the Extra URL here, so the list shows one row.
                File.WriteAllText(Path.Combine(host.Root, "plugins.json"), "{\"code\":0,\"data\":[\"" + cfg.URLPackage + "/Extra.verinfo.cfg\"]}");
                var ini = Singleton<UIniCfg>.Instance;
                ini.SetValue("SettingApp", "EnableFindPlugins", "True");
                ini.SetValue("SettingApp", "GetPluginInfoURL", host.Url + "/plugins.json");
                var target = Path.Combine(Shell.AppDir, "plugins", "Extra");
                // Any earlier install is removed, so the MD5 check below compares a fresh copy.
                if (Directory.Exists(target)) Directory.Delete(target, true);

                // The bar is created before the install, so the last check shows that it picks up
                // a plugin installed afterwards.
                var bar = new PluginOutlookBar();
                using (var form = new Form())
                {
                    var list = new UCPluginAvailable { Dock = DockStyle.Fill };
                    form.Controls.Add(list);
                    form.Show();
                    var grid = TestUi.Find<DataGridView>(list);
                    TestUi.Pump(() => grid.Rows.Count == 1);
                    Assert.Contains("额外插件", grid.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.Value));
                    grid.Rows[0].Selected = true;
                    var install = (Button)list.Controls.Find("btnInstall", true).Single();
                    install.PerformClick();
                    // The install button is disabled while installing and enabled again when done.
                    // The test waits for both states, the second for up to twenty seconds.
                    TestUi.Pump(() => !install.Enabled);
                    TestUi.Pump(() => install.Enabled, 20000);
                    Assert.Equal(TestUi.Md5(Path.Combine(pkg, "Extra.plugin.dll")), TestUi.Md5(Path.Combine(target, "Extra.plugin.dll")));
                    Assert.Contains(TestUi.All(bar).OfType<IconPanel>().SelectMany(p => p.Controls.OfType<Button>()), b => b.Text == "Extra");
                }
                Directory.Delete(target, true);
            }
        }

        [Fact]
        public void AFailedPluginListOrDownloadIsReportedAndInstallsNothing()
        {
            Shell.Prepare();
            using (var host = new WebHost(TempDir.Make()))
            {
                // An HTML page instead of JSON makes the list fail: label1 reports the failure and
                // the grid stays empty.
                File.WriteAllText(Path.Combine(host.Root, "plugins.json"), "<html>not a list</html>");
                var ini = Singleton<UIniCfg>.Instance;
                ini.SetValue("SettingApp", "EnableFindPlugins", "True");
                ini.SetValue("SettingApp", "GetPluginInfoURL", host.Url + "/plugins.json");
                using (var form = new Form())
                {
                    var list = new UCPluginAvailable { Dock = DockStyle.Fill };
                    form.Controls.Add(list);
                    form.Show();
                    Assert.NotEqual("", list.Controls.Find("label1", true).Single().Text);
                    Assert.Equal(0, TestUi.Find<DataGridView>(list).Rows.Count);
                }

                var cfg = new UpdatePackageCfg { Product = "Gone", ShortCompany = "kt", URLBase = host.Url + "/software/download" };
                // The file is not on the host and its MD5 is not a real digest, so the install
                // task must fail. It must also copy nothing into plugins/Gone, not even the
                // config.
                cfg.Items.Add(new UpdateFileItem { FileRelPath = "Gone.plugin.dll", Ope = EUpdateFileOpe.eNone, FileMD5 = "00" });
                var fd = Path.Combine(UpdateFileConsts.DownloadTmp, "Gone");
                Directory.CreateDirectory(fd);
                USerialize.ToXML(cfg, Path.Combine(fd, "Gone.verinfo.cfg"));
                var p = new Updator.TaskUpdateParam
                {
                    CfgFiles = new List<string> { Path.Combine(fd, "Gone.verinfo.cfg") },
                    ServerCfg = cfg,
                    LocalAppFilesDir = Path.Combine("plugins", "Gone"),
                    LocalDownloadFilesDir = fd,
                };
                Assert.False(new Updator.Tasks.TaskInstallPlugin().Run(p));
                Assert.False(File.Exists(Path.Combine(Shell.AppDir, "plugins", "Gone", "Gone.verinfo.cfg")));
            }
        }
    }
}
