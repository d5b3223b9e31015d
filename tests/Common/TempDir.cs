/*
 * Makes a fresh folder, named from a new GUID, under the temp path and returns its path; nothing
 * here deletes it.
 */
using System;
using System.IO;

namespace Tests.Common
{
    public static class TempDir
    {
        public static string Make()
        {
            var dir = Path.Combine(Path.GetTempPath(), "t" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
