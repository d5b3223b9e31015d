/*
 * Reads version and time information from assemblies and files. It returns the assembly version
 * text, the file creation time, a build time derived from the version numbers, and the link time
 * stored in a PE header.
 */
using System;
using System.Reflection;
using System.IO;

namespace DalteNia.MeldeTor.Service
{
    public class VersionHelper
    {
        public static string GetVersion(Type thetype)
        {
            // Gives four dot-separated parts, for example 1.2.3.4.
            var v = thetype.Assembly.GetName().Version;

            return v.ToString() ;
        }

        /// <summary>
        /// 文件创建时间
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static DateTime GetFileCreationTime(string fileName)
        {
           return new FileInfo(fileName).CreationTime;
        }

        /// <summary>
        /// NET版本编译时间，这个别来回调
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static DateTime GetAssemblyVersionTime(string fileName)
        {
            // Loads the assembly into the process. This follows the .NET wildcard version scheme:
            // Build counts days from 2000-01-01 and Revision counts two-second steps. For example,
            // Build 10 with Revision 1800 gives ten days plus 3600 seconds after the base, so the
            // time of day is 01:00.
            Version version = Assembly.LoadFrom(fileName).GetName().Version;
            DateTime dt = new DateTime(2000, 1, 1);
            dt = dt.AddDays(version.Build);
            return dt.AddSeconds(version.Revision * 2);
        }


        /// <summary>
        /// 获取PE32编译时间
        /// 受签名和安全器加壳影响
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static DateTime GetPe32Time(string fileName)
        {
            int linkTimestamp;
            byte[] b;
            using (
                BinaryReader s = new BinaryReader(new FileStream(fileName, FileMode.Open, FileAccess.Read))
                )
            {
                // The file must begin with the two-byte DOS signature MZ, or the method throws.
                b = s.ReadBytes(2);
                String strErr = "非法的PE32文件";
                if (b.Length != 2)
                    throw new System.Exception(strErr);
                if (b[0] != 0x4D || b[1] != 0x5A)
                    throw new System.Exception(strErr);

                // Offset 60 (0x3C) in the DOS header holds the file offset of the PE header.
                s.BaseStream.Seek(60, SeekOrigin.Begin);
                int tt = s.ReadInt32();

                s.BaseStream.Seek(tt, SeekOrigin.Begin);
                b = s.ReadBytes(4);
                if (b.Length != 4)
                    throw new System.Exception(strErr);
                // The PE header must begin with P, E and two zero bytes.
                if (!(b[0] == 0x50 && b[1] == 0x45 && b[2] == 0 && b[3] == 0))
                    throw new System.Exception(strErr);


                // Skips the Machine and NumberOfSections fields, two bytes each, so the next Int32
                // read is the link TimeDateStamp.
                b = s.ReadBytes(4);
                if (b.Length != 4)
                    throw new System.Exception(strErr);

                linkTimestamp = s.ReadInt32();
            }
            // The stamp counts seconds from the Unix epoch in UTC and is returned in local time.
            DateTime dt = DateTime.SpecifyKind(new DateTime(1970, 1, 1), DateTimeKind.Utc);
            dt = dt.AddSeconds(linkTimestamp);
            return dt.ToLocalTime();
        }
    }
}
