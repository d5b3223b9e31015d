/*
 * Parses version strings and checks whether two versions share their major and minor numbers.
 */
using System;

namespace UpdateMaker.Utils
{
    public static class VersionUtils
    {
        public static Version ParseString(string strver)
        {
            Version ver = null;
            // On null or unparsable input, TryParse leaves ver null, so callers get null instead
            // of an exception.
            Version.TryParse(strver, out ver);
            return ver;
        }
        /// <summary>
        /// Build and revision are ignored: 1.2.3 matches 1.2.9, but not 1.3.0.
        /// </summary>
        public static bool IsVersionCompatible(this Version left,Version right)
        {
            if ( left.Minor == right.Minor && left.Major == right.Major)
                return true;
            return false;
        }
    }
}
