using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;

namespace VfwWrapper
{
    /// <summary>
    /// Native declarations of Video for Windows (msvfw32, avifil32) and the helpers around them.
    /// </summary>
    internal static class Win32
    {
        #region Constants

        /// <summary>
        /// The message numbers follow the vfw.h layout: compress messages start at 0x4000, and
        /// state, configure and about messages start at 0x5000.
        /// </summary>
        private const uint ICM_COMPRESS_GET_FORMAT = 0x4004;
        private const uint ICM_COMPRESS_QUERY = 0x4006;
        private const uint ICM_GETSTATE = 0x5000;
        private const uint ICM_SETSTATE = 0x5001;
        private const uint ICM_CONFIGURE = 0x500A;
        private const uint ICM_ABOUT = 0x500B;

        /// <summary>
        /// Second parameter of ICM_CONFIGURE and ICM_ABOUT that only asks whether the dialog exists.
        /// </summary>
        private const int ICMF_QUERY = 1;

        #endregion

        #region Enums

        public enum ICMode
        {
            Compress = 1,
            Decompress = 2,
            FastDecompress = 3,
            Query = 4,
            FastCompress = 5,
            Draw = 8
        }

        [Flags]
        public enum OpenFileMode
        {
            /// <summary>
            /// Read is zero, so it is what remains when no other flag is set.
            /// </summary>
            Read = 0x0000,
            Write = 0x0001,
            ReadWrite = 0x0002,
            Create = 0x1000
        }

        [Flags]
        public enum AVIIF
        {
            AVIIF_KEYFRAME = 0x00000010
        }

        #endregion

        #region Structures

        /// <summary>
        /// size must be set to Marshal.SizeOf(COMPVARS) before the struct is passed in. The IntPtr
        /// fields make the layout differ between 32- and 64-bit processes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct COMPVARS
        {
            public int size;
            public uint flags;
            public IntPtr handle;
            public uint fccType;
            public uint fccHandler;
            public IntPtr inputFormat;
            public IntPtr outputFormat;
            public IntPtr outputBits;
            public IntPtr previousBits;
            public int frame;
            public int key;
            public int dataRate;
            public int quality;
            public int keyCount;
            public IntPtr state;
            public int stateSize;
        }

