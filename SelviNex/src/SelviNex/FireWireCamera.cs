using System;
using AlliedVisionTech.UniControlNet;
using AlliedVisionTech.UniFoundationNet;
using System.Diagnostics;

namespace SelviNex
{
	/// <summary>
	/// Represents an FireWire camera. This is an internal class, which cannot be used by clients. 
	/// To access its interface use the Camera base class instead.
	/// </summary>
	internal class FireWireCamera: Camera
	{
		/// <summary>
		/// Largest packet size for each bus data rate, indexed by the numeric value of DataBitRate.
		/// GetBusLoadFromRegister divides by these values.
		/// </summary>
		public static readonly uint[] PacketSizes = { 1024, 2048, 4096, 8192 };

		/// <summary>
		/// Initializes a new instance of the FireWireCamera class.
		/// </summary>
		/// <param name="uniCamera">The underlying AlliedVision camera object.</param>
		internal FireWireCamera(UniCamera uniCamera):
			base(uniCamera)
		{
			// Open the camera for control purposes.
			m_uniCamera.Open();

            // Always activate RGB processing for color formats. Mono/Bayer needs not to be activated.
            m_uniCamera.SetFeatureStatus(enUniFeature.FORMAT7_FLAGS_PROCESSING, enUniFeatureState.UF_FTR_STATE_ON);
		}

		#region Methods of base class

		/// <summary>
		/// Opens the camera.
		/// </summary>
		/// <remarks>After a <see cref="Camera"/> object has been created it has to be opened before any operation on the camera 
		/// can be performed. When calling <see cref="Open"/> the first time on a given camera the object will be configured 
		/// with some default settings, depending on the camera model.
		/// Just after having been opend the camera must also have been selected as an active device. To select an active camera use 
		/// <see cref="ActiveCamera"/>.</remarks>
		/// <param name="readOnly">If <b>true</b>, than the camera will be opened in read-only mode. FireWire cameras can be opened in 
		/// writable mode only!</param>
		/// <exception cref="InvalidOperationException">When this method is called mulitple times without performing a call to <see cref="Close"/> in between.</exception>
		/// <exception cref="ArgumentException">FireWire cameras can only be opened in read/write mode (i.e. \p readOnly parameter has to be <b>false</b>).</exception>
		public override void Open(bool readOnly)
		{
			// The flag is set before Init runs. If Init or a later step throws, the object still
			// counts as open, and Open keeps throwing until Close is called.
			if (m_isOpen)
			{
				throw new InvalidOperationException("Camera already open -> use Close() before reopening the camera.");
			}

			// This check follows the open check, so a second call with readOnly true reports the
			// open state rather than the read-only error.
			if (readOnly)
			{
				throw new ArgumentException("FireWire cameras can be opened in read/write mode only.", "openMode");
			}

			m_isOpen = true;

			// Further initialization of the camera object.
			Init();
			
			// In Format 7 the current ROI is kept. In any other format, a free-mode grab is
			// prepared over the whole sensor.
			if (m_uniCamera.CurDcamFormat != enUniDCamFormat.DcamFormat_7)
			{
				// Default: Select a free mode ROI having the maximum possible size.
				FreeMode freeMode = new FreeMode(0, m_uniCamera.CurColorCodeEn, (uint)m_sensorDimensions.Width, (uint)m_sensorDimensions.Height);
				// This must run before the bus load is read, because the packet size register read
				// there reflects the prepared grab.
				m_uniCamera.PrepareFreeGrab(freeMode);
			}

			// Set bus load (must be after the camera has been prepared for grab)
			m_additionalSettings.BusLoad = GetBusLoadFromRegister();

			Trace.WriteLine("***** FireWireCamera " + FullName + " opened. *****");
		}

		/// <summary>
		/// Closes the camera.
		/// </summary>
		/// <remarks>When an application has finished to perform any operation on a <see cref="Camera"/> object it
		/// should call this method to close the camera and release resources. 
		/// If this method is called without ever having called <see cref="Open"/> before, it will have 
		/// no effect.</remarks>
		public override void Close()
		{
			// Only UniControlException is swallowed. Any other exception propagates and leaves
			// m_isOpen set.
			try
			{
				StopGrab();
				UnprepareFrameHandling();
			}
			catch (UniControlException)
			{
				// Ignore the exception so that this method can be called even if the camera object has been
				// not been initialized entirley before.
			}

			// The flag is cleared even when stopping or unpreparing failed, so Open can be called
			// again.
			m_isOpen = false;

			Trace.WriteLine("***** FireWireCamera " + FullName + " closed. *****");
		}

