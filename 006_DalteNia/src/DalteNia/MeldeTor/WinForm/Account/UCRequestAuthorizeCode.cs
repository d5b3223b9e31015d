/*
 * Opens the authorization-code request page for the stored account in an embedded browser and
 * fills the page from settings. After every navigation and every completed document, the page's
 * SetInfo script function is called with the account name and the email. The control is the
 * browser's scripting object, so it is COM-visible.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dorvitec.Core;
using DalteNia.MeldeTor.Settings;
using DalteNia.MeldeTor.Service;
using System.Runtime.InteropServices;
namespace DalteNia.MeldeTor.WinForm.Account
{
    [ComVisible(true)]
    public class UCRequestAuthorizeCode : UserControl
    {
        WebBrowser _wb;
        string host = Dorvitec.Core.Singleton<SettingApp>.Instance.WebHost;
        string uri = "/software/user/activecode/request/";
        private IContainer components = null;
        public UCRequestAuthorizeCode()
        {
            InitializeComponent();
            _wb = new WebBrowser();
            _wb.Dock = DockStyle.Fill;
            this.Controls.Add(_wb);
            _wb.ScriptErrorsSuppressed = true;
            _wb.ObjectForScripting = this;
            // Handlers are attached before Url is set so the very first load already triggers
            // SetData.
            _wb.Navigated += _wb_Navigated;
            _wb.DocumentCompleted += _wb_DocumentCompleted;
            // The stored account name is the last path segment: for account abc the path is
            // /software/user/activecode/request/abc.
            _wb.Url = new Uri(host + uri + SettingApp.Instance.WAAccount);
        }

        private void _wb_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            this.SetData();
        }

        void SetData()
        {
            // Argument order is part of the contract with the page: SetInfo receives the account
            // first and the email second.
            object[] pa = new object[]
                {
                    Dorvitec.Core.Singleton<SettingApp>.Instance.WAAccount,
                    Dorvitec.Core.Singleton<SettingApp>.Instance.WAEmail
                };
            _wb.Document.InvokeScript("SetInfo", pa);
        }

        private void _wb_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            // DocumentCompleted also calls SetData, so SetInfo can run more than once for a single
            // load.
            SetData();
        }

        public string Title
        {
            get { return "申请授权码"; }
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
            this.Name = "UCRequestActiveCode";
            this.Size = new Size(1080, 751);
            this.ResumeLayout(false);
        }
    }
}
