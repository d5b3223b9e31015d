/*
 * A splash form that loads images only from paths that exist. A UI timer advances a counter and
 * repaints, and OnPaint takes the counter modulo the image count to cycle through the images. When
 * shown, the form either starts the background action on its own thread or arms a one-shot close
 * timer. OnMessage and CallClose may come from the action's thread, so both are marshalled to the
 * UI thread. The images are disposed with the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Dorvitec.Core.FormCtl
{
    /// <summary>
    /// A borderless start-up window whose images take turns while it shows. Without a background
    /// action it closes itself after the duration; with one it stays until CallClose.
    /// </summary>
    public class SplashWnd : Form
    {
        readonly List<Image> _images;
        readonly int _duration;
        readonly System.Windows.Forms.Timer _turn = new System.Windows.Forms.Timer();
        readonly Label _msg = new Label { Dock = DockStyle.Bottom, Height = 28, BackColor = Color.Transparent, TextAlign = ContentAlignment.MiddleLeft };
        int _index;
        Action _backGroundAction;

        public string Title { get; set; }

        public SplashWnd(List<string> imagePaths, int duration)
        {
            // Image.FromFile keeps each file open until its image is disposed in Dispose.
            _images = imagePaths.Where(File.Exists).Select(f => Image.FromFile(f)).ToList();
            _duration = duration;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            DoubleBuffered = true;
            BackColor = Color.White;
            // The window takes the first image's size, or 600×360 when no image exists.
            ClientSize = _images.Count > 0 ? _images[0].Size : new Size(600, 360);
            Controls.Add(_msg);
            // The duration is split over the images, with a floor of 500 ms per image. A duration
            // of 3000 with 4 images gives 750 ms, and with 10 images gives 300, raised to 500.
            // With no images the divisor is 1.
            _turn.Interval = Math.Max(500, duration / Math.Max(1, _images.Count));
            // _index only grows, and OnPaint wraps it with the modulo.
            _turn.Tick += (s, e) => { _index++; Invalidate(); };
        }

        public void SetBackGroundAction(Action action)
        {
            _backGroundAction = action;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            _turn.Start();
            if (_backGroundAction != null)
            {
                // A background thread does not keep the process alive. The window stays open until
                // the action calls CallClose.
                new Thread(() => _backGroundAction()) { IsBackground = true }.Start();
            }
            else
            {
                // Timer.Interval must be at least 1, so a duration of 0 or less closes the window
                // at the first tick.
                var close = new System.Windows.Forms.Timer { Interval = Math.Max(1, _duration) };
                // The timer stops before closing so that the window is closed only once.
                close.Tick += (s, args) => { close.Stop(); Close(); };
                close.Start();
            }
        }

        /// <summary>
        /// Shows the message; may be called from the background action's thread.
        /// </summary>
        public void OnMessage(object sender, SplashWndArgs e)
        {
            OnUIThread(() =>
            {
                _msg.ForeColor = e.MsgFontColor;
                _msg.Text = e.Msg;
            });
        }

        public void CallClose()
        {
            OnUIThread(Close);
        }

        void OnUIThread(Action action)
        {
            // Calls that arrive after the window has closed and been disposed are dropped.
            if (IsDisposed) return;
            if (InvokeRequired)
                BeginInvoke(action);
            else
                action();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_images.Count > 0)
                e.Graphics.DrawImage(_images[_index % _images.Count], ClientRectangle);
            if (!string.IsNullOrEmpty(Title))
            {
                using (var font = new Font(Font.FontFamily, 22))
                using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    e.Graphics.DrawString(Title, font, Brushes.Black, ClientRectangle, format);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _turn.Dispose();
                // The images were created here from files, so the window owns them and releases
                // their file handles.
                _images.ForEach(i => i.Dispose());
            }
            base.Dispose(disposing);
        }
    }
}
