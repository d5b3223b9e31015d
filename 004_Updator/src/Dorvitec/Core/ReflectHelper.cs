/*
 * Reports whether an assembly file was built with JIT tracking enabled, by loading it from disk
 * and reading its DebuggableAttribute; any load or read failure yields false.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Xml.Serialization;

namespace Dorvitec.Core
{
    public static class ReflectHelper
    {
        public static bool isDebugMode(string assemblyName)
        {
            // A null or empty path throws, unlike load failures, which are caught below and turned
            // into false.
            if (string.IsNullOrEmpty(assemblyName))
            {
                throw new ArgumentNullException("assemblyName");
            }
            try
            {
                System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFile(assemblyName);

                object[] attrs = assembly.GetCustomAttributes(typeof(System.Diagnostics.DebuggableAttribute), false);
                if (attrs.Length > 0)
                {
                    return (attrs[0] as System.Diagnostics.DebuggableAttribute).IsJITTrackingEnabled;
                }
            }
            catch (System.Exception)
            {

            }
            return false;
        }
    }

}
