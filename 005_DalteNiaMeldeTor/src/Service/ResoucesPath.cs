/*
 * Resolves file names to a Resources folder next to the assembly that defines a given type, and
 * loads images from there.
 */
using System;
using System.Drawing;
using System.IO;

namespace DalteNia.MeldeTor.Service
{
    public class ResoucesPath
    {

        public static String GetPath(Type theclass, String fname)
        {

            // A null or empty name is returned unchanged; otherwise "a.png" becomes <assembly
            // folder>/Resources/a.png.
            if (String.IsNullOrEmpty(fname)) return fname;
            var dll = System.IO.Path.GetDirectoryName(theclass.Assembly.Location); //获取目录
            String fullpath = Path.Combine(dll, "Resources", fname); //路径
            return fullpath;
        }

        public static Image LoadImage(Type theassem, string fname)
        {
            if (String.IsNullOrEmpty(fname)) return null;
            var fullpath = GetPath(theassem, fname);
            if (fullpath==null)
            {
                return null;
            }
            // A missing file yields null instead of an exception.
            if (!File.Exists(fullpath))
            {
                return null;
            }
            var bmp1 = Bitmap.FromFile(fullpath);
            return bmp1;
        }
    }
}
