/*
 * Starts the WinForms application: it prepares the directory, settings, loggers and global
 * exception handlers, then lets only one instance run by holding a named mutex. When a startup
 * update check is due, the splash window gets a background action that checks for updates and
 * shows progress on the splash. If an update is required, that action launches the updater task
 * and kills this process. Otherwise the splash closes, the last-used time is recorded and the main
 * form runs.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

using Dorvitec.Core;
using Dorvitec.Core.Loggers;
using Dorvitec.Core.Network;
using Dorvitec.Core.Reflects;
using Dorvitec.Core.FormCtl;

using DalteNia.MeldeTor.WinForm.Settings;
using DalteNia.MeldeTor.Settings;
using DalteNia.MeldeTor.Service.Settings;

namespace DalteNia.MeldeTor.WinForm
{
    public static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Order matters here: the directory and setting file are prepared before any Singleton
            // setting is read, and the loggers exist before the exception handlers that log
            // through them are attached.
            UDirectory.SetAppDirectory();
            InitSettingFile.Init();
            Singleton<SettingApp>.Instance.MainAppFileName = typeof(Program).Assembly.ManifestModule.Name;
            InitLoggers();
            InitCommons();

            #region 执行启动程序，防止重复运行多进程启动
            // The mutex is named after the product name, so a second launch of the same product
            // gets createNew false. The using block keeps ownership for the whole life of the main
            // form.
            using (Mutex mutex = new Mutex(true, Application.ProductName, out createNew))
            {
                Singleton<SettingApp>.Instance.AppMutexID = Application.ProductName;
                if (createNew)
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    SplashWnd splash = new SplashWnd(Singleton<SettingSplashForm>.Instance.ImagePath, Singleton<SettingSplashForm>.Instance.Duration);
                    if (Singleton<SettingSplashForm>.Instance.SplashTitleVisible)
                    {
                        splash.Title = Singleton<SettingSplashForm>.Instance.SplashTitle;
                    }
                    // The update check runs only when all three conditions hold; otherwise the
                    // splash is shown with no background action.
                    if (Singleton<SettingApp>.Instance.RunUpdateCheckAtStart && Singleton<SettingApp>.Instance.UpdateNeed && Singleton<SettingApp>.Instance.IsTimeOutUpdateCheck())
                    {

                        Action backGroundAction = () =>
                        {
                            Updator.Tasks.TaskUpdateCheck checknew = new Updator.Tasks.TaskUpdateCheck();

                            checknew.StatusChanged += (sender, e) =>
                            {
                                if (!splash.IsDisposed)
                                    splash.OnMessage(checknew, new SplashWndArgs { Msg = e.ToString(), MsgFontColor = System.Drawing.Color.Blue });
                            };
                            // The check time is stored before Run, so it is recorded whether or
                            // not an update is found.
                            Singleton<SettingApp>.Instance.LastCheckUpdate = DateTime.Now;
                            bool ismustupdate = checknew.Run(null);
                            if (ismustupdate)
                            {
                                // Each splash call is guarded because the splash may already have
                                // been closed and disposed while the check was running.
                                if (splash.IsDisposed)
                                    return;
                                splash.OnMessage(checknew, new SplashWndArgs { Msg = "发现更新", MsgFontColor = System.Drawing.Color.Red });
                                // Leaves the update notice on screen for three seconds before the
                                // splash closes.
                                Thread.Sleep(3 * 1000);

                                splash.CallClose();
                                Updator.Tasks.TaskCallUpdator updator = new Updator.Tasks.TaskCallUpdator();
                                if (updator.Run(null))
                                {
                                }

                                // The process is killed whatever the updator task returned, so on
                                // this path neither the main form nor the logger shutdown is ever
                                // reached.
                                Process.GetCurrentProcess().Kill();
                            }
                            else
                            {
                                if (splash.IsDisposed)
                                    return;
                                splash.CallClose();
                            }
                        };
                        splash.SetBackGroundAction(backGroundAction);
                    }

                    // ShowDialog blocks until the splash closes, so the main form starts only
                    // after the splash is gone.
                    splash.ShowDialog();
                    Singleton<SettingApp>.Instance.UpdateLastUsed();
                    Application.Run(new FormMain());
                }
                else
                {
                    MessageBoxEx.Show(null, "程序已经启动！", "Info", 3000, MessageBoxButtons.OK, DialogResult.OK, MessageBoxIcon.Asterisk);
                }
            }
            #endregion
            Singleton<ILoggerMgr>.Instance.Close();
        }
        /// <summary>
        /// Set through the Mutex constructor's out parameter; it is true only when that call
        /// created the named mutex.
        /// </summary>
        static bool createNew;

        static void LogException(string msg)
        {
            // Exceptions thrown while logging are swallowed, so a failing logger cannot throw out
            // of a global exception handler. Nothing is logged when ReportWeb is false.
            try
            {
                if (Singleton<SettingException>.Instance.ReportWeb)
                    ILoggerMgr.Error(msg);
            }
            catch
            {
            }
        }

        static void InitLoggers()
        {
            SettingLog setlog = Singleton<SettingLog>.Instance;
            setlog.AppName = AssembleVerInfo.getProductName(typeof(Program).Assembly);
            setlog.AppVersion = AssembleVerInfo.getProductVersion(typeof(Program).Assembly);
            if (setlog.EnableWebLog)
            {
                Singleton<ILoggerMgr>.Instance.AddLogger("LoggerWeb");
                Singleton<ILoggerMgr>.Instance.AddLogger("LoggerAsync");
                Singleton<ILoggerMgr>.Instance.AddLogger("LoggerFile");
                // The web, async and file loggers are added together only when web logging is
                // enabled, and the file logger is configured with an empty string. The console
                // logger depends on its own flag.
                Singleton<ILoggerMgr>.Instance.GetLogger("LoggerFile").SetConfig("");

            }
            if (setlog.EnableConsole)
            {
                Singleton<ILoggerMgr>.Instance.AddLogger("LoggerConsole");
            }

        }

        private static void InitCommons()
        {
            UWebbrowserSetting.SetWebBrowserFeatures(11);

            //错误处理，将托理的错误统一绑定到LogException
            //全局例外
            AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
            {
                LogException(e.ExceptionObject.ToString());
            };

            // CatchException routes UI-thread exceptions to the ThreadException handler below.
            // This mode has to be set before any window is created, and Main calls InitCommons
            // before creating one.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += (sender, t) =>
            {
                LogException(t.Exception.ToString());
            };

        }
    }
}
