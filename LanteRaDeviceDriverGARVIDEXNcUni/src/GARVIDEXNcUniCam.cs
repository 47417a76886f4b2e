/*
 * Drives one camera through the UniControl library for a host that asks for frames either
 * synchronously or as a begin/complete pair. The constructor opens the camera, hooks its frame
 * callbacks and calls PrepareGrab, which reads the current format and allocates three rotating
 * bitmaps plus, for some color codes, a raw byte buffer. BeginDigitizeAsynchronous starts grabbing
 * once, fires a software trigger when the hardware trigger is off, and arms a watchdog timer.
 * OnFrameReady, OnFrameError or that timer then set the shared digitize state and release the wait
 * event. Any settings change restores the trigger register, closes and reopens the camera, and
 * runs PrepareGrab again.
 */
using System;
using System.Threading;
using System.Timers;

using AlliedVisionTech.UniControlNet;
using AlliedVisionTech.UniFoundationNet;
using AlliedVisionTech.UniTransformNet;
using SelviNex;
using LanteRa.BaseTypes.DeviceDriver;

using Bitmap = System.Drawing.Bitmap;

namespace LanteRa.DeviceDriver.GARVIDEXNcUni
{
	internal partial class GARVIDEXNcUniCam : IDisposable
	{
		AlliedVisionTech.UniControlNet.UniCamera			m_Camera;
		int									m_nImageWidth;
		int									m_nImageHeight;
		enUniColorCode						m_eColorCode;
		/// <summary>
		/// Bits per pixel. PrepareGrab forces it to 8 for the YUV, BGR8 and RGBA32 codes, and any
		/// value above 8 turns GetPixelDataType into UInt16.
		/// </summary>
		uint								m_nImageDepth;
		enUniDCamFormat						m_eFormat;
		enUniDCamMode						m_eMode;
		uint								m_nFormat;
		uint								m_nMode;
		/// <summary>
		/// While true, OnFrameReady ignores incoming frames, so nothing touches the buffers while
		/// the settings dialog has the camera closed.
		/// </summary>
		bool								m_bShowDialog;
		/// <summary>
		/// Three bitmaps used round robin: OnFrameReady writes into the slot after
		/// m_nTargetBufferIndex, and the index rules there keep that slot from ever being the one
		/// marked valid.
		/// </summary>
		Bitmap[]							m_FrameBuffers;
		/// <summary>
		/// Raw transfer buffer, sized by PrepareGrab only for RAW12, MONO16, RGB12, BGR16 and
		/// RGBA32. It is null for every other color code, which OnFrameReady fetches straight into
		/// a bitmap.
		/// </summary>
		byte[]								m_ByteBuffer;
		/// <summary>
		/// m_nValidBufferIndex is the frame readers get, and m_nTargetBufferIndex is the last frame
		/// written. CompleteDigitizeAsynchronous and DigitizeSynchronous copy the target into the
		/// valid index.
		/// </summary>
		int									m_nValidBufferIndex;
		int									m_nTargetBufferIndex;
		int									m_nFrameBufferCount;

		enUniInterfaceType					m_eInterfaceType;
		bool								m_bSoftTriggerAvailable;
		bool								m_bUseSoftTrigger;

		/// <summary>
		/// Recorded by PrepareForGrabStart each time a grab starts. When true,
		/// BeginDigitizeAsynchronous writes a software trigger for every frame.
		/// </summary>
		bool								m_bHardwareTriggerInactive;
		uint								m_nTriggerSource;
		/// <summary>
		/// Value read from the register that PrepareForGrabStart overwrites, kept so
		/// RestoreTriggerMode can write it back.
		/// </summary>
		uint								m_nTriggerMode;

		enUniBayerPattern					m_eBayerPattern;

		/// <summary>
		/// Milliseconds for the watchdog timer, also passed to GrabStart and to each image fetch;
		/// the Timeout property reads and writes it.
		/// </summary>
		uint								m_nTimeout;
		System.Timers.Timer					m_Timer;

		/// <summary>
		/// Shared by the caller thread, the frame callbacks and the timer. Invalid or Completed
		/// allow a new Begin, Active means waiting, and Error marks a failed or dropped frame.
		/// </summary>
		NcCameraDeviceDigitizeAsynchronousStateInfo						m_eDigitizeState;

		/// <summary>
		/// True between a successful GrabStart and the next GrabStop or PrepareGrab. While true,
		/// Begin only triggers and does not restart the grab.
		/// </summary>
		bool								m_bCamActive;

		 
		/// <summary>
		/// Signalled by OnFrameReady, OnFrameError and the timer; only DigitizeSynchronous waits on
		/// it.
		/// </summary>
		AutoResetEvent						m_SynchronousWaitEvent;

		ILogTarget							m_LogTarget;
		SelviNexler					m_CameraController;

