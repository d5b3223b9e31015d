/*
 * Declares an update task with a name, a description, a status-change event and Run taking an
 * untyped parameter, plus enums for process stages and results.
 */
using System;

namespace Updator
{
    public enum EUpdateTaskProcessStatus
    {
        eNone,
        eStart,
        eProcessing,
        eEnd,
    }

    public enum EUpdateTaskRunningResult
    {
        eNone,
        eGood ,

        eError ,
    }
    public interface IUpdateTask
    {
        string Name { get; }
        string Description { get; }
        event EventHandler<UpateTaskArgs> StatusChanged;
        bool Run(object param);
    }
}
