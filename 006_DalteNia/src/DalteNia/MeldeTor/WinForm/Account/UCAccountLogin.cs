/*
 * Hosts a web login page in an embedded browser and lets that page's script call back into this
 * control. The page can read the hardware ID and, after a login, call CallExtSharp with the
 * account name, password, email and token. Those values are written into the SettingApp.Instance
 * settings object, and the host form's DialogResult is then set to OK. The control itself is the
 * browser's ObjectForScripting, which is why the class is COM-visible.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dorvitec.Core;
using DalteNia.MeldeTor.Settings;
using System.Runtime.InteropServices;
using DalteNia.MeldeTor.Service;

namespace DalteNia.MeldeTor.WinForm.Account
{
    [ComVisible(true)]
    public class UCAccountLogin : UserControl
    {
        string uri = "/software/user/login";
        /// <summary>
        /// Field initializers run before the constructor body, so the host is read once per
        /// instance; a later change to WebHost does not re-navigate an existing control.
        /// </summary>
        string host = Dorvitec.Core.Singleton<SettingApp>.Instance.WebHost;
        WebBrowser _wb = new WebBrowser();
        public string Title { get;  set; } = "用户登录";
        private IContainer components = null;
        public UCAccountLogin()
        {
            InitializeComponent();
            _wb.Dock = DockStyle.Fill;
            this.Controls.Add(_wb);
            // Navigation starts during construction, and the address is a plain string join: for
            // host H the page requested is H/software/user/login.
            _wb.Url = new Uri(host + uri);
         
            // Page script reaches the public members of this object through window.external, so
            // CallExtSharp and the WB_ properties form the page's interface.
            _wb.ObjectForScripting = this;
        }

        public string WB_HardwareID
        {
            get
            {
                return AuthorizeHelper.GetMyHardwareID();
            }
        }

         

        public void CallExtSharp(string name, string password, string email, string token)
        {
            // Null name or password becomes empty, so these two settings never receive null from
            // here; a null or empty email or token instead leaves the previously stored value
            // untouched.
            name = name != null ? name : string.Empty;
            password = password != null ? password : string.Empty;
            WB_Name = name;
           

            WB_Password = password;
            if (!string.IsNullOrEmpty(token))
            {
                SettingApp.Instance.ClientToken = token;
            }
            if (!string.IsNullOrEmpty(email)) 
            {
                WB_Email = email;
            }
            // Setting DialogResult on a form shown with ShowDialog ends its modal loop and closes
            // it.
            var frm = this.GetHostForm();
            frm.DialogResult = DialogResult.OK;
        }
        /// <summary>
        /// The WB_ properties write straight through to the settings object, so a value set by the
        /// page is what every other reader of those settings sees.
        /// </summary>
        public string WB_Email
        {
            get
            {
                return SettingApp.Instance.WAEmail;
            }
            set
            {
                SettingApp.Instance.WAEmail = value;
            }
        }

        public string WB_Name
        {
            get
            {
                return SettingApp.Instance.WAAccount;
            }
            set
            {
                SettingApp.Instance.WAAccount = value;
            }
        }
        public string WB_Password
        {
            get
            {
                return SettingApp.Instance.WAPassword;
            }
            set
            {
                SettingApp.Instance.WAPassword = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "UCAccountLogin";
            this.Size = new Size(681, 536);
            this.ResumeLayout(false);
        }
    }

   

}
