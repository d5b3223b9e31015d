/*
 * Marks a method of a plugin control as exported and carries display data.
 * FormPluginFactory.GetExportMethod stores the method's MethodInfo in Method.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Reflection;

namespace DalteNia.MeldeTor.Service
{
    [Serializable]
    [AttributeUsage(AttributeTargets.Method)]
    public class PluginControlMethodAttribute : Attribute
    {
        public String Name { get; set; }

        public String ImageRelPath { get; set; }

        public String Cat { get; set; }

        public int Index { get; set; }

        /// <summary>
        /// 帮助文件
        /// </summary>
        public String Help { get; set; }

        /// <summary>
        /// The bound control is left out of binary serialization through the field and out of XML
        /// serialization through the property, so it must be set again after deserializing.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        private Control _bindcontrol;
        [XmlIgnore]
        public Control BindControl
        {
            get { return _bindcontrol; }
            set { _bindcontrol = value; }
        }

        public MethodInfo Method { get; set; }

        public String MethodName { get; set; }
    }
    
}
