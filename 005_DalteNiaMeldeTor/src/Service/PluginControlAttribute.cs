/*
 * Defines plugin kind enums and the class attribute that marks a type as a plugin control and
 * carries its display data. FormPluginFactory reads this attribute during discovery.
 */
using System;
using System.Drawing;
using System.ComponentModel;

namespace DalteNia.MeldeTor.Service
{
    public enum PluginControlType
    {
        WinForm = 0,
        Wpf,
        COM
    }

    public enum EPluginType
    {
        eWinForm = 0,
        eWPF,
        eCOM,
        eMFC
    }


    /// <summary>
    /// 设备插件控件标识
    /// 表明插件控件的一些属性
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Class)]
    public class PluginControlAttribute : Attribute
    {
        public String DisplayName { get; set; }
        public String Description { get; set; }
        public String Help { get; set; }
        public String IconPath { get; set; }

        /// <summary>
        /// The internal setter limits filling to this assembly. The factory loads it from IconPath
        /// in the plugin's Resources folder.
        /// </summary>
        public Image Icon { get;internal
            set; }
        [DisplayName("")]
        public Boolean NotDisposeWhenClose { get; set; }

        [DisplayName("是否允许多实例")]
        public Boolean AllowMulti { get; set; }

        public String Cat { get; set; }
        public int Index { get; set; }
    }
}
