/*
 * Checks each version-list file that is found for pending updates, and refreshes the updater exe
 * when a list has any. Task10 fills CfgFiles in a new TaskUpdateParam. For each index, Task20
 * fetches that list and Task30 narrows it to the changed files; a failure in either moves on to
 * the next list. Run returns true when at least one list had updates.
 */
using System;
using UpdateMaker;

namespace Updator.Tasks
{
    public class TaskUpdateCheck : IUpdateTask
    {
        #region Member
        public string Name
        {
            get
            {
                return "TaskUpdateCheck";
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

        public bool RunTask(Type theclass, object param)
        {
            var task = Activator.CreateInstance(theclass) as IUpdateTask;
            task.StatusChanged += Task_StatusChanged;
            var ret = task.Run(param);
            task.StatusChanged -= Task_StatusChanged;
            return ret;
        }
        public bool Run(object param)
        {
            bool havepackage = false;
            bool isok = false;
            TaskUpdateParam ths = new TaskUpdateParam();
            isok =  RunTask(typeof(Task10UpdateCfgFileFinder), ths);
            if (!isok)
                return isok;
             
            for (int i = 0; i < ths.CfgFiles.Count; i++)
            {
                // The steps read CurCfgFileIndex to know which list they work on, so it is set
                // before each pass.
                ths.CurCfgFileIndex = i;
                //先获取更新清单 verinfo.cfg
                isok = RunTask( typeof(Task20DownLoadVerInfoFile),ths);
                if (!isok)
                {
                    continue;
                }
                
                isok = RunTask(typeof(Task30CheckVerInfoFile), ths);
                if (!isok)
                {
                    continue;
                }

                if (isok)
                {
                    // The updater refresh's own result is ignored; the package still counts as
                    // found.
                    RunTask(typeof(TaskUpdateUpdator), ths);
                    havepackage = true;
                }
            }         

            return havepackage;
        }

        public event EventHandler<UpateTaskArgs> StatusChanged;

        void Task_StatusChanged(object sender, UpateTaskArgs e)
        {
            StatusChanged?.Invoke(sender, e);
        }
    }
}
