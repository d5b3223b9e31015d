/*
 * Builds and checks update-package descriptions. A package (UpdatePackageCfg) lists one
 * UpdateFileItem per file, holding its relative path, a default operation chosen by extension, its
 * MD5 and its last change time. GetAllFiles and GetTemplateFiles walk a release directory, drop
 * names matched by SettingUpdateMakerIgnore and build those items; GetTemplateFiles also ends the
 * process when the set of names differs from a previous template. Download locations are composed
 * from URLBase (defaulting from SettingApp.WebHost), ShortCompany, Product and Platform.
 * MakeUpdateExeSelfCfg describes the running program as a one-file package and writes it as XML
 * only when the content changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.ComponentModel;
using DalteNia.MeldeTor.Settings;
using UpdateMaker.Utils;
using Dorvitec.Core;
using Dorvitec.Core.Reflects;
using System.Collections;
using System.IO;

namespace UpdateMaker
{
    public static class FileDefaultOperation
    {
        /// <summary>
        /// Picks the default operation from the file name, ignoring case: only names ending in
        /// ".ini" get eNone, while ".dll", ".exe" and every other name get eForceUpdate. For
        /// example, "Config.INI" gives eNone and "readme.txt" gives eForceUpdate.
        /// </summary>
        public static EUpdateFileOpe FromFileExt(this string fname)
        {
            fname = fname.ToLower();
            if (fname.EndsWith(".dll") || fname.EndsWith(".exe"))
            {
                return EUpdateFileOpe.eForceUpdate;
            }
            else if (fname.EndsWith(".ini"))
            {
                return EUpdateFileOpe.eNone; //不自动
            }
            else
                return EUpdateFileOpe.eForceUpdate;
        }
    }

    public class SettingUpdateMakerIgnore
    {
        /// <summary>
        /// Name endings that exclude a file; a new list is built on each read. Matching uses
        /// EndsWith, so "setup.exe" also excludes names like "mysetup.exe", and ".verinfo.cfg"
        /// files are kept out of lists built by GetAllFiles and GetTemplateFiles.
        /// </summary>
        public static List<string> IgnoreFileExts
        {
            get
            {
                return new List<string> { ".pdb", ".lib", ".exp", ".log", "setup.exe", UpdateFileConsts.FileExt };
            }
        }
        /// <summary>
        /// Substrings that exclude a file when found anywhere in its relative path, folder names
        /// included; the duplicate entries only repeat a match. Because this is a plain substring
        /// test, "plugins" also excludes a path such as "myplugins.dll".
        /// </summary>
        public static List<string> IgnoreContainFileStr {
            get
            {
                return new List<string> {
                   
                     ".svn","plugins","soft.zip","junction.exe","junction64.exe","demon.yml",
                    "activewin.bat","pip.conf","pip.ini","right_dos.reg","Telerik.WinControls.xml","Telerik.WinControls.RadDock.xml","Telerik.WinControls.GridView.xml"
                    ,"Telerik.WinControls.UI.xml","Telerik.WinControls.xml","TelerikData.xml","plugins",UpdateFileConsts.DownloadTmp
                   };
            }
        }

        /// <summary>
        /// Expects fname to start with startdir, and cuts that prefix off so that folder names
        /// above the release directory cannot trigger a match. Example: startdir "C:\rel" and fname
        /// "C:\rel\Bin\App.PDB" become "\bin\app.pdb", which is ignored by the ".pdb" ending.
        /// </summary>
        public static bool IsIgnore(string fname, string startdir)
        {
            fname = fname.Substring(startdir.Length);
            fname = fname.ToLower();//fname 无优先级无关
            // Endings are compared against the lowercased name, so list entries must be written in
            // lowercase to match.
            if (IgnoreFileExts.Where(o => fname.EndsWith(o)).Count() > 0)
                return true;
            // Here both sides are lowercased, so mixed-case entries match too.
            if (IgnoreContainFileStr.Where(o => fname.IndexOf(o.ToLower()) != -1).Count() > 0)
            {
                
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// One file of a package. As filled by GetAllFiles, it holds the path relative to the release
    /// directory, the default operation from FromFileExt, the MD5 as lowercase hex and the last
    /// change time.
    /// </summary>
    [Serializable]
    public class UpdateFileItem
    {
        [DisplayName("相对路径")]
        public string FileRelPath { get; set; }

        [DisplayName("文件操作")]
        public EUpdateFileOpe Ope { get; set; }

        [DisplayName("文件MD5")]
        public string FileMD5 { get; set; }

        [DisplayName("编译/创建时间")]
        public DateTime BuildTime { get; set; }
    }

    /// <summary>
    /// FileExt equals the literal suffix SaveFile appends, so saved package files are excluded by
    /// SettingUpdateMakerIgnore.
    /// </summary>
    public class UpdateFileConsts
    {
        public const string FileExt = ".verinfo.cfg";                          //描述更新的文件
        public const string UpdatorExe = "updator.exe";
        public const string ArgsAutoStart = "autostart";

        /// <summary>
        /// 下载临时目录路径
        /// </summary>
        public static string DownloadTmp { get { return Path.Combine(UDirectory.GetTempDirectory(), "DownloadTmp"); } }
    }

    /// <summary>
    /// 与升级相关的包
    /// </summary>
    [Serializable]
    public class UpdatePackageCfg : INotifyPropertyChanged
    {
        /// <summary>
        /// 软件更新的详细描述
        /// </summary>
        [DisplayName("描述")]
        public string Description { get; set; }

        /// <summary>
        /// Lists every file under dir, drops the ignored ones and describes each; every kept file
        /// is read in full to hash it. dir must not end with a separator, because the relative path
        /// is cut at dir.Length + 1: dir "C:\rel" and file "C:\rel\bin\a.dll" give "bin\a.dll".
        /// </summary>
        public static List<UpdateFileItem> GetAllFiles(string dir)
        {
            var files = UDirectory.GetAllSubFiles(dir, "*.*").Where(o => !SettingUpdateMakerIgnore.IsIgnore(o, dir)).ToList();
            var updfiles = files.Select(o => new UpdateFileItem
            {
                FileRelPath = o.Substring(dir.Length + 1),
                Ope = o.FromFileExt(),
                BuildTime = o.GetLastChangedTime(),
                FileMD5 = Hasher.HashFile(o, HashType.MD5)
            }).ToList();
            return updfiles;
        }

        /// <summary>
        /// Runs the same scan as GetAllFiles, then checks the result against olditems by lowercased
        /// relative path. On any difference the process ends with exit code -1 instead of
        /// returning, so callers only ever receive a list whose names match the template.
        /// </summary>
        public static List<UpdateFileItem> GetTemplateFiles(string dir, IList<UpdateFileItem> olditems)
        {
            var files = UDirectory.GetAllSubFiles(dir, "*.*").Where(o => !SettingUpdateMakerIgnore.IsIgnore(o, dir)).ToList();
            var updfiles = files.Select(o => new UpdateFileItem
            {
                FileRelPath = o.Substring(dir.Length + 1),
                Ope = o.FromFileExt(),
                BuildTime = o.GetLastChangedTime(),
                FileMD5 = Hasher.HashFile(o, HashType.MD5)
            }).ToList();

            // Both sequences are lazy and case-folded, so "A.dll" and "a.dll" count as the same
            // file. Example: old {a.dll, b.dll} and new {a.dll, c.dll} have equal counts, but
            // c.dll is not in the old list, so the scan is rejected.
            var newitems = updfiles.Select(o => o.FileRelPath.ToLower());
            var olditemss = olditems.Select(o => o.FileRelPath.ToLower());
            // The same count with other files is a mismatch too.
            if (updfiles.Count != olditems.Count || newitems.Except(olditemss).Any())
            {
                // Prints in red a message saying the released file list differs from the previous
                // template and should be checked, then the names found only in the new list and
                // the names found only in the old one.
                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine("当前发布的软件文件列表，和之前的模板不一致，请检查");
                var commitems = newitems.Intersect(olditemss);
                foreach (var fname in newitems.Except(commitems))
                {
                    Console.WriteLine("新增项" + fname);
                }
                foreach (var fname in olditemss.Except(commitems))
                {
                    Console.WriteLine("删除项" + fname);
                }
                // Environment.Exit ends the whole process here with code -1.
                Environment.Exit(-1);
            }
            return updfiles;
        }
        /// <summary>
        /// 最后升级描述
        /// </summary>
        [DisplayName("*最后升级描述")]
        public string LatestUpdateDescribe { get; set; }
        /// <summary>
        /// 文件列表
        /// </summary>
        [DisplayName("*文件列表")]
        public BindingList<UpdateFileItem> Items { get; set; }

        /// <summary>
        /// 发布的主程序主file
        /// </summary>
        [DisplayName("*包程序主文件")]
        public string PackageMainFile
        {
            get { return _PackageMainFile; }
            set
            {
                // Assigning the current value does nothing, so only real changes raise
                // PropertyChanged; the other backing-field properties below follow the same
                // pattern.
                if (value != _PackageMainFile)
                {
                    _PackageMainFile = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("PackageMainFile"));
                }
            }
        }
        private string _PackageMainFile;

        /// <summary>
        /// 发布的版本
        /// </summary>
        [DisplayName("版本号")]
        public string PackageVersion
        {
            get { return _PackageVersion; }
            set
            {
                if (value != _PackageVersion)
                {
                    _PackageVersion = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("PackageVersion"));
                }
            }
        }
        private string _PackageVersion;

        public Version FormatVersion
        {
            // Version.TryParse leaves null on failure, so FormatVersion is null for an empty or
            // malformed PackageVersion such as "v1".
            get { return VersionUtils.ParseString(PackageVersion); }
        }

        /// <summary>
        /// 发布包的文件下载的基路径，一般是一个远程的nfs或者http路径
        /// </summary>
        [DisplayName("*网络下载基路径")]
        public string URLBase
        {
            get
            {
                // An empty or whitespace base is replaced on read by WebHost +
                // "/software/download" and kept in the field, so later WebHost changes no longer
                // affect this package. This fill does not raise PropertyChanged.
                if (string.IsNullOrWhiteSpace(_URLBase))
                {
                    _URLBase = Singleton<SettingApp>.Instance.WebHost + "/software/download";
                }
                return _URLBase;
            }
            set
            {
                if (value != _URLBase)
                {
                    _URLBase = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("URLBase"));
                }
            }
        }
        private string _URLBase;

        /// <summary>
        /// //公司简称，用在web下载的url路径地址上
        /// </summary>
        [DisplayName("*公司简称，用在web下载的url路径地址上[kt/yc/ic]")]
        public string ShortCompany
        {
            get
            {
                // An empty value falls back to "kt" and is stored in the field on first read,
                // again without raising PropertyChanged.
                if (string.IsNullOrEmpty(_ShortCompany))
                {
                    _ShortCompany = "kt";
                }
                return _ShortCompany;
            }
            set
            {
                if (value != _ShortCompany)
                {
                    _ShortCompany = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("ShortCompany"));
                }
            }
        }
        private string _ShortCompany;

        /// <summary>
        /// 产品命名空间名称
        /// </summary>
        [DisplayName("*产品简称，用在web下载的url路径地址上")]
        public string Product
        {
            get { return _Product; }
            set
            {
                if (value != _Product)
                {
                    _Product = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("Product"));
                }
            }
        }
        private string _Product;



        /// <summary>
        /// 我们的升级服务是基于文件的，因此这里定义了一个软件版本包的名称，这个名称在文件列表中找不到
        /// </summary>
        [DisplayName("网络包下载路径")]
        public string URLPackage
        {
            get
            {
                // Joins the parts with "/": base B, company kt, product P and windows give
                // B/kt/P/windows/latest. A null Product joins as empty, giving
                // B/kt//windows/latest.
                var ret = string.Join("/", URLBase, ShortCompany, Product, Platform.ToString(), "latest");
                return ret;
            }
        }

        /// <summary>
        /// 软件平台，默认windows
        /// </summary>
        [DisplayName("*软件平台，默认windows")]
        public EUpdatePackagePlatform Platform { get; set; } = EUpdatePackagePlatform.windows;

        /// <summary>
        /// Set to the local time when the object is created; being private, it is reachable only
        /// inside this class.
        /// </summary>
        [DisplayName("生成时间")]
        private DateTime MadeTime { get; set; } = DateTime.Now;

        /// <summary>
        /// Items starts as an empty list, so it is non-null after construction unless reassigned.
        /// </summary>
        public UpdatePackageCfg()
        {
            Items = new BindingList<UpdateFileItem>();
        }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// Runs the checks in order and stops at the first failure, showing a modal error box and
        /// returning false, so at most one message appears per call.
        /// </summary>
        public bool IsValid()
        {
            if (string.IsNullOrWhiteSpace(URLBase))
            {
                MessageBox.Show("URLBaseis empty", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            if (string.IsNullOrWhiteSpace(URLPackage))
            {
                MessageBox.Show("URLPackageis empty", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            if (string.IsNullOrEmpty(_Product))
            {
                MessageBox.Show("Product is empty", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            if (string.IsNullOrEmpty(_ShortCompany))
            {
                MessageBox.Show("Company is empty", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            if (!string.IsNullOrEmpty(_PackageVersion) && !string.IsNullOrEmpty(_PackageMainFile) && !string.IsNullOrWhiteSpace(_AppDir))
            {
                var msmemaina = Path.Combine(_AppDir, PackageMainFile);
                var frmdll = AssembleVerInfo.FromFile(msmemaina);
                var verinfo = AssembleVerInfo.getProductVersion(frmdll);
                if (verinfo != PackageVersion)
                {
                    MessageBox.Show("主程序版本 和 包版本 不一致", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

            }
            return true;
        }


        /// <summary>
        /// Local folder of the release, read by IsValid. It is excluded from XML and binary
        /// serialization and hidden from property grids.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public string _AppDir
        {
            get { return _appdir; }
            set { _appdir = value; }
        }
        [NonSerialized]
        [XmlIgnore]
        string _appdir;

        /// <summary>
        /// Inserts item so that Items stays sorted by FileRelPath under string.Compare
        /// (culture-aware and case-sensitive), assuming the list is already sorted. Returns false
        /// and changes nothing when an equal path exists.
        /// </summary>
        public bool Insert_Item(UpdateFileItem item)
        {
            if (Items == null)
            {
                Items = new BindingList<UpdateFileItem>();
            }
            if (Items.Count == 0)
            {
                Items.Add(item);
                return true;
            }

            //check if part fo list
            for (int i = 0; i < Items.Count; i++)
            {
                if (string.Compare(item.FileRelPath, Items[i].FileRelPath) == 0)
                {
                    return false;
                }
                // The item is placed before the first entry that sorts after it: with [a, c],
                // inserting b stops at c and gives [a, b, c].
                if (string.Compare(item.FileRelPath, Items[i].FileRelPath) < 0)
                {
                    Items.Insert(i, item);
                    return true;
                }
                // Reaching the last entry without finding a larger one means the item sorts after
                // everything: with [a, c], inserting d appends it.
                if (i == Items.Count - 1)
                {
                    Items.Add(item);
                    return true;
                }
            }

            return true;
        }

        /// <summary>
        /// Any difference in PackageVersion text counts as an update, whether the server version is
        /// newer or older. A null server config means no update.
        /// </summary>
        public bool IsUpdateNeed(UpdatePackageCfg servercfg)
        {
            if (servercfg == null)
                return false;
            if (this.PackageVersion == servercfg.PackageVersion)
            {
                return false;
            }
            return true;
        }
    }//end class


    /// <summary>
    /// 生成自己的配置文件
    /// </summary>
    public class MakeUpdateExeSelfCfg
    {
        /// <summary>
        /// Describes the running program as a one-file package. It uses its module file name as
        /// both relative path and main file, its MD5, operation eNone, the product name from
        /// Application, and the product version read from the assembly file.
        /// </summary>
        public UpdatePackageCfg GetSelfCfg()
        {
            var ret = new UpdatePackageCfg();
            ret.Items = new BindingList<UpdateFileItem>();
            var item = new UpdateFileItem();
            // ManifestModule.Name is the file name without its folder, which is the form
            // FileRelPath holds.
            var relpath = typeof(MakeUpdateExeSelfCfg).Assembly.ManifestModule.Name;
            // The program's own file, wherever the working directory is.
            var selfpath = typeof(MakeUpdateExeSelfCfg).Assembly.Location;
            item.FileRelPath = relpath;
            item.FileMD5 = Hasher.HashFile(selfpath, HashType.MD5);
            item.Ope = EUpdateFileOpe.eNone;
            ret.Items.Add(item);

            ret.PackageMainFile = relpath;
            ret.Description = Application.ProductName;
            ret.ShortCompany = "kt";
            ret.Product = Application.ProductName;
            // Assembly.LoadFile loads the assembly from its full path so that AssembleVerInfo can
            // read the product version.
            var asssem = System.Reflection.Assembly.LoadFile(selfpath);
            var verinfo = AssembleVerInfo.getProductVersion(asssem);
            ret.PackageVersion = verinfo;
            ret.Platform = EUpdatePackagePlatform.windows;
            ret.LatestUpdateDescribe = "bug fix";
            ret.IsValid();
            return ret;
        }

        public static void Make()
        {
            MakeUpdateExeSelfCfg o = new MakeUpdateExeSelfCfg();
            o.SaveFile();
        }

        /// <summary>
        /// Writes the XML to &lt;Product&gt;.verinfo.cfg, relative to the current working
        /// directory. When the file already holds exactly the same text, it skips the write and
        /// leaves the file untouched.
        /// </summary>
        public void SaveFile()
        {
            var ret = GetSelfCfg();
            var cfgfilename = ret.Product + ".verinfo.cfg";
            var newvalue = USerialize.ToXMLString<UpdatePackageCfg>(ret);
            if (File.Exists(cfgfilename))
            {
                var old = File.ReadAllText(cfgfilename);
                if (old == newvalue)
                {
                    return;
                }
            }
            USerialize.ToXML<UpdatePackageCfg>(ret, cfgfilename);
        }
    }



}
