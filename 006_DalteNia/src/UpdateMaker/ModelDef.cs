/*
 * Enums naming a file's update operation and the platform a package targets.
 */
namespace UpdateMaker
{
    public enum EUpdateFileOpe {
        eNone,
        eRemove,
        eForceUpdate,
    }
    public enum EUpdatePackagePlatform
    {
        windows,
        android,
        ios,
        web,
        any
    }
    
}
