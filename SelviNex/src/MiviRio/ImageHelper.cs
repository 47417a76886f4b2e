using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

using AlliedVisionTech.UniFoundationNet;
using AlliedVisionTech.UniTransformNet;

namespace MiviRio
{
    /// <summary>
    /// Converts native camera frames, in the layout a UniTransportFormatInfo describes, to display
    /// bitmaps: 8 bit grey for mono frames and raw frames shown undebayered, 24 bit colour
    /// otherwise.
    /// </summary>
    public static class ImageHelper
    {
        #region Format queries

        /// <summary>
        /// Null-safe comparison of all layout fields.
        /// </summary>
        public static bool FormatInfoEqual(UniTransportFormatInfo formatInfo1, UniTransportFormatInfo formatInfo2)
        {
            if (ReferenceEquals(formatInfo1, formatInfo2))
                return true;
            if (formatInfo1 == null || formatInfo2 == null)
                return false;

            return formatInfo1.ColorCode == formatInfo2.ColorCode
                && formatInfo1.Alignment == formatInfo2.Alignment
                && formatInfo1.BitDepth == formatInfo2.BitDepth
                && formatInfo1.Endianness == formatInfo2.Endianness
                && formatInfo1.BayerPattern == formatInfo2.BayerPattern;
        }

        /// <summary>
        /// Colour codes give colour images; raw codes only when debayered to colour.
        /// </summary>
        public static bool IsColor(enUniColorCode colorCode, DebayerMethod debayerMethod)
        {
            if (IsRaw(colorCode))
                return debayerMethod != DebayerMethod.E_DBM_NONE && debayerMethod != DebayerMethod.E_DBM_2X2_MONO;

            return !IsMono(colorCode);
        }

        public static bool HasAlpha(enUniColorCode colorCode)
        {
            return colorCode == enUniColorCode.ColorCode_RGBA32;
        }

        public static PixelFormat GetPixelFormat(enUniColorCode colorCode, DebayerMethod debayerMethod)
        {
            return IsColor(colorCode, debayerMethod) ? PixelFormat.Format24bppRgb : PixelFormat.Format8bppIndexed;
        }

        /// <summary>
        /// Creates a bitmap that ConvertToBitmap can fill; grey bitmaps get a grey palette.
        /// </summary>
        public static Bitmap CreateBitmap(enUniColorCode colorCode, int width, int height, DebayerMethod debayerMethod)
        {
            Bitmap bitmap = new Bitmap(width, height, GetPixelFormat(colorCode, debayerMethod));
            if (bitmap.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                ColorPalette palette = bitmap.Palette;
                for (int i = 0; i < 256; i++)
                    palette.Entries[i] = Color.FromArgb(i, i, i);
                bitmap.Palette = palette;
            }
            return bitmap;
        }

        #endregion

        #region Pixel access

        /// <summary>
        /// Reads the sample of a mono or raw pixel. The result is below 2^BitDepth: MSB-aligned
        /// samples are shifted down.
        /// </summary>
        public static uint GetPixelValue(byte[] data, int y, int x, uint width, UniTransportFormatInfo formatInfo)
        {
            long index = (long)y * width + x;
            switch (UniTransform.GetBitsPerPixel(formatInfo.ColorCode))
            {
                case 8:
                    return data[index];
                case 12:
                    // Two pixels in three bytes: byte 0 holds the high bits of the first, byte 2
                    // those of the second, and byte 1 the low nibbles of both.
                    long offset = index / 2 * 3;
                    if ((index & 1) == 0)
                        return (uint)((data[offset] << 4) | (data[offset + 1] & 0x0F));
                    return (uint)((data[offset + 2] << 4) | (data[offset + 1] >> 4));
                default:
                    return ReadSample16(data, index * 2, formatInfo);
            }
        }

        private static uint ReadSample16(byte[] data, long offset, UniTransportFormatInfo formatInfo)
        {
            uint value = formatInfo.Endianness == enUniEndianness.LittleEndian
                ? (uint)(data[offset] | (data[offset + 1] << 8))
                : (uint)((data[offset] << 8) | data[offset + 1]);
            if (formatInfo.Alignment == enUniAlignment.MsbAligned && formatInfo.BitDepth < 16)
                value >>= 16 - (int)formatInfo.BitDepth;
            return value;
        }

        /// <summary>
        /// Scales a sample of the frame's bit depth to 8 bits.
        /// </summary>
        private static byte To8Bit(uint value, UniTransportFormatInfo formatInfo)
        {
            return (byte)(formatInfo.BitDepth > 8 ? value >> ((int)formatInfo.BitDepth - 8) : value);
        }

        #endregion

        #region Conversion

        private static readonly int[] s_yuv411LumaOffsets = { 1, 2, 4, 5 };

