/*
 * Turns bitmaps into icons for document tabs and windows.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace BelraVex.ObmeRix.Standalone
{
    static class ImageHelper
    {
        /// <summary>
        /// Copies the bitmap's native icon handle into an icon that owns it, with no resizing.
        /// </summary>
        public static Icon MakeIcon(Bitmap img)
        {
            IntPtr hicon = img.GetHicon();
            try { return (Icon)Icon.FromHandle(hicon).Clone(); }
            finally { DestroyIcon(hicon); }
        }

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);
        /// <summary>
        /// Draws the image onto a size-by-size square, either stretched or, with keepAspectRatio,
        /// fitted and centred; a 200x100 image at size 32 has ar 2 and is drawn 32 wide and 16 high
        /// at y 8.
        /// </summary>
        static Icon MakeIcon(Image img, int size, bool keepAspectRatio)
        {
            Bitmap square = new Bitmap(size, size);
            Graphics g = Graphics.FromImage(square);
            int x, y, w, h;
            if (!keepAspectRatio || img.Height == img.Width)
            {
                x = y = 0;
                w = h = size;
            }
            else
            {
                float ar = (float)img.Width / (float)img.Height;
                if (ar > 1)
                {
                    w = size;
                    h = (int)(((float)size) / ar);
                    x = 0;
                    y = (size - h) / 2;
                }
                else
                {
                    w = (int)(((float)size) * ar);
                    h = size;
                    y = 0;
                    x = (size - w) / 2;
                }
            }
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.DrawImage(img, x, y, w, h);
            g.Flush();
            return Icon.FromHandle(square.GetHicon());
        }
    }
}
