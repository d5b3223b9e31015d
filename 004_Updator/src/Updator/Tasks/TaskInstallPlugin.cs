/*
 * Runs the plugin-install sequence as a chain of other update tasks. Each task is created by type
 * and run with the shared parameter, and its StatusChanged events are relayed to this task's own
 * listeners.
 */
using System;

namespace Updator.Tasks
{
    public class TaskInstallPlugin : IUpdateTask
    {
        public string Name
        {
            get { return "TaskInstallPlugin"; }
        }
        public string Description
        {
            get { return this.Name; }
        }

        public bool Run(object servercfg)
        {
            // A parameter of another type becomes null and is passed on as null to every step.
            TaskUpdateParam param = servercfg as TaskUpdateParam;
            // The steps run in this fixed order. No step's result is checked, so later steps run
            // even after one returns false, and Run returns true regardless.
            RunTask(typeof(Task30CheckVerInfoFile), param);
            RunTask(typeof(Task40DownLoadFiles), param);

            RunTask(typeof(Task50LocalFileSync), param);
            RunTask(typeof(Task55CopyVersionFile), param);
            RunTask(typeof(Task60ClearResource), param);
            return true;
        }

        public bool RunTask(Type theclass, object param)
        {
            IUpdateTask c;
            // theclass needs a public parameterless constructor and must implement IUpdateTask.
            c = Activator.CreateInstance(theclass) as IUpdateTask;
            c.StatusChanged += Task_StatusChanged;
            bool result = c.Run(param);
            c.StatusChanged -= Task_StatusChanged;
            return result;
        }

        public event EventHandler<UpateTaskArgs> StatusChanged;

        /// <summary>
        /// Re-raises with the subtask as sender, so listeners can tell which step reported.
        /// </summary>
        void Task_StatusChanged(object sender, UpateTaskArgs e)
        {
            if (StatusChanged != null)
            {
                StatusChanged(sender, e);
            }
        }
    }

}
