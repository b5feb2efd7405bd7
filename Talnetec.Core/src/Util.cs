using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;

using OpenTK.Graphics.OpenGL;

namespace Talnetec.Core
{
    public static class Util
    {
        public static Assembly LoadAssembly(string name)
        {
            return Assembly.Load(Kak.Load(name));
        }

        /// <summary>
        /// The back buffer as an opaque bitmap, top row first.
        /// </summary>
        public static Bitmap GrabScreenshot(int width, int height)
        {
            Bitmap image = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            // GDI+ rows are padded to four bytes, as GL packs them by default.
            BitmapData data = image.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, image.PixelFormat);
            GL.ReadPixels(0, 0, width, height, OpenTK.Graphics.OpenGL.PixelFormat.Bgr, PixelType.UnsignedByte, data.Scan0);
            image.UnlockBits(data);
            // GL's first row is the bottom one.
            image.RotateFlip(RotateFlipType.RotateNoneFlipY);
            return image;
        }
    }
}
