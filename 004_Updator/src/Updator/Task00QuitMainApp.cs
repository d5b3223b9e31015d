/*
 * Waits for the main application to exit before the update goes on. If the mutex named by
 * SettingApp.AppMutexID exists, it asks the main application to quit and reports an error status,
 * then tries again, until the mutex can no longer be opened or no mutex ID is configured. A
 * parameter that is not a TaskUpdateParam skips the check and counts as success.
 */
using System;
using DalteNia.MeldeTor.Settings;
using System.Threading;
using Dorvitec.Core;
using Updator.Utils;

namespace Updator
{
    public class Task00QuitMainApp : Updator.IUpdateTask
    {
        /// <summary>
        /// Holds the last parameter passed to Run.
        /// </summary>
        object _nextargs = null;

        #region IUpdateTask 成员

        public string Name
        {
            get { return "Task00QuitMainApp"; }
        }

        public string Description
        {
            get { return this.Name; }
        }

        public event EventHandler<UpateTaskArgs> StatusChanged;
        public bool Run(object param)
        {
            _nextargs = param;
            TaskUpdateParam ps = param as TaskUpdateParam;
            if (ps == null)
                return true;

            bool ok = false;
            // Retries with no delay and no limit; Run returns only once _quiteMainApp reports
            // true.
            while (true)
            {
                ok = _quiteMainApp();
                if (ok) return true;
            }
        }

        /// <summary>
        /// Returns false while the named mutex can be opened. Returns true when the ID is empty, or
        /// when OpenExisting throws WaitHandleCannotBeOpenedException because no mutex of that name
        /// exists.
        /// </summary>
        public bool _quiteMainApp()
        {
            try
            {
                string mutexID = Singleton<SettingApp>.Instance.AppMutexID;
                if (string.IsNullOrEmpty(mutexID))
                {
                    return true;
                }
                // The handle is used only to probe whether the mutex exists, and it is disposed at
                // the end of the block.
                using (var mutex = Mutex.OpenExisting(mutexID))
                {
                    ProcsMsg.CallMainQuit();

                    if (StatusChanged != null)
                        StatusChanged(this, new UpateTaskArgs
                        {
                            Msg = "请关闭主应用程序",
                            RunningRusult = EUpdateTaskRunningResult.eError
                        });
                    return false;
                }
            }catch(WaitHandleCannotBeOpenedException e)
            {
                return true;
            }
        }

        #endregion
    }
}
