/*
 * StartRipple copies the current image into a flat ARGB pixel array and makes a private bitmap the
 * shown image. It then starts a 40 ms timer whose Step moves two height fields forward and
 * redraws. Each Step may add a drop, computes the next heights into _last, and swaps the two
 * arrays. It then fills every inner pixel from a source pixel offset by the local height
 * differences, copies the result into the frame and invalidates.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Dorvitec.Core
{
    /// <summary>
    /// A PictureBox whose image ripples like water once StartRipple is called: drops fall at
    /// random places, the waves spread and fade, and each pixel is shifted by the wave's slope.
    /// </summary>
    public class WaterWavePictureBox : PictureBox
    {
        readonly Random _random = new Random();
        Timer _timer;
        int[] _source, _pixels;
        short[] _wave, _last;
        Bitmap _frame;
        int _w, _h;

        public void StartRipple()
        {
            // With no image, or with the timer already running, the call does nothing, so the
            // source pixels are read only once.
            if (Image == null || _timer != null) return;
            // Copying through new Bitmap lets LockBits read any pixel format; the copy is disposed
            // once its pixels are in _source.
            using (var source = new Bitmap(Image))
            {
                _w = source.Width;
                _h = source.Height;
                _source = ReadPixels(source);
            }
            _pixels = new int[_w * _h];
            _wave = new short[_w * _h];
            _last = new short[_w * _h];
            _frame = new Bitmap(_w, _h, PixelFormat.Format32bppArgb);
            Image = _frame;
            // A Windows Forms timer ticks on the UI thread, so Step can write the bitmap and call
            // Invalidate directly.
            _timer = new Timer { Interval = 40 };
            _timer.Tick += (s, e) => Step();
            _timer.Start();
        }

        static int[] ReadPixels(Bitmap bmp)
        {
            var data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            var pixels = new int[bmp.Width * bmp.Height];
            // Rows are copied one at a time because Stride may include padding, while the array is
            // packed at Width ints per row.
            for (int y = 0; y < bmp.Height; y++)
                Marshal.Copy(data.Scan0 + y * data.Stride, pixels, y * bmp.Width, bmp.Width);
            bmp.UnlockBits(data);
            return pixels;
        }

        void Step()
        {
            // Step reads four neighbours of each inner pixel, so an image under 3 pixels wide or
            // high has no inner pixels and stays still.
            if (_w < 3 || _h < 3) return;
            // About one tick in six (Next(6) gives 0 to 5), a random inner point is set to height
            // 2000, so a drop never lands on the border.
            if (_random.Next(6) == 0)
                _wave[_random.Next(1, _h - 1) * _w + _random.Next(1, _w - 1)] = 2000;
            for (int y = 1; y < _h - 1; y++)
            {
                for (int x = 1; x < _w - 1; x++)
                {
                    int i = y * _w + x;
                    // The new height is half the sum of the four neighbours minus the height from
                    // two steps back: neighbours 2000,0,0,0 and a last height of 0 give 1000.
                    int n = ((_wave[i - 1] + _wave[i + 1] + _wave[i - _w] + _wave[i + _w]) >> 1) - _last[i];
                    // Subtracting n/32 damps each step, so 1000 becomes 1000 - 31 = 969 and waves
                    // fade; the result overwrites the older field in place.
                    _last[i] = (short)(n - (n >> 5));
                }
            }
            // After the swap, _wave holds the heights just computed and _last the previous ones,
            // as the next step's formula expects.
            var swap = _wave; _wave = _last; _last = swap;
            for (int y = 1; y < _h - 1; y++)
            {
                for (int x = 1; x < _w - 1; x++)
                {
                    int i = y * _w + x;
                    // The horizontal slope divided by 16 shifts the sample point, clamped to the
                    // image: 969 on the left and 0 on the right give 969 >> 4 = 60 pixels.
                    int sx = Math.Min(_w - 1, Math.Max(0, x + ((_wave[i - 1] - _wave[i + 1]) >> 4)));
                    int sy = Math.Min(_h - 1, Math.Max(0, y + ((_wave[i - _w] - _wave[i + _w]) >> 4)));
                    _pixels[i] = _source[sy * _w + sx];
                }
            }
            var data = _frame.LockBits(new Rectangle(0, 0, _w, _h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            for (int y = 0; y < _h; y++)
                Marshal.Copy(_pixels, y * _w, data.Scan0 + y * data.Stride, _w);
            _frame.UnlockBits(data);
            Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            // The timer is disposed so no tick reaches the control after it is disposed.
            if (disposing) _timer?.Dispose();
            base.Dispose(disposing);
        }
    }
}
