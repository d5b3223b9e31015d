/*
 * Resolves paths against the folder holding this assembly and loads images from its Resources
 * subfolder. The static constructor sets that shared folder and the SettingLog module name and
 * version before any member is used.
 */
using System.Drawing;
using System.IO;
using Dorvitec.Core;
using Dorvitec.Core.Loggers;

namespace Peltaria
{
    public class KthUtils
    {
        static string _mybasedir;
        /// <summary>
        /// 获取相对路径
        /// </summary>
        /// <param name="inputpath"></param>
        /// <returns></returns>
        public static string GetRelatePath(string inputpath)
        {

            // An absolute inputpath makes Path.Combine ignore the base folder.
            string filename = Path.Combine(_mybasedir, inputpath);

            return filename;



        }

        static KthUtils()
        {

            string tmp = typeof(KthUtils).Assembly.Location;
            _mybasedir = UDirectory.GetFileDirectory(tmp);
            Singleton<SettingLog>.Instance.ModuleName = "kth78xx";
            Singleton<SettingLog>.Instance.ModuleVersion = "1.0.0";
        }

        /// <summary>
        /// 加载图片（Resources目录）
        /// </summary>
        /// <param name="fname"></param>
        /// <returns></returns>
        public static System.Drawing.Image LoadImg(string fname)
        {

            string tmp1 = Path.Combine(_mybasedir, "Resources");
            string tmp2 = Path.Combine(tmp1, fname);
            // Image.FromFile keeps the file open until the caller disposes the image.
            System.Drawing.Image img = Image.FromFile(tmp2);
            return img;
        }


    }
}
