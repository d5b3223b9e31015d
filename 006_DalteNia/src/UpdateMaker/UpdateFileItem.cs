/*
 * Describes one file in a package's version list: its path relative to the app folder, the
 * operation the updater applies to it, its MD5 text and its last-changed time. The display names
 * label these in bound property views.
 */
using System;
using System.ComponentModel;
using Dorvitec.Core;


namespace UpdateMaker
{
    /// <summary>
    /// 相当于文件描述，用于XML序列化
    /// </summary>
    [Serializable]
    public class UpdateFileItem
    {
        [DisplayName("相对路径")]
        public string FileRelPath
        {
            get; set;
        }

        [DisplayName("文件操作")]
        public EUpdateFileOpe Ope
        {
            get; set;
        }
        [DisplayName("文件MD5")]
        public string FileMD5
        {
            get; set;
        }

        [DisplayName("编译/创建时间")]
        public DateTime BuildTime
        {
            get;
            set;
        }
    }
}
