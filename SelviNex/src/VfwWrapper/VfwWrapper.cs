using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.IO;

namespace VfwWrapper
{
    /// <summary>
    /// Wraps video compressor call interface.
    /// </summary>
    public class VideoCompressor : IDisposable
    {
        #region Public constructors

        /// <summary>
        /// Creates a new DIB video compressor.
        /// </summary>
        /// <param name="pixelFormat">Input pixel format</param>
        public VideoCompressor(PixelFormat pixelFormat)
        {
            m_pixelFormat = pixelFormat;
            m_compVars = new Win32.COMPVARS();
            // The size field must hold the struct size before the structure is passed to the
            // compressor functions.
            m_compVars.size = Marshal.SizeOf(typeof(Win32.COMPVARS));
            m_compVars.fccType = Win32.mmioFOURCC("vidc");
            // A new compressor starts as "DIB ", meaning uncompressed, with no driver handle until
            // Select or ShowChooseDialog loads one.
            m_compVars.fccHandler = Win32.mmioFOURCC("DIB ");
            m_compVars.flags = 1;
            m_compVars.quality = -1;
        }


        /// <summary>
        /// Destructor
        /// </summary>
        ~VideoCompressor()
        {
            Dispose(false);
        }

        #endregion

        #region Public static methods

        /// <summary>
        /// Select a video compressor to use.
        /// </summary>
        /// <param name="fccHandler">Handler of video compressor</param>
        /// <param name="pixelFormat">Input pixel format</param>
        /// <returns>Instance of compressor with selected compressor already loaded.</returns>
        public static VideoCompressor Select(string fccHandler, PixelFormat pixelFormat)
        {
            VideoCompressor compressor = new VideoCompressor(pixelFormat);

            // "DIB " in any letter case means uncompressed output. No driver is opened, so the
            // handle stays zero and CanCompress is false.
            if (fccHandler.ToUpper() != "DIB ")
            {
                Win32.BITMAPINFOHEADER bitmapInfoHeader = Win32.CreateBitmapInfoHeader(DefaultSize, pixelFormat);
                // The lookup uses the DefaultSize header, so a driver is chosen by pixel format
                // only, before the real frame size is known.
                IntPtr compDriverHandle = Win32.ICLocate(
                    Win32.mmioFOURCC("vidc"), 
                    Win32.mmioFOURCC(fccHandler), 
                    ref bitmapInfoHeader,
                    IntPtr.Zero,
                    Win32.ICMode.Compress);

                if (compDriverHandle == IntPtr.Zero)
                    throw new VfwWrapperException("Unable to select a compressor for '" + fccHandler +
                        "' and pixel format " + pixelFormat + ".", "ICLocate", 0);

                compressor.m_compVars.handle = compDriverHandle;
                compressor.GetCompressorInfo();

                // Check type of returned compressor
                if (Win32.decode_mmioFOURCC(compressor.m_info.fccType).ToLower() != "vidc")
                    throw new VfwWrapperException(
                        "Selected compressor is not of type 'vidc'.", "ICLocate", 0);

                // Check FourCC
                if (Win32.decode_mmioFOURCC(compressor.m_info.fccHandler).ToLower() != fccHandler.ToLower())
                    throw new VfwWrapperException(
                        "Selected compressor has different handler '" + Win32.decode_mmioFOURCC(compressor.m_info.fccHandler) +
                        "', requested was '" + fccHandler + "'.", "ICLocate", 0);

                // This takes the handler code as the driver reports it, so FourCC and
                // Configuration both show the driver's own value.
                compressor.m_compVars.fccHandler = compressor.m_info.fccHandler;
            }

            return compressor;
        }