        /// <summary>
        /// Fills the bitmap with a native frame of the bitmap's size. Raw frames are debayered with
        /// the given method and pattern (the frame's own pattern when it is "auto"). An interlaced
        /// frame holds its two fields one after the other; they are merged line by line.
        /// </summary>
        public static void ConvertToBitmap(Bitmap bitmap, byte[] rawData, UniTransportFormatInfo formatInfo,
            DebayerMethod debayerMethod, enUniBayerPattern bayerPattern, bool isInterlaced)
        {
            int width = bitmap.Width;
            int height = bitmap.Height;
            enUniColorCode colorCode = formatInfo.ColorCode;
            byte[] grey = null;
            byte[] bgr = null;

            if (IsMono(colorCode) || IsRaw(colorCode))
            {
                grey = new byte[width * height];
                for (int y = 0; y < height; y++)
                {
                    int sourceRow = SourceRow(y, height, isInterlaced);
                    for (int x = 0; x < width; x++)
                        grey[y * width + x] = To8Bit(GetPixelValue(rawData, sourceRow, x, (uint)width, formatInfo), formatInfo);
                }

                if (IsRaw(colorCode) && debayerMethod != DebayerMethod.E_DBM_NONE)
                {
                    if ((int)bayerPattern < 0)
                        bayerPattern = formatInfo.BayerPattern;
                    bgr = Debayer(grey, width, height, debayerMethod, bayerPattern);
                    grey = null;
                }
            }
            else
            {
                bgr = ReadColor(rawData, width, height, formatInfo, isInterlaced);
            }

            if (bitmap.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                if (grey == null)
                {
                    grey = new byte[width * height];
                    for (int i = 0; i < grey.Length; i++)
                        grey[i] = Luma(bgr[3 * i + 2], bgr[3 * i + 1], bgr[3 * i]);
                }
                WriteRows(bitmap, grey, 1);
            }
            else
            {
                if (bgr == null)
                {
                    bgr = new byte[width * height * 3];
                    for (int i = 0; i < grey.Length; i++)
                        bgr[3 * i] = bgr[3 * i + 1] = bgr[3 * i + 2] = grey[i];
                }
                WriteRows(bitmap, bgr, 3);
            }
        }

        /// <summary>
        /// Row of the native frame that holds display row y: the first field holds the even rows,
        /// the second the odd ones.
        /// </summary>
        private static int SourceRow(int y, int height, bool isInterlaced)
        {
            if (!isInterlaced)
                return y;
            return (y & 1) == 0 ? y / 2 : (height + 1) / 2 + y / 2;
        }

        /// <summary>
        /// Unpacks a colour frame to B, G, R bytes.
        /// </summary>
        private static byte[] ReadColor(byte[] data, int width, int height, UniTransportFormatInfo formatInfo, bool isInterlaced)
        {
            byte[] bgr = new byte[width * height * 3];
            for (int y = 0; y < height; y++)
            {
                int sourceRow = SourceRow(y, height, isInterlaced);
                for (int x = 0; x < width; x++)
                {
                    int s = sourceRow * width + x;
                    int o = (y * width + x) * 3;
                    switch (formatInfo.ColorCode)
                    {
                        case enUniColorCode.ColorCode_RGB8:
                            SetRgb(bgr, o, data[3 * s], data[3 * s + 1], data[3 * s + 2]);
                            break;
                        case enUniColorCode.ColorCode_BGR8:
                            SetRgb(bgr, o, data[3 * s + 2], data[3 * s + 1], data[3 * s]);
                            break;
                        case enUniColorCode.ColorCode_RGBA32:
                            SetRgb(bgr, o, data[4 * s + 2], data[4 * s + 1], data[4 * s]);
                            break;
                        case enUniColorCode.ColorCode_RGB16:
                        case enUniColorCode.ColorCode_SRGB16:
                            SetRgb(bgr, o, To8Bit(ReadSample16(data, 6L * s, formatInfo), formatInfo),
                                To8Bit(ReadSample16(data, 6L * s + 2, formatInfo), formatInfo),
                                To8Bit(ReadSample16(data, 6L * s + 4, formatInfo), formatInfo));
                            break;
                        case enUniColorCode.ColorCode_YUV444:
                            // U, Y, V
                            SetYuv(bgr, o, data[3 * s + 1], data[3 * s], data[3 * s + 2]);
                            break;
                        case enUniColorCode.ColorCode_YUV422:
                            // U, Y0, V, Y1 for each pixel pair
                            int pair = s / 2 * 4;
                            SetYuv(bgr, o, data[pair + 1 + 2 * (s & 1)], data[pair], data[pair + 2]);
                            break;
                        case enUniColorCode.ColorCode_YUV411:
                            // U, Y0, Y1, V, Y2, Y3 for each group of four pixels
                            int group = s / 4 * 6;
                            SetYuv(bgr, o, data[group + s_yuv411LumaOffsets[s & 3]], data[group], data[group + 3]);
                            break;
                        default:
                            throw new NotSupportedException("Colour code " + formatInfo.ColorCode + " can not be converted.");
                    }
                }
            }
            return bgr;
        }

