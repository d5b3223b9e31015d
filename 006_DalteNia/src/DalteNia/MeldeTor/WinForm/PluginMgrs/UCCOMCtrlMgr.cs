/*
 * Offers static helpers that create COM objects from a CLSID string or a ProgID through Type and
 * Activator. It also defines an AxHost subclass that wraps an ActiveX control by CLSID. The
 * manager control's constructor walks the class IDs under HKEY_CLASSES_ROOT.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Dorvitec.Core;
using DalteNia.MeldeTor.WinForm.CommonUIs;
using DalteNia.MeldeTor.Service;
using DalteNia.MeldeTor.WinForm.Account;
using DalteNia.MeldeTor.WinForm.Settings;
using DalteNia.MeldeTor.Settings;
namespace DalteNia.MeldeTor.WinForm.PluginMgrs
{
    public class AnyCOM : AxHost
    {
        public AnyCOM(string id) : base(id)
        {
        }

    }
    public partial class UCCOMCtrlMgr : UserControl
    {
        public UCCOMCtrlMgr()
        {
            InitializeComponent();
            using (RegistryKey reg = Registry.ClassesRoot.OpenSubKey("CLSID"))
            {
                string[] ids = reg.GetSubKeyNames();
                foreach (string item in ids)
                {
                    using (RegistryKey root = reg.OpenSubKey(item))
                    using (var progidrkey = root.OpenSubKey("ProgID"))
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Guid.Parse throws FormatException on a malformed CLSID string.
        /// </summary>
        public static object CreateCOMByClsID(string clsid)
        {
            var obj = Activator.CreateInstance(Type.GetTypeFromCLSID( Guid.Parse(clsid)));

            return obj;
        }
        /// <summary>
        /// Returns null rather than throwing when the ProgID is not registered. CreateCOMByProgID
        /// passes that result straight to Activator.CreateInstance, which throws
        /// ArgumentNullException on null.
        /// </summary>
        public static Type GetTypeFromProgID(string progid) {
            var t = Type.GetTypeFromProgID(progid);
            return t;
        }

        public static object CreateCOMByProgID(string progid)
        {
            var obj = Activator.CreateInstance(Type.GetTypeFromProgID(progid));
       
            return obj;
        }


    }
}