        /// <summary>
        /// Create and configure a video compressor previously serialized to a byte array.
        /// </summary>
        /// <param name="configurationData">Serialized video compressor.</param>
        public static VideoCompressor Create(byte[] configurationData)
        {
            // The data must hold at least the 12-byte header: pixel format, FourCC type and FourCC
            // handler. Exactly 12 bytes means there is no driver state to restore.
            if (configurationData.Length < (3 * sizeof(uint)))
                throw new ArgumentException("Invalid configuration data.", "configurationData");

            // These offsets (0, 4, 8, then state from 12) mirror the write order in the
            // Configuration getter. Both sides use BitConverter, so the byte order matches on the
            // same machine.
            PixelFormat pixelFormat = (PixelFormat)BitConverter.ToUInt32(configurationData, 0);
            uint fccType = BitConverter.ToUInt32(configurationData, 4) ;
            uint fccHandler = BitConverter.ToUInt32(configurationData, 8);

            byte[] stateData = new byte[configurationData.Length - 12];
            Array.Copy(configurationData, 12, stateData, 0, stateData.Length);

            // The type is checked before Select, so data without a "vidc" type is rejected without
            // opening a driver.
            if (Win32.decode_mmioFOURCC(fccType).ToLower() != "vidc")
                throw new ArgumentException("Invalid configuration data.", "configurationData");

            // Select opens a fresh driver handle, and the saved state is applied only to that
            // handle. A "DIB " configuration carries no state, so the state block below is skipped
            // for it.
            VideoCompressor videoCompressor = Select(Win32.decode_mmioFOURCC(fccHandler), pixelFormat);
            if (stateData.Length > 0)
            {
                unsafe
                {
                    // The state array stays pinned while the driver reads it through the raw
                    // pointer.
                    fixed (byte* stateDataPtr = stateData)
                    {
                        IntPtr stateDataIntPtr = new IntPtr(stateDataPtr);
                        int returnValue = Win32.ICSetState(
                            videoCompressor.m_compVars.handle, 
                            stateDataIntPtr, 
                            stateData.Length);

                        if (returnValue < 0)
                            throw new VfwWrapperException("Unable to set state data.", "ICSetStateSize",
                                returnValue);
                    }
                }
            }

            return videoCompressor;
        }
        

        /// <summary>
        /// Query installed video compressors which are capable to compress data of given pixel format.
        /// </summary>
        /// <param name="pixelFormat">Video pixel format.</param>
        /// <returns>List of installed video compressors.</returns>
        public static VideoCompressorInfo[] ListAvailable(PixelFormat pixelFormat)
        {
            // Driver indices are tried from 0 upward until ICInfo fails. Drivers that cannot be
            // opened, that reject the input format, or that return no info are skipped. Every
            // opened handle is closed on each path. If no driver qualifies, the result is an empty
            // array.
            List<VideoCompressorInfo> list = new List<VideoCompressorInfo>();

            // Bitmap info header for compression format lookup
            Win32.BITMAPINFOHEADER bitmapInfoHeader = Win32.CreateBitmapInfoHeader(
                DefaultSize, pixelFormat);

            // Container for info about installed compressor
            Win32.ICINFO icinfo = new Win32.ICINFO();

            // Enumerate all compressors installed that ...
            uint index = 0;
            while (true)
            {
                bool returnValue = Win32.ICInfo(Win32.mmioFOURCC("vidc"), index, ref icinfo);
                if (!returnValue)
                    break;

                // Try to open them ...
                IntPtr compressor = Win32.ICOpen(icinfo.fccType, icinfo.fccHandler, Win32.ICMode.Query);
                if (compressor != IntPtr.Zero)
                {
                    // ... and can compress given format.
                    int queryResult = Win32.ICCompressQueryInput(compressor, ref bitmapInfoHeader);
                    // Zero means the driver accepts the input format; any other value drops it
                    // from the list.
                    if (queryResult != 0)
                        Win32.ICClose(compressor);
                    else
                    {
                        // Get more infos and add to list
                        queryResult = Win32.ICGetInfo(compressor, ref icinfo, Marshal.SizeOf(icinfo));
                        if (queryResult == 0)
                            Win32.ICClose(compressor);
                        else
                        {
                            VideoCompressorInfo info = new VideoCompressorInfo(icinfo);
                            list.Add(info);
                            Win32.ICClose(compressor);
                        }
                    }
                }

                index += 1;
            }

            return list.ToArray();
        }
        #endregion
        
