/*
 * Shared set-up for the shell tests. Prepare loads DALLAVEX.ini into the shared UIniCfg instance,
 * makes the application folder current and builds a plugin assembly under plugins. RunShellMain
 * and CallPrivate reach the shell's non-public static methods through reflection. DialogDriver
 * answers the windows the shell opens while a test waits on it. Each shell test calls Prepare
 * before any shell code runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Dorvitec.Core;
using Tests.Common;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Shell.Tests
{
    static class Shell
    {
        public static string AppDir => UDirectory.GetAppDirectory();
        public static string IniFile => Path.Combine(AppDir, "DALLAVEX.ini");
        /// <summary>
        /// Static, so the plugin is compiled once per test process even though every test calls
        /// Prepare.
        /// </summary>
        static bool _prepared;

        /// <summary>
        /// The program's folder as the shell finds it: DALLAVEX.ini loaded, and plugins/ holding
        /// a compiled plugin with controls in two categories, declared out of Index order.
        /// </summary>
        public static void Prepare()
        {
            // Loading and changing directory run on every call, before the early return, because
            // tests change the current directory and the settings in between.
            Singleton<UIniCfg>.Instance.Load(IniFile);
            Directory.SetCurrentDirectory(AppDir);
            if (_prepared) return;
            var dir = Path.Combine(AppDir, "plugins", "TestPlugins");
            Directory.CreateDirectory(Path.Combine(dir, "Resources"));
            new System.Drawing.Bitmap(8, 8).Save(Path.Combine(dir, "Resources", "icon.png"));
            // Second is declared before First so the bar's Index ordering can be seen, and
            // Licensed carries Authorize. First counts its Run calls in a public field that tests
            // read through reflection.
            TestUi.Compile(Path.Combine(dir, "TestPlugins.plugin.dll"), false, @"
using System.Windows.Forms; using DalteNia.MeldeTor.Service;
namespace TestPlugins {
  [PluginControl(DisplayName = ""Second"", Cat = ""Tools"", Index = 2, IconPath = ""icon.png"")]
  public class Second : UserControl { public Second() { Name = ""Second""; } }
  [PluginControl(DisplayName = ""First"", Cat = ""Tools"", Index = 1, IconPath = ""icon.png"")]
  public class First : UserControl {
    public First() { Name = ""First""; }
    public int Runs;
    [PluginControlMethod(Name = ""Run"", Index = 1)] public void Run() { Runs++; }
  }
  [PluginControl(DisplayName = ""Other"", Cat = ""Misc"", Index = 1)]
  public class Other : UserControl { public Other() { Name = ""Other""; } }
  [Authorize]
  [PluginControl(DisplayName = ""Licensed"", Cat = ""Misc"", Index = 2)]
  public class Licensed : UserControl { public Licensed() { Name = ""Licensed""; } }
}", "System.dll", "System.Drawing.dll", "System.Windows.Forms.dll", Path.Combine(AppDir, "DalteNia.MeldeTor.Service.dll"));
            _prepared = true;
        }

        public static void RunShellMain()
        {
            // Main is a non-public static method with no parameters, so it is invoked with no
            // target and no arguments.
            typeof(DalteNia.MeldeTor.WinForm.Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        public static object CallPrivate(Type type, string name, params object[] args)
        {
            return type.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        }
    }

    /// <summary>
    /// Answers the windows that open while an action runs: each new form is handed to the
    /// handler on the UI thread, so modal dialogs can be read and closed.
    /// </summary>
    sealed class DialogDriver : IDisposable
    {
        readonly HashSet<Form> _seen = new HashSet<Form>();
        readonly Thread _thread;
        volatile bool _running = true;

        public DialogDriver(Action<Form> handler)
        {
            // Forms already open are marked as seen, so only windows opened during the action
            // reach the handler.
            foreach (Form f in Application.OpenForms) _seen.Add(f);
            _thread = new Thread(() =>
            {
                while (_running)
                {
                    foreach (var form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        // A form is handed over only once, and only when it has a handle and is
                        // visible, because BeginInvoke needs the handle.
                        if (_seen.Contains(form) || !form.IsHandleCreated || !form.Visible) continue;
                        _seen.Add(form);
                        // The handler runs on the form's UI thread, so that thread must be
                        // processing messages, as a modal dialog's loop does, for the call to
                        // happen.
                        form.BeginInvoke((MethodInvoker)(() => handler(form)));
                    }
                    // Polls every 20 milliseconds.
                    Thread.Sleep(20);
                }
            }) { IsBackground = true };
            _thread.Start();
        }

        public void Dispose()
        {
            // Stops polling and waits for the thread, so no new handler is queued after the driver
            // is disposed.
            _running = false;
            _thread.Join();
        }
    }
}
