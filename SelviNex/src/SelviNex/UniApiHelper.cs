//----------------------------------------------------------------------------
/// \file UniApiHelper.cs
///
/// \brief This file contains the class UniApiHelper.
///
/// This is the UniApiHelper class, it's part of the SelviNex project.
//----------------------------------------------------------------------------

using System.Drawing.Imaging;

using AlliedVisionTech.UniFoundationNet;
using AlliedVisionTech.UniControlNet;
using AlliedVisionTech.UniTransformNet;

namespace SelviNex
{
    /// <summary>
    /// Helper class for using the Uni APIs
    /// </summary>
    class UniApiHelper
    {
        /// <summary>
        /// constructor
        /// </summary>
        public UniApiHelper()
        { 
        }
    }
}
