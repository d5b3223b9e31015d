/*
 * An About control that, on construction, fills its labels and links from SettingAbout. If the
 * configured image file exists, it loads that image and starts its ripple effect. It also shows
 * the website QR code. Clicks on the top picture switch SettingApp.ShowAdvSetting on every third
 * click and off otherwise.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using ZXing;
using ZXing.QrCode;
using ZXing.QrCode.Internal;
using System.Diagnostics;
using DalteNia.MeldeTor.WinForm.Settings;
using DalteNia.MeldeTor.Service;
using Dorvitec.Core.Reflects;
using DalteNia.MeldeTor.Settings;
using Dorvitec.Core;

namespace DalteNia.MeldeTor.WinForm
{
    public partial class UCAbout : UserControl
    {
        /// <summary>
        /// Counts clicks on the top picture for the lifetime of this control; it is never reset.
        /// </summary>
        private int picclickcount = 0;
        public UCAbout()
        {
            InitializeComponent();
            // The app directory is set before the image path is resolved, so the path lookup runs
            // against it.
            UDirectory.SetAppDirectory();

            string imgpath = ResoucesPath.GetPath(typeof(UCAbout),Singleton<SettingAbout>.Instance.AboutImage);
            // When the file is missing, the picture box stays empty and no ripple is started.
            if (File.Exists(imgpath))
            {

                pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
                // Image.FromFile keeps the file locked for as long as the image is alive.
                pictureBox1.Image = Image.FromFile(imgpath);
                pictureBox1.StartRipple();

            }
            if (!String.IsNullOrEmpty(Singleton<SettingAbout>.Instance.CompanyEmail))
            {
                linkLabelEmail.Text = Singleton<SettingAbout>.Instance.CompanyEmail;
                // The link covers the whole label text and carries the mailto URI.
                linkLabelEmail.Links.Add(new LinkLabel.Link(0, linkLabelEmail.Text.Length, "mailto:" + Singleton<SettingAbout>.Instance.CompanyEmail));
                linkLabelEmail.Click += (sender, e) =>
                {
                    linkLabelEmail.LinkVisited = true;
                    Process.Start("mailto:" + Singleton<SettingAbout>.Instance.CompanyEmail);
                };
            }
       
            this.pictureBox1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.PictureBox1_MouseClick);
            if (!String.IsNullOrEmpty(Singleton<SettingAbout>.Instance.CompanyPhone))
            {
                labelPhone.Text = Singleton<SettingAbout>.Instance.CompanyPhone;
            }
            if (!String.IsNullOrEmpty(Singleton<SettingAbout>.Instance.CompanyAddress))
            {
                LabelAddress.Text = Singleton<SettingAbout>.Instance.CompanyAddress;
            }
            // QRImage builds a new bitmap on each read, so it is read once; it is null when
            // encoding fails.
            var qr = Singleton<SettingAbout>.Instance.QRImage;
            if (qr != null)
            {
                pictureBoxQR.Image = qr;
            }
            if (!String.IsNullOrEmpty(Singleton<SettingAbout>.Instance.CompanyName))
            {
                labelCopyrightCompany.Text = Singleton<SettingAbout>.Instance.CompanyName;
            }

            if (!String.IsNullOrEmpty(Singleton<SettingAbout>.Instance.CompanyWebSiteAddress))
            {
                this.LableCompanyLink.Text = Singleton<SettingAbout>.Instance.CompanyWebSiteAddress;
                this.LableCompanyLink.Click += (sender, e) =>
                {
                    LableCompanyLink.LinkVisited = true;
                    Process.Start(Singleton<SettingAbout>.Instance.CompanyWebSiteAddress);
                };
            }
        }

        private void PictureBox1_MouseClick(object sender, MouseEventArgs e)
        {
            picclickcount++;

            // The flag is true only right after every third click. Clicks 1 and 2 set it false,
            // click 3 sets it true, click 4 sets it false, and click 6 sets it true again.
            if (picclickcount % 3 == 0)
            {
                Singleton<SettingApp>.Instance.ShowAdvSetting = true;
            }
            else
            {
                Singleton<SettingApp>.Instance.ShowAdvSetting = false;
            }
        }
        public string Title
        {
            get
            {
                return "关于";
            }
        }
    }
}
