// Stand-in for the camera SDK: computes the frames of a simulated camera and packs them into the
// native layout of the prepared colour code.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using AlliedVisionTech.UniFoundationNet;
using AlliedVisionTech.UniTransformNet;

namespace AlliedVisionTech.UniControlNet
{
    public partial class UniCamera
    {
        /// <summary>Scene colour of the test pattern (R, G, B) relative to grey.</summary>
        private static readonly double[] s_sceneColor = { 0.8, 1.0, 0.6 };

        /// <summary>
        /// Maps a pattern level 0..255 to the sample the sensor gives for a channel (0 = R, 1 = G,
        /// 2 = B) under the current shutter, gain, brightness, white balance, LUT and gamma.
        /// </summary>
        private ushort[] BuildLevelTable(int channel)
        {
            int maxLevel = (1 << (int)m_config.Depth) - 1;
            double exposure = FeatureValue(enUniFeature.eUNI_ID_SHUTTER, ShutterReference) / (double)ShutterReference
                * Math.Pow(10, FeatureValue(enUniFeature.tiGain, 0) / 20.0);
            double color = m_config.IsColor ? s_sceneColor[channel] : 1.0;
            if (FeatureOn(enUniFeature.WhiteBalanceUB))
            {
                if (channel == 0)
                    color *= FeatureValue(enUniFeature.WhiteBalanceVR, 256) / 256.0;
                else if (channel == 2)
                    color *= FeatureValue(enUniFeature.WhiteBalanceUB, 256) / 256.0;
            }
            double offset = FeatureValue(enUniFeature.tiBrightness, 0) / 1023.0 * 0.25 * maxLevel;
            bool gamma = FeatureOn(enUniFeature.GAMMA);
            double exponent = FeatureValue(enUniFeature.GAMMA, 100) / 100.0;
            ushort[] lut = m_lutActivated ? m_luts[m_lutPos] : null;

            ushort[] table = new ushort[256];
            for (int k = 0; k < 256; k++)
            {
                // Levels come from a formula here, not from a sensor: k/255 × scene colour ×
                // shutter/10000 × 10^(gain/20) × full scale, plus the brightness offset, then
                // clamped, put through the LUT and gamma-shaped; e.g. at 8 bits, gain 0 and
                // shutter 20000, grey k = 100 gives 200.
                double v = k / 255.0 * color * exposure * maxLevel + offset;
                int level = (int)Math.Max(0, Math.Min(maxLevel, Math.Round(v)));
                if (lut != null)
                    level = lut[level];
                if (gamma)
                    level = (int)Math.Round(maxLevel * Math.Pow(level / (double)maxLevel, exponent));
                table[k] = (ushort)level;
            }
            return table;
        }

        /// <summary>Bits per sample of the native layout (the transport BitDepth).</summary>
        private uint SampleDepth(enUniColorCode colorCode)
        {
            switch (colorCode)
            {
                case enUniColorCode.ColorCode_MONO16:
                case enUniColorCode.ColorCode_RAW16:
                case enUniColorCode.ColorCode_RGB16:
                case enUniColorCode.ColorCode_SRGB16:
                case enUniColorCode.ColorCode_BGR16:
                    return m_config.Depth;
                case enUniColorCode.ColorCode_MONO12:
                case enUniColorCode.ColorCode_MONO12_PACKED:
                case enUniColorCode.ColorCode_RAW12:
                case enUniColorCode.ColorCode_RAW12_PACKED:
                case enUniColorCode.ColorCode_RGB12:
                    return 12;
                default:
                    return 8;
            }
        }

        private static bool IsColorLayout(enUniColorCode colorCode)
        {
            switch (colorCode)
            {
                case enUniColorCode.ColorCode_RGB8:
                case enUniColorCode.ColorCode_BGR8:
                case enUniColorCode.ColorCode_YUV411:
                case enUniColorCode.ColorCode_YUV422:
                case enUniColorCode.ColorCode_YUV444:
                case enUniColorCode.ColorCode_RGB16:
                case enUniColorCode.ColorCode_SRGB16:
                case enUniColorCode.ColorCode_RGBA32:
                    return true;
                default:
                    return false;
            }
        }

        private bool IsRawLayout(enUniColorCode colorCode)
        {
            return m_config.IsColor && (colorCode == enUniColorCode.ColorCode_RAW8 || colorCode == enUniColorCode.ColorCode_RAW12
                || colorCode == enUniColorCode.ColorCode_RAW16);
        }

