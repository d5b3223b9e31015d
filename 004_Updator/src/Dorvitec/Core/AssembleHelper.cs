using System;
using System.IO;

namespace Dorvitec.Core
{
    public static class AssembleHelper
    {
        /// <summary>
        /// The file's last write time.
        /// </summary>
        public static DateTime GetLastChangedTime(this string file)
        {
            return File.GetLastWriteTime(file);
        }
    }
}
