/*
 * Narrows the parameter's file list to the entries that TaskUpdateParam.GetUpated selects and
 * reports how many there are. If none remain it returns false and leaves Items as it was, and
 * callers take that as nothing to do for this package; otherwise Items is replaced for the later
 * steps.
 */
using System;
using System.Linq;
using UpdateMaker;

namespace Updator
{
    public class Task30CheckVerInfoFile : IUpdateTask
    {
        #region Member
        public string Name
        {
            get
            {
                return "Task30CheckVerInfoFile";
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

        public bool Run(object param)
        {
            TaskUpdateParam me = param as TaskUpdateParam;
            var updater = TaskUpdateParam.GetUpated(me.Items);

            StatusChanged?.Invoke(this, new UpateTaskArgs { Msg = string.Format( "共需要更新{0}个文件",updater.Count()) });
            if (updater.Count() == 0)
            {
                //没有需要更新的文件
                return false;
            }
            else
            {
                //有更新，存储更新文件列表
                me.Items = updater.ToList();
            }

            return true;
        }


       
    }
}
