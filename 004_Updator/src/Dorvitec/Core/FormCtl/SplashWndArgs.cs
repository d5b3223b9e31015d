using System;
using System.Drawing;

namespace Dorvitec.Core.FormCtl
{
    /// <summary>
    /// A message for the splash window and the colour it is shown in.
    /// </summary>
    public class SplashWndArgs : EventArgs
    {
        public string Msg { get; set; }
        public Color MsgFontColor { get; set; } = Color.Black;
    }
}
