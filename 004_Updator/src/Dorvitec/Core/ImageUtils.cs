using System.Drawing;

namespace DorviTec.Core
{
    public static class ImageUtils
    {
        /// <summary>
        /// A copy of the image at the given size; null stays null.
        /// </summary>
        public static Image Change2Size(Image image, int w, int h)
        {
            return image == null ? null : new Bitmap(image, w, h);
        }
    }
}
