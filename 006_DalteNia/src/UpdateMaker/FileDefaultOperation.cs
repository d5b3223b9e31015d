/*
 * Chooses the default update operation for a file from the end of its name, ignoring case: .ini
 * files get eNone, and every other name, .dll and .exe included, gets eForceUpdate.
 */
using System;

namespace UpdateMaker
{
    public static class FileDefaultOperation
    {
        public static EUpdateFileOpe FromFileExt(this string fname)
        {
            fname = fname.ToLower();
            if (fname.EndsWith(".dll") || fname.EndsWith(".exe"))
            {
                return EUpdateFileOpe.eForceUpdate;
            }
            if (fname.EndsWith(".ini"))
            {
                return EUpdateFileOpe.eNone;
            }
            return EUpdateFileOpe.eForceUpdate;
        }
    }
}
