using System;
using System.Drawing;
using System.IO;
using System.Text;
using AlliedVisionTech.UniFoundationNet;
using AlliedVisionTech.UniTransformNet;

namespace SelviNex
{
    /// <summary>
    /// Writes raw display data deeper than 8 bit as an uncompressed TIFF with 16 bits per sample:
    /// one sample per pixel for mono and raw data, three for RGB. Values are shifted to the top of
    /// the 16 bits, so a 12-bit image uses the full range. The description (the camera name) goes
    /// into the ImageDescription tag.
    /// </summary>
    internal class TiffEncoder
    {
        private Size m_imageSize;
        private UniTransportFormatInfo m_formatInfo;
        private byte[] m_imageData;
        private string m_description;

        public TiffEncoder(Size imageSize, UniTransportFormatInfo formatInfo, byte[] imageData, string description)
        {
            m_imageSize = imageSize;
            m_formatInfo = formatInfo;
            m_imageData = imageData;
            m_description = description;
        }

        public void Write(BinaryWriter writer)
        {
            int pixelCount = m_imageSize.Width * m_imageSize.Height;
            if (pixelCount <= 0 || m_imageData == null)
                throw new ArgumentException("No image data.");

            // The stored bits per pixel tell the layout: 16 = one 16-bit sample, 12 = two pixels
            // packed in three bytes, 48 = three 16-bit samples.
            long bitsPerPixel = (long)m_imageData.Length * 8 / pixelCount;
            int samplesPerPixel = bitsPerPixel >= 36 ? 3 : 1;
            ushort[] samples = bitsPerPixel == 12 ? UnpackTwelveBit(pixelCount) : ReadSixteenBit(pixelCount * samplesPerPixel);

            int shift = 0;
            if (bitsPerPixel == 12)
                shift = 4;
            else if (m_formatInfo.Alignment == enUniAlignment.LsbAligned && m_formatInfo.BitDepth < 16)
                shift = 16 - (int)m_formatInfo.BitDepth;

            byte[] description = Encoding.ASCII.GetBytes(m_description + "\0");
            const int entryCount = 11;
            int ifdOffset = 8;
            int ifdSize = 2 + entryCount * 12 + 4;
            int bitsPerSampleOffset = ifdOffset + ifdSize;
            int descriptionOffset = bitsPerSampleOffset + 6;
            int dataOffset = descriptionOffset + description.Length;
            if ((dataOffset & 1) != 0)
                dataOffset++;

            // Header: little-endian byte order, magic number, first IFD.
            writer.Write((byte)'I');
            writer.Write((byte)'I');
            writer.Write((ushort)42);
            writer.Write((uint)ifdOffset);

            writer.Write((ushort)entryCount);
            WriteEntry(writer, 256, 4, 1, (uint)m_imageSize.Width);            // ImageWidth
            WriteEntry(writer, 257, 4, 1, (uint)m_imageSize.Height);           // ImageLength
            if (samplesPerPixel == 1)
                WriteEntry(writer, 258, 3, 1, 16);                             // BitsPerSample
            else
                WriteEntry(writer, 258, 3, 3, (uint)bitsPerSampleOffset);
            WriteEntry(writer, 259, 3, 1, 1);                                  // Compression: none
            WriteEntry(writer, 262, 3, 1, samplesPerPixel == 3 ? 2u : 1u);     // Photometric: RGB / BlackIsZero
            WriteEntry(writer, 270, 2, (uint)description.Length, (uint)descriptionOffset); // ImageDescription
            WriteEntry(writer, 273, 4, 1, (uint)dataOffset);                   // StripOffsets
            WriteEntry(writer, 277, 3, 1, (uint)samplesPerPixel);              // SamplesPerPixel
            WriteEntry(writer, 278, 4, 1, (uint)m_imageSize.Height);           // RowsPerStrip
            WriteEntry(writer, 279, 4, 1, (uint)(samples.Length * 2));         // StripByteCounts
            WriteEntry(writer, 284, 3, 1, 1);                                  // PlanarConfiguration: chunky
            writer.Write((uint)0);

            writer.Write((ushort)16);
            writer.Write((ushort)16);
            writer.Write((ushort)16);
            writer.Write(description);
            if (writer.BaseStream.Position < dataOffset)
                writer.Write((byte)0);

            foreach (ushort sample in samples)
                writer.Write((ushort)(sample << shift));
        }

        private static void WriteEntry(BinaryWriter writer, ushort tag, ushort type, uint count, uint value)
        {
            writer.Write(tag);
            writer.Write(type);
            writer.Write(count);
            writer.Write(value);
        }

        private ushort[] ReadSixteenBit(int count)
        {
            bool bigEndian = m_formatInfo.Endianness == enUniEndianness.BigEndian;
            ushort[] samples = new ushort[count];
            for (int i = 0; i < count; i++)
            {
                byte first = m_imageData[2 * i];
                byte second = m_imageData[2 * i + 1];
                samples[i] = bigEndian ? (ushort)((first << 8) | second) : (ushort)((second << 8) | first);
            }
            return samples;
        }

        /// <summary>
        /// Three bytes hold two pixels: P0[11:4], P1[3:0] P0[3:0], P1[11:4].
        /// </summary>
        private ushort[] UnpackTwelveBit(int count)
        {
            ushort[] samples = new ushort[count];
            for (int i = 0; i + 1 < count; i += 2)
            {
                int b = i / 2 * 3;
                samples[i] = (ushort)((m_imageData[b] << 4) | (m_imageData[b + 1] & 0x0F));
                samples[i + 1] = (ushort)((m_imageData[b + 2] << 4) | (m_imageData[b + 1] >> 4));
            }
            return samples;
        }
    }
}
