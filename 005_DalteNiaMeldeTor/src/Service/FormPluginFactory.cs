/*
 * Finds plugin controls in assemblies under the application's plugins folder and creates controls
 * from them. GetPluginCfgsFromCurDir walks each subfolder and passes every *.plugin.dll to
 * GetPluginConfigsFromAssembly. That method turns each type tagged with PluginControlAttribute
 * into a FormPluginConfig and gathers its exported methods through GetExportMethod. Exported
 * method lists are cached per type in a static dictionary shared by all instances. CreateControl
 * and CreateControlFromCfg create a control by reflection, and ToFormCtl hosts a WPF control
 * inside WinForms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dorvitec.Core;
using System.IO;
using System.Xml.Serialization;
using System.Reflection;
using System.Windows.Forms.Integration;
using System.Windows.Controls;
using MessageBox = System.Windows.Forms.MessageBox;


namespace DalteNia.MeldeTor.Service
{
    public class FormPluginFactory
    {
        /// <summary>
        /// The cache is keyed by control type. A type's attribute objects, with their Method set,
        /// are stored on the first lookup and returned again to every later config of that type.
        /// </summary>
        static Dictionary<Type, List<PluginControlMethodAttribute>> _cacheCtrlMethods = new Dictionary<Type, List<PluginControlMethodAttribute>>();

        /// <summary>
        /// Holds the result of the most recent GetPluginCfgsFromCurDir call and is replaced on each
        /// call.
        /// </summary>
        private List<FormPluginConfig> list;

        public static List<FormPluginConfig> LoadPluginCfgsFromXMLConfig(string fname)
        {
            var list = USerialize.FromXML<List<FormPluginConfig>>(fname);
            return list;
        }

        /// <summary>
        /// 从当前的执行程序目录查找有效的插件程序
        /// 有效的插件程序：
        /// 1） DLL的程序中能找到泛型类是Control 其后缀是：.plugin.dll
        /// 2） 带有PluginControlAttribute属性
        /// </summary>
        public List<FormPluginConfig> GetPluginCfgsFromCurDir()
        {
            // Every call reads the plugin folders again, so a reload after Install shows new plugins.
            list = new List<FormPluginConfig>();
            // The working directory of the whole process is switched to the relative folder
            // "plugins" and stays there after this method returns. Later relative paths anywhere
            // in the program resolve against it.
            UDirectory.SetAppDirectory();
            Directory.SetCurrentDirectory("plugins"); //跳转到指定目录
            
            var dirs = Directory.GetDirectories(Directory.GetCurrentDirectory());
            foreach (var dir in dirs)
            {
                // Only files ending in .plugin.dll directly inside each subfolder are scanned;
                // subfolders without such files are skipped.
                var fs = Directory.GetFiles(dir, "*.plugin.dll");
                if (fs.Length == 0) continue;

                foreach (var file in fs)
                {
                    var listplugincfgs = GetPluginConfigsFromAssembly(file);
                    if (listplugincfgs != null)
                    {
                        listplugincfgs.ForEach((o) =>
                        {
                            //构建图标地址
                            var icopath="";
                            // With an empty IconPath the path stays empty, File.Exists returns
                            // false for it, and no icon is loaded.
                            if (string.IsNullOrEmpty(o.Cfg.IconPath))
                            {
                                icopath = "";
                            }
                            else
                            {
                                // Icons are looked up in a Resources folder inside the plugin's
                                // own subfolder. For example, IconPath a.png in plugins/X resolves
                                // to plugins/X/Resources/a.png.
                                icopath = Path.Combine(dir, "Resources",o.Cfg.IconPath); 
                            }

                            if (File.Exists(icopath))
                            {
                                o.Cfg.Icon = System.Drawing.Image.FromFile(icopath);
                            }


                            // PluginPath gets the plugin's subfolder and PluginName the DLL file
                            // path. Both are absolute because they come from the current
                            // directory.
                            o.PluginPath = dir;
                            o.PluginName = file;
                        });
                        list.AddRange(listplugincfgs.ToArray());
                    }

                }
            }

            return list;
        }

        /// <summary>
        /// 查找DLL中的所有FormControl类型
        /// </summary>
        /// <param name="dllpath"></param>
        /// <returns></returns>
        public static List<Type> FindControls(string dllpath)
        {
            
            var list = new List<Type>();

            return list;
        }


        /// <summary>
        /// Hosts a WPF control in a WinForms ElementHost that fills its parent, so WPF plugins can
        /// be placed in WinForms forms.
        /// </summary>
        public ElementHost ToFormCtl(System.Windows.Controls.Control ctl)
        {
            ElementHost ctlHost = new ElementHost();
            ctlHost.Dock = System.Windows.Forms.DockStyle.Fill;
            ctlHost.Child = ctl;

            return ctlHost;
        }

        /// <summary>
        /// 从dll文件中获取插件配置
        /// </summary>
        /// <param name="assemblepath"></param>
        /// <returns></returns>
        public static List<FormPluginConfig> GetPluginConfigsFromAssembly(string assemblepath)
        {
            // Never returns null. If loading the assembly or listing its types fails, the error is
            // shown in a message box and the configs gathered so far are returned.
            List<FormPluginConfig> list = new List<FormPluginConfig>();
            
            try
            {
                
                var a = Assembly.LoadFrom(assemblepath); //从文件创建了一个程序集
                foreach (var type in a.GetTypes()) //获取程序集中的所有类
                {
                    var cfg = type.GetCustomAttribute(typeof(PluginControlAttribute)) as PluginControlAttribute;
                    if (cfg == null) continue;
                    var plc = new FormPluginConfig();
                    plc.Cfg = cfg;
                    plc.theControlType = type;
                    // AuthCfg stays null when the type carries no AuthorizeAttribute.
                    plc.AuthCfg = type.GetCustomAttribute(typeof(AuthorizeAttribute)) as AuthorizeAttribute;
                    plc.ControlBindMethods = GetExportMethod(type); 

                    list.Add(plc);
                }
            }
            catch (Exception ex)
            {
                Dorvitec.Core.MessageBoxEx.Show(ex.ToString());
            }
            return list;
        }

        /// <summary>
        /// 获取导出的方法
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static List<PluginControlMethodAttribute> GetExportMethod(Type t)
        {
            // A repeat call for the same type returns the cached list without scanning the type
            // again.
            if (_cacheCtrlMethods.ContainsKey(t))
            {
                return _cacheCtrlMethods[t];
            }
            List<PluginControlMethodAttribute> list = new List<PluginControlMethodAttribute>();
            // Public instance methods, including inherited ones, are scanned. Each tagged method's
            // MethodInfo is stored in its attribute, and the list is cached even when it is empty.
            var mets = t.GetMethods(BindingFlags.Instance | BindingFlags.Public);
            foreach (var m in mets)
            {
                var cfg = m.GetCustomAttribute(typeof(PluginControlMethodAttribute)) as PluginControlMethodAttribute;
                if (cfg != null)
                {
                    cfg.Method = m;
                    list.Add(cfg);
                }
            }

            _cacheCtrlMethods[t] = list;
            return list;
        }

        /// <summary>
        /// The type needs a public parameterless constructor; if the created object is not a
        /// WinForms Control, the result is null.
        /// </summary>
        public static System.Windows.Forms.Control CreateControl(FormPluginConfig cfg)
        {
            var type = cfg.theControlType;
            var aobj = Activator.CreateInstance(type) as System.Windows.Forms.Control;

            return aobj;
        }

        /// <summary>
        /// Reads one config from XML and loads the DLL at PluginPath with LoadFile, which requires
        /// an absolute path. It then creates the first type whose simple Name equals PluginName.
        /// Errors go to a message box and null is returned; null is also returned when no type
        /// matches.
        /// </summary>
        public static System.Windows.Forms.Control CreateControlFromCfg(string cfgfile)
        {
            try
            {
                var cfg = USerialize.FromXML<FormPluginConfig>(cfgfile);
                var a = Assembly.LoadFile(cfg.PluginPath);
                foreach (var type in a.GetTypes())
                {
                    if (type.Name == cfg.PluginName)
                    {
                        var ctrl = Activator.CreateInstance(type) as System.Windows.Forms.Control;
                        return ctrl;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            return null;
        }
    }


    /// <summary>
    /// 在配置目录中保存的原始控件配置信息
    /// </summary>
    [Serializable]
    public class FormPluginConfig
    {
        /// <summary>
        /// Cfg holds the class attribute read from the control type, and AuthCfg may be null.
        /// </summary>
        public PluginControlAttribute Cfg { get; set; }
        public AuthorizeAttribute AuthCfg { get; set; }

        /// <summary>
        /// 插件存放的路径
        /// </summary>
        public String PluginPath { get; set; }
        public String PluginName { get; set; }

        /// <summary>
        /// 控件类型
        /// </summary>
        public Type theControlType { get; set; }

        /// <summary>
        /// 控件暴露的方法
        /// </summary>
        public List<PluginControlMethodAttribute> ControlBindMethods { set; get; }

        /// <summary>
        /// 在原程序中提供绑定
        /// </summary>
        public EPluginType PluginType { get; set; }

    }
}
