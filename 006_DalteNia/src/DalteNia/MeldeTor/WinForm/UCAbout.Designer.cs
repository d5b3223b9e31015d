using System.Drawing;


namespace DalteNia.MeldeTor.WinForm
{
    partial class UCAbout
    {
        /// <summary> 
        /// 必须的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.LableCompanyLink = new System.Windows.Forms.LinkLabel();
            this.LabelAddress = new System.Windows.Forms.Label();
            this.labelPhone = new System.Windows.Forms.Label();
            this.pictureBoxQR = new System.Windows.Forms.PictureBox();
            this.labelCopyRight = new System.Windows.Forms.Label();
            this.linkLabelEmail = new System.Windows.Forms.LinkLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.labelCopyrightCompany = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.pictureBox1 = new Dorvitec.Core.WaterWavePictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxQR)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // LableCompanyLink
            // 
            this.LableCompanyLink.AutoSize = true;
            this.LableCompanyLink.Location = new System.Drawing.Point(87, 341);
            this.LableCompanyLink.Name = "LableCompanyLink";
            this.LableCompanyLink.Size = new System.Drawing.Size(31, 13);
            this.LableCompanyLink.TabIndex = 1;
            this.LableCompanyLink.TabStop = true;
            this.LableCompanyLink.Text = "网址";
            // 
            // LabelAddress
            // 
            this.LabelAddress.AutoSize = true;
            this.LabelAddress.Location = new System.Drawing.Point(87, 212);
            this.LabelAddress.Name = "LabelAddress";
            this.LabelAddress.Size = new System.Drawing.Size(31, 13);
            this.LabelAddress.TabIndex = 2;
            this.LabelAddress.Text = "地址";
            // 
            // labelPhone
            // 
            this.labelPhone.AutoSize = true;
            this.labelPhone.Location = new System.Drawing.Point(87, 387);
            this.labelPhone.Name = "labelPhone";
            this.labelPhone.Size = new System.Drawing.Size(31, 13);
            this.labelPhone.TabIndex = 3;
            this.labelPhone.Text = "电话";
            // 
            // pictureBoxQR
            // 
            this.pictureBoxQR.Location = new System.Drawing.Point(485, 284);
            this.pictureBoxQR.Name = "pictureBoxQR";
            this.pictureBoxQR.Size = new System.Drawing.Size(165, 152);
            this.pictureBoxQR.TabIndex = 4;
            this.pictureBoxQR.TabStop = false;
            // 
            // labelCopyRight
            // 
            this.labelCopyRight.AutoSize = true;
            this.labelCopyRight.Location = new System.Drawing.Point(13, 410);
            this.labelCopyRight.Name = "labelCopyRight";
            this.labelCopyRight.Size = new System.Drawing.Size(55, 13);
            this.labelCopyRight.TabIndex = 5;
            this.labelCopyRight.Text = "版权所有";
            // 
            // linkLabelEmail
            // 
            this.linkLabelEmail.AutoSize = true;
            this.linkLabelEmail.Location = new System.Drawing.Point(87, 364);
            this.linkLabelEmail.Name = "linkLabelEmail";
            this.linkLabelEmail.Size = new System.Drawing.Size(31, 13);
            this.linkLabelEmail.TabIndex = 6;
            this.linkLabelEmail.TabStop = true;
            this.linkLabelEmail.Text = "邮箱";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(37, 364);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(31, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "邮箱";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(37, 387);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(31, 13);
            this.label2.TabIndex = 8;
            this.label2.Text = "电话";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(37, 212);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(31, 13);
            this.label3.TabIndex = 9;
            this.label3.Text = "地址";
            // 
            // labelCopyrightCompany
            // 
            this.labelCopyrightCompany.AutoSize = true;
            this.labelCopyrightCompany.Location = new System.Drawing.Point(87, 410);
            this.labelCopyrightCompany.Name = "labelCopyrightCompany";
            this.labelCopyrightCompany.Size = new System.Drawing.Size(55, 13);
            this.labelCopyrightCompany.TabIndex = 10;
            this.labelCopyrightCompany.Text = "版权所有";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(37, 341);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(31, 13);
            this.label4.TabIndex = 11;
            this.label4.Text = "网址";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(695, 199);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // UCAbout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label4);
            this.Controls.Add(this.labelCopyrightCompany);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.linkLabelEmail);
            this.Controls.Add(this.labelCopyRight);
            this.Controls.Add(this.pictureBoxQR);
            this.Controls.Add(this.labelPhone);
            this.Controls.Add(this.LabelAddress);
            this.Controls.Add(this.LableCompanyLink);
            this.Controls.Add(this.pictureBox1);
            this.Name = "UCAbout";
            this.Size = new System.Drawing.Size(695, 521);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxQR)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Dorvitec.Core.WaterWavePictureBox pictureBox1;
        private System.Windows.Forms.LinkLabel LableCompanyLink;
        private System.Windows.Forms.Label LabelAddress;
        private System.Windows.Forms.Label labelPhone;
        private System.Windows.Forms.PictureBox pictureBoxQR;
        private System.Windows.Forms.Label labelCopyRight;
        private System.Windows.Forms.LinkLabel linkLabelEmail;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label labelCopyrightCompany;
        private System.Windows.Forms.Label label4;
    }
}