        #region Public properties

        /// <summary>
        /// Input pixel format.
        /// </summary>
        public PixelFormat PixelFormat
        {
            get
            {
                return m_pixelFormat;
            }
        }


        /// <summary>
        /// Size of input frame. Must be set before starting compression.
        /// </summary>
        public Size FrameSize
        {
            get
            {
                return m_frameSize;
            }
            set
            {
                m_frameSize = value;
            }
        }


        /// <summary>
        /// FourCC of this video compressor.
        /// </summary>
        public string FourCC
        {
            get
            {
                return Win32.decode_mmioFOURCC(m_compVars.fccHandler);
            }
        }
        
        
        /// <summary>
        /// Specifies if video compression is actually available.
        /// </summary>
        public bool CanCompress
        {
            get
            {
                return m_compVars.handle != IntPtr.Zero;
            }
        }

        /// <summary>
        /// Does this video compressor has a configuration dialog, that can be shown to the user?
        /// </summary>
        public bool HasConfigurationDialog
        {
            get
            {
                return this.CanCompress && Win32.ICQueryConfigure(m_compVars.handle);
            }
        }

        /// <summary>
        /// Does this video compressor has an about dialog, that can be shown to the user?
        /// </summary>
        public bool HasAboutDialog
        {
            get
            {
                return this.CanCompress && Win32.ICQueryAbout(m_compVars.handle);
            }
        }

        /// <summary>
        /// Short name of this video compressor.
        /// </summary>
        public string ShortName
        {
            get
            {
                return m_info.name;
            }
        }


        /// <summary>
        /// Long name of this video compressor.
        /// </summary>
        public string LongName
        {
            get
            {
                return m_info.description;
            }
        }


        /// <summary>
        /// Path of driver for this video compressor.
        /// </summary>
        public string DriverPath
        {
            get
            {
                return m_info.driver;
            }
        }


        /// <summary>
        /// An internal fourCC property required for video output creation.
        /// </summary>
        internal uint FccHandler
        {
            get
            {
                return m_compVars.fccHandler;
            }
        }

