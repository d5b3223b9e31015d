/*
 * Holds the About-page settings, all stored in the "SettingAbout" section of the INI file. Each
 * getter reads its key and falls back to a built-in default when the stored text is missing or
 * empty, so assigning an empty string brings the default back on the next read. Setters write
 * value.ToString(). QRImage encodes the website address into a new 64-pixel QR bitmap on each
 * read, using the ZXing writer in Create.
 */
using System;
using Dorvitec.Core;
using System.Drawing;
using ZXing.QrCode;
using ZXing.QrCode.Internal;
using ZXing;
using ZXing.Common;
using Dorvitec.Core.Loggers;
using System.ComponentModel;

namespace DalteNia.MeldeTor.WinForm.Settings
{
    [Serializable]
    [TSettingAttribue]
    public class SettingAbout : ITSetting, INotifyPropertyChanged
    {
        [DisplayName("公司网址")]
        public string CompanyWebSiteAddress {
            get
            {
                string sVal = Singleton<UIniCfg>.Instance.GetValue("SettingAbout", "CompanyWebSiteAddress", "");
                if(string.IsNullOrEmpty(sVal))
                {
                    sVal = "https://vendor.example";
                }
                return sVal;
            }
            set
            {
                // A null value throws here, because ToString is called on it before anything is
                // stored. The same holds for every setter in this class.
                Singleton<UIniCfg>.Instance.SetValue("SettingAbout", "CompanyWebSiteAddress", value.ToString());
            }
        }

        public string CompanyName
        {
            get
            {
                string sVal = Singleton<UIniCfg>.Instance.GetValue("SettingAbout", "CompanyName", "");
                if (string.IsNullOrEmpty(sVal))
                {
                    sVal = "示例科技";
                }
                return sVal;
            }
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingAbout", "CompanyName", value.ToString());
            }
        }

        [Browsable(false)]
        public Image QRImage
        {
            get
            {
                Bitmap bitmap;

                // Each read builds a new bitmap. The caller owns it and decides whether to dispose
                // it.
                bitmap = SettingAbout.Create(CompanyWebSiteAddress, 64);

                return bitmap;
            }
        }

        public static Bitmap Create(string content, int size)
        {
            try
            {
                // Level H error correction lets the code survive roughly 30% damage. Margin 0
                // leaves no quiet zone around the symbol, and UTF-8 lets non-ASCII addresses
                // encode.
                ZXing.QrCode.QrCodeEncodingOptions option = new ZXing.QrCode.QrCodeEncodingOptions
                {
                    DisableECI = true,
                    CharacterSet = "UTF-8",
                    Width = size,
                    Height = size,
                    Margin = 0,
                    ErrorCorrection = ErrorCorrectionLevel.H
                };
                // This is an upcast, so it always succeeds and never yields null.
                EncodingOptions encodingOptions = option as EncodingOptions;

                BarcodeWriter barcodeWriter = new BarcodeWriter();

                barcodeWriter.Format = BarcodeFormat.QR_CODE;

                barcodeWriter.Options = encodingOptions;

                Bitmap bitmap = barcodeWriter.Write(content);

                return bitmap;
            }
            catch (System.Exception)
            {
                // Any encoding failure, such as content too long for a code this size at level H,
                // yields null, so callers must check before using the result.
                return null;
            }
        }

        [DisplayName("公司地址")]
        public string CompanyAddress
        {
            get
            {
                string sVal = Singleton<UIniCfg>.Instance.GetValue("SettingAbout", "CompanyAddress", "");
                if (string.IsNullOrEmpty(sVal))
                {
                    // The default text uses \r\n breaks so that a multi-line label shows one
                    // heading and address per block.
                    sVal = "总部/HEADQUARTERS\r\n示例市示例区示例路1号\r\n\r\n研发中心/R & D CENTER\r\n示例市示例区示例路2号\r\n\r\n运营中心/OPERATION CENTER\r\n示例市示例区示例路3号";
                }
                return sVal;
            }
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingAbout", "CompanyAddress", value.ToString());
            }
        }
        [DisplayName("公司Email")]
        public string CompanyEmail
        {
            get
            {
                string sVal = Singleton<UIniCfg>.Instance.GetValue("SettingAbout", "CompanyEmail", "");
                if (string.IsNullOrEmpty(sVal))
                {
                    sVal = "support@vendor.example";
                }
                return sVal;
            }
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingAbout", "CompanyEmail", value.ToString());
            }
        }
        [DisplayName("公司Phone")]
        public string CompanyPhone
        {
            get
            {
                string sVal = Singleton<UIniCfg>.Instance.GetValue("SettingAbout", "CompanyPhone", "");
                if (string.IsNullOrEmpty(sVal))
                {
                    sVal = "000-00000000";
                }
                return sVal;
            }
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingAbout", "CompanyPhone", value.ToString());
            }
        }

        public string AboutImage
        {
            get
            {
                string sVal = Singleton<UIniCfg>.Instance.GetValue("SettingAbout", "AboutImage", "");
                if (string.IsNullOrEmpty(sVal))
                {
                    sVal = "about.jpg";
                }
                return sVal;
            }
            set
            {
                Singleton<UIniCfg>.Instance.SetValue("SettingAbout", "AboutImage", value.ToString());
            }
        }

        public string Name => "关于";

        public event PropertyChangedEventHandler PropertyChanged;

    }

}
