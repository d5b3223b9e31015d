/*
 * Holds the names that the package maker and the updater share: the ending of version-list files,
 * the updater exe name, its auto-start argument, and a download scratch folder under the temp
 * directory that is rebuilt on each read.
 */
using System.IO;

using Dorvitec.Core;


namespace UpdateMaker
{
    public class UpdateFileConsts
    {
        /// <summary>
        /// 更新文件的扩展名,默认用版本号做文件名
        /// </summary>
        public const string FileExt = ".verinfo.cfg";
        /// <summary>
        /// 更新程序名称
        /// </summary>
        public const string UpdatorExe = "updator.exe";
        /// <summary>
        /// 更新时带的自动启动参数
        /// </summary>
        public const string ArgsAutoStart = "autostart";
      
        /// <summary>
        /// 下载临时目录
        /// </summary>
        public static string DownloadTmp
        {
            get
            {
                return Path.Combine(UDirectory.GetTempDirectory(), "DownloadTmp");
            }
        }
    }
}
