using System;
using System.Windows.Forms;
using AlliedVisionTech.UniFoundationNet;
using AlliedVisionTech.UniTransformNet;

namespace SelviNex
{
    #region class SettingsTransportPage

    /// <summary>
    /// Settings page for image transport settings.
    /// </summary>
    internal partial class SettingsTransportPage : CameraPageBase
    {
        #region com'n	    

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="camera">camera object</param>
        internal SettingsTransportPage( Camera camera )
            : base( camera )
        {
            InitializeComponent();

            // fill the bus speed list
            if (m_camera.InterfaceType == enUniInterfaceType.IFC_1394)
            {
                enUniDataBitRate maxBitRate = m_camera.UniCamera.DataBitRateMax;
                // Lists every rate from the lowest up to the camera's maximum. The list index then
                // equals the enum value, and both the selection here and OnBusSpeedChanged rely on
                // that.
                for (int i = 0; i <= (int)maxBitRate; i++)
                {
                    m_lbBusSpeed.Items.Add(Camera.GetDataBitRateString((enUniDataBitRate)(i)));
                }
                // Setting SelectedIndex already fires OnBusSpeedChanged here, before the packet
                // size control is attached and before the other values are loaded.
                m_lbBusSpeed.SelectedIndex = (int)m_camera.UniCamera.DataBitRate;
            }
            else
            {
                // Interfaces other than 1394 show one fixed, disabled entry with nothing selected,
                // so the list never holds an index that maps to a 1394 rate.
                m_lbBusSpeed.Items.Add(Camera.GetDataBitRateString(enUniDataBitRate.PI_FB_2G4));
                m_lbBusSpeed.SelectedIndex = -1;
                m_lbBusSpeed.Enabled = false;
            }


            // bind the camera to the control
            m_ctrlNetworkPacketSize.AttachCamera(m_camera.UniCamera);


            // init dialog with current data
            UpdateValuesFromCamera(UpdateValuesReason.Init);

            m_camera.ImageFormatChangedEvent += new Camera.ImageFormatChangedHandler(OnImageFormatChanged);
        }


        /// <summary>
        /// Updates the dialog controls with the values of the camera instance.
        /// </summary>
        /// <param name="reason">reason for update</param>
        protected override void UpdateValuesFromCamera(UpdateValuesReason reason)
        {
            base.UpdateValuesFromCamera(reason);

            // Timer updates skip writing values back into the controls, so edits the user is
            // making are not overwritten every tick.
            if (reason != UpdateValuesReason.Timer)
            {
                // buffer count
                m_udcTrbFrameBufferCount.Value = (int)m_camera.AdditionalSettings.BufferCount;

                // bus load
                if ((m_camera.AdditionalSettings.BusLoad < m_udcTrbBusLoad.Minimum))  // avoid exceptions for "too small" values (can happen with 8 bit camera & I420
                {
                    m_udcTrbBusLoad.Value = m_udcTrbBusLoad.Minimum;
                }
                else
                {
                    m_udcTrbBusLoad.Value = (int)m_camera.AdditionalSettings.BusLoad;
                }

                if (m_camera.InterfaceType == enUniInterfaceType.IFC_1394)
                {
                    m_lbBusSpeed.SelectedIndex = (int)m_camera.UniCamera.DataBitRate;
                }

                m_ctrlNetworkPacketSize.UpdateValues();
            }

            // update the "current speed" fields only when not grabbing
            if (m_camera.GrabbingState == GrabbingState.Off)
            {
                // current speed
                UpdateCurrentSpeed();

                // update the controls based on grabbing state
                UpdateControls();
            }
        }

        /// <summary>
        /// Acquisition state has changed.
        /// </summary>
        /// <param name="state"></param>
        protected override void OnGrabbingStateChangedEvent(GrabbingState state)
        {
            base.OnGrabbingStateChangedEvent(state);

            UpdateControls();
        }

        #endregion


        #region event handling
        /// <summary>
        /// An new image has started been grabbed, new image format properties are available.
        /// </summary>
        private void OnImageFormatChanged(enUniColorCode colorCode, uint mode, uint width, uint height, uint bufferCount, uint xOffset, uint yOffset, uint busLoad)
        {
            // Setting the value fires OnBusLoadChanged, which stores the value in
            // AdditionalSettings again. Values below the control's minimum are raised to it,
            // as in UpdateValuesFromCamera.
            m_udcTrbBusLoad.Value = (busLoad < m_udcTrbBusLoad.Minimum) ? m_udcTrbBusLoad.Minimum : (int)busLoad;

            UpdateCurrentSpeed();
        }


        /// <summary>
        /// User changes frame buffer count (PC-side).
        /// </summary>
        private void OnFrameBufferCountChanged(object sender, int value)
        {
            // Reads the control's value rather than the handler argument.
            m_camera.AdditionalSettings.BufferCount = (uint)m_udcTrbFrameBufferCount.Value;
        }


        /// <summary>
        /// User changes bus load.
        /// </summary>
        private void OnBusLoadChanged(object sender, int value)
        {
            m_camera.AdditionalSettings.BusLoad = (uint)m_udcTrbBusLoad.Value;

            UpdateCurrentSpeed();
        }


        /// <summary>
        /// User changes the bus speed.
        /// </summary>
        private void OnBusSpeedChanged(object sender, EventArgs e)
        {
            if (m_camera.InterfaceType == enUniInterfaceType.IFC_1394)
            {
                // The list index maps directly to the bit-rate enum. A selection of -1 is only
                // possible outside 1394, where this branch is skipped.
                m_camera.DataBitRate = (enUniDataBitRate)(m_lbBusSpeed.SelectedIndex);
            }
            UpdateCurrentSpeed();
        }

