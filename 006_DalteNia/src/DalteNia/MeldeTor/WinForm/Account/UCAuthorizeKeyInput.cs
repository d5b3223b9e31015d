/*
 * Lets the user type an authorization code and checks it against this machine's hardware IDs. A
 * matching code is saved as the client token and the host form is closed with an OK result. A
 * wrong code leaves the dialog open and shows a red error line. A link opens the code-request page
 * in a separate dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dorvitec.Core;
using DalteNia.MeldeTor.Settings;
using DalteNia.MeldeTor.Service;


namespace DalteNia.MeldeTor.WinForm.Account
{
    public class UCAuthorizeKeyInput : UserControl
    {
        private Label label1;
        private Button btnOK;
        private TextBox textBox1;
        private Label labelInfo;
        private LinkLabel linkLabel1;
        string TipMessage = "-如未知授权码，请联系000-0000-0000 或者查询你的注册邮箱获取授权码";
        private IContainer components = null;
        public UCAuthorizeKeyInput()
        {
            InitializeComponent();
            // Starts blank so the red line only shows text after a failed check.
            labelInfo.Text = "";
        }
        public string Title
        {
            get
            {
                return "授权认证" + TipMessage;
            }
        }

        /// <summary>
        /// Input is trimmed first, so surrounding spaces are never part of the stored token; an
        /// empty entry shows an error box and never reaches the hardware check.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            AuthCode = textBox1.Text.Trim();
            if (string.IsNullOrEmpty(AuthCode))
            {
                MessageBoxEx.Show(this, "请输入授权码", "错误", 3000, MessageBoxButtons.OK, DialogResult.OK, MessageBoxIcon.Error);
            }
            else
            {
                if (!AuthorizeHelper.IsMyHardwareIDs(AuthCode))
                {
                    labelInfo.Text = "你输入的授权码错误";
                }
                else
                {
                    // The token is saved only after IsMyHardwareIDs accepts the code.
                    SettingApp.Instance.ClientToken = AuthCode;
                    var frm = this.GetHostForm();

                    frm.DialogResult = DialogResult.OK;
                    frm.Close();
                }
            }
            
        }
        public string AuthCode { get; set; }

        /// <summary>
        /// Opens the request page in its own dialog; nothing from it is read back into this
        /// control.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var uc = new UCRequestAuthorizeCode();
            Dorvitec.Core.CtrlFormExt.ShowInDialog(uc);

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
            this.label1 = new Label();
            this.btnOK = new Button();
            this.textBox1 = new TextBox();
            this.labelInfo = new Label();
            this.linkLabel1 = new LinkLabel();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(84, 126);
            this.label1.Name = "label1";
            this.label1.Size = new Size(43, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "授权码";
            // 
            // btnOK
            // 
            this.btnOK.Location = new Point(188, 209);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // textBox1
            // 
            this.textBox1.Location = new Point(133, 122);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new Size(265, 20);
            this.textBox1.TabIndex = 2;
            // 
            // labelInfo
            // 
            this.labelInfo.AutoSize = true;
            this.labelInfo.ForeColor = Color.Red;
            this.labelInfo.Location = new Point(22, 241);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new Size(0, 13);
            this.labelInfo.TabIndex = 3;
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new Point(49, 286);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new Size(67, 13);
            this.linkLabel1.TabIndex = 4;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "申请授权码";
            this.linkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // UCAuthorizeKeyInput
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.label1);
            this.Name = "UCAuthorizeKeyInput";
            this.Size = new Size(462, 330);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