        /// <summary>
        /// A byte array containing compressor configuration.
        /// The field is not available after invoking the Start() method.
        /// Use the static method Create() for restoring the compressor configuration.
        /// </summary>
        public Byte[] Configuration
        {
            get
            {
                // After Start the state is no longer read, so the configuration must be saved
                // before compression begins.
                if (m_compressionStarted)
                    throw new InvalidOperationException("Can not get configuration after compression started.");

                // Total configuration data contains 
                // - 4 bytes pixel format
                // - 4 bytes FourCC type
                // - 4 bytes FourCC handler
                // - state data

                // Pixel format
                byte[] pixelFormatData = BitConverter.GetBytes(
                    (uint)m_pixelFormat);

                // FourCC type
                byte[] fccType = BitConverter.GetBytes(
                    m_compVars.fccType);

                // FourCC handler
                byte[] fccHandler = BitConverter.GetBytes(
                    m_compVars.fccHandler);

                // State data
                int stateDataLength;
                byte[] stateData;
                if (this.CanCompress)
                {
                    // Retrieve state data size
                    stateDataLength = Win32.ICGetStateSize(m_compVars.handle);
                    // A negative value is an error code and is passed on in the exception.
                    if (stateDataLength < 0)
                        throw new VfwWrapperException("Unable to get size of state data.", "ICGetStateSize",
                            stateDataLength);

                    // The buffer is freed in the finally block, including when ICGetState fails.
                    IntPtr stateDataPtr = Marshal.AllocHGlobal(stateDataLength);
                    try
                    {
                        // Retrieve state data
                        int returnValue = Win32.ICGetState(m_compVars.handle, stateDataPtr, stateDataLength);
                        if (returnValue < 0)
                            throw new VfwWrapperException("Unable to get state data.", "ICGetState", returnValue);

                        // Convert to byte array
                        stateData = new byte[stateDataLength];
                        Marshal.Copy(stateDataPtr, stateData, 0, stateDataLength);
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(stateDataPtr);
                    }
                }
                else
                    stateData = new byte[0];

                // Concatenate all to one array
                byte[] data = new byte[
                    pixelFormatData.Length
                    + fccType.Length
                    + fccHandler.Length
                    + stateData.Length];

                // The write order here must stay in step with the offsets read in Create. For
                // example, 40 bytes of state produce a 52-byte array.
                int index = 0;
                Array.Copy(pixelFormatData, 0, data, index, pixelFormatData.Length);
                index += pixelFormatData.Length;
                Array.Copy(fccType, 0, data, index, fccType.Length);
                index += fccType.Length;
                Array.Copy(fccHandler, 0, data, index, fccHandler.Length);
                index += fccHandler.Length;
                Array.Copy(stateData, 0, data, index, stateData.Length);
                index += stateData.Length;

                return data;
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Shows the selection dialog and allows the user to select a compressor.
        /// </summary>
        /// <returns>True, if a compressor was choosen from the dialog, false otherwise - 
        /// for example, because the dialog was aborted by the user.</returns>
        public bool ShowChooseDialog()
        {
            return this.ShowChooseDialog(null);
        }
        
        
        /// <summary>
        /// Shows the selection dialog and allows the user to select a compressor.
        /// </summary>
        /// <param name="parentForm">Parent form of selection dialog</param>
        /// <returns>True, if a compressor was choosen from the dialog, false otherwise - 
        /// for example, because the dialog was aborted by the user.</returns>
        public bool ShowChooseDialog(Form parentForm)
        {
            if (m_compressionStarted)
                throw new InvalidOperationException("Compression already started.");

            // Bitmap info header for compression format lookup
            Win32.BITMAPINFOHEADER bitmapInfoHeader = Win32.CreateBitmapInfoHeader(
                DefaultSize, m_pixelFormat);

            // Show compressor selection dialog
            IntPtr parentHandle = ((parentForm != null) ? parentForm.Handle : IntPtr.Zero);
            // The dialog writes its choice into m_compVars, which may replace both the handle and
            // the handler.
            bool returnValue = Win32.ICCompressorChoose(
                parentHandle, 0,
                ref bitmapInfoHeader, IntPtr.Zero,
                ref m_compVars, "Select compressor...");

            // If the chosen entry leaves the handle zero, GetCompressorInfo does nothing and the
            // name properties keep their earlier values.
            if (returnValue)
            {
                // Read state of compressor
                this.GetCompressorInfo();
            }
                

            return returnValue;
        }
        
        
        /// <summary>
        /// Shows the configuration dialog of this video compressor.
        /// </summary>
        public void ShowConfigurationDialog()
        {
            ShowConfigurationDialog(null);
        }

        
        /// <summary>
        /// Shows the configuration dialog of this video compressor.
        /// </summary>
        /// <param name="parentForm">Parent form of configuration dialog</param>
        public void ShowConfigurationDialog(Form parentForm)
        {
            if (m_compressionStarted)
                throw new InvalidOperationException("Compression already started.");

            IntPtr parentHandle = ((parentForm != null) ? parentForm.Handle : IntPtr.Zero);
            int returnValue = Win32.ICConfigure(
                m_compVars.handle, parentHandle);

            // Both 0 and 1 count as success; only other values raise an exception.
            if (returnValue != 0 && returnValue != 1)
                throw new VfwWrapperException("Unable to show configuration dialog.", "ICConfigure", returnValue);
        }


        /// <summary>
        /// Shows the about dialog of this video compressor.
        /// </summary>
        public void ShowAboutDialog()
        {
            ShowAboutDialog(null);
        }
        

        /// <summary>
        /// Shows the about dialog of this video compressor.
        /// </summary>
        /// <param name="parentForm">Parent form of about dialog</param>
        public void ShowAboutDialog(Form parentForm)
        {
            IntPtr parentHandle = ((parentForm != null) ? parentForm.Handle : IntPtr.Zero);
            int returnValue = Win32.ICAbout(
                m_compVars.handle, parentHandle);

            if (returnValue != 0)
                throw new VfwWrapperException("Unable to show about dialog.", "ICConfigure", returnValue);
        }


        /// <summary>
        /// Gets output format description for compressed stream.
        /// </summary>
        /// <returns>Bitmap information header for compressed stream</returns>
        internal Win32.BITMAPINFOHEADER GetOutputFormat()
        {
            // The output format can only be queried before Start, and only after FrameSize is set.
            if (m_compressionStarted)
                throw new InvalidOperationException("Compression already started.");

            if (m_frameSize.IsEmpty)
                throw new InvalidOperationException("Frame size must be set before getting output format.");

            Win32.BITMAPINFOHEADER bitmapInfoHeader = Win32.CreateBitmapInfoHeader(
                m_frameSize, m_pixelFormat);

            // Without a driver, the input header is returned unchanged, so the output is the
            // uncompressed input format.
            if (this.CanCompress)
            {
                return Win32.ICCompressGetFormat(
                    m_compVars.handle, ref bitmapInfoHeader);
            }
            else
                return bitmapInfoHeader;
        }
        
        
        /// <summary>
        /// Starts the compression process.
        /// </summary>
        internal void Start()
        {
            if (m_compressionStarted)
                throw new InvalidOperationException("Compression already started.");

            // Without a driver, Start only sets the flag, and a frame size is not required.
            if (this.CanCompress)
            {
                if (m_frameSize.IsEmpty)
                    throw new InvalidOperationException("Frame size must be set before starting compression.");

                // Input format
                Win32.BITMAPINFOHEADER bitmapInfoHeader = Win32.CreateBitmapInfoHeader(
                    m_frameSize, m_pixelFormat);

                // Start compression
                bool returnValue = Win32.ICSeqCompressFrameStart(
                    ref m_compVars, ref bitmapInfoHeader);

                if (!returnValue)
                    throw new VfwWrapperException("Start compression failed.", "ICSeqCompressFrameStart", 0);
            }

            // The flag is set only after a successful start, so a failed start leaves the
            // compressor usable for another attempt.
            m_compressionStarted = true;
        }
        
        
        /// <summary>
        /// Compresses a frame of data.
        /// </summary>
        /// <param name="dataPtr">Pointer to input frame data</param>
        /// <param name="compressedDataLength">Length of compressed frame returned by compressor</param>
        /// <param name="isKeyFrame">Marked, if compressed frame is a key frame.</param>
        internal IntPtr CompressData(IntPtr dataPtr, out int compressedDataLength, out bool isKeyFrame)
        {
            if (!m_compressionStarted)
                throw new InvalidOperationException("Compression must be started before data can be compressed.");

            // Frames can be compressed only when a driver is loaded; a "DIB " compressor always
            // throws here.
            if (!this.CanCompress)
                throw new InvalidOperationException("Compressor can not compress data.");

            isKeyFrame = false;
            // On input this value is the upper limit for the compressed frame size, so
            // Int32.MaxValue sets no limit. On return it holds the actual compressed length.
            compressedDataLength = Int32.MaxValue;

            IntPtr returnValue = Win32.ICSeqCompressFrame(
                ref m_compVars, 0, dataPtr, ref isKeyFrame, ref compressedDataLength);

            if (returnValue == IntPtr.Zero)
                throw new VfwWrapperException("Compressing data failed.", "ICSeqCompressFrame", 0);

            return returnValue;
        }


        /// <summary>
        /// Stop the compression process.
        /// </summary>
        internal void Stop()
        {
            // Calling Stop more than once ends the sequence only once.
            if (m_compressionStarted)
            {
                Win32.ICSeqCompressFrameEnd(ref m_compVars);

                m_compressionStarted = false;
            }
        }

        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Standard dispose method of IDisposable pattern.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Buisness logic

        /// <summary>
        /// Standard dispose method of IDisposable pattern.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                // Stop runs only on explicit disposal. The finalizer path frees the compressor
                // without ending the compression sequence.
                if (disposing)
                {
                    // Release managed resources.
                    this.Stop();
                }

                if (m_compVars.handle != IntPtr.Zero)
                {
                    Win32.ICCompressorFree(ref m_compVars);

                    // Zeroing the handle makes CanCompress false after disposal and keeps the
                    // handle from being freed twice.
                    m_compVars.handle = IntPtr.Zero;
                }

                m_disposed = true;
            }
        }