        /// <summary>
        /// Bus load enabled state has changed.
        /// </summary>
        private void OnBusLoadEnabledChanged(object sender, EventArgs e)
        {
            // The derived speed labels follow the bus load control, so they are greyed out
            // whenever bus load cannot be edited.
            m_lblCurrentSpeedBit.Enabled = m_udcTrbBusLoad.Enabled;
            m_lblCurrentSpeedByte.Enabled = m_udcTrbBusLoad.Enabled;
            m_lblCurrSpeedUnitsBit.Enabled = m_udcTrbBusLoad.Enabled;
            m_lblCurrSpeedUnitsByte.Enabled = m_udcTrbBusLoad.Enabled;
            m_lblCurrentSpeedFpsHeader.Enabled = m_udcTrbBusLoad.Enabled;
            m_lblCurrentSpeedFps.Enabled = m_udcTrbBusLoad.Enabled;
        }


        /// <summary>
        /// User changes network packet size.
        /// </summary>
        private void OnNetworkPacketSize_ValueChanged( object sender, int value )
        {
			m_camera.HandleNetworkPacketSizeChanged((uint)value);

        }
        #endregion


        #region helpers
        /// <summary>
        /// Update the controls.
        /// </summary>
        private void UpdateControls()
        {
            bool bIsGrabbing = (m_camera.GrabbingState != GrabbingState.Off);
            m_udcTrbFrameBufferCount.Enabled = !bIsGrabbing;                                // -> all enabled if not grabbing
            m_udcTrbBusLoad.Enabled = !bIsGrabbing;

            m_lblBusSpeed.Enabled = true;
            // The label stays enabled. The list is locked while grabbing and on U3V cameras; for
            // other non-1394 interfaces the constructor had already disabled it, but this line
            // enables it again when not grabbing.
            m_lbBusSpeed.Enabled = !bIsGrabbing && (m_camera.InterfaceType != enUniInterfaceType.PI_U3V);

            m_lbl1394PacketSize.Enabled = (m_camera.InterfaceType == enUniInterfaceType.IFC_1394);     // 1394 packet size only enabled on 1394 cameras
            m_lbl1394PacketSizeValue.Enabled = (m_lbl1394PacketSize.Enabled && !bIsGrabbing);         // -> disable if not 1394 or if grabbing

            try
            {
                // A failing feature query is treated as the feature not being supported, so the
                // control ends up disabled rather than the exception reaching the caller.
                m_lblNetworkPacketSize.Enabled = m_camera.UniCamera.HasFeature(enUniFeature.GevSCPSPacketSize);                // network packet size only enabled if the camera supports it
            }
            catch (Exception)
            {
                m_lblNetworkPacketSize.Enabled = false;
            }
            m_ctrlNetworkPacketSize.Enabled = (m_lblNetworkPacketSize.Enabled && !bIsGrabbing);        // -> disable if not supported or if grabbing
        }


        /// <summary>
        /// Update "current speed" values.
        /// </summary>
        private void UpdateCurrentSpeed()
        {
            float fValue;
            if (m_camera.InterfaceType == enUniInterfaceType.IFC_1394)
            {
                // Bits per second from one isochronous packet per 125 µs cycle, 8000 cycles per
                // second and 8 bits per byte. The packet-size table is indexed by the bit-rate
                // enum value, so both must keep the same order.
                fValue = FireWireCamera.PacketSizes[(int)(m_camera.UniCamera.DataBitRate)] * 8000u * 8u; 	// packet size * 8 kHz * 8 bit = bps
            }
            else
            {
                // Outside 1394 the raw rate is only 2e9 or 1e9 bit/s, chosen by the camera's data
                // bit rate.
                if (m_camera.DataBitRate == enUniDataBitRate.PI_U3V_2G5)
                {
                    fValue = 2.0e+9f;
                }
                else
                {
                    fValue = 1.0e+9f;
                }
            }

            // Bus load is in permille, so 500 halves the raw rate. For example, 1.0e9 * 500 / 1000
            // gives 500.00 Mbit/s and 62.50 MByte/s.
            fValue = fValue * m_udcTrbBusLoad.Value / 1000.0f;

            m_lblCurrentSpeedBit.Text = string.Format("{0:F2}", fValue / 1.0e+6f);
            m_lblCurrentSpeedByte.Text = string.Format("{0:F2}", fValue / 8.0f / 1.0e+6f);

            // Bits per frame, from width times height times bits per pixel. If this comes out as
            // zero, the frame rate below is not a finite number.
            float fImageBitWeight = (float)m_camera.CurrentImageWidth * (float)m_camera.CurrentImageHeight * (float)UniTransform.GetBitsPerPixel(m_camera.CurrentImageColorCode);
            float fSpeed = fValue / fImageBitWeight;
            m_lblCurrentSpeedFps.Text = string.Format("{0:F2} fps.", fSpeed);

            if (m_camera.InterfaceType == enUniInterfaceType.IFC_1394)
            {
                // 1394 single packet size, depends on chosen grade (100, 200 or 400 MBaud) and bus load
                int nPacketSize = (int)(FireWireCamera.PacketSizes[(int)(m_camera.UniCamera.DataBitRate)] * m_udcTrbBusLoad.Value / 1000.0);
                // Rounds up to a multiple of 4 bytes. For example, 4096 * 333 / 1000 = 1363, which
                // becomes 1364.
                nPacketSize = ((nPacketSize + 3) / 4) * 4;  // packet size must be a quadlet multiple
                m_lbl1394PacketSizeValue.Text = string.Format("{0}", nPacketSize);
            }
            else
            {
                m_lbl1394PacketSizeValue.Text = "";
            }

        }
        #endregion
    }
    #endregion
}
