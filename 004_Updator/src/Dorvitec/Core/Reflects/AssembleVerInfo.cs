using System;
using System.Reflection;

namespace Dorvitec.Core.Reflects
{
    /// <summary>
    /// 程序集信息
    /// </summary>
    public static class AssembleVerInfo
    {
       
        /// <summary>
        /// An extension on a path string, so a call reads as fname.FromFile(); LoadFile expects an
        /// absolute path and throws on a relative, missing or unloadable file.
        /// </summary>
        public static Assembly FromFile(this string fname)
        {
            System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFile(fname);
            return assembly;
        }

        public static string getProductName(Assembly assembly)
        {
            if (assembly!=null)
            {
                
                object[] customAssemblyInfo = (object[])assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                // GetCustomAttributes returns an empty array rather than null when nothing
                // matches, so the length test is the one that picks the empty-string fallback.
                if (customAssemblyInfo != null && customAssemblyInfo.Length > 0)
                {
                    string Company = ((AssemblyProductAttribute)customAssemblyInfo[0]).Product;
                    return Company;
                }
            }
            return "";
        }
        /// <summary>
        /// Unlike the other getters, this one has no null check, so a null assembly throws; the
        /// result is the version's dotted form, for example 1.2.0.0.
        /// </summary>
        public static string getProductVersion(this Assembly assembly)
        {
            string ver = assembly.GetName().Version.ToString();


            return ver;

        }

        public static string getCopyRightsDetail(Assembly assembly)
        {
            if (assembly != null)
            {

                object[] customAssemblyInfo = (object[])assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                if (customAssemblyInfo != null && customAssemblyInfo.Length > 0)
                {
                    string Company = ((AssemblyCopyrightAttribute)customAssemblyInfo[0]).Copyright;
                    return Company;
                }
            }
            return "";
        }
        public static string getProductTitle(Assembly assembly)
        {
            if (assembly != null)
            {

                object[] customAssemblyInfo = (object[])assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                if (customAssemblyInfo != null && customAssemblyInfo.Length > 0)
                {
                    string Company = ((AssemblyTitleAttribute)customAssemblyInfo[0]).Title;
                    return Company;
                }
            }
            return "";
        }

        public static string getProductDescription(Assembly assembly)
        {
            if (assembly != null)
            {

                object[] customAssemblyInfo = (object[])assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                if (customAssemblyInfo != null && customAssemblyInfo.Length > 0)
                {
                    string Company = ((AssemblyDescriptionAttribute)customAssemblyInfo[0]).Description;
                    return Company;
                }
            }
            return "";
        }
    }
}
