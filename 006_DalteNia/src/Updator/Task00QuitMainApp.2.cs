/*
 * Update step that waits until the main application has quit before the update goes on. The main
 * app is detected by opening its named mutex. While that works, a quit request is sent, an error
 * status asks the user to close the app, and the check repeats. Once the mutex is gone, or no
 * mutex name is configured, the step ends with success.
 */
using System;
using System.Threading;
using Dorvitec.Core;
using DalteNia.MeldeTor.Settings;
namespace Updator
{
    public class Task00QuitMainApp : IUpdateTask
    {
        object _nextargs;
        public string Name
        {
            get
            {
                return "Task00QuitMainApp";
            }
        }
        public string Description
        {
            get
            {
                return this.Name;
            }
        }

        public event EventHandler<UpateTaskArgs> StatusChanged;

        /// <summary>
        /// Run returns true on every path; a parameter that is not a TaskUpdateParam skips the wait
        /// entirely.
        /// </summary>
        public bool Run(object param)
        {
            _nextargs = param;
            TaskUpdateParam t = param as TaskUpdateParam;
            if (t == null) 
            {
                return true;
            }
            while (true)
            {
                // Repeats until _quiteMainApp reports that the main app is gone.
                bool breay = _quiteMainApp();
                if (breay)
                {
                    break;
                }
            }
            return true;
        }
        public bool _quiteMainApp()
        {
            try
            {
                var mutexname = SettingApp.Instance.AppMutexID;
                if (string.IsNullOrEmpty(mutexname))
                {
                    return true;
                }
                // Opening succeeds only while a mutex of that name still exists; using releases
                // this handle again at once.
                using (Mutex mt = Mutex.OpenExisting(mutexname))
                {

                    Updator.Utils.ProcsMsg.CallMainQuit();
                    this.StatusChanged?.Invoke(this, new UpateTaskArgs() { Msg = "请关闭主应用程序", RunningRusult = EUpdateTaskRunningResult.eError });
                    return false;
                }
            }
            catch (WaitHandleCannotBeOpenedException)
            {

                return true;
            }

        }
    }
}