        /// <summary>
        /// Gets the compressor info of the currently selected compressor.
        /// </summary>
        private void GetCompressorInfo()
        {
            if (this.CanCompress)
            {
                m_info = new Win32.ICINFO();

                int sizeOfInfo = Marshal.SizeOf(typeof(Win32.ICINFO));
                int returnValue = Win32.ICGetInfo(
                    m_compVars.handle, ref m_info, sizeOfInfo);

                // ICGetInfo returns the number of bytes it filled, so zero or less is treated as
                // failure.
                if (returnValue <= 0)
                    throw new VfwWrapperException("Unable to get compressor infos.", "ICGetInfo", returnValue);
            }
        }

        #endregion

        #region Private data members
        
        /// <summary>
        /// Holds this instance already disposed?
        /// </summary>
        private bool m_disposed = false;

        /// <summary>
        /// Default size is used for media type and compressor selection.
        /// </summary>
        private static readonly Size DefaultSize = new Size(5000, 5000);

        /// <summary>
        /// Input pixel format.
        /// </summary>
        private PixelFormat m_pixelFormat;

        /// <summary>
        /// Structure holding the handle to the compressor, its format and flags.
        /// </summary>
        private Win32.COMPVARS m_compVars;

        /// <summary>
        /// Information of current video compressor.
        /// </summary>
        private Win32.ICINFO m_info;