		/// <summary>
		/// See base class (Camera).
		/// </summary>
		public override enUniInterfaceType InterfaceType
		{
			get
			{
				return enUniInterfaceType.IFC_1394;
			}
		}

		/// <summary>
		/// Gets a Boolean value indicating wether the camera is opened in read-only mode.
		/// </summary>
		/// <remarks>A value of <b>true</b> means that the camera is opened in read-only mode - otherwise 
		/// in read-write mode will be indicated by a return value of <b>false</b>.
		/// An application needs to make sure that the camera is not opened in read-only mode before any write 
		/// operations can be performed like setting propoerties of the camera. 
		/// A <see cref="Camera"/> object that was opened in read-only mode can not be switched to read-write mode
		/// on the fly. In that case you have to close the camera using <see cref="Close"/>, change the open mode 
		/// with <see cref="Open"/> and open the camera again using <see cref="Open"/>.
		/// 
		/// FireWire cameras can only be opened in read/write mode. 
		/// So this property will always return <b>false</b>.</remarks>
		public override bool ReadOnly
		{
			get
			{
				// Always false, because Open rejects read-only mode.
				return false;
			}
		}

		/// <summary>
		/// See base class (Camera).
		/// </summary>
		public override uint FreeBandwidth
		{
			get
			{
				return m_uniCamera.FreeBandwidth;
			}
		}


		#endregion