        /// <summary>Sensor pixel colour of a CyMg pattern: 3 = Cy, 4 = Ye, 1 = G, 5 = Mg.</summary>
        private static int CyMgColor(int pattern, int x, int y)
        {
            return s_cymgCells[pattern - 4][(y & 1) * 2 + (x & 1)];
        }

        /// <summary>CYGM, GMCY, CYMG, MGCY: the colours of the 2x2 cell, row by row.</summary>
        private static readonly int[][] s_cymgCells = { new[] { 3, 4, 1, 5 }, new[] { 1, 5, 3, 4 }, new[] { 3, 4, 5, 1 }, new[] { 5, 1, 3, 4 } };

        /// <summary>
        /// Computes frame <paramref name="frameNumber"/> for the prepared format: a diagonal ramp
        /// that moves with the frame number, crossed by a moving inverted bar.
        /// </summary>
        private byte[] RenderFrame(uint frameNumber, out FrameLayout layout)
        {
            // Frames are synthetic rather than sensor data: the ramp value is (x + y + 3 × frame)
            // mod 256 in sensor coordinates, and the inverted bar starts at 8 × frame modulo the
            // sensor width, so frame 10 shifts the ramp by 30 and puts the bar at x = 80, 64 wide,
            // on a 1024-wide sensor.
            layout = new FrameLayout();
            layout.ColorCode = m_colorCode;
            layout.Width = m_aoi.Width;
            layout.Height = m_aoi.Height;
            layout.Depth = SampleDepth(m_colorCode);
            int w = (int)m_aoi.Width, h = (int)m_aoi.Height;
            int hBin = m_format == 7 ? (int)Binning(m_mode, false) : 1, vBin = m_format == 7 ? (int)Binning(m_mode, true) : 1;
            int depth = (int)m_config.Depth;
            ushort[][] tables = { BuildLevelTable(0), BuildLevelTable(1), BuildLevelTable(2) };
            int maxLevel = (1 << depth) - 1;
            int shift = (int)(frameNumber * 3);
            int barWidth = Math.Max(8, (int)m_config.Width / 16);
            int barX = (int)(frameNumber * 8 % m_config.Width);
            // CyMg white balance gains, indexed by sensor colour (1 = G, 3 = Cy, 4 = Ye, 5 = Mg)
            int[] cymgGain = { 256, 256, 256, 256, 256, 256 };
            if (FeatureOn(enUniFeature.WhiteBalanceGr))
            {
                cymgGain[1] = (int)FeatureValue(enUniFeature.WhiteBalanceGr, 256);
                cymgGain[3] = (int)FeatureValue(enUniFeature.WhiteBalanceCy, 256);
                cymgGain[4] = (int)FeatureValue(enUniFeature.WhiteBalanceYe, 256);
                cymgGain[5] = (int)FeatureValue(enUniFeature.WhiteBalanceMg, 256);
            }
            bool colorOut = IsColorLayout(m_colorCode);
            bool raw = IsRawLayout(m_colorCode);

            Rectangle marker = Rectangle.Empty;
            SimFeature aoiWidth;
            if (m_features.TryGetValue(enUniFeature.FID_AutoFunctionAOIWidth, out aoiWidth) && aoiWidth.State == enUniFeatureState.FST_DisplayInImg)
                marker = new Rectangle((int)FeatureValue(enUniFeature.FID_AutoFunctionAOIOffsetX, 0), (int)FeatureValue(enUniFeature.FID_AutoFunctionAOIOffsetY, 0),
                    (int)aoiWidth.Value, (int)FeatureValue(enUniFeature.FID_AutoFunctionAOIHeight, 0));

            byte[] data = new byte[(long)w * h * UniTransform.GetBitsPerPixel(m_colorCode) / 8];
            int[] r = new int[w], g = new int[w], b = new int[w];
            // CyMg (video) sensors deliver interlaced frames: the even field, then the odd one.
            bool interlaced = m_config.IsCyMg && h % 2 == 0;
            for (int y = 0; y < h; y++)
            {
                int row = !interlaced ? y : y < h / 2 ? 2 * y : 2 * (y - h / 2) + 1;
                int sy = ((int)m_aoi.Top + row) * vBin;
                for (int x = 0; x < w; x++)
                {
                    int sx = ((int)m_aoi.Left + x) * hBin;
                    int k = (sx + sy + shift) & 255;
                    if (sx >= barX && sx < barX + barWidth)
                        k = 255 - k;
                    bool onMarker = !marker.IsEmpty && marker.Contains(sx, sy) &&
                        (sx == marker.Left || sx == marker.Right - 1 || sy == marker.Top || sy == marker.Bottom - 1);
                    if (colorOut)
                    {
                        r[x] = onMarker ? maxLevel : tables[0][k];
                        g[x] = onMarker ? maxLevel : tables[1][k];
                        b[x] = onMarker ? maxLevel : tables[2][k];
                    }
                    else if (onMarker)
                    {
                        g[x] = maxLevel;
                    }
                    else if (raw && m_config.IsCyMg)
                    {
                        int c = CyMgColor(m_config.Pattern, sx, sy);
                        // A complementary sample is computed, not measured as on a real
                        // complementary-filter sensor: it is the mean of two primary tables (Cy
                        // from G and B, Ye from R and G, Mg from R and B) times its white-balance
                        // gain over 256, capped at full scale; e.g. G 200 and B 100 give Cy 150,
                        // and gain 512 makes it 300, or 255 at 8 bits.
                        int v = c < 3 ? tables[c][k] : c == 3 ? (tables[1][k] + tables[2][k]) / 2
                            : c == 4 ? (tables[0][k] + tables[1][k]) / 2 : (tables[0][k] + tables[2][k]) / 2;
                        g[x] = Math.Min(maxLevel, v * cymgGain[c] / 256);
                    }
                    else if (raw)
                    {
                        g[x] = tables[UniTransform.BayerColor((enUniBayerPattern)m_config.Pattern, sx, sy)][k];
                    }
                    else if (m_config.IsColor)
                    {
                        g[x] = (299 * tables[0][k] + 587 * tables[1][k] + 114 * tables[2][k]) / 1000;
                    }
                    else
                    {
                        g[x] = tables[1][k];
                    }
                }
                EncodeRow(data, y, w, depth, r, g, b);
            }
            return data;
        }

