/*
 * Enums for an update task's progress stage and its final outcome.
 */
namespace Updator
{
    public enum EUpdateTaskProcessStatus
    {
        eNone,
        eStart,
        eProcessing,
        eEnd
    }
    public enum EUpdateTaskRunningResult
    {
        eNone,
        eGood,
        eError
    }
}
