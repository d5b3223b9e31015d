/*
 * Holds license types. The main one is LicenseManager, which sends a client ID and a user name as
 * a form post to a path on the configured WebHost. Check reports true.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dorvitec.Core;
using System.Windows.Forms;
using DalteNia.MeldeTor.Settings;
using Dorvitec.Core.Network;


namespace DalteNia.MeldeTor.Service
{
    public class LicenseMgrFactory
    {
        private LicenseManager GetLiceseMgr()
        {
            var ManagerBean = new LicenseManager();
            return ManagerBean;
        }
    }


    public class SettingLicenseManager
    { }

    //许可证管理器
    public class LicenseManager
    {
        /// <summary>
        /// Read once when the manager is created, so a later change to WebHost needs a new
        /// LicenseManager.
        /// </summary>
        string host = Singleton<SettingApp>.Instance.WebHost;
        string url = "/software/user/bindclientid";

        string _licenseurl;

        public void BindClientID_User(string clientid, string username = "")
        {
            // Returns at once; the post runs on a thread-pool task with a 20000 timeout argument.
            // Its result is discarded and any exception is swallowed, so the caller learns nothing
            // about the outcome.
            Task.Run(() =>
           {
               try
               {
                   // A null or empty username is replaced inside the task by the stored WAAccount.
                   if (string.IsNullOrEmpty(username))
                   {
                       username = Singleton<SettingApp>.Instance.WAAccount;
                   }

                   List<FormItemModel> forms = new List<FormItemModel>();
                   forms.Add(new FormItemModel()
                   {
                       Key = "clientid",
                       Value = clientid
                   });
                   forms.Add(new FormItemModel()
                   {
                       Key = "name",
                       Value = username
                   });
                   var ret = HttpPost.PostForm(host + url, forms, null, null, null, 20000);

               }
               catch (Exception)
               {

               }
           });

            
            
        }


        /// <summary>
        /// 激活许可证
        /// </summary>
        public void Install()
        {


        }

        /// <summary>
        /// 检查当前许可证是否过期
        /// </summary>
        /// <returns></returns>
        public bool Check()
        {

            return true;
        }
    }
}