        /// <summary>
        /// Generates the map for access to camera registers by name. 
        /// </summary>
		protected override RegisterNameMap CreateRegisterNameMap()
		{
			RegisterNameMap RNMap = new RegisterNameMap();

			// Each name maps to one address. Some distinct names share an address: ADV_HDR_IBIS
			// and ADV_HDR_MICRON at 0xF1000280/84, and ADV_IMAGE_MIRROR and ADV_MISC_FEATURES at
			// 0xF1000410.
			RNMap.Add( "INITIALIZE", (uint)0xF0F00000 );
			RNMap.Add( "CUR_V_FRM_RATE", (uint)0xF0F00600 );
			RNMap.Add( "CUR_V_MODE", (uint)0xF0F00604 );
			RNMap.Add( "CUR_V_FORMAT", (uint)0xF0F00608 );
			RNMap.Add( "ISO_CHANNEL", (uint)0xF0F0060C );
			RNMap.Add( "CAMERA_POWER", (uint)0xF0F00610 );
			RNMap.Add( "ISO_ENABLE", (uint)0xF0F00614 );
			RNMap.Add( "MEMORY_SAVE", (uint)0xF0F00618 );
			RNMap.Add( "ONE_SHOT", (uint)0xF0F0061C );
			RNMap.Add( "MEM_SAVE_CHN", (uint)0xF0F00620 );
			RNMap.Add( "CUR_MEM_CHN", (uint)0xF0F00624 );
			RNMap.Add( "VMODE_ERROR_STATUS", (uint)0xF0F00628 );
			RNMap.Add( "SOFTTRIGGER", (uint)0xF0F0062C );
			RNMap.Add( "DATADEPTH", (uint)0xF0F00630 );
			RNMap.Add( "BRIGHTNESS", (uint)0xF0F00800 );
			RNMap.Add( "AUTOEXPOSURE", (uint)0xF0F00804 );
			RNMap.Add( "SHARPNESS", (uint)0xF0F00808 );
			RNMap.Add( "WHITE_BALANCE", (uint)0xF0F0080C );
			RNMap.Add( "HUE", (uint)0xF0F00810 );
			RNMap.Add( "SATURATION", (uint)0xF0F00814 );
			RNMap.Add( "GAMMA", (uint)0xF0F00818 );
			RNMap.Add( "SHUTTER", (uint)0xF0F0081C );
			RNMap.Add( "GAIN", (uint)0xF0F00820 );
			RNMap.Add( "IRIS", (uint)0xF0F00824 );
			RNMap.Add( "FOCUS", (uint)0xF0F00828 );
			RNMap.Add( "TEMPERATURE", (uint)0xF0F0082C );
			RNMap.Add( "TRIGGER", (uint)0xF0F00830 );
			RNMap.Add( "TRIGGER_DLY", (uint)0xF0F00834 );
			RNMap.Add( "WHITE_SHD", (uint)0xF0F00838 );
			RNMap.Add( "FRAMERATE", (uint)0xF0F0083C );
			RNMap.Add( "ZOOM", (uint)0xF0F00880 );
			RNMap.Add( "PAN", (uint)0xF0F00884 );
			RNMap.Add( "TILT", (uint)0xF0F00888 );
			RNMap.Add( "OPTICAL_FILTER", (uint)0xF0F0088C );
			RNMap.Add( "CAPTURE_SIZE", (uint)0xF0F008C0 );
			RNMap.Add( "CAPTURE_QUALITY", (uint)0xF0F008C4 );
			// The Format 7 blocks F7M0 to F7M7 use identical offsets, with each block 0x1000 above
			// the previous one. GetBusLoadFromRegister computes the BYTE_PER_PACKET address with
			// this same layout.
			RNMap.Add( "F7M0_MAX_IMAGE_SIZE_INQ", (uint)0xF0F08000 );
			RNMap.Add( "F7M0_UNIT_SIZE_INQ", (uint)0xF0F08004 );
			RNMap.Add( "F7M0_IMAGE_POSITION", (uint)0xF0F08008 );
			RNMap.Add( "F7M0_IMAGE_SIZE", (uint)0xF0F0800C );
			RNMap.Add( "F7M0_COLOR_CODING_ID", (uint)0xF0F08010 );
			RNMap.Add( "F7M0_COLOR_CODING_INQ", (uint)0xF0F08014 );
			RNMap.Add( "F7M0_PIXEL_NUMBER_INQ", (uint)0xF0F08034 );
			RNMap.Add( "F7M0_TOTAL_BYTES_HI_INQ", (uint)0xF0F08038 );
			RNMap.Add( "F7M0_TOTAL_BYTES_LO_INQ", (uint)0xF0F0803C );
			RNMap.Add( "F7M0_PACKET_PARA_INQ", (uint)0xF0F08040 );
			RNMap.Add( "F7M0_BYTE_PER_PACKET", (uint)0xF0F08044 );
			RNMap.Add( "F7M0_PACKET_PER_FRAME_INQ", (uint)0xF0F08048 );
			RNMap.Add( "F7M0_UNIT_POSITION_INQ", (uint)0xF0F0804C );
			RNMap.Add( "F7M0_COLOR_FILTER_ID", (uint)0xF0F08058 );
			RNMap.Add( "F7M0_VALUE_SETTING", (uint)0xF0F0807C );
			RNMap.Add( "F7M1_MAX_IMAGE_SIZE_INQ", (uint)0xF0F09000 );
			RNMap.Add( "F7M1_UNIT_SIZE_INQ", (uint)0xF0F09004 );
			RNMap.Add( "F7M1_IMAGE_POSITION", (uint)0xF0F09008 );
			RNMap.Add( "F7M1_IMAGE_SIZE", (uint)0xF0F0900C );
			RNMap.Add( "F7M1_COLOR_CODING_ID", (uint)0xF0F09010 );
			RNMap.Add( "F7M1_COLOR_CODING_INQ", (uint)0xF0F09014 );
			RNMap.Add( "F7M1_PIXEL_NUMBER_INQ", (uint)0xF0F09034 );
			RNMap.Add( "F7M1_TOTAL_BYTES_HI_INQ", (uint)0xF0F09038 );
			RNMap.Add( "F7M1_TOTAL_BYTES_LO_INQ", (uint)0xF0F0903C );
			RNMap.Add( "F7M1_PACKET_PARA_INQ", (uint)0xF0F09040 );
			RNMap.Add( "F7M1_BYTE_PER_PACKET", (uint)0xF0F09044 );
			RNMap.Add( "F7M1_PACKET_PER_FRAME_INQ", (uint)0xF0F09048 );
			RNMap.Add( "F7M1_UNIT_POSITION_INQ", (uint)0xF0F0904C );
			RNMap.Add( "F7M1_COLOR_FILTER_ID", (uint)0xF0F09058 );
			RNMap.Add( "F7M1_VALUE_SETTING", (uint)0xF0F0907C );
			RNMap.Add( "F7M2_MAX_IMAGE_SIZE_INQ", (uint)0xF0F0A000 );
			RNMap.Add( "F7M2_UNIT_SIZE_INQ", (uint)0xF0F0A004 );
			RNMap.Add( "F7M2_IMAGE_POSITION", (uint)0xF0F0A008 );
			RNMap.Add( "F7M2_IMAGE_SIZE", (uint)0xF0F0A00C );
			RNMap.Add( "F7M2_COLOR_CODING_ID", (uint)0xF0F0A010 );
			RNMap.Add( "F7M2_COLOR_CODING_INQ", (uint)0xF0F0A014 );
			RNMap.Add( "F7M2_PIXEL_NUMBER_INQ", (uint)0xF0F0A034 );
			RNMap.Add( "F7M2_TOTAL_BYTES_HI_INQ", (uint)0xF0F0A038 );
			RNMap.Add( "F7M2_TOTAL_BYTES_LO_INQ", (uint)0xF0F0A03C );
			RNMap.Add( "F7M2_PACKET_PARA_INQ", (uint)0xF0F0A040 );
			RNMap.Add( "F7M2_BYTE_PER_PACKET", (uint)0xF0F0A044 );
			RNMap.Add( "F7M2_PACKET_PER_FRAME_INQ", (uint)0xF0F0A048 );
			RNMap.Add( "F7M2_UNIT_POSITION_INQ", (uint)0xF0F0A04C );
			RNMap.Add( "F7M2_COLOR_FILTER_ID", (uint)0xF0F0A058 );
			RNMap.Add( "F7M2_VALUE_SETTING", (uint)0xF0F0A07C );
			RNMap.Add( "F7M3_MAX_IMAGE_SIZE_INQ", (uint)0xF0F0B000 );
			RNMap.Add( "F7M3_UNIT_SIZE_INQ", (uint)0xF0F0B004 );
			RNMap.Add( "F7M3_IMAGE_POSITION", (uint)0xF0F0B008 );
			RNMap.Add( "F7M3_IMAGE_SIZE", (uint)0xF0F0B00C );
			RNMap.Add( "F7M3_COLOR_CODING_ID", (uint)0xF0F0B010 );
			RNMap.Add( "F7M3_COLOR_CODING_INQ", (uint)0xF0F0B014 );
			RNMap.Add( "F7M3_PIXEL_NUMBER_INQ", (uint)0xF0F0B034 );
			RNMap.Add( "F7M3_TOTAL_BYTES_HI_INQ", (uint)0xF0F0B038 );
			RNMap.Add( "F7M3_TOTAL_BYTES_LO_INQ", (uint)0xF0F0B03C );
			RNMap.Add( "F7M3_PACKET_PARA_INQ", (uint)0xF0F0B040 );
			RNMap.Add( "F7M3_BYTE_PER_PACKET", (uint)0xF0F0B044 );
			RNMap.Add( "F7M3_PACKET_PER_FRAME_INQ", (uint)0xF0F0B048 );
			RNMap.Add( "F7M3_UNIT_POSITION_INQ", (uint)0xF0F0B04C );
			RNMap.Add( "F7M3_COLOR_FILTER_ID", (uint)0xF0F0B058 );
			RNMap.Add( "F7M3_VALUE_SETTING", (uint)0xF0F0B07C );
			RNMap.Add( "F7M4_MAX_IMAGE_SIZE_INQ", (uint)0xF0F0C000 );
			RNMap.Add( "F7M4_UNIT_SIZE_INQ", (uint)0xF0F0C004 );
			RNMap.Add( "F7M4_IMAGE_POSITION", (uint)0xF0F0C008 );
			RNMap.Add( "F7M4_IMAGE_SIZE", (uint)0xF0F0C00C );
			RNMap.Add( "F7M4_COLOR_CODING_ID", (uint)0xF0F0C010 );
			RNMap.Add( "F7M4_COLOR_CODING_INQ", (uint)0xF0F0C014 );
			RNMap.Add( "F7M4_PIXEL_NUMBER_INQ", (uint)0xF0F0C034 );
			RNMap.Add( "F7M4_TOTAL_BYTES_HI_INQ", (uint)0xF0F0C038 );
			RNMap.Add( "F7M4_TOTAL_BYTES_LO_INQ", (uint)0xF0F0C03C );
			RNMap.Add( "F7M4_PACKET_PARA_INQ", (uint)0xF0F0C040 );
			RNMap.Add( "F7M4_BYTE_PER_PACKET", (uint)0xF0F0C044 );
			RNMap.Add( "F7M4_PACKET_PER_FRAME_INQ", (uint)0xF0F0C048 );
			RNMap.Add( "F7M4_UNIT_POSITION_INQ", (uint)0xF0F0C04C );
			RNMap.Add( "F7M4_COLOR_FILTER_ID", (uint)0xF0F0C058 );
			RNMap.Add( "F7M4_VALUE_SETTING", (uint)0xF0F0C07C );
			RNMap.Add( "F7M5_MAX_IMAGE_SIZE_INQ", (uint)0xF0F0D000 );
			RNMap.Add( "F7M5_UNIT_SIZE_INQ", (uint)0xF0F0D004 );
			RNMap.Add( "F7M5_IMAGE_POSITION", (uint)0xF0F0D008 );
			RNMap.Add( "F7M5_IMAGE_SIZE", (uint)0xF0F0D00C );
			RNMap.Add( "F7M5_COLOR_CODING_ID", (uint)0xF0F0D010 );
			RNMap.Add( "F7M5_COLOR_CODING_INQ", (uint)0xF0F0D014 );
			RNMap.Add( "F7M5_PIXEL_NUMBER_INQ", (uint)0xF0F0D034 );
			RNMap.Add( "F7M5_TOTAL_BYTES_HI_INQ", (uint)0xF0F0D038 );
			RNMap.Add( "F7M5_TOTAL_BYTES_LO_INQ", (uint)0xF0F0D03C );
			RNMap.Add( "F7M5_PACKET_PARA_INQ", (uint)0xF0F0D040 );
			RNMap.Add( "F7M5_BYTE_PER_PACKET", (uint)0xF0F0D044 );
			RNMap.Add( "F7M5_PACKET_PER_FRAME_INQ", (uint)0xF0F0D048 );
			RNMap.Add( "F7M5_UNIT_POSITION_INQ", (uint)0xF0F0D04C );
			RNMap.Add( "F7M5_COLOR_FILTER_ID", (uint)0xF0F0D058 );
			RNMap.Add( "F7M5_VALUE_SETTING", (uint)0xF0F0D07C );
			RNMap.Add( "F7M6_MAX_IMAGE_SIZE_INQ", (uint)0xF0F0E000 );
			RNMap.Add( "F7M6_UNIT_SIZE_INQ", (uint)0xF0F0E004 );
			RNMap.Add( "F7M6_IMAGE_POSITION", (uint)0xF0F0E008 );
			RNMap.Add( "F7M6_IMAGE_SIZE", (uint)0xF0F0E00C );
			RNMap.Add( "F7M6_COLOR_CODING_ID", (uint)0xF0F0E010 );
			RNMap.Add( "F7M6_COLOR_CODING_INQ", (uint)0xF0F0E014 );
			RNMap.Add( "F7M6_PIXEL_NUMBER_INQ", (uint)0xF0F0E034 );
			RNMap.Add( "F7M6_TOTAL_BYTES_HI_INQ", (uint)0xF0F0E038 );
			RNMap.Add( "F7M6_TOTAL_BYTES_LO_INQ", (uint)0xF0F0E03C );
			RNMap.Add( "F7M6_PACKET_PARA_INQ", (uint)0xF0F0E040 );
			RNMap.Add( "F7M6_BYTE_PER_PACKET", (uint)0xF0F0E044 );
			RNMap.Add( "F7M6_PACKET_PER_FRAME_INQ", (uint)0xF0F0E048 );
			RNMap.Add( "F7M6_UNIT_POSITION_INQ", (uint)0xF0F0E04C );
			RNMap.Add( "F7M6_COLOR_FILTER_ID", (uint)0xF0F0E058 );
			RNMap.Add( "F7M6_VALUE_SETTING", (uint)0xF0F0E07C );
			RNMap.Add( "F7M7_MAX_IMAGE_SIZE_INQ", (uint)0xF0F0F000 );
			RNMap.Add( "F7M7_UNIT_SIZE_INQ", (uint)0xF0F0F004 );
			RNMap.Add( "F7M7_IMAGE_POSITION", (uint)0xF0F0F008 );
			RNMap.Add( "F7M7_IMAGE_SIZE", (uint)0xF0F0F00C );
			RNMap.Add( "F7M7_COLOR_CODING_ID", (uint)0xF0F0F010 );
			RNMap.Add( "F7M7_COLOR_CODING_INQ", (uint)0xF0F0F014 );
			RNMap.Add( "F7M7_PIXEL_NUMBER_INQ", (uint)0xF0F0F034 );
			RNMap.Add( "F7M7_TOTAL_BYTES_HI_INQ", (uint)0xF0F0F038 );
			RNMap.Add( "F7M7_TOTAL_BYTES_LO_INQ", (uint)0xF0F0F03C );
			RNMap.Add( "F7M7_PACKET_PARA_INQ", (uint)0xF0F0F040 );
			RNMap.Add( "F7M7_BYTE_PER_PACKET", (uint)0xF0F0F044 );
			RNMap.Add( "F7M7_PACKET_PER_FRAME_INQ", (uint)0xF0F0F048 );
			RNMap.Add( "F7M7_UNIT_POSITION_INQ", (uint)0xF0F0F04C );
			RNMap.Add( "F7M7_COLOR_FILTER_ID", (uint)0xF0F0F058 );
			RNMap.Add( "F7M7_VALUE_SETTING", (uint)0xF0F0F07C );
			// Names with a "+n" suffix denote the n-th following register of a multi-register
			// feature. Most of these are 4 bytes apart, but the ADV_IO_OUTP_PWM entries are 8
			// bytes apart.
			RNMap.Add( "ADV_ACCESS_CTRL", (uint)0xF1000000 );
			RNMap.Add( "ADV_ACCESS_CTRL+1", (uint)0xF1000004 );
			RNMap.Add( "ADV_VERSION_INFO", (uint)0xF1000010 );
			RNMap.Add( "ADV_VERSION_INFO+1", (uint)0xF1000014 );
			RNMap.Add( "ADV_VERSION_INFO+2", (uint)0xF1000018 );
			RNMap.Add( "ADV_VERSION_INFO+3", (uint)0xF100001C );
			RNMap.Add( "ADV_FNC_INQ", (uint)0xF1000040 );
			RNMap.Add( "ADV_FNC_INQ+1", (uint)0xF1000044 );
			RNMap.Add( "ADV_FNC_INQ+2", (uint)0xF1000048 );
			RNMap.Add( "ADV_FNC_INQ+3", (uint)0xF100004C );
			RNMap.Add( "ADV_CAMSTATUS", (uint)0xF1000100 );
			RNMap.Add( "ADV_MAX_RESOLUTION", (uint)0xF1000200 );
			RNMap.Add( "ADV_TIMEBASE", (uint)0xF1000208 );
			RNMap.Add( "ADV_EXTD_SHUTTER", (uint)0xF100020C );
			RNMap.Add( "ADV_TESTPIX", (uint)0xF1000210 );
			RNMap.Add( "ADV_SEQCTRL", (uint)0xF1000220 );
			RNMap.Add( "ADV_SEQPARAM", (uint)0xF1000224 );
			RNMap.Add( "ADV_SEQSTEP", (uint)0xF1000228 );
			RNMap.Add( "ADV_LUTCTRL", (uint)0xF1000240 );
			RNMap.Add( "ADV_LUTCTRL_MEM", (uint)0xF1000244 );
			RNMap.Add( "ADV_LUTCTRL_INFO", (uint)0xF1000248 );
			RNMap.Add( "ADV_SHADING", (uint)0xF1000250 );
			RNMap.Add( "ADV_SHADING_MEM", (uint)0xF1000254 );
			RNMap.Add( "ADV_SHADING_INFO", (uint)0xF1000258 );
			RNMap.Add( "ADV_DEFERREDTRANS", (uint)0xF1000260 );
			// Names in parentheses are kept as separate keys beside their newer counterparts
			// ADV_FRAMEINFO and ADV_TIMESTAMP.
			RNMap.Add( "(ADV_FRAMEINFO_OLD)", (uint)0xF1000270 );
			RNMap.Add( "ADV_HDR_IBIS", (uint)0xF1000280 );
			RNMap.Add( "ADV_HDR_IBIS+1", (uint)0xF1000284 );
			RNMap.Add( "ADV_HDR_IBIS+2", (uint)0xF1000288 );
			RNMap.Add( "ADV_HDR_IBIS+3", (uint)0xF100028C );
			RNMap.Add( "ADV_HDR_MICRON", (uint)0xF1000280 );
			RNMap.Add( "ADV_HDR_MICRON+1", (uint)0xF1000284 );
			RNMap.Add( "ADV_DSNU_CORRECTION", (uint)0xF1000290 );
			RNMap.Add( "ADV_BLEMISH_CORRECTION", (uint)0xF1000294 );
			RNMap.Add( "ADV_IBIS_SHUTTER", (uint)0xF10002A0 );
			RNMap.Add( "ADV_HDR_PIKE", (uint)0xF10002B0 );
			RNMap.Add( "ADV_HDR_PIKE+1", (uint)0xF10002B4 );
			RNMap.Add( "ADV_IO_INP_CTRL", (uint)0xF1000300 );
			RNMap.Add( "ADV_IO_INP_CTRL+1", (uint)0xF1000304 );
			RNMap.Add( "ADV_IO_INP_CTRL+2", (uint)0xF1000308 );
			RNMap.Add( "ADV_IO_INP_CTRL+3", (uint)0xF100030C );
			RNMap.Add( "ADV_IO_OUTP_CTRL", (uint)0xF1000320 );
			RNMap.Add( "ADV_IO_OUTP_CTRL+1", (uint)0xF1000324 );
			RNMap.Add( "ADV_IO_OUTP_CTRL+2", (uint)0xF1000328 );
			RNMap.Add( "ADV_IO_OUTP_CTRL+3", (uint)0xF100032C );
			RNMap.Add( "ADV_IO_INTENA_DELAY", (uint)0xF1000340 );
			RNMap.Add( "ADV_IO_DECODER", (uint)0xF1000350 );
			RNMap.Add( "ADV_IO_DECODER+1", (uint)0xF1000354 );
			RNMap.Add( "ADV_AUTOSHUTTER", (uint)0xF1000360 );
			RNMap.Add( "ADV_AUTOSHUTTER+1", (uint)0xF1000364 );
			RNMap.Add( "ADV_AUTOSHUTTER+2", (uint)0xF1000368 );
			RNMap.Add( "ADV_AUTOGAIN", (uint)0xF1000370 );
			RNMap.Add( "ADV_AUTOFNC_AOI", (uint)0xF1000390 );
			RNMap.Add( "ADV_AUTOFNC_AOI+1", (uint)0xF1000394 );
			RNMap.Add( "ADV_AUTOFNC_AOI+2", (uint)0xF1000398 );
			RNMap.Add( "ADV_COLORCORRECTION", (uint)0xF10003A0 );
			RNMap.Add( "ADV_TRIGGER_DLY", (uint)0xF1000400 );
			RNMap.Add( "ADV_IMAGE_MIRROR", (uint)0xF1000410 );
			RNMap.Add( "ADV_MISC_FEATURES", (uint)0xF1000410 );
			RNMap.Add( "ADV_MISC_FEATURES+1", (uint)0xF1000414 );
			RNMap.Add( "ADV_CHANNEL_ADJUST", (uint)0xF1000420 );
			RNMap.Add( "ADV_SMEARREDUCTION", (uint)0xF1000440 );
			RNMap.Add( "ADV_SOFTRESET", (uint)0xF1000510 );
			RNMap.Add( "ADV_HIGHSNR", (uint)0xF1000520 );
			RNMap.Add( "ADV_COLOR_ANTIALIASING", (uint)0xF1000530 );
			RNMap.Add( "(ADV_TIMESTAMP_OLD)", (uint)0xF1000540 );
			RNMap.Add( "ADV_USERSETS", (uint)0xF1000550 );
			RNMap.Add( "ADV_MAX_ISOSIZE400", (uint)0xF1000560 );
			RNMap.Add( "ADV_MAX_ISOSIZE800", (uint)0xF1000564 );
			RNMap.Add( "ADV_MAX_ISOSIZE1600", (uint)0xF1000568 );
			RNMap.Add( "ADV_PARAMUPDATEMODE", (uint)0xF1000570 );
			RNMap.Add( "ADV_F7MODEMAPPING", (uint)0xF1000580 );
			RNMap.Add( "ADV_LOW_NOISE_BINNING", (uint)0xF10005B0 );
			RNMap.Add( "ADV_TIMESTAMP", (uint)0xF1000600 );
			RNMap.Add( "ADV_TIMESTAMP+1", (uint)0xF1000604 );
			RNMap.Add( "ADV_FRAMEINFO", (uint)0xF1000610 );
			RNMap.Add( "ADV_FRAMEINFO+1", (uint)0xF1000614 );
			RNMap.Add( "ADV_TRGCOUNTER", (uint)0xF1000620 );
			RNMap.Add( "ADV_TRGCOUNTER+1", (uint)0xF1000624 );
			RNMap.Add( "ADV_SIS", (uint)0xF1000630 );
			RNMap.Add( "ADV_SIS_USERVALUE", (uint)0xF1000634 );
			RNMap.Add( "ADV_IO_OUTP_PWM", (uint)0xF1000800 );
			RNMap.Add( "ADV_IO_OUTP_PWM+1", (uint)0xF1000808 );
			RNMap.Add( "ADV_IO_OUTP_PWM+2", (uint)0xF1000810 );
			RNMap.Add( "ADV_IO_OUTP_PWM+3", (uint)0xF1000818 );
			RNMap.Add( "ADV_GAINREF_CTRL", (uint)0xF1002000 );
			RNMap.Add( "ADV_GAINREF_1", (uint)0xF1002004 );
			RNMap.Add( "ADV_GAINREF_2", (uint)0xF1002008 );
			RNMap.Add( "ADV_WHITEBALANCE_INQ", (uint)0xF10080C0 );
			RNMap.Add( "ADV_WHITEBALANCE+1", (uint)0xF10080C4 );
			RNMap.Add( "ADV_WHITEBALANCE+2", (uint)0xF10080C8 );
			RNMap.Add( "ADV_PARAMLIST_INFO", (uint)0xF1100000 );

			return RNMap;
		}