        /// <summary>Packs one row of samples (at sensor depth) into the native layout.</summary>
        private void EncodeRow(byte[] data, int y, int w, int depth, int[] r, int[] g, int[] b)
        {
            long o = (long)y * w * UniTransform.GetBitsPerPixel(m_colorCode) / 8;
            switch (m_colorCode)
            {
                case enUniColorCode.ColorCode_MONO8:
                case enUniColorCode.ColorCode_RAW8:
                    for (int x = 0; x < w; x++)
                        data[o++] = (byte)(g[x] >> (depth - 8));
                    break;
                case enUniColorCode.ColorCode_MONO16:
                case enUniColorCode.ColorCode_RAW16:
                    for (int x = 0; x < w; x++)
                    {
                        data[o++] = (byte)(g[x] >> 8);
                        data[o++] = (byte)g[x];
                    }
                    break;
                case enUniColorCode.ColorCode_MONO12_PACKED:
                case enUniColorCode.ColorCode_RAW12:
                    for (int x = 0; x + 1 < w; x += 2)
                    {
                        int p0 = To12(g[x], depth), p1 = To12(g[x + 1], depth);
                        data[o++] = (byte)(p0 >> 4);
                        data[o++] = (byte)(((p1 & 0x0F) << 4) | (p0 & 0x0F));
                        data[o++] = (byte)(p1 >> 4);
                    }
                    break;
                case enUniColorCode.ColorCode_RGB8:
                case enUniColorCode.ColorCode_BGR8:
                case enUniColorCode.ColorCode_RGBA32:
                    bool rgb = m_colorCode == enUniColorCode.ColorCode_RGB8;
                    for (int x = 0; x < w; x++)
                    {
                        data[o++] = (byte)((rgb ? r[x] : b[x]) >> (depth - 8));
                        data[o++] = (byte)(g[x] >> (depth - 8));
                        data[o++] = (byte)((rgb ? b[x] : r[x]) >> (depth - 8));
                        if (m_colorCode == enUniColorCode.ColorCode_RGBA32)
                            data[o++] = 255;
                    }
                    break;
                case enUniColorCode.ColorCode_RGB16:
                    for (int x = 0; x < w; x++)
                    {
                        data[o++] = (byte)(r[x] >> 8);
                        data[o++] = (byte)r[x];
                        data[o++] = (byte)(g[x] >> 8);
                        data[o++] = (byte)g[x];
                        data[o++] = (byte)(b[x] >> 8);
                        data[o++] = (byte)b[x];
                    }
                    break;
                case enUniColorCode.ColorCode_YUV444:
                case enUniColorCode.ColorCode_YUV422:
                case enUniColorCode.ColorCode_YUV411:
                    int group = m_colorCode == enUniColorCode.ColorCode_YUV444 ? 1 : m_colorCode == enUniColorCode.ColorCode_YUV422 ? 2 : 4;
                    int[] luma = new int[group];
                    for (int x = 0; x < w; x += group)
                    {
                        int u = 0, v = 0;
                        for (int i = 0; i < group; i++)
                        {
                            double rr = r[x + i] >> (depth - 8), gg = g[x + i] >> (depth - 8), bb = b[x + i] >> (depth - 8);
                            luma[i] = Byte(0.299 * rr + 0.587 * gg + 0.114 * bb);
                            u += Byte(-0.169 * rr - 0.331 * gg + 0.5 * bb + 128);
                            v += Byte(0.5 * rr - 0.419 * gg - 0.081 * bb + 128);
                        }
                        u /= group;
                        v /= group;
                        if (group == 1)
                        {
                            data[o++] = (byte)u; data[o++] = (byte)luma[0]; data[o++] = (byte)v;
                        }
                        else if (group == 2)
                        {
                            data[o++] = (byte)u; data[o++] = (byte)luma[0]; data[o++] = (byte)v; data[o++] = (byte)luma[1];
                        }
                        else
                        {
                            data[o++] = (byte)u; data[o++] = (byte)luma[0]; data[o++] = (byte)luma[1];
                            data[o++] = (byte)v; data[o++] = (byte)luma[2]; data[o++] = (byte)luma[3];
                        }
                    }
                    break;
                // Colour codes not handled above, such as MONO12, BGR16, SRGB16 or RAW12_PACKED,
                // are refused when a frame is rendered, so this stub only delivers frames in the
                // listed layouts.
                default:
                    throw Refuse(UniReturnCode.NotAvailable, "colour code " + m_colorCode + " not supported");
            }
        }