        #endregion

        #region Debayering

        /// <summary>
        /// Filter colours of the 2x2 cell (top left, top right, bottom left, bottom right) for the
        /// patterns RGGB, GBRG, GRBG, BGGR (channels 0 = R, 1 = G, 2 = B) and CYGM, GMCY, CYMG,
        /// MGCY (channels 0 = Cy, 1 = Ye, 2 = G, 3 = Mg; the first letter pair is the upper row).
        /// </summary>
        private static readonly int[][] s_cells =
        {
            new[] { 0, 1, 1, 2 }, new[] { 1, 2, 0, 1 }, new[] { 1, 0, 2, 1 }, new[] { 2, 1, 1, 0 },
            new[] { 0, 1, 2, 3 }, new[] { 2, 3, 0, 1 }, new[] { 0, 1, 3, 2 }, new[] { 3, 2, 0, 1 }
        };

        private static byte[] Debayer(byte[] raw, int width, int height, DebayerMethod debayerMethod, enUniBayerPattern bayerPattern)
        {
            int[] cell = s_cells[Math.Max(0, Math.Min(7, (int)bayerPattern))];
            bool isCyMg = (int)bayerPattern >= (int)enUniBayerPattern.BAYER_PATTERN_CYGM;
            int[] rgb = new int[3];
            // Sums and counts of the four filter colours
            int[] scratch = new int[8];

            // R, G, B of the 2x2 cell starting at each pixel
            int[] cellRgb = new int[width * height * 3];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Average(raw, width, height, cell, isCyMg, x, y, 2, -1, -1, rgb, scratch);
                    Array.Copy(rgb, 0, cellRgb, (y * width + x) * 3, 3);
                }
            }

            byte[] bgr = new byte[width * height * 3];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Array.Copy(cellRgb, (y * width + x) * 3, rgb, 0, 3);
                    switch (debayerMethod)
                    {
                        case DebayerMethod.E_DBM_3X3:
                            // Bilinear: the pixel's own colour from itself, the others from the
                            // 3x3 neighbourhood.
                            Average(raw, width, height, cell, isCyMg, x - 1, y - 1, 3, x, y, rgb, scratch);
                            break;
                        case DebayerMethod.E_DBM_2X2_YUV422:
                            // Colour shared by the horizontal pixel pair.
                            ShareColour(cellRgb, width, height, x & ~1, y, 2, 1, rgb);
                            break;
                        case DebayerMethod.E_DBM_LCAA:
                            // Colour averaged along the line.
                            ShareColour(cellRgb, width, height, x - 1, y, 3, 1, rgb);
                            break;
                        case DebayerMethod.E_DBM_LCAAV:
                            // Colour averaged along the line and the lines above and below.
                            ShareColour(cellRgb, width, height, x - 1, y - 1, 3, 3, rgb);
                            break;
                    }

