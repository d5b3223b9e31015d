/*
 * Ends the updater and starts the updated application. It hides the first open form, running on
 * that form's thread when needed, starts AppPath if that file exists, and then asks the message
 * loops to exit. GetResult is a fixed true.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Dorvitec.Core;
using UpdateMaker;
using Updator.Utils;
using DalteNia.MeldeTor.Settings;

namespace Updator
{
    public class Task70QuiteMeStartApp : IUpdateTask
    {
        #region Member
        public string Name
        {
            get
            {
                return "Task70QuiteMeStartApp";
            }
        }

        public string Description
        {
            get
            {
                return Name;
            }
        }

        public event EventHandler<UpateTaskArgs> StatusChanged;
        #endregion

        //合计是否成功
        public object GetResult()
        {
            return true;
        }
        public bool Run(object param)
        {
            TaskUpdateParam p = param as TaskUpdateParam;
            StatusChanged?.Invoke(this, new UpateTaskArgs { Msg=  "退出本程序，启动App" });
            if (Application.OpenForms != null && Application.OpenForms.Count > 0)
            {

                // Invoke waits until the form's thread has hidden it, so the form is gone before
                // the app starts.
                if (Application.OpenForms[0].InvokeRequired)
                {
                    Application.OpenForms[0].Invoke(new Action(()=> {

                        Application.OpenForms[0].Hide();

                    }));
                }
                else
                {
                    Application.OpenForms[0].Hide();

                }



            }

            //直接启动新的App
            if (File.Exists(p.AppPath))
            {
                Process.Start(p.AppPath);
            }

            // Run still returns true to its caller after the exit request.
            Application.Exit();
            return true;
        }
    }
}
