/*
 * Raises a start event and then an end event, neither with a message, and returns true; it does no
 * other work, and GetResult returns null.
 */
using System;

namespace Updator
{
    public class Task71QuiteMeUpdateSelf : IUpdateTask
    {
        #region IUpdateTask 成员

        public string Name
        {
            get { return "Task71QuiteMeUpdateSelf"; }
        }

        public string Description
        {
            get { return this.Name; }
        }

        public event EventHandler<UpateTaskArgs> StatusChanged;

        public object GetResult()
        {
            return null;
        }

        public bool Run(object param)
        {
            // Msg is left null in both events, so their ToString output has an empty message part.
            if (this.StatusChanged != null)
                this.StatusChanged(this, new UpateTaskArgs
                {
                    ProcStatus = EUpdateTaskProcessStatus.eStart
                });


            if (this.StatusChanged != null)
                this.StatusChanged(this, new UpateTaskArgs
                {
                    ProcStatus = EUpdateTaskProcessStatus.eEnd
                });
            return true;
        }

        #endregion
    }
}