        private static int To12(int v, int depth)
        {
            return depth >= 12 ? v >> (depth - 12) : v << (12 - depth);
        }

        private static int Byte(double v)
        {
            return (int)Math.Max(0, Math.Min(255, Math.Round(v)));
        }

        /// <summary>Pixel format of the bitmaps GetImage fills for the prepared colour code.</summary>
        private static PixelFormat BitmapFormat(enUniColorCode colorCode)
        {
            switch (colorCode)
            {
                case enUniColorCode.ColorCode_MONO8:
                case enUniColorCode.ColorCode_RAW8:
                    return PixelFormat.Format8bppIndexed;
                case enUniColorCode.ColorCode_RGBA32:
                    return PixelFormat.Format32bppArgb;
                case enUniColorCode.ColorCode_MONO16:
                case enUniColorCode.ColorCode_RAW16:
                case enUniColorCode.ColorCode_RAW12:
                case enUniColorCode.ColorCode_MONO12_PACKED:
                case enUniColorCode.ColorCode_RGB16:
                    return PixelFormat.Format48bppRgb;
                default:
                    return PixelFormat.Format24bppRgb;
            }
        }

        /// <summary>Converts a native frame into a bitmap of <see cref="BitmapFormat"/>.</summary>
        private static void FrameToBitmap(byte[] frame, FrameLayout layout, Bitmap bitmap)
        {
            int w = Math.Min(bitmap.Width, (int)layout.Width), h = Math.Min(bitmap.Height, (int)layout.Height);
            PixelFormat format = BitmapFormat(layout.ColorCode);
            if (bitmap.PixelFormat != format)
                throw new ArgumentException("bitmap must be " + format, "bitmap");
            if (format == PixelFormat.Format8bppIndexed)
            {
                ColorPalette palette = bitmap.Palette;
                for (int i = 0; i < palette.Entries.Length; i++)
                    palette.Entries[i] = Color.FromArgb(i, i, i);
                bitmap.Palette = palette;
            }
            int bpp = (int)UniTransform.GetBitsPerPixel(layout.ColorCode);
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, format);
            try
            {
                int outBytes = Image.GetPixelFormatSize(format) / 8;
                byte[] row = new byte[w * outBytes];
                int[] bgr = new int[3];
                for (int y = 0; y < h; y++)
                {
                    long src = (long)y * layout.Width * bpp / 8;
                    for (int x = 0; x < w; x++)
                    {
                        DecodePixel(frame, src, x, layout, bgr);
                        if (outBytes == 1)
                            row[x] = (byte)bgr[1];
                        else if (outBytes == 6)
                        {
                            for (int c = 0; c < 3; c++)
                            {
                                int v16 = bgr[c] << (16 - (int)layout.Depth);
                                row[x * 6 + 2 * c] = (byte)v16;
                                row[x * 6 + 2 * c + 1] = (byte)(v16 >> 8);
                            }
                        }
                        else
                        {
                            for (int c = 0; c < 3; c++)
                                row[x * outBytes + c] = (byte)bgr[c];
                            if (outBytes == 4)
                                row[x * 4 + 3] = 255;
                        }
                    }
                    Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
                }
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
        }