                    int o = (y * width + x) * 3;
                    if (debayerMethod == DebayerMethod.E_DBM_2X2_MONO)
                    {
                        byte luma = Luma(Clamp(rgb[0]), Clamp(rgb[1]), Clamp(rgb[2]));
                        SetRgb(bgr, o, luma, luma, luma);
                    }
                    else
                    {
                        SetRgb(bgr, o, Clamp(rgb[0]), Clamp(rgb[1]), Clamp(rgb[2]));
                    }
                }
            }
            return bgr;
        }

        /// <summary>
        /// Averages each filter colour over the size x size block at (left, top) and converts the
        /// averages to R, G, B. Without an own pixel (ownX &lt; 0) the block is moved inside the
        /// frame; with one, the block is clipped at the frame's edges and the own pixel's filter
        /// colour is taken from that pixel alone.
        /// </summary>
        private static void Average(byte[] raw, int width, int height, int[] cell, bool isCyMg,
            int left, int top, int size, int ownX, int ownY, int[] rgb, int[] scratch)
        {
            if (ownX < 0)
            {
                left = Math.Max(0, Math.Min(left, width - size));
                top = Math.Max(0, Math.Min(top, height - size));
            }

            // scratch[0..3] sum and scratch[4..7] count the samples of each filter colour; the
            // sums are then replaced by the averages.
            Array.Clear(scratch, 0, 8);
            for (int y = Math.Max(0, top); y < Math.Min(height, top + size); y++)
            {
                for (int x = Math.Max(0, left); x < Math.Min(width, left + size); x++)
                {
                    int filter = cell[(y & 1) * 2 + (x & 1)];
                    scratch[filter] += raw[y * width + x];
                    scratch[4 + filter]++;
                }
            }
            if (ownX >= 0)
            {
                int filter = cell[(ownY & 1) * 2 + (ownX & 1)];
                scratch[filter] = raw[ownY * width + ownX];
                scratch[4 + filter] = 1;
            }

            int[] f = scratch;
            for (int i = 0; i < 4; i++)
                f[i] = scratch[4 + i] > 0 ? scratch[i] / scratch[4 + i] : 0;

            if (isCyMg)
            {
                // Cy = (G + B) / 2, Ye = (R + G) / 2, Mg = (R + B) / 2; green also has its own
                // filter.
                rgb[0] = f[1] + f[3] - f[0];
                rgb[1] = (f[2] + f[0] + f[1] - f[3]) / 2;
                rgb[2] = f[0] + f[3] - f[1];
            }
            else
            {
                rgb[0] = f[0];
                rgb[1] = f[1];
                rgb[2] = f[2];
            }
        }

        /// <summary>
        /// Replaces the colour of rgb, keeping its green, by the colour of the 2x2 cells starting in
        /// the columns x..x+columns-1 and rows y..y+rows-1, averaged.
        /// </summary>
        private static void ShareColour(int[] cellRgb, int width, int height, int x, int y, int columns, int rows, int[] rgb)
        {
            int redDiff = 0, blueDiff = 0, n = 0;
            for (int cy = Math.Max(0, y); cy < Math.Min(height, y + rows); cy++)
            {
                for (int cx = Math.Max(0, x); cx < Math.Min(width, x + columns); cx++)
                {
                    int i = (cy * width + cx) * 3;
                    redDiff += cellRgb[i] - cellRgb[i + 1];
                    blueDiff += cellRgb[i + 2] - cellRgb[i + 1];
                    n++;
                }
            }
            rgb[0] = rgb[1] + redDiff / n;
            rgb[2] = rgb[1] + blueDiff / n;
        }

        #endregion

        #region Helpers

        private static bool IsMono(enUniColorCode colorCode)
        {
            return colorCode == enUniColorCode.ColorCode_MONO8
                || colorCode == enUniColorCode.ColorCode_MONO12
                || colorCode == enUniColorCode.ColorCode_MONO12_PACKED
                || colorCode == enUniColorCode.ColorCode_MONO16;
        }

        /// <summary>
        /// Raw Bayer codes; the SDK also delivers RGB12 and BGR16 as raw Bayer data.
        /// </summary>
        private static bool IsRaw(enUniColorCode colorCode)
        {
            return colorCode == enUniColorCode.ColorCode_RAW8
                || colorCode == enUniColorCode.ColorCode_BAYER8
                || colorCode == enUniColorCode.ColorCode_RAW12
                || colorCode == enUniColorCode.ColorCode_RAW12_PACKED
                || colorCode == enUniColorCode.ColorCode_RAW16
                || colorCode == enUniColorCode.ColorCode_RGB12
                || colorCode == enUniColorCode.ColorCode_BGR16;
        }

        private static byte Clamp(int value)
        {
            return (byte)Math.Max(0, Math.Min(255, value));
        }

        private static byte Luma(byte r, byte g, byte b)
        {
            return (byte)((299 * r + 587 * g + 114 * b + 500) / 1000);
        }

        private static void SetRgb(byte[] bgr, int offset, byte r, byte g, byte b)
        {
            bgr[offset] = b;
            bgr[offset + 1] = g;
            bgr[offset + 2] = r;
        }

        private static void SetYuv(byte[] bgr, int offset, byte y, byte u, byte v)
        {
            int cb = u - 128, cr = v - 128;
            SetRgb(bgr, offset, Clamp(y + (1402 * cr) / 1000), Clamp(y - (344 * cb + 714 * cr) / 1000), Clamp(y + (1772 * cb) / 1000));
        }

        /// <summary>
        /// Copies tightly packed rows of bytesPerPixel bytes into the bitmap.
        /// </summary>
        private static void WriteRows(Bitmap bitmap, byte[] pixels, int bytesPerPixel)
        {
            int width = bitmap.Width;
            int height = bitmap.Height;
            PixelFormat format = bytesPerPixel == 1 ? PixelFormat.Format8bppIndexed : PixelFormat.Format24bppRgb;
            BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, format);
            try
            {
                for (int y = 0; y < height; y++)
                    Marshal.Copy(pixels, y * width * bytesPerPixel, bitmapData.Scan0 + y * bitmapData.Stride, width * bytesPerPixel);
            }
            finally
            {
                bitmap.UnlockBits(bitmapData);
            }
        }

        #endregion
    }
}
