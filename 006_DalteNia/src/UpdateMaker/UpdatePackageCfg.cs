/*
 * Describes one update package: its version, main file, the parts of its download address, and the
 * files it carries. It raises PropertyChanged when the main file, version, address base, company
 * or product changes, so bound editors refresh. Two static helpers scan a publish folder into file
 * entries; one of them ends the process when the scan differs from an earlier template. URLPackage
 * joins the address parts into the folder from which the updater downloads each file. IsValid
 * checks the fields before publishing, and Insert_Item keeps Items ordered by path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Dorvitec.Core;
using UpdateMaker.Utils;
using DalteNia.MeldeTor.Settings;

namespace UpdateMaker
{
    //升级包程序的配置
    [Serializable]
    public class UpdatePackageCfg : INotifyPropertyChanged
    {

        #region Packagexml
        [DisplayName("描述")]
        public string Description { get; set; }


        /// <summary>
        /// 获取所有的文件列表
        /// </summary>
        /// <param name="dir"></param>
        /// <returns></returns>
        public static List<UpdateFileItem> GetAllFiles(string dir)
        {
            // Ignored files are dropped before any hashing, so excluded files are never read.
            List<string> sfiles = UDirectory.GetAllSubFiles(dir, "*.*").Where(o => !SettingUpdateMakerIgnore.IsIgnore(o, dir)).ToList();

            
            // Substring(dir.Length + 1) also drops the separator, so dir must be given without a
            // trailing one: dir "C:\app" and file "C:\app\bin\a.dll" give "bin\a.dll". Each entry
            // gets its default operation from its name, plus its last-changed time and the MD5 of
            // its content.
            var items = sfiles.Select(o => new UpdateFileItem { FileRelPath = o.Substring(dir.Length+1), Ope = o.FromFileExt(), BuildTime = AssembleHelper.GetLastChangedTime(o),FileMD5=Hasher.HashFile(o, UpdateMaker.Utils.HashType.MD5)}).ToList();
            return items;
        }

        /// <summary>
        /// 获取所有文件列表，如果已经存在，需要所有项都一致才可以，用于模板修改
        /// </summary>
        /// <param name="dir"></param>
        /// <returns></returns>
        public static List<UpdateFileItem> GetTemplateFiles(string dir,IList<UpdateFileItem> olditems)
        {
            // Same scan as GetAllFiles; the result comes back only when its paths match olditems.
            List<string> sfiles = UDirectory.GetAllSubFiles(dir, "*.*").Where(o => !SettingUpdateMakerIgnore.IsIgnore(o, dir)).ToList();
            var items = sfiles.Select(o => new UpdateFileItem { FileRelPath = o.Substring(dir.Length + 1), Ope = o.FromFileExt(), BuildTime = AssembleHelper.GetLastChangedTime(o), FileMD5 = Hasher.HashFile(o, UpdateMaker.Utils.HashType.MD5) }).ToList();
            var newrelfiles = items.Select(o => o.FileRelPath.ToLower());
            // Paths are compared in lower case, so a change of case alone still counts as the same
            // file. Both an equal count and no new path are required: old {a, b} and new {a, c}
            // have equal counts, but c is new, so the lists differ.
            var oldrelfiles = olditems.Select(o => o.FileRelPath.ToLower());
            //对比：数量相同而文件不同也不一致
            if (items.Count != olditems.Count || newrelfiles.Except(oldrelfiles).Any())
            {
                System.Console.ForegroundColor = System.ConsoleColor.Red;
                System.Console.WriteLine("当前发布的软件文件列表，和之前的模板不一致，请检查");
                // Paths found in both lists; whatever remains on each side after removing them is
                // printed as added or removed.
                var relfiles = newrelfiles.Intersect(oldrelfiles);

                foreach (var o in newrelfiles.Except(relfiles))
                {
                    System.Console.WriteLine("新增项" + o);
                }

                foreach (var o in oldrelfiles.Except(relfiles))
                {
                    System.Console.WriteLine("删除项" + o);
                }
                // Ends the whole process with exit code -1 instead of returning, so a mismatch
                // gives the caller no result at all.
                System.Environment.Exit(-1);
            }

           
            return items;
        }

        /// <summary>
        /// 最后一次升级的描述，用于界面的提示
        /// </summary>
        [DisplayName("*最后升级描述")]
        public string LatestUpdateDescribe { get; set; }

        /// <summary>
        /// 所有的行列表，不可以为NULL,0也行
        /// </summary>
        [DisplayName("*文件列表")]
        public BindingList<UpdateFileItem> Items { get; set; }

        private string _PackageMainFile;
        /// <summary>
        /// 主程序文件，是包中的哪一个文件，这个不可以为NULL;而且主程序文件要保证网上版本的验证
        /// </summary>
        [DisplayName("*包程序主文件")]
        public string PackageMainFile
        {
            get
            {
                return _PackageMainFile;
            }
            set
            {
                // Assigning the current value raises no PropertyChanged.
                if (value != _PackageMainFile)
                {
                    _PackageMainFile = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(PackageMainFile)));
                }
            }
        }

        private string _PackageVersion;
        /// <summary>
        /// 包的版本号 格式 0.0.0.0 这个不可以为NULL
        /// </summary>
        [DisplayName("版本号")]
        public string PackageVersion
        {
            get
            {
                return _PackageVersion;
            }
            set
            {
                if (value != _PackageVersion)
                {
                    _PackageVersion = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(PackageVersion)));
                }
            }
        }

        private string _URLBase;

        /// <summary>
        /// 下载包文件的基本HTTPurl
        /// </summary>
        [DisplayName("*网络下载基路径")]
        public string URLBase
        {
            get
            {
                // A blank value is replaced on read by the app setting's web host plus
                // "/software/download" and stored, so later reads and serialization keep it even
                // if the host setting changes afterwards.
                if (string.IsNullOrWhiteSpace(_URLBase))
                {
                    _URLBase =  Singleton<SettingApp>.Instance.WebHost + "/software/download";
                }
                return _URLBase;
            }
            set
            {
                if (value != _URLBase)
                {
                    _URLBase = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(URLBase)));
                }
            }
        }
        private string _ShortCompany;

        [DisplayName("*公司简称，用在web下载的url路径地址上[kt/yc/ic]")]
        public string ShortCompany
        {
            get
            {
                // An empty company is replaced by a fixed default on read and stored in the field.
                if (string.IsNullOrEmpty( _ShortCompany))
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
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ShortCompany)));
                }
            }
        }


        private string _Product;

        [DisplayName("*产品简称，用在web下载的url路径地址上")]
        public string Product
        {
            get
            {
                return _Product;
            }
            set
            {
                if (value != _Product)
                {
                    _Product = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Product)));
                }
            }
        }

        /// <summary>
        /// The enum member's name, such as windows, goes into URLPackage as it stands.
        /// </summary>
        [DisplayName("*软件平台，默认windows")]
        public EUpdatePackagePlatform Platform { get; set; }
            = EUpdatePackagePlatform.windows;

       

        /// <summary>
        /// 根据上面三个合成得到的URL
        /// </summary>
        [DisplayName("网络包下载路径")]
        public string URLPackage
        {
            get
            {
                // With base B, the default company kt, product app and platform windows, the
                // result is "B/kt/app/windows/latest". Join treats a null Product as empty, which
                // gives a double slash.
                string url = string.Join("/", new string[] { URLBase, ShortCompany, Product, Platform.ToString(),"latest" });
                return url;
            }
        }

       
        /// <summary>
        /// Set when the object is created; deserializing a stored value replaces it through the
        /// setter.
        /// </summary>
        private DateTime _MadeTime = DateTime.Now;
        [DisplayName("生成时间")]
        public DateTime MadeTime
        {
            get { return _MadeTime; }
            set { _MadeTime = value; }
        }
        #endregion


        public event PropertyChangedEventHandler PropertyChanged;
        [XmlIgnore]
        [NonSerialized]
        private string _appdir;

        /// <summary>
        /// Folder in which the main file is looked up; it is hidden from property views and left
        /// out of XML, and IsValid uses it for the version check.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public string _AppDir
        {
            get { return _appdir; }
            set { _appdir = value; }
        }
        /// <summary>
        /// 检测配置是否有效
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {

            //检测包是否符合条件
            if (string.IsNullOrWhiteSpace(URLBase))
            {
                // Checks run in order; the first one that fails shows a modal error box and
                // returns false, so problems surface one at a time.
                System.Windows.Forms.MessageBox.Show("URLBaseis empty", "错误", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }
            if (string.IsNullOrWhiteSpace(URLPackage))
            {
                System.Windows.Forms.MessageBox.Show("URLPackageis empty", "错误", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }

            if(string.IsNullOrEmpty(_Product))
            {
                System.Windows.Forms.MessageBox.Show("Product is empty", "错误", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }
            if (string.IsNullOrEmpty(_ShortCompany))
            {
                System.Windows.Forms.MessageBox.Show("Company is empty", "错误", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }
         
            //如果是主程序
            if (!string.IsNullOrEmpty( _PackageVersion) && !string.IsNullOrEmpty(_PackageMainFile)
                    && !string.IsNullOrWhiteSpace(_AppDir))
            {
                // Reached only when version, main file and _AppDir are all non-empty; otherwise no
                // version check is done and the package passes.
                string sfname = Path.Combine(_AppDir, PackageMainFile);
                //如果是主程序，取出其中的版本号
                var ass = Dorvitec.Core.Reflects.AssembleVerInfo.FromFile(sfname);
                string sver = Dorvitec.Core.Reflects.AssembleVerInfo.getProductVersion(ass);

                if (sver != PackageVersion)
                {
                    System.Windows.Forms.MessageBox.Show("主程序版本 和 包版本 不一致", "错误", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return false;
                   
                }

            }
            
            return true;
        }



        /// <summary>
        /// Parsed afresh from PackageVersion on every read.
        /// </summary>
        public System.Version FormatVersion { get { return VersionUtils.ParseString(PackageVersion); } }
        public UpdatePackageCfg()
        {
            // Items starts empty rather than null, which keeps its rule that it may be empty but
            // not null.
            Items = new BindingList<UpdateFileItem>();
        }
        /// <summary>
        /// 根据路径插入节点,增加一个地方，增加了文件会放在第一个
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Insert_Item(UpdateFileItem item)
        {
            // Items has a public setter, so it may have been set to null; it is recreated before
            // use.
            if (Items == null)
            {
                Items = new BindingList<UpdateFileItem>();
            }

            if (Items.Count == 0)
            {
                Items.Add(item);
                return true;
            }

            // Inserts before the first larger path: with Items [a, c], inserting b passes a and
            // lands before c, giving [a, b, c]; inserting d reaches the last entry and is
            // appended; inserting a returns false.
            for (int i = 0; i < Items.Count; i++)
            {
                // string.Compare here is culture-sensitive and case-sensitive, so "A.dll" and
                // "a.dll" are not duplicates, and the list must already be in this order for the
                // insert point to be right.
                if (string.Compare(item.FileRelPath, Items[i].FileRelPath) == 0)
                {
                    //相同直接返回false
                    return false;
                }
                else
                {
                    if (string.Compare(item.FileRelPath, Items[i].FileRelPath) < 0)
                    {
                        //小于则插入  STRING可以这样比较大小
                        Items.Insert(i, item);
                        return true;
                    }
                    else
                    {
                        if (i == Items.Count - 1)
                        {
                            //最后一个了直接加入
                            Items.Add(item);
                            return true;
                        }
                    }
                }
            }

            return true;
        }

        public bool IsUpdateNeed(UpdatePackageCfg servercfg)
        {
            if (servercfg == null)
                return false;

            // Any difference in the version text means an update, including a server version older
            // than the local one; equal text or no server config means none.
            if (this.PackageVersion == servercfg.PackageVersion)
            {
                return false;
            }

            return true;
        }
    }
}
