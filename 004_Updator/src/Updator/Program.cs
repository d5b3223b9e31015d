/*
 * Starts the updater as a single WinForms instance. It sets the application directory, loads an
 * INI file from it and records whether the first argument was "autostart". Only when it creates
 * the named mutex does it initialize the settings file and show a topmost window hosting
 * UCUpdator; a later instance finds the mutex already taken and exits without showing anything.
 * RunSelfUpdate is a separate helper: it copies the running executable one directory up, then
 * starts a process of that name with the parent directory as its working directory, retrying on
 * failure.
 */
using System;
using System.Windows.Forms;
using Dorvitec.Core;
using DalteNia.MeldeTor.Settings;
using System.Diagnostics;

namespace Updator
{
    static class Program
    {

        /// <summary>
        /// Set by the Mutex constructor: true only when this process created the mutex, which marks
        /// it as the first instance.
        /// </summary>
        private static bool createNew = false;
        /// <summary>
        /// True when the first command-line argument, after lowercasing, equals "autostart"; it is
        /// set once in Main before the window is built.
        /// </summary>
        public static bool AutoStart { get; set; }
        
        [STAThread]
        static void Main(string[] args)
        {
            UDirectory.SetAppDirectory();
            // The INI path is built from the application directory set on the previous line, so
            // SetAppDirectory must run first; the values are loaded into the shared UIniCfg
            // singleton.
            Singleton<UIniCfg>.Instance.Load(System.IO.Path.Combine(UDirectory.GetAppDirectory(), "YCIC.ini"));
            if (args.Length >= 1)
            {
                if (args[0].ToLower() == "autostart")
                    AutoStart = true;
            }
            System.Threading.Thread.Sleep(400);
            // The mutex is named after the product name and requested with initial ownership. It
            // stays held until the using block ends, which is after Application.Run returns, so
            // any instance started in the meantime gets createNew false.
            using (System.Threading.Mutex m = new System.Threading.Mutex(true, Application.ProductName, out createNew))
            {

                if (createNew)
                {
                    // Runs before any settings are read for the window, including the title taken
                    // from SettingUpdateApp below.
                    DalteNia.MeldeTor.Service.Settings.InitSettingFile.Init();
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);

                    FormContainer frm = new FormContainer();
                    frm.Icon = global::Updator.Properties.Resources.update;
                    UCUpdator uc = new UCUpdator();
                    uc.Dock = DockStyle.Fill;

                    frm.Text = Singleton<SettingUpdateApp>.Instance.Title;
                    frm.SetControl(uc);
                    frm.StartPosition = FormStartPosition.CenterScreen;
                    frm.TopMost = true;
                    frm.MaximizeBox = false;
                    // Blocks in the message loop until the form closes, and the mutex is released
                    // only after that.
                    Application.Run(frm);
                }
                else
                { }
            }
        }
        /// <summary>
        /// Returns the Product text of the first AssemblyProductAttribute on the assembly, or an
        /// empty string when the assembly is null or has no such attribute.
        /// </summary>
        public static string getProductName(System.Reflection.Assembly assembly)
        {
            if (assembly != null)
            {
                object[] attributes = assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyProductAttribute), false);
                if (attributes != null && attributes.Length > 0)
                {
                    string ProductName = ((System.Reflection.AssemblyProductAttribute)attributes[0]).Product;
                    return ProductName;
                }
            }
            return "";
        }
        public static void RunSelfUpdate()
        {
            int nErrCount = 0;
            // Only the module file name is taken, without a directory, so the copy source resolves
            // against the current working directory and the target is the same name one level up.
            string updPath = typeof(Program).Assembly.ManifestModule.Name;
            // Each failed attempt shows the exception in a message box and waits one second. After
            // the sixth failure nErrCount is 6, which exceeds 5, so at most six attempts are made;
            // a successful start leaves the loop at once.
            while (true)
            {
                try
                {
                    System.IO.File.Copy(updPath, "../" + updPath, true);

                    ProcessStartInfo pi = new ProcessStartInfo();
                    pi.FileName = updPath;
                    pi.WorkingDirectory = "..";
                    System.Diagnostics.Process.Start(pi);
                    break;
                }
                catch (System.Exception e)
                {
                    System.Windows.Forms.MessageBox.Show(e.ToString());
                    nErrCount++;
                }
                if (nErrCount > 5) break;
                System.Threading.Thread.Sleep(1000);
            }

        }
    }
}