        /// <summary>
        /// With CharSet.Unicode the ByValTStr fields marshal as fixed WCHAR arrays of 16, 128 and
        /// 128. size must be set before ICInfo or ICGetInfo fills the struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct ICINFO
        {
            public int size;
            public uint fccType;
            public uint fccHandler;
            public uint flags;
            public uint version;
            public uint versionICM;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string description;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string driver;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct BITMAPINFOHEADER
        {
            public int biSize;
            public int biWidth;
            public int biHeight;
            public short biPlanes;
            public short biBitCount;
            public int biCompression;
            public int biSizeImage;
            public int biXPelsPerMeter;
            public int biYPelsPerMeter;
            public int biClrUsed;
            public int biClrImportant;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        /// <summary>
        /// This is Unicode to match AVIFileCreateStreamW; name is a fixed 64-character WCHAR array.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct AVISTREAMINFO
        {
            public int type;
            public int handler;
            public int flags;
            public int capabilities;
            public short priority;
            public short language;
            public int scale;
            public int rate;
            public int start;
            public uint length;
            public int initialFrames;
            public int suggestedBufferSize;
            public int quality;
            public int sampleSize;
            public RECT rectFrame;
            public int editCount;
            public int formatChangeCount;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string name;
        }

        #endregion

        #region msvfw32

        [DllImport("msvfw32.dll")]
        public static extern IntPtr ICLocate(uint fccType, uint fccHandler,
            ref BITMAPINFOHEADER bitmapInfoHeaderIn, IntPtr bitmapInfoHeaderOut, ICMode mode);

        [DllImport("msvfw32.dll")]
        public static extern IntPtr ICOpen(uint fccType, uint fccHandler, ICMode mode);

        [DllImport("msvfw32.dll")]
        public static extern int ICClose(IntPtr hic);

        [DllImport("msvfw32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ICInfo(uint fccType, uint index, ref ICINFO info);

        [DllImport("msvfw32.dll")]
        public static extern int ICGetInfo(IntPtr hic, ref ICINFO info, int size);

        [DllImport("msvfw32.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ICCompressorChoose(IntPtr hwnd, int uiFlags,
            ref BITMAPINFOHEADER bitmapInfoHeaderIn, IntPtr data, ref COMPVARS compVars, string title);

        /// <summary>
        /// This must succeed before any ICSeqCompressFrame call, and ICSeqCompressFrameEnd closes
        /// the sequence.
        /// </summary>
        [DllImport("msvfw32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ICSeqCompressFrameStart(ref COMPVARS compVars, ref BITMAPINFOHEADER bitmapInfoHeaderIn);

        /// <summary>
        /// size is both input and output. The returned pointer addresses compressed data held by
        /// the compressor, so it has to be written or copied before the next frame is compressed.
        /// </summary>
        [DllImport("msvfw32.dll")]
        public static extern IntPtr ICSeqCompressFrame(ref COMPVARS compVars, int uiFlags, IntPtr bits,
            [MarshalAs(UnmanagedType.Bool)] ref bool isKeyFrame, ref int size);

        [DllImport("msvfw32.dll")]
        public static extern void ICSeqCompressFrameEnd(ref COMPVARS compVars);

        [DllImport("msvfw32.dll")]
        public static extern void ICCompressorFree(ref COMPVARS compVars);

        [DllImport("msvfw32.dll")]
        private static extern IntPtr ICSendMessage(IntPtr hic, uint msg, IntPtr dw1, IntPtr dw2);

        [DllImport("msvfw32.dll")]
        private static extern IntPtr ICSendMessage(IntPtr hic, uint msg, ref BITMAPINFOHEADER dw1, IntPtr dw2);

        #endregion

        #region avifil32

        /// <summary>
        /// AVIFileInit must run before any other avifil32 call and is paired with AVIFileExit.
        /// </summary>
        [DllImport("avifil32.dll")]
        public static extern void AVIFileInit();

        [DllImport("avifil32.dll")]
        public static extern void AVIFileExit();

        /// <summary>
        /// The W entry point is named explicitly so the path is always marshalled as UTF-16.
        /// </summary>
        [DllImport("avifil32.dll", EntryPoint = "AVIFileOpenW", CharSet = CharSet.Unicode)]
        public static extern int AVIFileOpen(out IntPtr file, string path, OpenFileMode mode, IntPtr handler);

        [DllImport("avifil32.dll", EntryPoint = "AVIFileCreateStreamW")]
        public static extern int AVIFileCreateStream(IntPtr file, out IntPtr stream, ref AVISTREAMINFO streamInfo);

        [DllImport("avifil32.dll")]
        public static extern int AVIStreamSetFormat(IntPtr stream, int position,
            ref BITMAPINFOHEADER format, int formatSize);

        /// <summary>
        /// The counts are taken as IntPtr so IntPtr.Zero can be passed when they are not wanted.
        /// </summary>
        [DllImport("avifil32.dll")]
        public static extern int AVIStreamWrite(IntPtr stream, uint start, int samples,
            IntPtr buffer, int bufferSize, AVIIF flags, IntPtr samplesWritten, IntPtr bytesWritten);

        [DllImport("avifil32.dll")]
        public static extern int AVIStreamRelease(IntPtr stream);

        [DllImport("avifil32.dll")]
        public static extern int AVIFileRelease(IntPtr file);

        #endregion

        #region msvcrt

        /// <summary>
        /// count is an int. The source and destination regions must not overlap.
        /// </summary>
        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr memcpy(IntPtr destination, IntPtr source, int count);

        #endregion

        #region FourCC helpers

        /// <summary>
        /// Packs four characters into a FourCC code, first character in the lowest byte.
        /// </summary>
        public static uint mmioFOURCC(string fourCC)
        {
            // Each character is cut to its low byte, and the string must hold at least four
            // characters or indexing throws. For example, "ABCD" packs to 0x44434241.
            return (uint)(byte)fourCC[0] | ((uint)(byte)fourCC[1] << 8) |
                ((uint)(byte)fourCC[2] << 16) | ((uint)(byte)fourCC[3] << 24);
        }

        /// <summary>
        /// Unpacks a FourCC code into its four characters.
        /// </summary>
        public static string decode_mmioFOURCC(uint fcc)
        {
            char[] chars = new char[4];
            for (int i = 0; i < 4; i++)
                chars[i] = (char)((fcc >> (8 * i)) & 0xFF);
            return new string(chars);
        }

        #endregion

        #region Bitmap helpers

        /// <summary>
        /// Creates an uncompressed, bottom-up bitmap header for the given frame size and format.
        /// </summary>
        public static BITMAPINFOHEADER CreateBitmapInfoHeader(Size size, PixelFormat pixelFormat)
        {
            BITMAPINFOHEADER header = new BITMAPINFOHEADER();
            // 40 bytes, the value drivers check to recognise the plain header.
            header.biSize = Marshal.SizeOf(typeof(BITMAPINFOHEADER));
            header.biWidth = size.Width;
            // A positive height marks the rows as stored bottom-up.
            header.biHeight = size.Height;
            header.biPlanes = 1;
            header.biBitCount = (short)FormatToBitCount(pixelFormat);
            header.biCompression = 0; // BI_RGB
            header.biSizeImage = GetImageSize(size.Width, size.Height, pixelFormat);
            return header;
        }

        /// <summary>
        /// Size in bytes of an image whose rows are not padded.
        /// </summary>
        public static int GetImageSize(int width, int height, PixelFormat pixelFormat)
        {
            // The multiply comes before the divide so sub-byte formats still count, and the
            // division rounds down. For example, 640 x 480 at 24 bpp is 640 * 480 * 24 / 8 =
            // 921600 bytes. The product is plain int arithmetic.
            return width * height * FormatToBitCount(pixelFormat) / 8;
        }

        /// <summary>
        /// Bits per pixel of the pixel format.
        /// </summary>
        public static int FormatToBitCount(PixelFormat pixelFormat)
        {
            // Returns bits per pixel, for example 24 for Format24bppRgb.
            return Image.GetPixelFormatSize(pixelFormat);
        }

        #endregion

        #region ICSendMessage wrappers

        public static int ICCompressQueryInput(IntPtr hic, ref BITMAPINFOHEADER bitmapInfoHeaderIn)
        {
            // Zero (ICERR_OK) means the compressor accepts this input format; negative values are
            // ICERR_* codes.
            return (int)ICSendMessage(hic, ICM_COMPRESS_QUERY, ref bitmapInfoHeaderIn, IntPtr.Zero).ToInt64();
        }

        /// <summary>
        /// Gets the output format of the compressor. The driver first tells how large its format
        /// is, because it may write more than the bare header.
        /// </summary>
        public static BITMAPINFOHEADER ICCompressGetFormat(IntPtr hic, ref BITMAPINFOHEADER bitmapInfoHeaderIn)
        {
            int headerSize = Marshal.SizeOf(typeof(BITMAPINFOHEADER));
            // The first send passes no output buffer, so the driver replies with the byte size its
            // format needs. That size can exceed the 40-byte header, for example when a palette or
            // codec data follows it. Math.Max keeps the buffer at least one header long, so a zero
            // or negative (error) reply still leaves room for PtrToStructure to read from.
            int formatSize = Math.Max((int)ICSendMessage(hic, ICM_COMPRESS_GET_FORMAT, ref bitmapInfoHeaderIn, IntPtr.Zero).ToInt64(), headerSize);
            IntPtr format = Marshal.AllocHGlobal(formatSize);
            try
            {
                // The second send fills the buffer. Its return code is not checked, and only the
                // leading BITMAPINFOHEADER is copied out; any bytes past it are freed with the
                // buffer.
                ICSendMessage(hic, ICM_COMPRESS_GET_FORMAT, ref bitmapInfoHeaderIn, format);
                return (BITMAPINFOHEADER)Marshal.PtrToStructure(format, typeof(BITMAPINFOHEADER));
            }
            finally
            {
                Marshal.FreeHGlobal(format);
            }
        }

        public static int ICGetStateSize(IntPtr hic)
        {
            // A null buffer with size 0 makes the driver return the number of bytes its state
            // needs, which sizes the buffer for ICGetState.
            return ICGetState(hic, IntPtr.Zero, 0);
        }

        public static int ICGetState(IntPtr hic, IntPtr buffer, int size)
        {
            return (int)ICSendMessage(hic, ICM_GETSTATE, buffer, new IntPtr(size)).ToInt64();
        }

        public static int ICSetState(IntPtr hic, IntPtr buffer, int size)
        {
            return (int)ICSendMessage(hic, ICM_SETSTATE, buffer, new IntPtr(size)).ToInt64();
        }

        public static bool ICQueryConfigure(IntPtr hic)
        {
            // A window handle of -1 with ICMF_QUERY asks only whether a configure dialog exists,
            // and ICERR_OK (zero) means it does.
            return ICSendMessage(hic, ICM_CONFIGURE, new IntPtr(-1), new IntPtr(ICMF_QUERY)) == IntPtr.Zero;
        }

        public static int ICConfigure(IntPtr hic, IntPtr hwnd)
        {
            return (int)ICSendMessage(hic, ICM_CONFIGURE, hwnd, IntPtr.Zero).ToInt64();
        }

        public static bool ICQueryAbout(IntPtr hic)
        {
            // This is the same query form as ICQueryConfigure, here for the about dialog.
            return ICSendMessage(hic, ICM_ABOUT, new IntPtr(-1), new IntPtr(ICMF_QUERY)) == IntPtr.Zero;
        }

        public static int ICAbout(IntPtr hic, IntPtr hwnd)
        {
            return (int)ICSendMessage(hic, ICM_ABOUT, hwnd, IntPtr.Zero).ToInt64();
        }

        #endregion

        #region Error messages

        /// <summary>
        /// Text of an ICERR_* code or an AVIERR_* result.
        /// </summary>
        public static string GetICErrorMessage(int code)
        {
            switch (code)
            {
                // Positive ICERR_* values are status codes rather than failures.
                case 0: return "OK";
                case 1: return "Don't draw";
                case 2: return "New palette";
                case 3: return "Go to key frame";
                case 4: return "Stop drawing";
                case -1: return "Unsupported";
                case -2: return "Bad format";
                case -3: return "Out of memory";
                case -4: return "Internal error";
                case -5: return "Bad flags";
                case -6: return "Bad parameter";
                case -7: return "Bad size";
                case -8: return "Bad handle";
                case -9: return "Can't update";
                case -10: return "Aborted";
                case -100: return "Error";
                case -200: return "Bad bit depth";
                case -201: return "Bad image size";
                // AVIERR_* results are HRESULTs with the high bit set, so unchecked is needed to
                // fit them into the int switch.
                case unchecked((int)0x80044065): return "AVI: unsupported";
                case unchecked((int)0x80044066): return "AVI: bad format";
                case unchecked((int)0x80044067): return "AVI: out of memory";
                case unchecked((int)0x80044068): return "AVI: internal error";
                case unchecked((int)0x80044069): return "AVI: bad flags";
                case unchecked((int)0x8004406A): return "AVI: bad parameter";
                case unchecked((int)0x8004406B): return "AVI: bad size";
                case unchecked((int)0x8004406C): return "AVI: bad handle";
                case unchecked((int)0x8004406D): return "AVI: file read error";
                case unchecked((int)0x8004406E): return "AVI: file write error";
                case unchecked((int)0x8004406F): return "AVI: file open error";
                case unchecked((int)0x80044070): return "AVI: compressor error";
                case unchecked((int)0x80044071): return "AVI: no compressor";
                case unchecked((int)0x80044072): return "AVI: read only";
                case unchecked((int)0x80044073): return "AVI: no data";
                case unchecked((int)0x80044074): return "AVI: buffer too small";
                case unchecked((int)0x80044075): return "AVI: can't compress";
                case unchecked((int)0x800440C6): return "AVI: aborted by user";
                case unchecked((int)0x800440C7): return "AVI: error";
                default: return "Unknown error";
            }
        }

        #endregion
    }
}
