using System;

namespace LanteRa.DeviceDriver.GARVIDEXNcUni
{
    /// <summary>
    /// This class can be used by an UniDriver derived class for returning a fatal error.
    /// </summary>
    internal class GarvidexNcDriverException : Exception
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public GarvidexNcDriverException() : base()
        {
        }

        /// <summary>
        /// Constructor which takes a string with a brief error description.
        /// </summary>
        public GarvidexNcDriverException(string strMessage) : base(strMessage)
        {
        }

        /// <summary>
        /// Constructor which takes a string with a brief error description
        /// and an inner exception.
        /// </summary>
        public GarvidexNcDriverException(string strMessage, Exception ex) : base(strMessage, ex)
        {
        }

#region Standard Exception overrides
        /// <summary>
        /// Produces a single line with no stack trace, for example "GarvidexNcDriverException (open
        /// failed) triggered by IOException (busy)".
        /// </summary>
        public override string ToString()
        {
            string result = "GarvidexNcDriverException (" + Message + ")";
            if (InnerException != null)
            {
                // Only the direct cause's short type name and message are added; causes nested
                // deeper inside it are not shown.
                result += " triggered by " + InnerException.GetType().Name
                    + " (" + InnerException.Message + ")";
            }
            return result;
        }
#endregion

    }
}
