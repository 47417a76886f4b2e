using System;

namespace VfwWrapper
{
    /// <summary>
    /// Describes an installed video compressor.
    /// </summary>
    public class VideoCompressorInfo
    {
        #region Internal constructors

        /// <summary>
        /// Creates the description from the information the driver returned.
        /// </summary>
        /// <param name="info">Compressor information</param>
        internal VideoCompressorInfo(Win32.ICINFO info)
        {
            m_info = info;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// FourCC of this video compressor.
        /// </summary>
        public string FourCC
        {
            get
            {
                return Win32.decode_mmioFOURCC(m_info.fccHandler);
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

        #endregion

        #region Private data members

        /// <summary>
        /// Information of the video compressor.
        /// </summary>
        private Win32.ICINFO m_info;

        #endregion
    }
}
