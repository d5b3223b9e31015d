/*
 * Static file-system helpers for the updater. They resolve well-known directories (entry assembly,
 * working directory, roaming application data, documents, TMP), create nested folders, delete
 * trees and list or walk files. The walkers take callbacks or build lists recursively, and visit
 * subdirectories depth-first. Missing directories usually give null or no callbacks instead of an
 * exception, but DeleteDir, GetAllSubFiles and EnumDir pass on errors from System.IO.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Dorvitec.Core
{
    public class UDirectory
    {
        /// <summary>
        /// 获取应用程序主模块所在的目录
        /// </summary>
        /// <returns></returns>
        public static string GetAppDirectory()
        {
            // Uses the entry assembly, which is the started executable, not the assembly holding
            // this class.
            var dll = System.Reflection.Assembly.GetEntryAssembly().Location;
            var dir = System.IO.Path.GetDirectoryName(dll);
            return dir;
        }

        /// <summary>
        /// 获取程序当前工作目录
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentDirectory()
        {
            return Directory.GetCurrentDirectory();
        }

        /// <summary>
        /// 获取指定文件所在的目录
        /// </summary>
        /// <param name="fname"></param>
        /// <returns></returns>
        public static string GetFileDirectory(string fname)
        {
            FileInfo info = new FileInfo(fname);
            // FileInfo does not need the file to exist; the directory comes from the path alone.
            return info.Directory.FullName;
        }

        /// <summary>
        /// 获取应用程序配置文件所在的数据目录
        /// </summary>
        /// <returns></returns>
        public static string GetUserDirectory()
        {
            var localPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            return localPath;
        }

        public static string GetUserDocumentDirectory()
        {
            var docDirPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            return docDirPath;
        }

        public static string GetTempDirectory()
        {
            // Returns null when the TMP environment variable is not set.
            var tmpDir = System.Environment.GetEnvironmentVariable("TMP");
            return tmpDir;
        }

        /// <summary>
        /// 设置当前工作目录为 应用程序主模块所在的目录
        /// </summary>
        public static void SetAppDirectory()
        {
            var appdir = GetAppDirectory();
            // Changes the working directory for the whole process, which affects every relative
            // path resolved afterwards.
            Directory.SetCurrentDirectory(appdir);
        }

        /// <summary>
        /// 打开资源管理器
        /// </summary>
        /// <param name="dir"></param>
        public static void ExplorerDirectory(string dir = ".")
        {
            System.Diagnostics.Process.Start("explorer.exe", dir);
        }

        /// <summary>
        /// 创建多级子目录(直到文件目录可用或创建成功)
        /// 如果目录已存在，则啥也不做
        /// </summary>
        /// <param name="folderPath"></param>
        public static void CreateFolders(string folderPath)
        {
            if (!string.IsNullOrEmpty(folderPath))
            {
                if (!Directory.Exists(folderPath))
                {
                    // The parent is everything before the last backslash. For "C:\a\b" when
                    // neither folder exists, the recursion checks "C:\a" and then "C:", which
                    // exists, and then creates "C:\a" and "C:\a\b" in that order. A path with no
                    // backslash gives an empty parent, which ends the recursion.
                    int index = folderPath.LastIndexOf("\\") < 0 ? 0 : folderPath.LastIndexOf("\\");
                    string parentDir = folderPath.Substring(0, index);
                    // The case-insensitive comparison stops the recursion when the parent is the
                    // same as the path.
                    if (string.Compare(parentDir, folderPath, true) != 0)
                        CreateFolders(parentDir);
                    Directory.CreateDirectory(folderPath);
                }

            }
        }

        /// <summary>
        /// 删除指定文件夹
        /// </summary>
        /// <param name="dir"></param>
        public static void DeleteDir(string dir)
        {
            // Recursive delete: all files and subdirectories are removed; a missing directory
            // throws DirectoryNotFoundException.
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// 获取指定目录下所有文件
        /// </summary>
        /// <param name="dirFullPath"></param>
        /// <returns></returns>
        public static string[] GetDirFiles(string dirFullPath)
        {
            if (Directory.Exists(dirFullPath))
            {
                // Lists only the top level. The result is null, not an empty array, when the
                // directory is missing.
                return Directory.GetFiles(dirFullPath, "*.*", SearchOption.TopDirectoryOnly);
            }
            else
                return null;
        }

        public static string[] GetDirFiles(string dirFullPath, SearchOption so)
        {
            if (Directory.Exists(dirFullPath))
            {
                return Directory.GetFiles(dirFullPath, "*.*", so);
            }
            else
                return null;
        }


        /// <summary>
        /// 枚举指定文件夹下所有文件或文件夹，进行处理
        /// </summary>
        /// <param name="rootdir">要枚举的文件夹</param>
        /// <param name="filedel">枚举到文件时的回调</param>
        /// <param name="dirdel">枚举到文件夹时的回调</param>
        public static void EnumDir(string rootdir, OnFileDelegate filedel, OnDirDelegate dirdel = null, bool recsubdir = true)
        {

            var currentDir = new DirectoryInfo(rootdir);
            // An empty directory returns early with no callbacks; a missing rootdir makes
            // GetDirectories throw.
            if (currentDir.GetDirectories().Length == 0 && currentDir.GetFiles().Length == 0) return;
            foreach (var dir in currentDir.GetDirectories())
            {
                if (dirdel != null)
                {
                    // The directory callback runs before that directory's contents are walked, so
                    // parents are reported before their children.
                    dirdel(dir.FullName);
                }

                if (recsubdir && Directory.Exists(dir.FullName))
                {
                    EnumDir(dir.FullName, filedel, dirdel, recsubdir);
                }
            }

            // Files of the current directory are reported only after all its subdirectories have
            // been walked.
            foreach (var ff in currentDir.GetFiles())
            {
                if (filedel != null)
                {
                    filedel(ff.FullName);
                }
            }
        }

        /// <summary>
        /// 递归指定目录下所有相匹配的文件
        /// </summary>
        /// <param name="foldpath"></param>
        /// <returns></returns>
        public static List<string> GetAllSubFiles(string foldpath, string pattern = "*.*")
        {
            var dir = new DirectoryInfo(foldpath);

            // The pattern is applied separately in each directory, and the current folder's files
            // come before those of its subfolders.
            var allitems = new List<string>(dir.GetFiles(pattern).Select(o => o.FullName));
            foreach (var subdir in dir.GetDirectories())
            {
                var fs = GetAllSubFiles(subdir.FullName, pattern);
                allitems.AddRange(fs);
            }
            return allitems;

        }



        public static void EnumDirFiles(System.IO.FileSystemInfo info, Action<string> CallBack)
        {
            // Adapts a path callback to the FileInfo overload by passing FullName.
            Action<FileInfo> callback = x => { CallBack(x.FullName); };
            EnumDirFiles(info, callback);
        }

        /// <summary>
        /// 遍历文件夹
        /// </summary>
        /// <param name="info"></param>
        /// <param name="CallBack"></param>
        public static void EnumDirFiles(System.IO.FileSystemInfo info, Action<FileInfo> CallBack)
        {
            // A missing path, or a path that is a file and not a directory, produces no callbacks.
            if (!info.Exists) return;
            var dir = info as DirectoryInfo;
            //不是目录 
            if (dir == null) return;
            // Files and subdirectories come in one array in the order the file system returns
            // them, so callbacks and recursion are interleaved.
            FileSystemInfo[] files = dir.GetFileSystemInfos();

            for (int i = 0; i < files.Length; i++)
            {
                FileInfo file = files[i] as FileInfo;
                //是文件 
                if (file != null) CallBack(file);
                //对于子目录，进行递归调用 
                else EnumDirFiles(files[i], CallBack);
            }
        }

        public delegate void OnDirDelegate(string dir);

        public delegate void OnFileDelegate(string file);

    }
}
