/*
 * Keeps two byte buffers for one stream of images, one that a producer writes and one that the
 * display reads. The producer fills WriteData, fills in WriteFormatInfo and calls NewDataWritten.
 * Swap, under WriteMutex, then exchanges the two arrays and copies the image size and format to
 * the read side. DisplayBitmap turns the read buffer into a cached Bitmap, and converts again only
 * when Swap or a bitmap rebuild has marked it stale. Init must run before writing or swapping,
 * because Swap reads the write buffer's length.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using AlliedVisionTech.UniFoundationNet;
using LorbeVia;
using AlliedVisionTech.UniTransformNet;
using MiviRio;

namespace SelviNex
{
    /// <summary>
    /// Owns the raw frame buffers and the cached display bitmap. WriteMutex guards buffer
    /// allocation, Dispose and Swap.
    /// </summary>
    internal class ImageBuffer : IDisposable
    {
        #region * Fields

        private bool m_isDisposed = false;
        private DebugMutex m_writeMutex = null;

        /// <summary>
        /// Starts at LCAAV until Init supplies the caller's method. This value feeds both the
        /// choice of bitmap pixel format and the conversion.
        /// </summary>
        private DebayerMethod m_debayerMethod = DebayerMethod.E_DBM_LCAAV;
        private enUniBayerPattern m_debayerPattern;
        private bool m_isInterlaced;

        private byte[] m_readDataBuffer = null;
        private byte[] m_writeDataBuffer = null;
        private Size m_readImageSize;
        private Size m_writeImageSize;
        private UniTransportFormatInfo m_readFormatInfo;
        private UniTransportFormatInfo m_writeFormatInfo;

        private bool m_writeBufferDirty = false;
        private bool m_readBufferDirty = false;

        private Bitmap m_displayBitmap = null;

        /// <summary>
        /// Rectangle.Empty means the display bitmap takes the full read image size. Only the
        /// rectangle's size is used here, to size the bitmap.
        /// </summary>
        Rectangle m_dynamicAoi = Rectangle.Empty;

        #endregion

        #region * Constructor(s)

        public ImageBuffer()
        {
            m_writeMutex = new DebugMutex("ImageBuffer.Write");
            return;
        }

        #endregion

        #region * Init(...)

        /// <summary>
        /// Sets up the write side only, so the read side keeps its previous frame until the next
        /// Swap. Calling it again clears any area of interest set through DynamicAoi.
        /// </summary>
        public void Init(
            int nWidth, int nHeight, enUniColorCode eColor, DebayerMethod debayerMethod,
            enUniBayerPattern debayerPattern, bool isInterlaced)
        {
            m_debayerMethod = debayerMethod;
            m_debayerPattern = debayerPattern;
            m_isInterlaced = isInterlaced;
            m_dynamicAoi = Rectangle.Empty;

            object lockId = WriteMutex.Lock();

            try
            {
                m_writeImageSize = new Size(nWidth, nHeight);

                // The buffer holds width x height x bits-per-pixel / 8 bytes. For example, 640 x
                // 480 at 16 bits gives 614400 bytes, and at 8 bits gives 307200.
                long rawDataSize = m_writeImageSize.Width * m_writeImageSize.Height
                    * UniTransform.GetBitsPerPixel(eColor) / 8;
                m_writeDataBuffer = new byte[rawDataSize];

                // Starts as a default info object, which the producer fills in through
                // WriteFormatInfo before signalling new data.
                m_writeFormatInfo = new UniTransportFormatInfo();
            }
            finally
            {
                WriteMutex.Release(lockId);
            }

            return;
        }

        #endregion

        #region * Dispose(...)

        /// <summary>
        /// Only the managed buffers are released, and that happens under the write lock so it
        /// cannot overlap a Swap. The object counts as disposed whether or not disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            Trace.WriteLine(GetType().Name + "[" + GetHashCode() + "]."
                + MethodBase.GetCurrentMethod().Name);

            if (m_isDisposed == false)
            {
                if (disposing == true)
                {
                    object lockId = WriteMutex.Lock();

                    try
                    {
                        m_readDataBuffer = null;
                        m_writeDataBuffer = null;
                    }
                    finally
                    {
                        WriteMutex.Release(lockId);
                    }
                }
            }

            m_isDisposed = true;
            return;
        }

        public bool Disposed
        {
            get { return (m_isDisposed); }
        }

        #endregion

        #region * Bitmap(...)

        public Rectangle DynamicAoi
        { 
            get { return (m_dynamicAoi); }
            set
            {
                m_dynamicAoi = value;
            }
        }

        /// <summary>
        /// Rebuilds the bitmap when its pixel format or its size no longer matches the current read
        /// format, or the AOI size when an AOI is set. A rebuilt bitmap always gets a fresh
        /// conversion. An unchanged bitmap is only converted again when Swap has delivered a new
        /// frame.
        /// </summary>
        public Bitmap DisplayBitmap
        {
            get
            {
                bool isNewBitmap;

                if (m_displayBitmap == null)
                {
                    isNewBitmap = true;
                }
                else
                {
                    // The pixel format depends on both the colour code and the debayer method, so
                    // changing either one forces a new bitmap.
                    isNewBitmap =
                        (m_displayBitmap.PixelFormat.Equals(
                        ImageHelper.GetPixelFormat(m_readFormatInfo.ColorCode, m_debayerMethod)) == false);

                    if(m_dynamicAoi.IsEmpty == true)
                    {
                        isNewBitmap |= (m_displayBitmap.Size.Equals(m_readImageSize) == false);
                    }
                    else
                    {
                        isNewBitmap |= (m_displayBitmap.Size.Equals(m_dynamicAoi.Size) == false);
                    }
                }

                if (isNewBitmap == true)
                {
                    if (m_displayBitmap != null)
                    {
                        m_displayBitmap.Dispose();
                        m_displayBitmap = null;
                    }

                    if (m_dynamicAoi.IsEmpty == true)
                    {
                        m_displayBitmap = ImageHelper.CreateBitmap(m_readFormatInfo.ColorCode,
                            m_readImageSize.Width, m_readImageSize.Height, m_debayerMethod);
                    }
                    else
                    {
                        m_displayBitmap = ImageHelper.CreateBitmap(m_readFormatInfo.ColorCode,
                            m_dynamicAoi.Width, m_dynamicAoi.Height, m_debayerMethod);
                    }
                    // A new bitmap is blank, so it is marked stale here to make it receive the
                    // current frame below.
                    m_readBufferDirty = true;
                }

                if (m_readBufferDirty == true)
                {
                    ImageHelper.ConvertToBitmap(
                        m_displayBitmap,
                        m_readDataBuffer,
                        m_readFormatInfo,
                        m_debayerMethod,
                        m_debayerPattern,
                        m_isInterlaced);

                    m_readBufferDirty = false;
                }

                return (m_displayBitmap);
            }
        }

        /// <summary>
        /// Returns a detached copy because the read array itself turns into the write buffer at the
        /// next Swap, where the producer overwrites it. Returns null before the first Swap.
        /// </summary>
        internal byte[] GetDisplayImageDataCopy()
        {
            if (m_readDataBuffer == null)
            {
                return null;
            }

            byte[] returnBuffer = new byte[m_readDataBuffer.Length];
            Array.Copy(m_readDataBuffer, returnBuffer, returnBuffer.Length);
            return returnBuffer;
        }

        public Size DisplayImageSize
        {
            get
            {
                if (m_dynamicAoi.IsEmpty == true)
                {
                    return (m_readImageSize);
                }
                else
                {
                    return (m_dynamicAoi.Size);
                }
            }
        }

        /// <summary>
        /// Returns a new object on each call, so callers cannot change the read format. Returns
        /// null before the first Swap.
        /// </summary>
        public UniTransportFormatInfo DisplayFormatInfo
        {
            get
            {
                if (m_readFormatInfo == null)
                {
                    return null;
                }

                UniTransportFormatInfo returnInfo = new UniTransportFormatInfo(
                    m_readFormatInfo.ColorCode,
                    m_readFormatInfo.Alignment,
                    m_readFormatInfo.BitDepth,
                    m_readFormatInfo.Endianness,
                    m_readFormatInfo.BayerPattern);
                return (returnInfo);
            }
        }

        #endregion

        #region * Write & Read(...)

        public DebugMutex WriteMutex
        {
            get { return (m_writeMutex); }
        }

        /// <summary>
        /// Does nothing unless NewDataWritten has been called since the last swap. When it acts,
        /// the arrays change places rather than being copied.
        /// </summary>
        internal void Swap()
        {
            object lockId = WriteMutex.Lock();

            try
            {
                if (m_writeBufferDirty == true)     // Write-Puffer fertig geschrieben?
                {
                    // This ensures that after the exchange the producer gets an array exactly as
                    // long as the frame it just wrote. For example, after Init grows the frame
                    // from 307200 to 614400 bytes, the old short read array is dropped here.
                    if (m_readDataBuffer == null ||
                        m_readDataBuffer.Length != m_writeDataBuffer.Length)
                    {
                        // Leere- oder Groessenaenderung?

                        m_readDataBuffer = new byte[m_writeDataBuffer.Length];
                    }

                    byte[] temp = m_readDataBuffer;
                    m_readDataBuffer = m_writeDataBuffer;       // Puffer austauschen
                    m_writeDataBuffer = temp;

                    m_readImageSize = m_writeImageSize;     // Bildinformationen uebernehmen
                    // Copied rather than shared, so the producer can change m_writeFormatInfo for
                    // the next frame without affecting the displayed one.
                    m_readFormatInfo = new UniTransportFormatInfo(
                        m_writeFormatInfo.ColorCode,
                        m_writeFormatInfo.Alignment,
                        m_writeFormatInfo.BitDepth,
                        m_writeFormatInfo.Endianness,
                        m_writeFormatInfo.BayerPattern);
                    m_readBufferDirty = true;               // Hat sich was geaendert?
                    m_writeBufferDirty = false;             // noch nicht geschrieben
                }
            }
            finally
            {
                WriteMutex.Release(lockId);
            }
            return;
        }

        /// <summary>
        /// Hands the delegate the live read buffer rather than a copy, and returns whatever status
        /// the delegate produces. Before the first Swap, the buffer and the format info are still
        /// null.
        /// </summary>
        public object ProcessDisplayImageData(
            Camera.ImageProcessDelegate processMethod,
            object additionalData)
        {
            object status = processMethod.Invoke(
                (uint)m_readImageSize.Width, (uint)m_readImageSize.Height, m_readFormatInfo,
                m_debayerMethod, m_debayerPattern, m_readDataBuffer, additionalData);

            return (status);
        }

        #endregion

        #region * Helper Functions

        /// <summary>
        /// The array behind this property changes with every Swap, so the producer has to fetch it
        /// again for each frame instead of keeping it.
        /// </summary>
        public byte[] WriteData
        {
            get { return (m_writeDataBuffer); }
        }

        /// <summary>
        /// Only sets the flag that the next Swap checks, without taking the lock. Data written
        /// after this call but before Swap still goes out with the same frame.
        /// </summary>
        public void NewDataWritten()
        {
            m_writeBufferDirty = true;
        }

        public UniTransportFormatInfo WriteFormatInfo
        {
            get { return (m_writeFormatInfo); }
        }

        #endregion

        #region * IDisposable Members

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