		/// <summary>
		/// Opens the camera immediately, so the caller must Dispose the object to close it and
		/// unhook the callbacks. Library failures during open, callback hookup and info reads are
		/// wrapped in GarvidexNcDriverException naming the step.
		/// </summary>
		public GARVIDEXNcUniCam(UniCamera camera, ILogTarget logtarget)
		{
			m_SynchronousWaitEvent = new AutoResetEvent(false);

			m_nFrameBufferCount = 3;
			m_nTimeout = 2000;
			// The watchdog fires after m_nTimeout ms unless OnFrameReady disables it first. It is
			// created disabled and is armed by BeginDigitizeAsynchronous.
			m_Timer = new System.Timers.Timer(m_nTimeout);
			m_Timer.Elapsed += OnTimedEvent;

			m_FrameBuffers = new Bitmap[m_nFrameBufferCount];

			if (null != m_Camera)
			{
				m_Camera = null;
			}

			// Assign the camera object to the local member and initialize the camera
			m_Camera = camera;
			m_LogTarget = logtarget;
			
			// Open camera
			try
			{
				m_Camera.Open();

				// Determine the camera interface type (1394 or GigE), we need to know
				// that, for example, when the camera dialoged is opened
				m_eInterfaceType = (enUniInterfaceType)m_Camera.GetInfo(enUniCameraInfo.CAMERA_INFO_INTERFACE_TYPE);

				// Disable TriggerDelay for 1394 cameras
				if(m_eInterfaceType == enUniInterfaceType.IFC_1394)
				{
					if (m_Camera.HasFeature(enUniFeature.UNI_FEATURE_TRIGGERDELAY))
					{
						m_Camera.SetFeatureStatus(enUniFeature.UNI_FEATURE_TRIGGERDELAY, enUniFeatureState.UF_FTR_STATE_OFF);
					}
				}
			}
			catch (Exception ex)
			{
				throw new GarvidexNcDriverException("In UniCamera.Open()", ex);
			}

			// Register callbacks
			try
			{
				m_Camera.OnFrameReady += OnFrameReady;
				m_Camera.OnFrameError += OnFrameError;
			}
			catch (Exception ex)
			{
				throw new GarvidexNcDriverException("On UniCamera delegate assignment", ex);
			}

			// Initialize camera controller
			if (null != m_CameraController)
			{
				m_CameraController = null;
			}
			
			// Settings controller keyed by the camera serial number; it backs the dialog and the
			// CameraSettings string.
			m_CameraController					= new SelviNexler(m_Camera.SerialNumber);
			m_CameraController.EnabledFormTypes = FormType.ImageForm | FormType.SettingsForm;
			m_CameraController.PrimaryFormType	= FormType.SettingsForm;
			

			// Set StartupConfiguration of the camera
			m_eDigitizeState				= NcCameraDeviceDigitizeAsynchronousStateInfo.Invalid;
			m_bShowDialog					= false;
			m_bCamActive					= false;
			m_nValidBufferIndex				= 0;
			m_nTargetBufferIndex			= 0;
			m_bSoftTriggerAvailable			= false;
			m_bUseSoftTrigger				= false;
			m_bHardwareTriggerInactive		= false;


			if (m_bUseSoftTrigger)
			{
				// Check if SSigTrig is available
				try
				{
					if(m_eInterfaceType == enUniInterfaceType.IFC_1394)
					{
						uint nVal = m_Camera.GetRegister(0xF0F00530);
						if (((nVal & 0x80000000) != 0) && ((nVal & 0x00010000) != 0))
						{
							// soft trigger is available
							m_bSoftTriggerAvailable = true;
							m_nTriggerSource = 0x0E00000;
						}
					}
				}
				catch (Exception ex)
				{
					throw new GarvidexNcDriverException("In UniCameraGetRegister", ex);
				}
			}

			try
			{
				// Read once here and used for the BGR16 and RGB12 conversions in OnFrameReady.
				m_eBayerPattern = (enUniBayerPattern)m_Camera.GetInfo(enUniCameraInfo.UCAM_INFO_BAYER_COLOR);
			}
			catch (Exception ex)
			{
				throw new GarvidexNcDriverException("In UniCameraGetInfo", ex);
			}


			// Runs last because it needs the open camera, and it sizes the buffers OnFrameReady
			// writes into.
			PrepareGrab();
		} // GARVIDEXNcUniCam

		
		// Prepare the camera for grab start, this involves checking the ssigtrig feature if we
		// use soft trigger. We do this here, because we have the error handling already set up
		// properly here.
		void PrepareForGrabStart()
		{
			try
			{
				// Re-read at each grab start, so a trigger enabled in the dialog between grabs is
				// honoured.
				m_bHardwareTriggerInactive = !m_Camera.Trigger.Active;

				if (m_bHardwareTriggerInactive)
				{
					if(m_eInterfaceType == enUniInterfaceType.IFC_GIGE)
					{
						uint nOneShot = 0x80000006;
						// GigE cameras get this one register write here; the per-frame write
						// follows in BeginDigitizeAsynchronous.
						m_Camera.SetRegister(0x00013410, nOneShot);
					}
					else if(m_eInterfaceType == enUniInterfaceType.IFC_1394)
					{
						if(!m_bSoftTriggerAvailable)
						{
							// Without the soft-trigger feature, frame rate is switched off and
							// each frame is requested by the ONE_SHOT write in
							// BeginDigitizeAsynchronous.
							m_Camera.SetFeatureStatus(enUniFeature.UNI_FEATURE_FRAMERATE, enUniFeatureState.UF_FTR_STATE_OFF);
						}
						else
						{
							// Program SSigTrig
							m_nTriggerMode = m_Camera.GetRegister(0xF0F00830);
							// The register value read just above is what RestoreTriggerMode writes
							// back before the camera closes.
							m_Camera.SetRegister(0xF0F00830, 0x82000000 + m_nTriggerSource);
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new GarvidexNcDriverException("In NCUniCameraPrepareForGrabStart", ex);
			}
		} // PrepareForGrabStart

		// restore the previous setting of the trigger mode on 1394 cameras
		void RestoreTriggerMode()
		{
			try
			{
				// Writes back only when PrepareForGrabStart actually overwrote the register;
				// otherwise m_nTriggerMode holds nothing read from the camera.
				if ((m_bHardwareTriggerInactive) && (m_bSoftTriggerAvailable))
				{
					m_Camera.SetRegister(0xF0F00830, m_nTriggerMode);
				}
			}
			catch (Exception ex)
			{
				throw new GarvidexNcDriverException("In UniCameraSetRegister", ex);
			}
		}

		// this is used by the Timer included to ensure that the camera is shut of correctly.
		// Otherwise there was a risk that the camera would remain active after a timeout
		// with one-shot cameras.
		private void OnTimedEvent(object source, ElapsedEventArgs e)
		{
			// Disabled before signalling, so the timer fires once per Begin. The Invalid state
			// makes DigitizeSynchronous return false and lets the next Begin proceed.
			m_Timer.Enabled = false;
			m_eDigitizeState = NcCameraDeviceDigitizeAsynchronousStateInfo.Invalid;
			m_SynchronousWaitEvent.Set();
		}

		// Cleanup on delete of the camera object
		public void Dispose()
		{
			// Restore and Close failures are swallowed, so the controller is still disposed and
			// the callbacks still unhooked.
			try
			{
				try
				{
					RestoreTriggerMode();
					m_Camera.Close();
				}
				catch
				{ }
			}
			finally
			{
				m_CameraController.Dispose();

				// deregister callbacks
				m_Camera.OnFrameReady -= OnFrameReady;
				m_Camera.OnFrameError -= OnFrameError;
			}
		} // Dispose

		// Get the current settings of the current format/mode combination
		public int FrameSizeX()
		{
			return m_nImageWidth;
		}

		public int FrameSizeY()
		{
			return m_nImageHeight;
		}

		public NcCameraDevicePixelDataTypeInfo GetPixelDataType()
		{
			// Any depth of 9 or more maps to UInt16. The 8 that PrepareGrab forces for YUV, BGR8
			// and RGBA32 maps to UInt08.
			if (8 < m_nImageDepth)
			{
				return NcCameraDevicePixelDataTypeInfo.UInt16;
			} // if
			else
			{
				return NcCameraDevicePixelDataTypeInfo.UInt08;
			} // else
		}

		public NcCameraDeviceColorTypeInfo GetColorType()
		{
			switch (m_eColorCode)
			{
				// RAW codes are reported as Monochrome, while BAYER8 is reported as RGB.
				case enUniColorCode.ColorCode_MONO8:
				case enUniColorCode.ColorCode_MONO16:
				case enUniColorCode.ColorCode_RAW8:
				case enUniColorCode.ColorCode_RAW16:
				case enUniColorCode.ColorCode_MONO12:
				case enUniColorCode.ColorCode_RAW12:
				case enUniColorCode.ColorCode_MONO12_PACKED:
				case enUniColorCode.ColorCode_RAW12_PACKED:
					return NcCameraDeviceColorTypeInfo.Monochrome;
				case enUniColorCode.ColorCode_BGR8:
				case enUniColorCode.ColorCode_BGR16:
				case enUniColorCode.ColorCode_RGB16:
				case enUniColorCode.ColorCode_SRGB16:
				case enUniColorCode.ColorCode_BAYER8:
				case enUniColorCode.ColorCode_YUV411:
				case enUniColorCode.ColorCode_YUV422:
				case enUniColorCode.ColorCode_YUV444:
				case enUniColorCode.ColorCode_RGB12_PLANAR:
				case enUniColorCode.ColorCode_RGB12:
				case enUniColorCode.ColorCode_RGB12_PLANAR_PACKED:
				case enUniColorCode.ColorCode_RGBA32:
					return NcCameraDeviceColorTypeInfo.RGB;
				default:
					return NcCameraDeviceColorTypeInfo.Unknown;
			} // switch
		}

		public NcCameraDeviceScanTypeInfo GetScanType()
		{
			return NcCameraDeviceScanTypeInfo.Frame;
		}

		public NcCameraDeviceBusTypeInfo GetBusType()
		{
			NcCameraDeviceBusTypeInfo	eBusType;
			enUniInterfaceType			eInterfaceType;

			eBusType = NcCameraDeviceBusTypeInfo.Unknown;
			// Asks the camera again instead of using m_eInterfaceType; any interface other than
			// 1394 and GigE stays Unknown.
			eInterfaceType = (enUniInterfaceType) m_Camera.GetInfo(enUniCameraInfo.CAMERA_INFO_INTERFACE_TYPE);

			switch (eInterfaceType)
			{
				case enUniInterfaceType.IFC_1394:
					eBusType = NcCameraDeviceBusTypeInfo.IEEE1394;
					break;
				
				case enUniInterfaceType.IFC_GIGE:
					eBusType = NcCameraDeviceBusTypeInfo.Ethernet;
					break;
			} // switch

			return eBusType;
		}

		// Initialize this camera object
		public void Initialize()
		{
			try
			{
				// Terminate already in progress image acquisition
				enUniInterfaceType			eInterfaceType;
				eInterfaceType = (enUniInterfaceType)m_Camera.GetInfo(enUniCameraInfo.CAMERA_INFO_INTERFACE_TYPE);

				if(eInterfaceType == enUniInterfaceType.IFC_1394)
				{
					uint[] INITIALIZE = new uint[1];
					INITIALIZE[0] = 0x80000000;

					m_Camera.WriteBlock(0xF0F00000, INITIALIZE);

					uint i = 0;
					// Polls until the camera clears the bit written above, waiting 200 ms before
					// each read. After 51 reads (about 10 s) it stops and carries on without
					// error.
					while((INITIALIZE[0] & 0x80000000) != 0)
					{
						// 200 ms settle down time for the camera
						Thread.Sleep(200);
						m_Camera.ReadBlock(0xF0F00000, INITIALIZE);

						// do not endless loop here
						if(i >= 50)
						{
							break;
						}
						i++;
					}
				}
				
				// The trigger register is restored while the camera is still open. The close/open
				// pair then reloads the camera before PrepareGrab reallocates the buffers.
				RestoreTriggerMode();
				
				m_Camera.Close();
				m_Camera.Open();
				if(m_eInterfaceType == enUniInterfaceType.IFC_1394)
				{
					if (m_Camera.HasFeature(enUniFeature.UNI_FEATURE_TRIGGERDELAY))
					{
						m_Camera.SetFeatureStatus(enUniFeature.UNI_FEATURE_TRIGGERDELAY, enUniFeatureState.UF_FTR_STATE_OFF);
					}
				}

				PrepareGrab();
			}
			catch (Exception ex)
			{
				throw new GarvidexNcDriverException("While accessing INITIALIZE register", ex);
			}
		} // Initialize

		// Get the buffer with the last grabbed image
		public void GetImageFrame(byte[] ImageFrame)
		{
			// Reads the slot last marked valid; before any completed digitize this is slot 0, the
			// freshly allocated bitmap.
			Bitmap2Planes(m_FrameBuffers[m_nValidBufferIndex], ref ImageFrame);
		}

		// Start the grabbing process with an asynchronous callback on completion/error
		public void BeginDigitizeAsynchronous()
		{
			// A new grab may start only from a fresh object, after Complete, after Abort or after
			// a timeout. Active or Error throws, so after an error the caller must call
			// AbortDigitizeAsynchronous.
			if((m_eDigitizeState != NcCameraDeviceDigitizeAsynchronousStateInfo.Completed) &&
				(m_eDigitizeState != NcCameraDeviceDigitizeAsynchronousStateInfo.Invalid))
			{
				throw new GarvidexNcDriverException("Error: cannot complete while Digitalization state is " + m_eDigitizeState.ToString());
			}

			// Set before the grab starts, so a failure below leaves the state Active until
			// AbortDigitizeAsynchronous resets it.
			m_eDigitizeState = NcCameraDeviceDigitizeAsynchronousStateInfo.Active;

			if (!m_bCamActive)
			{
				try
				{
					// Flushes anything left from a previous grab before the trigger registers are
					// prepared and grabbing restarts.
					m_Camera.GrabStop(enUniStopOption.SO_FLUSH_IMMEDIATE);
					PrepareForGrabStart();
					m_Camera.GrabStart(m_nTimeout);
					m_bCamActive = true;
				}
				catch (Exception ex)
				{
					throw new GarvidexNcDriverException("In UniCamera.GrabStart", ex);
				}
			}

			try
			{
				// Do the trigger
				if(m_bHardwareTriggerInactive == true)
				{
					// Per-frame software trigger; which register is written follows the choice
					// PrepareForGrabStart made.
					if(m_eInterfaceType == enUniInterfaceType.IFC_GIGE)
					{
						m_Camera.SetRegister(0x00013160, 0x00000001);
					}
					else if(m_eInterfaceType == enUniInterfaceType.IFC_1394)
					{
						if(!m_bSoftTriggerAvailable)
						{
							m_Camera.SetRegister(0xF0F0061C, 0x80000000); // set ONE_SHOT
						}
						else
						{
							// issue software trigger
							m_Camera.SetRegister(0xF0F0062C, 0x80000000); // set SigTrig
						}
					}
				}

				// Armed after the trigger; if no frame arrives within m_nTimeout ms, OnTimedEvent
				// sets Invalid and releases a synchronous wait. A Timeout of 0 makes this Interval
				// assignment throw, which surfaces as the SetRegister exception below.
				m_Timer.Interval = m_nTimeout;
				m_Timer.Enabled = true;
			}
			catch (Exception ex)
			{
				throw new GarvidexNcDriverException("In UniCamera.SetRegister", ex);
			}
		} // BeginDigitizeAsynchronous

		// Finish synchronous operation of the camera
		public void CompleteDigitizeAsynchronous()
		{
			// Only a Completed frame can be taken. An Error state must be cleared with
			// AbortDigitizeAsynchronous.
			if(m_eDigitizeState != NcCameraDeviceDigitizeAsynchronousStateInfo.Completed)
			{
				throw new GarvidexNcDriverException("Error: cannot complete while Digitalization state is " + m_eDigitizeState.ToString());
			} // if

			// switch state back to released
			m_eDigitizeState = NcCameraDeviceDigitizeAsynchronousStateInfo.Invalid;

			// swap buffers
			m_nValidBufferIndex = m_nTargetBufferIndex;
		} // CompleteDigitizeAsynchronous

		// Abort the asynchronous poratation of the camera
		public void AbortDigitizeAsynchronous()
		{
			try
			{
				// Stops the grab, so the next Begin restarts it through PrepareForGrabStart. The
				// state is reset only when GrabStop succeeds.
				m_Camera.GrabStop(enUniStopOption.SO_FLUSH_IMMEDIATE);
				m_bCamActive = false;
			}
			catch (Exception ex)
			{
				throw new GarvidexNcDriverException("In UniCamera.GrabStop", ex);
			}

			m_eDigitizeState = NcCameraDeviceDigitizeAsynchronousStateInfo.Invalid;
		} // AbortDigitizeAsynchronous

		// Get the state of the asynchronous operation
		public NcCameraDeviceDigitizeAsynchronousStateInfo AsynchronousState()
		{
			return m_eDigitizeState;
		}

		public bool DigitizeSynchronous()
		{
			// Reset first, so a signal left from an earlier frame or timeout cannot release the
			// wait at once.
			m_SynchronousWaitEvent.Reset();
			BeginDigitizeAsynchronous();
			// Waits without its own limit and relies on the watchdog timer or a frame callback for
			// release.
			m_SynchronousWaitEvent.WaitOne();
			m_Timer.Enabled = false;
			// The valid index follows the target even on failure, because a failed fetch leaves
			// m_nTargetBufferIndex unchanged. A Completed state is left in place, which permits
			// the next Begin.
			m_nValidBufferIndex = m_nTargetBufferIndex;
			return (NcCameraDeviceDigitizeAsynchronousStateInfo.Completed == m_eDigitizeState);
		}	// DigitizeSynchronous

		public bool ShowPropertyDialog()
		{
			bool bRetVal = false;

			// close camera
			RestoreTriggerMode();
			// Closing hands the camera to the dialog; m_bShowDialog makes any late OnFrameReady
			// call do nothing meanwhile.
			m_Camera.Close();
			m_bShowDialog = true;

			bRetVal = m_CameraController.ShowDialog();

			// open camera again
			try
			{
				m_Camera.Open();
				if(m_eInterfaceType == enUniInterfaceType.IFC_1394)
				{
					if (m_Camera.HasFeature(enUniFeature.UNI_FEATURE_TRIGGERDELAY))
					{
						m_Camera.SetFeatureStatus(enUniFeature.UNI_FEATURE_TRIGGERDELAY, enUniFeatureState.UF_FTR_STATE_OFF);
					}
				}
				// Back to Invalid so Begin is allowed after the dialog; PrepareGrab then picks up
				// any new format or size.
				m_eDigitizeState = NcCameraDeviceDigitizeAsynchronousStateInfo.Invalid;

				PrepareGrab();
			}
			catch (Exception ex)
			{
				m_bShowDialog = false;
				throw new GarvidexNcDriverException("Camera Initialization after Configuration failed", ex);
			} // catch 
			
			m_bShowDialog = false;
			return bRetVal;
		} // ShowPropertyDialog

		// Get/Set these camera's features
		public string CameraSettings
		{
			get
			{
				string			strCameraSettings;

				// close camera
				RestoreTriggerMode();
				m_Camera.Close();
				// Marked inactive because the camera is closed, so the next Begin restarts the
				// grab.
				m_bCamActive = false;

				// read afresh: the controller keeps the settings it read or wrote last
				m_CameraController.UpdateSettingsFromCamera();
				strCameraSettings = m_CameraController.CameraSettings;

				// open camera again
				m_Camera.Open();
				if(m_eInterfaceType == enUniInterfaceType.IFC_1394)
				{
					if (m_Camera.HasFeature(enUniFeature.UNI_FEATURE_TRIGGERDELAY))
					{
						m_Camera.SetFeatureStatus(enUniFeature.UNI_FEATURE_TRIGGERDELAY, enUniFeatureState.UF_FTR_STATE_OFF);
					}
				}
				return strCameraSettings;
			}

			set
			{
				// close camera
				RestoreTriggerMode();
				m_Camera.Close();
				try
				{
					m_CameraController.CameraSettings = value;
				}
				finally
				{
					// open camera again, also when the settings were refused
					m_Camera.Open();
					if(m_eInterfaceType == enUniInterfaceType.IFC_1394)
					{
						if (m_Camera.HasFeature(enUniFeature.UNI_FEATURE_TRIGGERDELAY))
						{
							m_Camera.SetFeatureStatus(enUniFeature.UNI_FEATURE_TRIGGERDELAY, enUniFeatureState.UF_FTR_STATE_OFF);
						}
					}
					// Rebuilds buffers for whatever size and color code the new settings give, and
					// clears m_bCamActive.
					PrepareGrab();
				}
			}
		} // CameraSettings

		// Prepare grabbing buffers
		private void PrepareGrab()
		{
			System.Drawing.Imaging.PixelFormat		ePixelFormat;

			// the camera has been (re)opened and grabs nothing, so the next Begin starts the grab again
			m_bCamActive = false;

			try
			{
				m_eFormat = m_Camera.CurDcamFormat;
				m_nImageWidth = (int)m_Camera.CurImageWidth;
				m_nImageHeight = (int)m_Camera.CurImageHeight;
				m_eColorCode = m_Camera.CurColorCodeEn;
				// For these codes the depth is fixed at 8 instead of read from the camera, which
				// keeps GetPixelDataType at UInt08.
				switch (m_eColorCode)
				{
					case enUniColorCode.ColorCode_YUV411:
					case enUniColorCode.ColorCode_YUV422:
					case enUniColorCode.ColorCode_YUV444:
					case enUniColorCode.ColorCode_BGR8:
					case enUniColorCode.ColorCode_RGBA32:
						m_nImageDepth = 8;
						break;
					default:
						m_nImageDepth = m_Camera.CurImageDepth;
						break;
				} // switch
				m_eMode = m_Camera.CurDcamMode;
				m_nFormat = m_Camera.FixedFormat;
				m_nMode = m_Camera.FixedMode;
			}
			catch (Exception ex)
			{
				throw new GarvidexNcDriverException("While reading UniCamera properties", ex);
			}
			
			// buffer allocation
			int			nPixel = m_nImageWidth*m_nImageHeight;
			int			nBufferSize = 0;

			switch (m_eColorCode)
			{
				case enUniColorCode.ColorCode_RAW12:
				ePixelFormat		= System.Drawing.Imaging.PixelFormat.Format16bppGrayScale;
				nBufferSize	= (nPixel*3)/2;
					break;

				case enUniColorCode.ColorCode_MONO16:
					ePixelFormat		= System.Drawing.Imaging.PixelFormat.Format16bppGrayScale;
					nBufferSize	= nPixel * (16/8);
					break;

				case enUniColorCode.ColorCode_RGB12:
					ePixelFormat		= System.Drawing.Imaging.PixelFormat.Format48bppRgb;
					nBufferSize	= (nPixel*3)/2;
					break;

				case enUniColorCode.ColorCode_BGR16:
					ePixelFormat		= System.Drawing.Imaging.PixelFormat.Format48bppRgb;
					nBufferSize	= (nPixel) * 2;
					break;
				case enUniColorCode.ColorCode_RGBA32:
					ePixelFormat		= System.Drawing.Imaging.PixelFormat.Format32bppArgb;
					nBufferSize	= (nPixel*4);
					break;

				default:
					// Other codes keep nBufferSize at 0, so no byte buffer exists and the library
					// chooses the bitmap pixel format.
					ePixelFormat		= m_Camera.GrabPixelFormat();
					break;
			} // switch

			if (0 != nBufferSize)
			{
				m_ByteBuffer			= new byte[nBufferSize];			// allocate new buffer
			} // if
			else
			{
				m_ByteBuffer			= null;
			} // else

			for (int i = 0; i < m_nFrameBufferCount; i++)
			{
				// All three slots are recreated at the current size, discarding any frame captured
				// before.
				m_FrameBuffers[i]		= new Bitmap(m_nImageWidth, m_nImageHeight, ePixelFormat);
			}

			// start the grab
			if (enUniDCamFormat.DcamFormat_7 == m_eFormat)
			{
				uint			nWidth = (uint)m_nImageWidth;
				uint			nHeight = (uint)m_nImageHeight;

				try
				{
					// Format 7 takes mode, color code and size by reference, and whatever the
					// library writes back stays in m_nMode and m_eColorCode.
					m_Camera.PrepareFreeGrab(ref m_nMode, ref m_eColorCode, ref nWidth, ref nHeight);
				}
				catch (Exception ex)
				{
					throw new GarvidexNcDriverException("In UniCamera.PrepareFreeGrab", ex);
				}
			} // if Format7
			else
			{
				enUniFrameRate[]		eFrameRate = new enUniFrameRate[] { enUniFrameRate.UNI_FRATE_240, enUniFrameRate.UNI_FRATE_120,
							enUniFrameRate.UNI_FRATE_60, enUniFrameRate.UNI_FRATE_30, enUniFrameRate.UNI_FRATE_15,
							enUniFrameRate.UNI_FRATE_7_5, enUniFrameRate.UNI_FRATE_3_75, enUniFrameRate.UNI_FRATE_1_875 };

				// probe to find the highest allowed frame rate
				foreach (enUniFrameRate eRate in eFrameRate)
				{
					try
					{
						m_Camera.PrepareFixedGrab(m_nFormat, m_nMode, eRate);
					}
					catch (Exception)
					{
						continue;
					}
					break;
				} // foreach
			} // else
		} // PrepareGrab

		/// Custom callbacks from the UniCameraClass
		public void OnFrameError()
		{
			// Marks the frame failed and releases DigitizeSynchronous, which then returns false;
			// asynchronous callers see Error and must Abort.
			m_eDigitizeState = NcCameraDeviceDigitizeAsynchronousStateInfo.Error;
			if (m_SynchronousWaitEvent != null)
			{
				m_SynchronousWaitEvent.Set();
			}
		}

		public void OnFrameReady()
		{
            // Called when a new frame is received.
            // Flip buffer pairs if target buffer is unused.

			if (false == m_bShowDialog)
			{
				// determine what buffer index to use as target
				int			nTargetBufferIndex = (m_nTargetBufferIndex + 1) % m_nFrameBufferCount;

				// A frame arrived, so the watchdog is stopped before the fetch.
				m_Timer.Enabled = false;

				try
				{
					// get the image data
					switch (m_eColorCode)
					{
						case enUniColorCode.ColorCode_BGR16:
						m_Camera.GetNativeImage(m_ByteBuffer, m_nTimeout);
						// Raw 16-bit data is converted into the target bitmap using the Bayer
						// pattern read in the constructor.
						UniTransform.Raw16ToBGR16(m_FrameBuffers[nTargetBufferIndex], m_ByteBuffer, m_eBayerPattern, 0);
							break;

						case enUniColorCode.ColorCode_RGB12:
						m_Camera.GetNativeImage(m_ByteBuffer, m_nTimeout);
						UniTransform.Raw12ToBGR16(m_FrameBuffers[nTargetBufferIndex], m_ByteBuffer, m_eBayerPattern);
                        // The 12-bit results are moved to the top of each 16-bit value.
                        ShiftBitmap(m_FrameBuffers[nTargetBufferIndex]);
							break;

						case enUniColorCode.ColorCode_MONO16:
						m_Camera.GetNativeImage(m_ByteBuffer, m_nTimeout);
						NativeMono2Bitmap(ref m_ByteBuffer, m_eColorCode, m_FrameBuffers[nTargetBufferIndex]);
							break;

						case enUniColorCode.ColorCode_RAW12:
						m_Camera.GetNativeImage(m_ByteBuffer, m_nTimeout);
						NativeMono2Bitmap(ref m_ByteBuffer, m_eColorCode, m_FrameBuffers[nTargetBufferIndex]);
							break;

						case enUniColorCode.ColorCode_RGBA32:
						m_Camera.GetNativeImage(m_ByteBuffer, m_nTimeout);
						UniTransform.RGBA8ImageTransform(m_FrameBuffers[nTargetBufferIndex], m_ByteBuffer, enUniSimpleImageFormat.SIMG_BGRA);
							break;

						default:
						// Codes without a byte buffer are fetched by the library straight into the
						// target bitmap.
						m_Camera.GetImage(m_FrameBuffers[nTargetBufferIndex], m_nTimeout);
							break;
					} // switch
				}
				catch (Exception ex)
				{
					m_eDigitizeState				= NcCameraDeviceDigitizeAsynchronousStateInfo.Error;

					if ( null != m_SynchronousWaitEvent )
					{
						m_SynchronousWaitEvent.Set();
					}

					string							strMessage;

					strMessage = "Caught Exception during image acquisition: " + ex.GetType().Name + " (" + ex.Message + ") - image is dropped";
					// The log line carries the exception type and text; the exception itself does
					// not leave the callback.
					m_LogTarget.SendLogMessage(LogLevel.Error, strMessage);
					return;
				}

				// This runs only when the image was fetched, so a dropped image keeps state
				// Error.
				m_eDigitizeState					= NcCameraDeviceDigitizeAsynchronousStateInfo.Completed;

				// update output image
				if ((nTargetBufferIndex + 1) % m_nFrameBufferCount != m_nValidBufferIndex)
				{
					// Example: with valid 0 and target 0, a frame goes into slot 1 and the target
					// becomes 1. The next frame goes into slot 2, but (2+1)%3 equals valid 0, so
					// the target stays 1. Later frames keep overwriting slot 2 until the valid
					// index moves.
					m_nTargetBufferIndex			= nTargetBufferIndex;
				} // if 

				if ( null != m_SynchronousWaitEvent )
				{
					// Signalled after state and index are updated, so a woken DigitizeSynchronous
					// sees the new frame.
					m_SynchronousWaitEvent.Set();
				}
			} // if
		} // OnFrameReady



		// Get the value of a parameter
		public uint GetProperty(string strPropertyName)
		{
			uint			nReturnValue = 0;

			// Only the exact, case-sensitive name Timeout is known. Any other name returns 0, and
			// a null name throws.
			if (strPropertyName.Equals("Timeout"))
			{
				nReturnValue = m_nTimeout;
			}

			return nReturnValue;
		} // GetProperty

		// Set the value of a parameter
		public void SetProperty(string strPropertyName, uint nPropertyValue)
		{
			if (strPropertyName.Equals("Timeout"))
			{
				// Takes effect for the watchdog at the next Begin, and for GrabStart the next time
				// grabbing restarts.
				m_nTimeout = nPropertyValue;
			}
		} // SetProperty

		// The 12 bit signals arrive LSB aligned in the 16 bit buffer, so they are
		// shifted to the left to be MSB aligned.
		unsafe void ShiftBitmap(Bitmap bitmap)
		{
			System.Drawing.Rectangle			rc = new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height);
			System.Drawing.Imaging.BitmapData	bmdata = bitmap.LockBits(rc, System.Drawing.Imaging.ImageLockMode.ReadOnly, bitmap.PixelFormat);
			ushort* pData, pDataEnd;
			int stepInner, stepOuter;

			ushort* pBuffer		= (ushort*) bmdata.Scan0.ToPointer();
			pData				= pBuffer;

			// determine loop increments
			switch (bitmap.PixelFormat)
			{
				case System.Drawing.Imaging.PixelFormat.Format16bppGrayScale:
					stepInner = bmdata.Width;
					// Counts are in 16-bit units, hence Stride >> 1, and stepOuter is the row
					// padding to skip. Example: a 3-pixel grey row has an 8-byte stride, so
					// stepInner is 3 and stepOuter is 1.
					stepOuter = (bmdata.Stride >> 1) - stepInner;
					break;
				case System.Drawing.Imaging.PixelFormat.Format48bppRgb:
					// Three channels per pixel, so a 10-pixel row is 30 values, and its 60-byte
					// stride leaves stepOuter at 0.
					stepInner = (bmdata.Width * 3);
					stepOuter = (bmdata.Stride >> 1) - stepInner;
					break;
				default:
					throw new ArgumentException("unsupported bitmap pixel format", "bitmap");
			} // switch

			// Points at the end of the last row's pixels, not its padding, which is where the
			// inner loop stops on the final row.
			pDataEnd			= pBuffer + (((bmdata.Height-1) * bmdata.Stride) >> 1) + stepInner;

			// shift the pixel values
			do
			{
				ushort* pDataInnerEnd = pData + stepInner;
				do
				{
					*pData <<= 4;	// shift to the left to have 0..4096 signals MSB
					pData++;
				} while (pData != pDataInnerEnd);	// inner loop end
				if (pDataEnd == pData) break;
				pData += stepOuter;
			} while (true);		// outer loop end

			// final cleanup
			bitmap.UnlockBits(bmdata);
		} // ShiftBitmap

		// create a Bitmap from native mono image data
		unsafe void NativeMono2Bitmap(ref byte[] source, enUniColorCode eColorCode, Bitmap bitmap)
		{
			// Transform mono 12 to 16 Bit
			System.Drawing.Rectangle			rc = new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height);
			System.Drawing.Imaging.BitmapData	bmdata = bitmap.LockBits(rc, System.Drawing.Imaging.ImageLockMode.ReadOnly, bitmap.PixelFormat);

			fixed(byte* pSrcBuffer = source)
			{
				byte*	pSrc = pSrcBuffer;
				byte*	pDest = (byte*) bmdata.Scan0.ToPointer();
				switch (eColorCode)
				{
					case enUniColorCode.ColorCode_RAW12:
						// Each 3 source bytes hold two 12-bit pixels, so the width must be even.
						if (0 != (bitmap.Width % 2))
						{
							throw new ArgumentException("bitmap width must be multiple of 2", "bitmap");
						}
						if (source.Length < (bitmap.Height*bitmap.Width*3)/2)
						{
							throw new ArgumentException("insufficiant array size", "source");
						}
						{
							byte*		pSrcEnd = pSrc + (bitmap.Height*bitmap.Width*3) / 2;
							// Bytes of row padding in the bitmap, skipped after each row; the
							// source is read without gaps.
							int			step = bmdata.Stride - (bitmap.Width*2);

							do
							{
								byte*	pSrcInnerEnd = pSrc + (bitmap.Width*3) / 2;

								do
								{
									uint	word1, word2;

									// Example: bytes 0xAB 0xCD 0xEF give 0xAB00 | 0xD0 = 0xABD0
									// and 0xEF00 | 0xC0 = 0xEFC0, both already MSB aligned.
									word1 = (uint) ((*pSrc) << 8);								// high 8 bits
									word1 |= (uint) (((*(pSrc+1))&0x0F) << 4);					// low 4 bits
									
									*(UInt16*) pDest = (UInt16) word1;

									word2 = (uint) (*(pSrc+2)) << 8;							// high 8 bits
									word2 |= ((uint) (*(pSrc+1))) & 0xF0;							// low 4 bits

									*(UInt16*) (pDest+2) = (UInt16) word2;
									pDest += 4;
									pSrc += 3;
								}
								while (pSrcInnerEnd != pSrc);

								if (pSrcEnd == pSrc) break;		// outer loop end
								pDest			+= step;
							}
							while (true);
						}
						break;

					case enUniColorCode.ColorCode_MONO16:
						if (source.Length < (bitmap.Height*bitmap.Width*2))
						{
							throw new ArgumentException("insufficiant array size", "source");
						}
						{
							// The source ends after Height*Width 16-bit values with no row
							// padding.
							byte*	pSrcEnd = (pSrcBuffer + bitmap.Height * bitmap.Width * sizeof(short));
							int	nStep = bmdata.Stride - (bitmap.Width*2);
							do 
							{
								byte*	pSrcInnerEnd = pSrc + bitmap.Width * sizeof(short);

								// Swaps the two bytes of each value: source 0x12 0x34 is stored as
								// 0x34 0x12, which a little-endian ushort reads as 0x1234.
								do
								{
									*(pDest+1) = *pSrc;
									*pDest = *(pSrc+1);
									pDest += 2;
									pSrc += 2;
								}
								while (pSrcInnerEnd != pSrc);
								if (pSrcEnd == pSrc) break;
								pDest += nStep;	// pad Width to match pitch
							}
							while (true);
						}
						break;

					default:
						throw new ArgumentException("unsupported bitmap pixel format", "bitmap");
				} // switch
			}  // fixed

			bitmap.UnlockBits(bmdata);
		} // NativeMono2Bitmap
	} // class GARVIDEXNcUniCam

} // namespace LanteRa.DeviceDriver.GARVIDEXNcUni
