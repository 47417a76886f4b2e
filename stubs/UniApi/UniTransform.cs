// Stand-in for the camera SDK: transport format description and image conversions.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using AlliedVisionTech.UniFoundationNet;

namespace AlliedVisionTech.UniTransformNet
{
    /// <summary>
    /// Describes the layout of a native image: colour code, significant bits per sample, and the
    /// byte order and bit position of samples wider than 8 bits.
    /// </summary>
    public class UniTransportFormatInfo
    {
        public UniTransportFormatInfo()
            : this((enUniColorCode)0xff, enUniAlignment.LsbAligned, 8, enUniEndianness.BigEndian, (enUniBayerPattern)(-1))
        {
        }

        public UniTransportFormatInfo(enUniColorCode colorCode, enUniAlignment alignment, uint bitDepth, enUniEndianness endianness, enUniBayerPattern bayerPattern)
        {
            Set(colorCode, alignment, bitDepth, endianness, bayerPattern);
        }

        internal void Set(enUniColorCode colorCode, enUniAlignment alignment, uint bitDepth, enUniEndianness endianness, enUniBayerPattern bayerPattern)
        {
            ColorCode = colorCode;
            Alignment = alignment;
            BitDepth = bitDepth;
            Endianness = endianness;
            BayerPattern = bayerPattern;
        }

        public enUniColorCode ColorCode { get; private set; }
        public enUniAlignment Alignment { get; private set; }
        public uint BitDepth { get; private set; }
        public enUniEndianness Endianness { get; private set; }
        public enUniBayerPattern BayerPattern { get; private set; }
    }

    /// <summary>Conversions between native layouts and bitmaps.</summary>
    public static class UniTransform
    {
        /// <summary>Bits one pixel takes in the native transport layout of the colour code.</summary>
        public static uint GetBitsPerPixel(enUniColorCode colorCode)
        {
            switch (colorCode)
            {
                case enUniColorCode.ColorCode_MONO8:
                case enUniColorCode.ColorCode_RAW8:
                case enUniColorCode.ColorCode_BAYER8:
                    return 8;
                case enUniColorCode.ColorCode_YUV411:
                case enUniColorCode.ColorCode_RAW12:
                case enUniColorCode.ColorCode_RAW12_PACKED:
                case enUniColorCode.ColorCode_MONO12_PACKED:
                case enUniColorCode.ColorCode_RGB12:
                    return 12;
                case enUniColorCode.ColorCode_YUV422:
                case enUniColorCode.ColorCode_MONO16:
                case enUniColorCode.ColorCode_MONO12:
                case enUniColorCode.ColorCode_RAW16:
                case enUniColorCode.ColorCode_BGR16:
                    return 16;
                case enUniColorCode.ColorCode_YUV444:
                case enUniColorCode.ColorCode_RGB8:
                case enUniColorCode.ColorCode_BGR8:
                    return 24;
                case enUniColorCode.ColorCode_RGB10:
                case enUniColorCode.ColorCode_RGBA32:
                    return 32;
                case enUniColorCode.ColorCode_RGB12_PLANAR_PACKED:
                    return 36;
                case enUniColorCode.ColorCode_RGB16:
                case enUniColorCode.ColorCode_SRGB16:
                case enUniColorCode.ColorCode_RGB12_PLANAR:
                    return 48;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Debayers 16-bit raw data (big-endian samples, row after row) into a 48bpp bitmap.
        /// </summary>
        public static void Raw16ToBGR16(Bitmap destination, byte[] source, enUniBayerPattern pattern, uint shift)
        {
            int w = destination.Width, h = destination.Height;
            ushort[] raw = new ushort[w * h];
            for (int i = 0; i < raw.Length; i++)
                raw[i] = (ushort)(((source[2 * i] << 8) | source[2 * i + 1]) >> (int)shift);
            WriteBgr16(destination, Debayer(raw, w, h, pattern));
        }

        /// <summary>
        /// Debayers packed 12-bit raw data (3 bytes per 2 pixels) into a 48bpp bitmap. The values
        /// stay 12-bit, in the low bits.
        /// </summary>
        public static void Raw12ToBGR16(Bitmap destination, byte[] source, enUniBayerPattern pattern)
        {
            int w = destination.Width, h = destination.Height;
            ushort[] raw = new ushort[w * h];
            for (int i = 0; i + 1 < raw.Length; i += 2)
            {
                int j = i / 2 * 3;
                raw[i] = (ushort)((source[j] << 4) | (source[j + 1] & 0x0F));
                raw[i + 1] = (ushort)((source[j + 2] << 4) | (source[j + 1] >> 4));
            }
            WriteBgr16(destination, Debayer(raw, w, h, pattern));
        }

        /// <summary>Copies 4-byte pixels into a 32bpp bitmap, reordering them into B, G, R, A.</summary>
        public static void RGBA8ImageTransform(Bitmap destination, byte[] source, enUniSimpleImageFormat format)
        {
            int w = destination.Width, h = destination.Height;
            BitmapData data = destination.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            try
            {
                byte[] row = new byte[w * 4];
                for (int y = 0; y < h; y++)
                {
                    Buffer.BlockCopy(source, y * w * 4, row, 0, w * 4);
                    Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
                }
            }
            finally
            {
                destination.UnlockBits(data);
            }
        }

        #region Helpers

        /// <summary>Colour (0 = R, 1 = G, 2 = B) of a pixel for an RGB pattern 0..3.</summary>
        internal static int BayerColor(enUniBayerPattern pattern, int x, int y)
        {
            int p = (int)pattern;
            if (p < 0 || p > 3)
                p = 0;
            return s_bayerCells[p][(y & 1) * 2 + (x & 1)];
        }

        /// <summary>RGGB, GBRG, GRBG, BGGR: the colours of the 2x2 cell, row by row.</summary>
        private static readonly int[][] s_bayerCells = { new[] { 0, 1, 1, 2 }, new[] { 1, 2, 0, 1 }, new[] { 1, 0, 2, 1 }, new[] { 2, 1, 1, 0 } };

        /// <summary>Debayering: each channel is the mean of its samples in the pixel's 3x3 neighbourhood.</summary>
        private static ushort[] Debayer(ushort[] raw, int w, int h, enUniBayerPattern pattern)
        {
            ushort[] bgr = new ushort[w * h * 3];
            int[] sum = new int[3], count = new int[3];
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    Array.Clear(sum, 0, 3);
                    Array.Clear(count, 0, 3);
                    for (int dy = -1; dy <= 1; dy++)
                    {
                        int yy = y + dy;
                        if (yy < 0 || yy >= h) continue;
                        for (int dx = -1; dx <= 1; dx++)
                        {
                            int xx = x + dx;
                            if (xx < 0 || xx >= w) continue;
                            int c = BayerColor(pattern, xx, yy);
                            sum[c] += raw[yy * w + xx];
                            count[c]++;
                        }
                    }
                    int o = (y * w + x) * 3;
                    for (int c = 0; c < 3; c++)
                        bgr[o + 2 - c] = (ushort)(count[c] > 0 ? sum[c] / count[c] : 0);
                }
            }
            return bgr;
        }

        private static void WriteBgr16(Bitmap destination, ushort[] bgr)
        {
            int w = destination.Width, h = destination.Height;
            BitmapData data = destination.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format48bppRgb);
            try
            {
                short[] row = new short[w * 3];
                for (int y = 0; y < h; y++)
                {
                    Buffer.BlockCopy(bgr, y * w * 6, row, 0, w * 6);
                    Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
                }
            }
            finally
            {
                destination.UnlockBits(data);
            }
        }

        #endregion
    }
}
