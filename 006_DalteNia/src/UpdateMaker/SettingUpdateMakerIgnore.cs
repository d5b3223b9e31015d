/*
 * Decides which files under a publish folder are left out of an update package. Each property read
 * builds a fresh list, so callers can't change the shared rules by editing a returned list.
 * IsIgnore cuts the folder prefix off the path, lowers the rest, and ignores the path if it ends
 * with any listed ending or contains any listed fragment anywhere.
 */
using System.Collections.Generic;
using System.Linq;

namespace UpdateMaker
{
    public class SettingUpdateMakerIgnore
    {
        /// <summary>
        /// 忽略文件扩展
        /// </summary>
        public static List<string> IgnoreFileExts
        {
            get
            {
                return new List<string>{ ".pdb", ".lib", ".exp", ".log", "setup.exe",UpdateFileConsts.FileExt };
            }
        }

        /// <summary>
        /// 忽略包含文件
        /// </summary>
        public static List<string> IgnoreContainFileStr
        {
            get { 
                return new List<string>{ ".svn", "__noupdate" ,"plugins","soft.zip","junction.exe","junction64.exe","demon.yml",
                    "activewin.bat","pip.conf","pip.ini","right_dos.reg",
                    "Telerik.WinControls.xml",
                    "Telerik.WinControls.RadDock.xml",
                    "Telerik.WinControls.GridView.xml",
                    "Telerik.WinControls.UI.xml",
                    "Telerik.WinControls.xml",
                    "TelerikData.xml",
                    "plugins",
                    UpdateFileConsts.DownloadTmp
                };
            }
        }
        /// <summary>
        /// 检测当前文件是不是属于忽略范围
        /// </summary>
        /// <param name="fname"></param>
        /// <returns></returns>
        public static bool IsIgnore(string fname,string startdir)
        {
            // Precondition: fname starts with startdir; if fname is shorter, Substring throws.
            fname = fname.Substring(startdir.Length);
            fname = fname.ToLower();
            // The listed endings are already lower case, which the lowered path needs in order to
            // match.
            if (IgnoreFileExts.Where(o => fname.EndsWith(o)).Count() > 0)
                return true;

            // Fragments are lowered to match the lowered path, and matching is a plain substring
            // test, so "\plugins\x.dll" and "\myplugins.txt" both hit "plugins".
            if (IgnoreContainFileStr.Where(o => fname.IndexOf(o.ToLower()) != -1).Count() > 0)
                return true;


            return false;
        }
    }
}
