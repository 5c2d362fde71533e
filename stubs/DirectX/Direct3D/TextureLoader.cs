// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX.Direct3D.TextureLoader): reads TGA images
// (true-colour or grey, plain or run-length encoded, 8/16/24/32 bits) and the images GDI+ reads
// (BMP, PNG, JPEG, GIF) into textures, scales them as asked, fills the mip levels, and saves a
// texture as a 32-bit TGA.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace Microsoft.DirectX.Direct3D
{
    /// <summary>
    /// Loads textures from image files and saves them.
    /// </summary>
    public static class TextureLoader
    {
        /// <summary>
        /// Loads the image at its own size with the whole mip chain.
        /// </summary>
        public static Texture FromFile(Device device, string srcFile)
        {
            return FromFile(device, srcFile, 0, 0, 0, Usage.None, Format.Unknown, Pool.Managed, Filter.Linear, Filter.Linear, 0);
        }

        public static Texture FromFile(Device device, string srcFile, int width, int height, int mipLevels, Usage usage, Format format, Pool pool, Filter filter, Filter mipFilter, int colorKey)
        {
            using (Stream stream = File.OpenRead(srcFile))
            {
                return FromStream(device, stream, width, height, mipLevels, usage, format, pool, filter, mipFilter, colorKey);
            }
        }

        /// <summary>
        /// A width or height of 0 takes that size from the image; otherwise the image is scaled to
        /// it (bilinear), or with Filter.None copied unscaled into the top-left corner. A mipLevels
        /// of 0 makes the whole chain. Pixels equal to a non-zero colorKey become transparent black.
        /// </summary>
        public static Texture FromStream(Device device, Stream stream, int width, int height, int mipLevels, Usage usage, Format format, Pool pool, Filter filter, Filter mipFilter, int colorKey)
        {
            MemoryStream data = new MemoryStream();
            stream.CopyTo(data);
            int srcWidth, srcHeight;
            int[] src = Decode(data.ToArray(), out srcWidth, out srcHeight);

            if (colorKey != 0)
                for (int i = 0; i < src.Length; i++)
                    if (src[i] == colorKey)
                        src[i] = 0;

            if (width == 0)
                width = srcWidth;
            if (height == 0)
                height = srcHeight;

            // The texture is always A8R8G8B8 here, and the format argument is ignored. The Managed
            // DirectX loader instead creates the texture in the format asked for, such as a DXT
            // format, and keeps the image's own format only for Format.Unknown.
            Texture texture = new Texture(device, width, height, mipLevels, usage, Format.A8R8G8B8, pool);
            int[] top = texture.LevelPixels(0);
            if (width == srcWidth && height == srcHeight)
                Array.Copy(src, top, src.Length);
            else if (filter == Filter.None)
                CopyUnscaled(src, srcWidth, srcHeight, top, width, height);
            else
                ScaleBilinear(src, srcWidth, srcHeight, top, width, height);

            for (int level = 1; level < texture.LevelCount; level++)
                HalveLevel(texture.LevelPixels(level - 1), texture.LevelWidth(level - 1), texture.LevelHeight(level - 1),
                           texture.LevelPixels(level), texture.LevelWidth(level), texture.LevelHeight(level),
                           mipFilter != Filter.None);
            return texture;
        }

        /// <summary>
        /// Writes level 0 as an uncompressed 32-bit TGA with its origin at the top left.
        /// </summary>
        public static void Save(string destFile, ImageFileFormat destFormat, Texture srcTexture)
        {
            SurfaceDescription desc = srcTexture.GetLevelDescription(0);
            int[] pixels = srcTexture.LevelPixels(0);
            // destFormat is ignored and a TGA is always written. The Managed DirectX Save writes
            // the file format that the ImageFileFormat value names, such as BMP, PNG or DDS.
            using (BinaryWriter writer = new BinaryWriter(File.Create(destFile)))
            {
                writer.Write(new byte[] { 0, 0, 2, 0, 0, 0, 0, 0, 0, 0, 0, 0 });
                writer.Write((ushort)desc.Width);
                writer.Write((ushort)desc.Height);
                writer.Write((byte)32);
                writer.Write((byte)0x28);
                foreach (int argb in pixels)
                    writer.Write(argb);
            }
        }

        #region Decoding

        private static int[] Decode(byte[] data, out int width, out int height)
        {
            bool gdiImage = data.Length >= 4 &&
                ((data[0] == 'B' && data[1] == 'M') || (data[0] == 0x89 && data[1] == 'P') ||
                 (data[0] == 0xFF && data[1] == 0xD8) || (data[0] == 'G' && data[1] == 'I' && data[2] == 'F'));
            // Anything that is not BMP, PNG, JPEG or GIF goes to the TGA decoder. A DDS file,
            // which the Managed DirectX loader reads, therefore fails the TGA type check and
            // throws here.
            return gdiImage ? DecodeGdi(data, out width, out height) : DecodeTga(data, out width, out height);
        }

        private static int[] DecodeGdi(byte[] data, out int width, out int height)
        {
            using (Bitmap bitmap = new Bitmap(new MemoryStream(data)))
            {
                width = bitmap.Width;
                height = bitmap.Height;
                int[] pixels = new int[width * height];
                BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                try
                {
                    for (int y = 0; y < height; y++)
                        Marshal.Copy(bits.Scan0 + y * bits.Stride, pixels, y * width, width);
                }
                finally
                {
                    bitmap.UnlockBits(bits);
                }
                return pixels;
            }
        }

        private static int[] DecodeTga(byte[] data, out int width, out int height)
        {
            if (data.Length < 18)
                throw new InvalidDataException("Image is too short for a TGA header");
            int idLength = data[0];
            int colorMapType = data[1];
            int imageType = data[2];
            int colorMapLength = data[5] | (data[6] << 8);
            int colorMapEntryBits = data[7];
            width = data[12] | (data[13] << 8);
            height = data[14] | (data[15] << 8);
            int bits = data[16];
            int descriptor = data[17];

            bool rle = imageType == 10 || imageType == 11;
            bool grey = imageType == 3 || imageType == 11;
            if (!(imageType == 2 || imageType == 3 || rle) || (grey ? bits != 8 : bits != 16 && bits != 24 && bits != 32))
                throw new InvalidDataException("TGA type " + imageType + " with " + bits + " bits per pixel is not supported");

            int pos = 18 + idLength + (colorMapType == 1 ? colorMapLength * ((colorMapEntryBits + 7) / 8) : 0);
            int bytes = bits / 8;
            int count = width * height;
            int[] read = new int[count];
            int n = 0;
            while (n < count)
            {
                if (!rle)
                {
                    read[n++] = ReadPixel(data, ref pos, bytes);
                    continue;
                }
                int packet = data[pos++];
                int run = (packet & 0x7F) + 1;
                if ((packet & 0x80) != 0)
                {
                    int pixel = ReadPixel(data, ref pos, bytes);
                    for (int i = 0; i < run && n < count; i++)
                        read[n++] = pixel;
                }
                else
                {
                    for (int i = 0; i < run && n < count; i++)
                        read[n++] = ReadPixel(data, ref pos, bytes);
                }
            }

            // Rows are stored from the bottom unless bit 5 is set, columns from the left unless
            // bit 4 is set.
            bool bottomUp = (descriptor & 0x20) == 0;
            bool rightToLeft = (descriptor & 0x10) != 0;
            int[] pixels = new int[count];
            for (int y = 0; y < height; y++)
            {
                int dstRow = bottomUp ? height - 1 - y : y;
                for (int x = 0; x < width; x++)
                    pixels[dstRow * width + (rightToLeft ? width - 1 - x : x)] = read[y * width + x];
            }
            return pixels;
        }

        private static int ReadPixel(byte[] data, ref int pos, int bytes)
        {
            if (pos + bytes > data.Length)
                throw new InvalidDataException("TGA pixel data is truncated");
            int argb;
            switch (bytes)
            {
                case 1:
                    argb = unchecked((int)0xFF000000) | (data[pos] << 16) | (data[pos] << 8) | data[pos];
                    break;
                case 2:
                    int v = data[pos] | (data[pos + 1] << 8);
                    int r = (v >> 10) & 0x1F, g = (v >> 5) & 0x1F, b = v & 0x1F;
                    argb = ((v & 0x8000) != 0 ? unchecked((int)0xFF000000) : 0) |
                           (((r << 3) | (r >> 2)) << 16) | (((g << 3) | (g >> 2)) << 8) | ((b << 3) | (b >> 2));
                    break;
                case 3:
                    argb = unchecked((int)0xFF000000) | (data[pos + 2] << 16) | (data[pos + 1] << 8) | data[pos];
                    break;
                default:
                    argb = (data[pos + 3] << 24) | (data[pos + 2] << 16) | (data[pos + 1] << 8) | data[pos];
                    break;
            }
            pos += bytes;
            return argb;
        }

        #endregion

        #region Scaling

        private static void CopyUnscaled(int[] src, int srcWidth, int srcHeight, int[] dst, int width, int height)
        {
            for (int y = 0; y < Math.Min(height, srcHeight); y++)
                Array.Copy(src, y * srcWidth, dst, y * width, Math.Min(width, srcWidth));
        }

        private static void ScaleBilinear(int[] src, int srcWidth, int srcHeight, int[] dst, int width, int height)
        {
            for (int y = 0; y < height; y++)
            {
                float sy = Math.Max(0f, Math.Min(srcHeight - 1, (y + 0.5f) * srcHeight / height - 0.5f));
                int y0 = (int)sy;
                int y1 = Math.Min(y0 + 1, srcHeight - 1);
                float fy = sy - y0;
                for (int x = 0; x < width; x++)
                {
                    float sx = Math.Max(0f, Math.Min(srcWidth - 1, (x + 0.5f) * srcWidth / width - 0.5f));
                    int x0 = (int)sx;
                    int x1 = Math.Min(x0 + 1, srcWidth - 1);
                    float fx = sx - x0;
                    int argb = 0;
                    for (int shift = 0; shift < 32; shift += 8)
                    {
                        float top = Channel(src[y0 * srcWidth + x0], shift) * (1 - fx) + Channel(src[y0 * srcWidth + x1], shift) * fx;
                        float bottom = Channel(src[y1 * srcWidth + x0], shift) * (1 - fx) + Channel(src[y1 * srcWidth + x1], shift) * fx;
                        argb |= (int)(top * (1 - fy) + bottom * fy + 0.5f) << shift;
                    }
                    dst[y * width + x] = argb;
                }
            }
        }

        /// <summary>
        /// Fills a level from the one above it: each pixel is the mean of its 2x2 block, or the
        /// block's top-left pixel when <paramref name="average"/> is false.
        /// </summary>
        private static void HalveLevel(int[] src, int srcWidth, int srcHeight, int[] dst, int width, int height, bool average)
        {
            for (int y = 0; y < height; y++)
            {
                int y0 = Math.Min(2 * y, srcHeight - 1);
                int y1 = Math.Min(2 * y + 1, srcHeight - 1);
                for (int x = 0; x < width; x++)
                {
                    int x0 = Math.Min(2 * x, srcWidth - 1);
                    int x1 = Math.Min(2 * x + 1, srcWidth - 1);
                    if (!average)
                    {
                        dst[y * width + x] = src[y0 * srcWidth + x0];
                        continue;
                    }
                    int argb = 0;
                    for (int shift = 0; shift < 32; shift += 8)
                    {
                        int sum = Channel(src[y0 * srcWidth + x0], shift) + Channel(src[y0 * srcWidth + x1], shift) +
                                  Channel(src[y1 * srcWidth + x0], shift) + Channel(src[y1 * srcWidth + x1], shift);
                        argb |= ((sum + 2) / 4) << shift;
                    }
                    dst[y * width + x] = argb;
                }
            }
        }

        private static int Channel(int argb, int shift)
        {
            return (argb >> shift) & 0xFF;
        }

        #endregion
    }
}