        /// <summary>
        /// Calculates the bus load in [%/10] from a corresponding register value.
        /// </summary>
		private uint GetBusLoadFromRegister()
		{
			// The current mode number selects the register block of that Format 7 mode; blocks are
			// 0x1000 apart.
			uint packetRegister = (uint)m_uniCamera.CurDcamMode;
			// 0xF0F08044 plus the block offset is that mode's BYTE_PER_PACKET register, the same
			// address as the matching F7Mn_BYTE_PER_PACKET entry in the register map. For example,
			// mode 2 gives 0xF0F0A044.
			packetRegister = 0xF0F08044 + packetRegister * 0x1000;
			uint packetData = m_uniCamera.GetRegister(packetRegister);
			// The packet size in use is held in the upper 16 bits of the register; the lower 16
			// bits are discarded.
			uint packetSize = packetData >> 16;
			// The result is the ratio of packet size to the largest packet allowed at the current
			// bit rate, in tenths of a percent, truncated by the cast. For example, 2048 / 4096 *
			// 1000 = 500, meaning 50.0 %. DataBitRate is used directly as an index, so a value
			// above 3 throws IndexOutOfRangeException.
			uint res = (uint)(((float)packetSize / (float)PacketSizes[(int)m_uniCamera.DataBitRate]) * 1000);
			return res;
		}
	}
}