        /// <summary>
        /// Remembers if compression already started.
        /// </summary>
        private bool m_compressionStarted = false;
        
        /// <summary>
        /// Actual size of video frames.
        /// </summary>
        private Size m_frameSize = Size.Empty;
        #endregion
    }

    #region AVI2.0 stuff

    /// <summary>
    /// Implements the methods for writing data to an AVI file.
    /// </summary>
    public class AviWriter : IDisposable
    {
        #region Public constructors

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public AviWriter()
        {
            // Every instance calls AVIFileInit once, balanced by the single AVIFileExit in
            // Dispose. Each writer must therefore be disposed or finalized.
            Win32.AVIFileInit();
        }


        /// <summary>
        /// Destructor
        /// </summary>
        ~AviWriter()
        {
            Dispose(false);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Indicates if an output file is opened for writing.
        /// </summary>
        public bool IsFileOpen
        {
            get
            {
                return m_aviFileHandle != IntPtr.Zero;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Opens an AVI file for writing.
        /// </summary>
        /// <param name="outputFilePath">Path of AVI file, which should be created</param>
        /// <param name="frameSize">Size of AVI frames in pixel.</param>
        /// <param name="pixelFormat">Pixel format of AVI frames.</param>
        /// <param name="frameCount">Number of frames in this AVI file</param>
        /// <param name="framesPerSecond">Number of frames per second</param>
        public void Open(string outputFilePath, 
            Size frameSize, PixelFormat pixelFormat,
            uint frameCount, double framesPerSecond)
        {
            if (IsFileOpen)
                throw new InvalidOperationException("Writer is already opened.");

            // Size of a single frame
            int frameSizeInBytes = Win32.GetImageSize(frameSize.Width, frameSize.Height, pixelFormat);

            // Bitmap information header
            Win32.BITMAPINFOHEADER bitmapInfoHeader = Win32.CreateBitmapInfoHeader(
                frameSize, pixelFormat);

            // Create output file ...
            File.Delete(outputFilePath);
            int returnValue = Win32.AVIFileOpen(
                out m_aviFileHandle, outputFilePath,
                Win32.OpenFileMode.Write | Win32.OpenFileMode.Create, IntPtr.Zero);

            if (returnValue < 0)
                throw new VfwWrapperException("Cannot open '" + outputFilePath + "'.", "AVIFileOpen", returnValue);

            // ... and create video stream.
            Win32.AVISTREAMINFO streamInfo = new Win32.AVISTREAMINFO();
            streamInfo.type = (int)Win32.mmioFOURCC("vids");
            // The stream is declared uncompressed, so every frame written must be raw DIB data
            // that matches the header set below.
            streamInfo.handler = (int)Win32.mmioFOURCC("DIB ");
            streamInfo.flags = 0;
            streamInfo.capabilities = 0;
            streamInfo.priority = 0;
            streamInfo.language = 0;
            // The frame rate is stored as rate / scale. With a scale of 1000, 29.97 fps becomes
            // 29970 / 1000. The cast truncates, so any digits after the third decimal are lost.
            streamInfo.scale = 1000;
            streamInfo.rate = (int)(1000 * framesPerSecond);
            streamInfo.start = 0;
            streamInfo.length = frameCount;
            streamInfo.initialFrames = 0;
            streamInfo.suggestedBufferSize = 0;
            streamInfo.quality = 0;
            // Each sample is one whole frame of the size computed above.
            streamInfo.sampleSize = frameSizeInBytes;
            streamInfo.rectFrame.left = 0;
            streamInfo.rectFrame.right = frameSize.Width;
            streamInfo.rectFrame.top = 0;
            streamInfo.rectFrame.bottom = frameSize.Height;
            streamInfo.editCount = 0;
            streamInfo.formatChangeCount = 0;
            streamInfo.name = "A";

            returnValue = Win32.AVIFileCreateStream(
                m_aviFileHandle, out m_aviStreamHandle, ref streamInfo);
            if (returnValue < 0)
                throw new VfwWrapperException("Create stream failed.", "AVIFileCreateStream", returnValue);

            // Stream format
            returnValue = Win32.AVIStreamSetFormat(
                m_aviStreamHandle, 0, ref bitmapInfoHeader, Marshal.SizeOf(typeof(Win32.BITMAPINFOHEADER)));
            if (returnValue < 0)
                throw new VfwWrapperException("Set stream format failed.", "AVIStreamSetFormat", returnValue);

            // The buffer holds exactly one frame of the size and format given to Open. It is
            // released in Close.
            m_frameBuffer = Marshal.AllocHGlobal(frameSizeInBytes);
            m_frameIndex = 0;
        }


        /// <summary>
        /// Writes a frame to AVI file.
        /// </summary>
        /// <param name="frameImage">Image of an AVI frame.</param>
        public void WriteFrame(Bitmap frameImage)
        {
            // The bitmap must have the same size and pixel format that were passed to Open. The
            // frame buffer was sized from those values, and the copy below writes into it without
            // checking.
            BitmapData data = frameImage.LockBits(
                new Rectangle(0, 0,
                    frameImage.Size.Width, frameImage.Size.Height),
                ImageLockMode.ReadOnly, frameImage.PixelFormat);

            int imageSizeInBytes = Win32.GetImageSize(
                frameImage.Size.Width, frameImage.Size.Height, frameImage.PixelFormat);
            int switchBufferByteWidth = frameImage.Size.Width * Win32.FormatToBitCount(frameImage.PixelFormat) / 8;

            // Backwards copy ...
            long src = data.Scan0.ToInt64() + switchBufferByteWidth * (frameImage.Size.Height - 1);
            long dst = m_frameBuffer.ToInt64();
            for (int i = 0; i < frameImage.Size.Height; i++)
            {
                Win32.memcpy(new IntPtr(dst), new IntPtr(src), switchBufferByteWidth);
                dst += switchBufferByteWidth;
                src -= switchBufferByteWidth;
            }

            frameImage.UnlockBits(data);

            WriteFrame(m_frameBuffer, imageSizeInBytes);
        }


        /// <summary>
        /// Writes a frame to AVI file.
        /// </summary>
        /// <param name="data">Data of frame image (in reverse order).</param>
        public void WriteFrame(byte[] data)
        {
            unsafe
            {
                fixed (byte* dataPtr = data)
                {
                    IntPtr dataIntPtr = new IntPtr(dataPtr);
                    // The array stays pinned only while this call runs, so the write must finish
                    // reading it before returning.
                    this.WriteFrame(dataIntPtr, data.Length);
                }
            }
        }

        
        /// <summary>
        /// Writes a frame to AVI file.
        /// </summary>
        /// <param name="dataPtr">Pointer to data of frame image (in reverse order).</param>
        /// <param name="dataLength">Size of data</param>
        private void WriteFrame(IntPtr dataPtr, int dataLength)
        {
            // Every frame is written as one sample at the current index and marked as a key frame,
            // because each one is a complete uncompressed image.
            int returnValue = Win32.AVIStreamWrite(m_aviStreamHandle,
                m_frameIndex, 1, dataPtr, dataLength,
                Win32.AVIIF.AVIIF_KEYFRAME, IntPtr.Zero, IntPtr.Zero);

            if (returnValue != 0)
                throw new VfwWrapperException("Writing data to stream failed.", "AVIStreamWrite", returnValue);

            // The index advances only after a successful write, so a failed frame does not leave a
            // gap.
            m_frameIndex += 1;
        }


        /// <summary>
        /// Closes the AVI file.
        /// </summary>
        public void Close()
        {
            // The stream is released before the file. Each handle is zeroed afterwards, so a
            // second Close does nothing and Open can be called again.
            if (m_aviStreamHandle != IntPtr.Zero)
            {
                Win32.AVIStreamRelease(m_aviStreamHandle);
                m_aviStreamHandle = IntPtr.Zero;
            }

            if (m_aviFileHandle != IntPtr.Zero)
            {
                Win32.AVIFileRelease(m_aviFileHandle);
                m_aviFileHandle = IntPtr.Zero;
            }

            if (m_frameBuffer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(m_frameBuffer);
                m_frameBuffer = IntPtr.Zero;
            }
        }
        #endregion
        
        #region IDisposable implementation

        /// <summary>
        /// Standard dispose method of IDisposable pattern.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        
        #endregion

        #region Buisness logic

        /// <summary>
        /// Standard dispose method of IDisposable pattern.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                // Close runs on both the dispose and finalizer paths, so the file handles are
                // released either way.
                this.Close();
                Win32.AVIFileExit();
                m_disposed = true;
            }
        }

        #endregion
        
        #region Private data members

        /// <summary>
        /// True, if this object was finally disposed.
        /// </summary>
        bool m_disposed = false;

        /// <summary>
        /// Handle to AVI file.
        /// </summary>
        IntPtr m_aviFileHandle = IntPtr.Zero;

        /// <summary>
        /// Handle to AVI stream.
        /// </summary>
        IntPtr m_aviStreamHandle = IntPtr.Zero;

        /// <summary>
        /// Index of next frame which should be added to AVI file.
        /// </summary>
        uint m_frameIndex = 0;

        /// <summary>
        /// Working buffer for writing a frame to AVI.
        /// </summary>
        IntPtr m_frameBuffer = IntPtr.Zero;

        #endregion
    }
    #endregion
}