        /// <summary>B, G, R of pixel x of the row starting at byte src, at the layout's depth.</summary>
        private static void DecodePixel(byte[] f, long src, int x, FrameLayout layout, int[] bgr)
        {
            switch (layout.ColorCode)
            {
                case enUniColorCode.ColorCode_MONO8:
                case enUniColorCode.ColorCode_RAW8:
                    Set(bgr, f[src + x], f[src + x], f[src + x]);
                    break;
                case enUniColorCode.ColorCode_MONO16:
                case enUniColorCode.ColorCode_RAW16:
                    int v = (f[src + 2 * x] << 8) | f[src + 2 * x + 1];
                    Set(bgr, v, v, v);
                    break;
                case enUniColorCode.ColorCode_RAW12:
                case enUniColorCode.ColorCode_MONO12_PACKED:
                    long j = src + x / 2 * 3;
                    int p12 = (x & 1) == 0 ? (f[j] << 4) | (f[j + 1] & 0x0F) : (f[j + 2] << 4) | (f[j + 1] >> 4);
                    Set(bgr, p12, p12, p12);
                    break;
                case enUniColorCode.ColorCode_RGB8:
                    Set(bgr, f[src + 3 * x + 2], f[src + 3 * x + 1], f[src + 3 * x]);
                    break;
                case enUniColorCode.ColorCode_BGR8:
                    Set(bgr, f[src + 3 * x], f[src + 3 * x + 1], f[src + 3 * x + 2]);
                    break;
                case enUniColorCode.ColorCode_RGBA32:
                    Set(bgr, f[src + 4 * x], f[src + 4 * x + 1], f[src + 4 * x + 2]);
                    break;
                case enUniColorCode.ColorCode_RGB16:
                    long p = src + 6 * x;
                    Set(bgr, (f[p + 4] << 8) | f[p + 5], (f[p + 2] << 8) | f[p + 3], (f[p] << 8) | f[p + 1]);
                    break;
                case enUniColorCode.ColorCode_YUV444:
                    YuvToBgr(f[src + 3 * x + 1], f[src + 3 * x], f[src + 3 * x + 2], bgr);
                    break;
                case enUniColorCode.ColorCode_YUV422:
                    long q = src + x / 2 * 4;
                    YuvToBgr(f[q + 1 + 2 * (x & 1)], f[q], f[q + 2], bgr);
                    break;
                default:
                    long s = src + x / 4 * 6;
                    YuvToBgr(f[s + s_yuv411Luma[x & 3]], f[s], f[s + 3], bgr);
                    break;
            }
        }

        /// <summary>Offsets of the four luma bytes in a U Y Y V Y Y group.</summary>
        private static readonly int[] s_yuv411Luma = { 1, 2, 4, 5 };

        private static void Set(int[] bgr, int b, int g, int r)
        {
            bgr[0] = b;
            bgr[1] = g;
            bgr[2] = r;
        }

        private static void YuvToBgr(int y, int u, int v, int[] bgr)
        {
            u -= 128;
            v -= 128;
            Set(bgr, Byte(y + 1.772 * u), Byte(y - 0.344 * u - 0.714 * v), Byte(y + 1.402 * v));
        }

        /// <summary>What a stored frame holds.</summary>
        private class FrameLayout
        {
            public enUniColorCode ColorCode;
            public uint Width, Height, Depth;
        }
    }
}
