/*
 * Enumerates three operation values: no operation, removal and forced update.
 */
using System.Xml.Serialization;

namespace UpdateMaker
{
    public enum EUpdateFileOpe
    {
        eNone,
        eRemove,
        eForceUpdate,

    }
}
