using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace Dorvitec.Core
{
    public static class UWebbrowserSetting
    {
        /// <summary>
        /// Sets the browser mode of the WebBrowser control for the running exe
        /// (FEATURE_BROWSER_EMULATION, version × 1000) under the current user's key.
        /// </summary>
        public static void SetWebBrowserFeatures(int version)
        {
            var exe = Path.GetFileName(Assembly.GetEntryAssembly().Location);
            using (var key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION"))
                key.SetValue(exe, version * 1000, RegistryValueKind.DWord);
        }
    }
}
