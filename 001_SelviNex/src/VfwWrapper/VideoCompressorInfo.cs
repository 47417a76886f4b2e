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

        #region Private data members

        /// <summary>
        /// Information of the video compressor.
        /// </summary>
        private Win32.ICINFO m_info;

        #endregion
    }
}
