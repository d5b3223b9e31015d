/*
 * Asks a running main application to quit by posting a private window message to it. CallMainQuit
 * takes the main exe name from the app settings and drops a trailing .exe, because process lookup
 * uses names without it. It then posts WM_MyMsgQuitApp to the main window of the first matching
 * process without waiting. The receiving app has to handle that message number itself.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using Dorvitec.Core;
using DalteNia.MeldeTor.Settings;

namespace Updator.Utils
{
    //进程通信
    public class ProcsMsg
    {
        /// <summary>
        /// 用于Windows消息处理。并发送Windows消息
        /// </summary>
        public const int WM_USER = 0x400;


        /// <summary>
        /// The message numbers sit above WM_USER: 0x400 + 0x65 = 0x465 and 0x400 + 0x66 = 0x466.
        /// </summary>
        public const int WM_MyMsgQuitApp = WM_USER + (int)0x0065;
        public const int WM_MyMsgBringForeGround = WM_USER + (int)0x0066;




        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        static extern nint SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);

        [DllImport("User32.dll", EntryPoint = "PostMessage")]
        static extern nint PostMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);


     
        public static void CallMainQuit()
        {
            string clientname = Singleton<SettingApp>.Instance.MainAppFileName ;
            if (!string.IsNullOrEmpty(clientname))
            {
                if(clientname.ToLower().EndsWith(".exe"))
                {
                    clientname = clientname.Substring(0, clientname.Length - 4);
                }
                Process[] pr = Process.GetProcessesByName(clientname);
                if (pr != null && pr.Count() > 0)
                {
                     // PostMessage queues the message and returns at once, so the main app may
                     // still be running when this method returns.
                     IntPtr value = PostMessage(pr[0].MainWindowHandle, ProcsMsg.WM_MyMsgQuitApp, 0, 0);
                }
            }
        }
    }
}
