/*
 * Runs the install steps in order on one shared TaskUpdateParam: find the files that need
 * updating, download them, sync them into the app folder, copy the version file, then clear the
 * download folder. RunTask creates each step fresh and passes its status events on with the step
 * as sender. The results of the sync, version copy and cleanup are ignored, so once the downloads
 * succeed Run returns true.
 */
using System;

using UpdateMaker;

namespace Updator.Tasks
{
    public class TaskInstallPlugin : IUpdateTask
    {
        #region Member
        public string Name
        {
            get
            {
                return "TaskInstallPlugin";
            }
        }

        public string Description
        {
            get
            {
                return Name;
            }
        }

       
        #endregion

        public bool Run(object servercfg)
        {
            TaskUpdateParam ths = servercfg as TaskUpdateParam;
            
            // Nothing to install or a failed download ends the install as failed.
            if (!RunTask(  typeof(Task30CheckVerInfoFile), ths))
                return false;
          


            if (!RunTask(typeof(Task40DownLoadFiles), ths))
                return false;


            RunTask(typeof(Task50LocalFileSync), ths);
            RunTask(typeof(Task55CopyVersionFile), ths);

            RunTask(typeof(Task60ClearResource), ths);
           

            return true;
        }

        public bool RunTask(Type theclass,object param)
        {
            // theclass must implement IUpdateTask and have a public parameterless constructor;
            // otherwise creation throws or task is null.
            var task = Activator.CreateInstance(theclass) as IUpdateTask;
            task.StatusChanged += Task_StatusChanged;
            var ret = task.Run(param);
            task.StatusChanged -= Task_StatusChanged;
            return ret;
        }

        public event EventHandler<UpateTaskArgs> StatusChanged;

        void Task_StatusChanged(object sender, UpateTaskArgs e)
        {
            StatusChanged?.Invoke(sender, e);
        }

       

    }
}
