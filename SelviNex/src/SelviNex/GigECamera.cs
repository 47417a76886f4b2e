/*
 * Wraps a GigE camera from the UniControl library as a Camera, holding the device handle read-only
 * whenever it is not opened for writing. The constructor opens the handle read-only at once.
 * Open(false) swaps that handle for a full one, and Close stops acquisition and swaps it back,
 * with m_openedInReadOnly tracking which kind of handle these paths left open. Open throws if
 * called again before Close. The class also gives the base class a fixed interface type, a fixed
 * bandwidth figure and a table of register names.
 */
using System;
using System.Windows.Forms;
using AlliedVisionTech.UniFoundationNet;
using AlliedVisionTech.UniControlNet;
using AlliedVisionTech.UniTransformNet;

namespace SelviNex
{
    class GigECamera : Camera
    {
        #region Private fields

        /// <summary>
        /// True while the handle is held read-only; set by the constructor and Close, and cleared
        /// only when Open is called with readOnly false.
        /// </summary>
        bool m_openedInReadOnly;

        #endregion // Private fields

        //
        // Constructor
        //

        #region ctor

        internal GigECamera(UniCamera uniCamera)
            : base(uniCamera)
        {
            // Opening read-only here lets the camera be queried before Open is called; Open(false)
            // has to close this handle before reopening it.
            m_uniCamera.OpenReadOnly();
            m_openedInReadOnly = true;
        }

        #endregion // ctor

        //
        // Overrides
        //

        #region Public overrides

        public override void Open(bool readOnly)
        {
            if (m_isOpen)
                throw new InvalidOperationException("Camera already open -> use Close() before reopening the camera.");

            // With readOnly true, the read-only handle from the constructor or Close is reused as
            // it is.
            if (!readOnly)
            {
                m_uniCamera.Close();
                m_uniCamera.Open();
                m_openedInReadOnly = false;
            }
            m_isOpen = true;

            Init();
            // Bus load is read from the device on each Open and stored with the other additional
            // settings.
            m_additionalSettings.BusLoad = m_uniCamera.CurrentBusLoad;

            if (m_uniCamera.CurDcamFormat != enUniDCamFormat.DcamFormat_7)
                throw new InvalidOperationException("GigE camera not in format 7.");

            System.Diagnostics.Trace.WriteLine("***** GigECamera " + FullName + " opened. *****");
        }

        public override void Close()
        {
            try
            {
                // Acquisition and frame handling are torn down first, while the handle is still
                // open.
                StopGrab();
                UnprepareFrameHandling();
                // A handle that is already read-only is left alone; otherwise it is reopened
                // read-only so the camera stays queryable after Close.
                if (!m_uniCamera.IsOpenedReadOnly)
                {
                    m_uniCamera.Close();
                    m_uniCamera.OpenReadOnly();
                    m_openedInReadOnly = true;
                }
            }
            catch (UniControlException)
            {
                // ignore 
            }
            // Reached even when a UniControlException was swallowed above, so Close always marks
            // the camera closed.
            m_isOpen = false;
            System.Diagnostics.Trace.WriteLine("***** GigECamera " + FullName + " closed. *****");
        }

        public override enUniInterfaceType InterfaceType
        {
            get
            {
                return enUniInterfaceType.IFC_GIGE;
            }
        }

        public override bool ReadOnly
        {
            get
            {
                // Reports the cached flag rather than asking the device.
                return m_openedInReadOnly;
            }
        }

        /// <summary>
        /// Gives a fixed total free bandwidth. GigE Cameras have their
        /// own bandwidth managment. So there is no way to assure the bandwidth was updated.
        /// </summary>
        public override uint FreeBandwidth
        {
            get
            {
                return 1000;
            }
        }

        #endregion // Public overrides

        #region Protected overrides

        protected override RegisterNameMap CreateRegisterNameMap()
        {
            RegisterNameMap nameMap = new RegisterNameMap();
            // Each entry pairs a display name with a register offset; HIGH/LOW pairs sit in
            // consecutive 32-bit words, e.g. the MAC address at 0x0008 and 0x000c, four bytes
            // apart.
            nameMap.Add("GigE VERSION", 0x0000);
            nameMap.Add("GigE DEVICE MODE", 0x0004);
            nameMap.Add("GigE DEVICE MAC ADDRESS - HIGH", 0x0008);
            nameMap.Add("GigE DEVICE MAC ADDRESS - LOW", 0x000c);
            nameMap.Add("GigE SUPPORTED IP CONFIGURATION", 0x0010);
            nameMap.Add("GigE CURRENT IP CONFIGURATION", 0x0014);
            nameMap.Add("GigE CURRENT IP ADDRESS", 0x0024);
            nameMap.Add("GigE CURRENT IP SUBNET MASK", 0x0034);
            nameMap.Add("GigE CURRENT IP DEFAULT GATEWAY", 0x0044);
            nameMap.Add("GigE NO. OF NETWORK INTERFACES", 0x0600);   
            nameMap.Add("GigE PERSISTENT IP ADDRESS", 0x064c);
            nameMap.Add("GigE PERSISTENT SUBNET MASK", 0x065c);
            nameMap.Add("GigE PERSISTENT DEFAULT GATEWAY", 0x066c);
            nameMap.Add("GigE NO. OF MESSAGE CHANNELS", 0x0900);
            nameMap.Add("GigE NO. OF STREAM CHANNELS", 0x0904);
            nameMap.Add("GigE GVCP CAPABILLITY", 0x0934);
            nameMap.Add("GigE HEARTBEAT TIMEOUT", 0x0938);
            nameMap.Add("GigE TIMESTAMP TICK FREQ. - HIGH", 0x093c);
            nameMap.Add("GigE TIMESTAMP TICK FREQ. - LOW", 0x0940);
            nameMap.Add("GigE TIMESTAMP CONTROL", 0x0944);
            nameMap.Add("GigE TIMESTAMP VALUE (LATCHED) - HIGH", 0x0948);
            nameMap.Add("GigE TIMESTAMP VALUE (LATCHED) - LOW", 0x094C);
            nameMap.Add("GigE CCP", 0x0A00);
            nameMap.Add("GigE MCP", 0x0B00);
            nameMap.Add("GigE MCDA", 0x0B10);
            nameMap.Add("GigE MCTT", 0x0B14);
            nameMap.Add("GigE MCRC", 0x0B18);
            nameMap.Add("GigE SCP0", 0x0D00);
            nameMap.Add("GigE SCPS0", 0x0D04);
            nameMap.Add("GigE SCPD0", 0x0D08);
            nameMap.Add("GigE SCDA0", 0x0D18);
            // The second stream channel's registers repeat the first channel's layout 0x40 higher,
            // e.g. SCP0 at 0x0D00 and SCP1 at 0x0D40.
            nameMap.Add("GigE SCP1", 0x0D40);
            nameMap.Add("GigE SCPS1", 0x0D44);
            nameMap.Add("GigE SCPD1", 0x0D48);
            nameMap.Add("GigE SCDA1", 0x0D58);

            return nameMap;
        }

        #endregion // Protected overrides
    }
}
