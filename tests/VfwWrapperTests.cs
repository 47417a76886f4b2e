/*
 * Checks the VfwWrapper library against real output and the installed compressors. The first test
 * writes a 24-bit bitmap as several AVI frames, then reads the file's bytes and walks the RIFF
 * structure: header, main header counts and size, one raw chunk per frame, then the index. The
 * second test lists compressors, selects one by FourCC, and round-trips an altered configuration
 * through Create. It expects exactly one 24-bit compressor to be installed.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using VfwWrapper;
using Xunit;

namespace Tests
{
    public class VfwWrapperTests
    {
        [Fact]
        public void AviWriter_WritesEveryFrameOfTheBitmap()
        {
            const int width = 8, height = 4, frameCount = 3;
            // A fresh GUID per run keeps parallel or repeated runs from sharing one file.
            string path = Path.Combine(Path.GetTempPath(), "vfw-" + Guid.NewGuid() + ".avi");
            byte[] avi;
            using (Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb))
            {
                // Each channel stays within a byte: x*30 reaches 210 and y*60 reaches 180.
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                        bitmap.SetPixel(x, y, Color.FromArgb(x * 30, y * 60, 7));

                using (AviWriter writer = new AviWriter())
                {
                    writer.Open(path, bitmap.Size, PixelFormat.Format24bppRgb, frameCount, 25.0);
                    for (int i = 0; i < frameCount; i++)
                        writer.WriteFrame(bitmap);
                    writer.Close();
                }
                // The file is read only after the writer is closed and disposed, so the header
                // counts are final.
                avi = File.ReadAllBytes(path);
                File.Delete(path);
            }

            Assert.Equal("RIFF", Encoding.ASCII.GetString(avi, 0, 4));
            // The RIFF size field excludes the 8 bytes of the tag and the size field itself.
            Assert.Equal(avi.Length - 8, BitConverter.ToInt32(avi, 4));
            Assert.Equal("AVI ", Encoding.ASCII.GetString(avi, 8, 4));
            // Adding 8 skips the chunk tag and size. The main header then holds total frames at
            // 16, width at 32 and height at 36.
            int avih = IndexOf(avi, "avih") + 8;
            Assert.Equal(frameCount, BitConverter.ToInt32(avi, avih + 16));
            Assert.Equal(width, BitConverter.ToInt32(avi, avih + 32));
            Assert.Equal(height, BitConverter.ToInt32(avi, avih + 36));

            // Each frame is a bottom-up DIB of BGR pixels.
            int pos = IndexOf(avi, "movi") + 4, frames = 0;
            // Stream 0's chunks carry 96 bytes each (8×4×3). Rows of 24 bytes need no 4-byte
            // padding, and the even size needs no RIFF pad byte, so chunks follow back to back.
            for (; Encoding.ASCII.GetString(avi, pos, 4) == "00db"; frames++, pos += 8 + width * height * 3)
            {
                Assert.Equal(width * height * 3, BitConverter.ToInt32(avi, pos + 4));
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        // Row y is stored at height-1-y, so image row 0 is the last row of the
                        // chunk.
                        int pixel = pos + 8 + ((height - 1 - y) * width + x) * 3;
                        Assert.Equal(new byte[] { 7, (byte)(y * 60), (byte)(x * 30) }, new[] { avi[pixel], avi[pixel + 1], avi[pixel + 2] });
                    }
            }
            Assert.Equal(frameCount, frames);
            // The index must follow the last frame chunk directly.
            Assert.Equal("idx1", Encoding.ASCII.GetString(avi, pos, 4));
        }

        [Fact]
        public void VideoCompressor_ListsSelectsAndRestoresTheInstalledCompressor()
        {
            VideoCompressorInfo listed = Assert.Single(VideoCompressor.ListAvailable(PixelFormat.Format24bppRgb));
            Assert.NotEmpty(listed.ShortName);
            Assert.Empty(VideoCompressor.ListAvailable(PixelFormat.Format8bppIndexed));

            using (VideoCompressor compressor = VideoCompressor.Select(listed.FourCC, PixelFormat.Format24bppRgb))
            {
                Assert.Equal("SNST", compressor.FourCC);
                byte[] configuration = compressor.Configuration;
                // The last byte is flipped before Create, and the next assertion expects the
                // restored compressor to report those altered bytes.
                configuration[configuration.Length - 1] ^= 0x5A;
                using (VideoCompressor restored = VideoCompressor.Create(configuration))
                {
                    Assert.Equal("SNST", restored.FourCC);
                    Assert.Equal(configuration, restored.Configuration);
                }
            }
            Assert.Throws<VfwWrapperException>(() => VideoCompressor.Select("ZZZZ", PixelFormat.Format24bppRgb));
        }

        private static int IndexOf(byte[] data, string fourCC)
        {
            // ASCII decoding maps each byte to one char, so the string index equals the byte
            // offset. Only the first match is returned.
            return Encoding.ASCII.GetString(data).IndexOf(fourCC, StringComparison.Ordinal);
        }
    }
}
