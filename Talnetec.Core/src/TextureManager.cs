/*
 * Turns image files into GL textures once per name: Load reads the bytes through Kak, uploads them
 * and caches the texture id, and DestroyAllTextures deletes every cached texture and empties the
 * cache, so later loads upload again. A current GL context is needed, and the ids belong to that
 * context.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using OpenTK.Graphics.OpenGL;

namespace Talnetec.Core
{
    public static class TextureManager
    {
        /// <summary>
        /// Keyed by the name exactly as passed, so one image under two spellings is uploaded twice.
        /// </summary>
        private static Dictionary<string, int> textures = new Dictionary<string, int>();

        /// <summary>
        /// The GL texture of an image, loaded on its first use; the image's top row is at t = 0.
        /// </summary>
        public static int Load(string name)
        {
            int texture;
            if (textures.TryGetValue(name, out texture))
            {
                return texture;
            }
            using (Bitmap image = new Bitmap(new MemoryStream(Kak.Load(name))))
            {
                // Forced to 32-bit ARGB, whose bytes lie in memory as B, G, R, A on little-endian
                // machines, matching the Bgra upload below.
                BitmapData data = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                texture = GL.GenTexture();
                GL.BindTexture(TextureTarget.Texture2D, texture);
                GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, image.Width, image.Height, 0, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, data.Scan0);
                // Linear filters without mipmaps; GL's default min filter expects mipmaps and
                // would leave this texture incomplete.
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Linear);
                image.UnlockBits(data);
            }
            // Cached only after a successful upload, so a failing file is read again on the next
            // call.
            textures[name] = texture;
            return texture;
        }

        public static void DestroyAllTextures()
        {
            foreach (int texture in textures.Values)
            {
                GL.DeleteTexture(texture);
            }
            textures.Clear();
        }
    }
}
