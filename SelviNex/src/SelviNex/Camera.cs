/*
 * Wraps one camera handle from the vendor control library and drives grabbing, frame delivery,
 * settings files and status text for the rest of the application. Create picks a GigE or FireWire
 * subclass, and the subclass supplies open/close, bandwidth and register names. StartGrab prepares
 * the transport, builds the image format and buffer, checks bandwidth and the video file, then
 * starts grabbing. Frame callbacks copy each image into the shared ImageBuffer under its write
 * lock, update the FrameCounter, raise throttled UI events and, once the expected count reaches
 * zero, marshal StopGrab onto a form's thread. Settings are read and written through XML files
 * that the camera library and this class share, plus the registry.
 */
#region Using

using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using MiviRio;
using AlliedVisionTech.UniControlNet;
using AlliedVisionTech.UniFoundationNet;
using AlliedVisionTech.UniTransformNet;
using SelviNex.Properties;

#endregion

namespace SelviNex
{
	#region Camera

	/// <summary>
	/// Base for every camera kind; instances come from Create, and Dispose stops grabbing and
	/// closes the camera handle.
	/// </summary>
	abstract class Camera : IDisposable
	{
		#region Abstract members

		public abstract void Open(bool readOnly);
		public abstract void Close();
		public abstract enUniInterfaceType InterfaceType { get; }
		public abstract bool ReadOnly { get; }
		public abstract uint FreeBandwidth { get; }
		protected abstract RegisterNameMap CreateRegisterNameMap();

		#endregion

		#region Data bit rate text

		/// <summary>
		/// Maps a bit-rate value to display text: "Auto" becomes "auto", the 0x67 value becomes
		/// "Ethernet (LAG)", any other name starting with "G" becomes "Ethernet", and every other
		/// value shows its enum name unchanged.
		/// </summary>
		public static string GetDataBitRateString(enUniDataBitRate dataBitRate)
		{
			string text = dataBitRate.ToString();
			if (text.Equals("Auto"))
				text = "auto";
			else if (dataBitRate == (enUniDataBitRate)0x67)
				text = "Ethernet (LAG)";
			else if (text.StartsWith("G"))
				text = "Ethernet";
			return text;
		}

		#endregion

		#region Camera creation

		/// <summary>
		/// Chooses the subclass from bits 14 and 15 of ExtraInfo: when masking with 0xC000 leaves
		/// 0x4000 the camera is GigE, and any other pattern, 0 included, gives a FireWire camera.
		/// </summary>
		internal static Camera Create(UniCamera uniCamera)
		{
			Camera camera;
			if ((uniCamera.ExtraInfo & 0xC000u) == 0x4000u)
				camera = new GigECamera(uniCamera);
			else
				camera = new FireWireCamera(uniCamera);

			// The register map is built here, after the subclass constructor has finished, rather
			// than from the base constructor.
			camera.m_registerNameMap = camera.CreateRegisterNameMap();
			return camera;
		}

		#endregion

		#region Events

		/// <summary>
		/// Every event below keeps its handler in a private delegate field; add and remove are
		/// Synchronized, so they lock on this instance while combining or removing handlers.
		/// </summary>
		internal delegate void GrabbingStateChangedHandler(GrabbingState state);
		private GrabbingStateChangedHandler m_grabbingStateChanged;
		internal event GrabbingStateChangedHandler GrabbingStateChangedEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { m_grabbingStateChanged = (GrabbingStateChangedHandler)Delegate.Combine(m_grabbingStateChanged, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { m_grabbingStateChanged = (GrabbingStateChangedHandler)Delegate.Remove(m_grabbingStateChanged, value); }
		}

		internal delegate void DataBitRateChangedHandler(enUniDataBitRate dataBitRate);
		private DataBitRateChangedHandler m_dataBitRateChanged;
		internal event DataBitRateChangedHandler DataBitRateChangedEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { m_dataBitRateChanged = (DataBitRateChangedHandler)Delegate.Combine(m_dataBitRateChanged, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { m_dataBitRateChanged = (DataBitRateChangedHandler)Delegate.Remove(m_dataBitRateChanged, value); }
		}

		internal delegate void TriggerConfigurationChangedHandler(TriggerCtrlInfo triggerInfo);
		private TriggerConfigurationChangedHandler m_triggerConfigurationChanged;
		internal event TriggerConfigurationChangedHandler TriggerConfigurationChangedEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { m_triggerConfigurationChanged = (TriggerConfigurationChangedHandler)Delegate.Combine(m_triggerConfigurationChanged, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { m_triggerConfigurationChanged = (TriggerConfigurationChangedHandler)Delegate.Remove(m_triggerConfigurationChanged, value); }
		}

		internal delegate void NetworkPacketSizeChangedHandler(UInt32 networkPacketSize);
		private NetworkPacketSizeChangedHandler m_networkPacketSizeChanged;
		internal event NetworkPacketSizeChangedHandler NetworkPacketSizeChangedEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { m_networkPacketSizeChanged = (NetworkPacketSizeChangedHandler)Delegate.Combine(m_networkPacketSizeChanged, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { m_networkPacketSizeChanged = (NetworkPacketSizeChangedHandler)Delegate.Remove(m_networkPacketSizeChanged, value); }
		}

		/// <summary>
		/// Lets code outside this class raise NetworkPacketSizeChangedEvent; with no subscribers
		/// nothing happens.
		/// </summary>
		internal void HandleNetworkPacketSizeChanged(UInt32 value)
		{
			if (m_networkPacketSizeChanged != null)
				m_networkPacketSizeChanged(value);
		}


		internal delegate void SettingsLoadedHandler();
		private SettingsLoadedHandler m_settingsLoaded;
		internal event SettingsLoadedHandler SettingsLoadedEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { m_settingsLoaded = (SettingsLoadedHandler)Delegate.Combine(m_settingsLoaded, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { m_settingsLoaded = (SettingsLoadedHandler)Delegate.Remove(m_settingsLoaded, value); }
		}

		internal delegate void FrameReadyHandler();
		private FrameReadyHandler m_frameReady;
		internal event FrameReadyHandler FrameReadyEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { m_frameReady = (FrameReadyHandler)Delegate.Combine(m_frameReady, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { m_frameReady = (FrameReadyHandler)Delegate.Remove(m_frameReady, value); }
		}

		internal delegate void FrameCounterChangedHandler();
		private FrameCounterChangedHandler m_frameCounterChanged;
		internal event FrameCounterChangedHandler FrameCounterChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { m_frameCounterChanged = (FrameCounterChangedHandler)Delegate.Combine(m_frameCounterChanged, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { m_frameCounterChanged = (FrameCounterChangedHandler)Delegate.Remove(m_frameCounterChanged, value); }
		}

		internal delegate void ImageFormatChangedHandler(enUniColorCode colorCode, uint mode, uint width, uint height, uint bufferCount, uint xOffset, uint yOffset, uint busLoad);
		private ImageFormatChangedHandler m_imageFormatChanged;
		internal event ImageFormatChangedHandler ImageFormatChangedEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { m_imageFormatChanged = (ImageFormatChangedHandler)Delegate.Combine(m_imageFormatChanged, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { m_imageFormatChanged = (ImageFormatChangedHandler)Delegate.Remove(m_imageFormatChanged, value); }
		}

		#endregion

		#region Constructor

		/// <summary>
		/// The GlobalSettings object is static, so the first camera constructed reads it from the
		/// registry and all later cameras share that same instance.
		/// </summary>
		protected Camera(UniCamera uniCamera)
		{
			Trace.WriteLine(GetType().Name + "[" + GetHashCode() + "]." + MethodBase.GetCurrentMethod().Name);

			if (m_globalSettings == null)
			{
				m_globalSettings = new GlobalSettings();
				m_globalSettings.ReadFromRegistry();
			}

			// Interval settings are in milliseconds, and one millisecond is 10000 TimeSpan ticks.
			// Backdating the last display times by one interval lets the very first frame and
			// counter update pass the throttle in OnFrameReady.
			m_lastFrameDisplayTime = DateTime.Now - new TimeSpan(m_globalSettings.FrameUpdateInterval * 10000);
			m_lastCounterDisplayTime = DateTime.Now - new TimeSpan(m_globalSettings.CounterUpdateInterval * 10000);

			m_uniCamera = uniCamera;
			m_currGrabbingState = GrabbingState.Off;
			m_frameCounter.Reset();
		}

		#endregion

		#region Destructor

		/// <summary>
		/// The finalizer runs Dispose(false), which skips the buffers but still stops grabbing,
		/// closes the camera and writes the global settings.
		/// </summary>
		~Camera()
		{
			Trace.WriteLine(GetType().Name + "[" + GetHashCode() + "]." + MethodBase.GetCurrentMethod().Name);
			Dispose(false);
		}

		#endregion

		#region IDisposable- methods

		/// <summary>
		/// Order matters: grabbing is stopped before the subclass Close and the camera handle's
		/// Close, so no frame callback works on a closed camera. Library errors from stopping and
		/// closing are swallowed, so teardown always continues, and m_isDisposed makes repeated
		/// calls no-ops.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			Trace.WriteLine(GetType().Name + "[" + GetHashCode() + "]." + MethodBase.GetCurrentMethod().Name);

			if (!m_isDisposed)
			{
				if (disposing)
				{
					if (m_imageBuffer != null)
					{
						m_imageBuffer.Dispose();
						m_imageBuffer = null;
					}

					if (m_preparedImageFormat != null)
					{
						m_preparedImageFormat.Dispose();
						m_preparedImageFormat = null;
					}
				}

				try
				{
					StopGrab();
				}
				catch (UniControlException)
				{ }

				Close();

				try
				{
					m_uniCamera.Close();
				}
				catch (UniControlException)
				{ }

				// Every disposed camera writes the shared global settings back to the registry.
				if (m_globalSettings != null)
					m_globalSettings.WriteToRegistry();

				m_isDisposed = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		#region Properties

		public UniCamera UniCamera
		{
			get { return m_uniCamera; }
			set { m_uniCamera = value; }
		}

		public UInt32 Id { get { return m_id; } }
		public string FullName { get { return m_modelName + " (#" + m_serialString + ")"; } }
		public AdditionalSettings AdditionalSettings { get { return m_additionalSettings; } }

		/// <summary>
		/// The setter raises GrabbingStateChangedEvent on every assignment, even when the state is
		/// unchanged.
		/// </summary>
		public GrabbingState GrabbingState
		{
			get
			{
				return m_currGrabbingState;
			}
			private set
			{
				m_currGrabbingState = value;
				if (m_grabbingStateChanged != null)
					m_grabbingStateChanged(m_currGrabbingState);
			}
		}

		/// <summary>
		/// Once a grab has been prepared, the width comes from the prepared AOI; before that it is
		/// read live from the camera. Height and color code below work the same way.
		/// </summary>
		public int CurrentImageWidth
		{
			get
			{
				if (m_preparedImageFormat != null)
					return m_preparedImageFormat.AOIRectangle.Width;
				else return (int)m_uniCamera.CurImageWidth;
			}
		}

		public int CurrentImageHeight
		{
			get
			{
				if (m_preparedImageFormat != null)
					return m_preparedImageFormat.AOIRectangle.Height;
				else return (int)m_uniCamera.CurImageHeight;
			}
		}

		public enUniColorCode CurrentImageColorCode
		{
			get
			{
				if (m_preparedImageFormat != null)
					return m_preparedImageFormat.ColorCode;
				else return m_uniCamera.CurColorCodeEn;
			}
		}

		public void SwapImageBuffer()
		{
			m_imageBuffer.Swap();
		}

		public Bitmap DisplayBitmap
		{
			get { return m_imageBuffer.DisplayBitmap; }
		}

		public Size DisplayImageSize
		{
			get
			{
				if (m_imageBuffer == null)
					return Size.Empty;
				return m_imageBuffer.DisplayImageSize;
			}
		}

		public UniTransportFormatInfo DisplayFormatInfo
		{
			get
			{
				if (m_imageBuffer == null)
					return null;
				return m_imageBuffer.DisplayFormatInfo;
			}
		}

		internal byte[] GetDisplayImageDataCopy()
		{
			if (m_imageBuffer == null)
				return null;
			return m_imageBuffer.GetDisplayImageDataCopy();
		}

		/// <summary>
		/// Signature for a caller's processing routine, which ImageBuffer runs over the current
		/// display image together with its format and debayer settings.
		/// </summary>
		internal delegate object ImageProcessDelegate(
			uint width,
			uint height,
			UniTransportFormatInfo formatInfo,
			DebayerMethod debayerMethod,
			enUniBayerPattern debayerPattern,
			byte[] displayImagedata,
			object additionalData);

		public object ProcessDisplayImageData(ImageProcessDelegate processMethod, object additionalData)
		{
			return m_imageBuffer.ProcessDisplayImageData(processMethod, additionalData);
		}

		public uint LastFrameNumber { get { return m_lastFrameNumber; } }
		public Size SensorDimensions { get { return m_sensorDimensions; } }

		/// <summary>
		/// Outside read-only mode the trigger info is cached after the first successful read; in
		/// read-only mode it is re-read from the camera on every get. A library error leaves null,
		/// so the next get tries again.
		/// </summary>
		public TriggerCtrlInfo Trigger
		{
			get
			{
				if (ReadOnly || m_triggerInfo == null)
				{
					try
					{
						m_triggerInfo = m_uniCamera.Trigger;
					}
					catch (UniControlException)
					{
						m_triggerInfo = null;
					}
				}
				return m_triggerInfo;
			}
			// The cache is updated before the camera call, so the cache already holds the new
			// value if the camera rejects it; the event is raised only when the camera call
			// returns.
			set
			{
				m_triggerInfo = value;
				m_uniCamera.Trigger = value;
				if (m_triggerConfigurationChanged != null)
					m_triggerConfigurationChanged(value);
			}
		}

		/// <summary>
		/// 0x69 serves as the "not read yet" marker: while the cached value equals it, or the
		/// camera is read-only, the getter asks the camera again, and a library error stores the
		/// marker again.
		/// </summary>
		public enUniDataBitRate DataBitRate
		{
			get
			{
				if (ReadOnly || (m_dataBitRate == (enUniDataBitRate)0x69)) // '0x69' stands for DataBitRate_NA
				{
					try
					{
						m_dataBitRate = m_uniCamera.DataBitRate;
					}
					catch (UniControlException)
					{
						m_dataBitRate = (enUniDataBitRate)0x69;
					}
				}
				return m_dataBitRate;
			}
			set
			{
				m_dataBitRate = value;
				m_uniCamera.DataBitRate = value;
				if (m_dataBitRateChanged != null)
					m_dataBitRateChanged(value);
			}
		}

		public string SettingsFilename { get { return m_settingsFilename; } }
		public enUniSaveSettingsMode SettingsFileMode { get { return m_settingsFileMode; } }

		/// <summary>
		/// The library reports the host MAC with colons; stripping them and uppercasing leaves
		/// plain hex digits for PhysicalAddress.Parse. An empty or null string yields null.
		/// </summary>
		public PhysicalAddress HostMacAddress
		{
			get
			{
				PhysicalAddress myMacAddress = null;
				string MacAddress = m_uniCamera.HostMACAddress;
				if (!string.IsNullOrEmpty(MacAddress))
				{
					// Remove ":" from MAC Address
					MacAddress = MacAddress.Replace(":", "").ToUpper();
					myMacAddress = PhysicalAddress.Parse(MacAddress);
				}
				return myMacAddress;
			}
		}

		public VideoManager VideoManager
		{
			get { return m_videoManager; }
		}

		public bool IsCyMgCamera { get { return m_isCyMgCamera; } }

		public int TotalGoodFramesCount { get { return m_frameCounter.TotalGoodFramesCount; } }
		public int TotalDroppedFramesCount { get { return m_frameCounter.TotalDroppedFramesCount; } }

		#endregion

		#region Utility methods

		/// <summary>
		/// Converts the library's unsigned AOI fields to a Rectangle by plain int casts.
		/// </summary>
		public static Rectangle ToRectangle(AOI aoi)
		{
			return new Rectangle((int)aoi.Left, (int)aoi.Top, (int)aoi.Width, (int)aoi.Height);
		}

		#endregion

		#region Grabbing

		/// <summary>
		/// PrepareFreeGrab takes every parameter by ref and may change it. The buffer count and bus
		/// load it returns are stored back into AdditionalSettings, and ImageFormatChangedEvent
		/// reports all values as the camera adjusted them.
		/// </summary>
		public void PrepareGrab(FreeMode mode, Rectangle aoi)
		{
			uint modeValue = mode.Mode;
			enUniColorCode colorCodeValue = mode.ColorCode;
			uint width = (uint)aoi.Width;
			uint height = (uint)aoi.Height;
			uint bufferCount = AdditionalSettings.BufferCount;
			uint xOffset = (uint)aoi.X;
			uint yOffset = (uint)aoi.Y;
			uint busLoad = AdditionalSettings.BusLoad;

			m_uniCamera.PrepareFreeGrab(
				ref modeValue,
				ref colorCodeValue,
				ref width,
				ref height,
				ref bufferCount,
				ref xOffset,
				ref yOffset,
				ref busLoad);

			AdditionalSettings.BufferCount = bufferCount;
			AdditionalSettings.BusLoad = busLoad;

			enUniBayerPattern debayerPattern = m_additionalSettings.DebayerPattern;
			// The menu default means "use the sensor's own Bayer pattern", read in Init.
			if (debayerPattern == (enUniBayerPattern)UCC_BayerPattern.enMenu_Default)
				debayerPattern = m_sensorBayerPattern;

			// AOIRectangle and ColorCode of the prepared format come only from ReadFromCamera,
			// while Init records just the debayer method and pattern, so ReadFromCamera has to run
			// first.
			m_preparedImageFormat = new PreparedImageFormat();
			m_preparedImageFormat.ReadFromCamera(m_uniCamera);
			m_preparedImageFormat.Init(
				aoi.Width,
				aoi.Height,
				mode.ColorCode,
				m_additionalSettings.DebayerMethod,
				debayerPattern);

			if (m_imageFormatChanged != null)
			{
				m_imageFormatChanged(colorCodeValue, modeValue, width, height, bufferCount, xOffset, yOffset, busLoad);
			}
		}



		/// <summary>
		/// Moves the AOI without resizing it: the buffer's dynamic AOI keeps its size and takes the
		/// new location, then the camera gets the same offsets.
		/// </summary>
		public void SetAOIPosition(System.Drawing.Point point)
		{
			Rectangle rect = m_imageBuffer.DynamicAoi;
			rect.Location = point;
			m_imageBuffer.DynamicAoi = rect;
			UInt32 X = (UInt32)point.X;
			UInt32 Y = (UInt32)point.Y;
			m_uniCamera.SetAOIPosition(ref X, ref Y);
		}

		/// <summary>
		/// The camera's AOI is set before the image buffer's, so if the camera throws, the buffer
		/// keeps its old AOI.
		/// </summary>
		public void ChangeAoi(Rectangle rect)
		{
			AOI aoi = new AOI(rect);
			m_uniCamera.Aoi = aoi;
			m_imageBuffer.DynamicAoi = rect;
		}

		/// <summary>
		/// Does nothing unless grabbing is Off. A negative frameCount grabs continuously, 1 takes a
		/// single shot, and any other non-negative count, 0 included, is run as a multi shot. Any
		/// Cancel or No answer in the dialogs below leaves the state Off.
		/// </summary>
		public void StartGrab(int frameCount)
		{
			if (GrabbingState == GrabbingState.Off)
			{
				bool isCorrectGrabbing = true;
				enUniDCamMode currMode = m_uniCamera.CurDcamMode;
				enUniColorCode currWorkingColorCode = m_uniCamera.CurColorCodeEn;
				AOI aoi = m_uniCamera.Aoi;
				FreeMode currFreeMode = new FreeMode((uint)currMode, currWorkingColorCode, aoi.Width, aoi.Height);
				if ((m_videoManager.Enabled) && ((aoi.Width % 8) != 0))
				{
					if (MessageBox.Show("When writing video files, the image width should be a multiple of 8!\n" + "Should the image width be automatically adjusted?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
					{
						// Rounds the width down to a multiple of 8, with 8 as the minimum: 1283
						// becomes 160*8 = 1280, and 5 becomes 8. If the widened AOI would pass
						// FreeWidth, Left is moved back so the AOI ends exactly at FreeWidth.
						uint width = Math.Max(aoi.Width / 8, 1) * 8;
						uint maxAvailableWidth = m_uniCamera.FreeWidth;
						if ((aoi.Left + width) > maxAvailableWidth)
							aoi.Left = maxAvailableWidth - width;
						aoi.Width = width;
					}
					else
					{
						isCorrectGrabbing = false;
					}
				}

				if (isCorrectGrabbing)
				{
					PrepareGrab(currFreeMode, ToRectangle(aoi));

					enUniBayerPattern debayerPattern = m_additionalSettings.DebayerPattern;
					if (debayerPattern == (enUniBayerPattern)UCC_BayerPattern.enMenu_Default)
						debayerPattern = m_sensorBayerPattern;

					m_preparedImageFormat = new PreparedImageFormat();
					m_preparedImageFormat.ReadFromCamera(m_uniCamera);
					m_preparedImageFormat.Init(
						CurrentImageWidth,
						CurrentImageHeight,
						currWorkingColorCode,
						m_additionalSettings.DebayerMethod,
						debayerPattern);

					// The image buffer is sized from CurrentImageWidth/Height, which now read the
					// freshly prepared AOI; the last flag says whether the camera has the
					// CYVideoStampRT feature.
					m_imageBuffer.Init(
						CurrentImageWidth,
						CurrentImageHeight,
						currWorkingColorCode,
						m_additionalSettings.DebayerMethod,
						debayerPattern,
						m_uniCamera.HasFeature(enUniFeature.enUCC_FEAT_CYVideoStampRT));

					// When the bus load asked for is more than the subclass reports as free, the
					// user may accept the free amount, which is stored and used in a second
					// PrepareGrab.
					uint actualFreeBandwidth = FreeBandwidth;
					if (actualFreeBandwidth < AdditionalSettings.BusLoad)
					{
						if (MessageBox.Show("Not enough bandwidth available to start continuous shot!\n" + "Should the camera use the maximum available bandwidth?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
						{
							AdditionalSettings.BusLoad = actualFreeBandwidth;
							PrepareGrab(currFreeMode, ToRectangle(aoi));
						}
						else
						{
							isCorrectGrabbing = false;
						}
					}
				}

				// check video file for exclusive access
				if (isCorrectGrabbing && m_videoManager.Enabled)
				{
					// Opening with FileShare.None and FileMode.Create fails while another process
					// holds the file, and otherwise creates or truncates it. The loop repeats
					// until the open succeeds or the user picks Cancel.
					while (isCorrectGrabbing)
					{
						try
						{
							FileStream fs = File.Open(m_videoManager.FileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
							fs.Close();
							break;
						}
						catch (IOException ex)
						{
							Trace.WriteLine(GetType().Name + "[" + GetHashCode() + "]." + MethodBase.GetCurrentMethod().Name + "\n" + ex);
							if (MessageBox.Show("Unable to open video file for writing!\n" + "Is it in use by another process?", "Error", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) == DialogResult.Cancel)
							{
								isCorrectGrabbing = false;
							}
						}
					}
				}

				if (isCorrectGrabbing)
				{
					//finally initialize counting and start grabbing operation
					m_frameCounter.Reset();

					// Continuous grabbing stores a negative count, which UpdateExpectedFramesCount
					// never decrements, so only single and multi shots can reach zero and stop on
					// their own.
					m_expectedFramesCount = frameCount;

					if (m_frameCounterChanged != null)
						m_frameCounterChanged();

					try
					{
						if (m_expectedFramesCount < 0)
						{
							// continuously grabbing
							if (m_videoManager.Enabled)
							{
								m_videoManager.Prepare(
									m_preparedImageFormat.ColorCode,
									m_preparedImageFormat.AOIRectangle.Size,
									m_preparedImageFormat.DebayerMethod,
									m_preparedImageFormat.DebayerPattern,
									m_uniCamera.HasFeature(enUniFeature.enUCC_FEAT_CYVideoStampRT));
								m_videoManager.StartRecording();
							}
							// The state is set before GrabStart/MultiShotStart because
							// OnFrameReady ignores frames while the state is Off, so an early
							// frame would otherwise be lost.
							GrabbingState = GrabbingState.Continuous;
							m_uniCamera.GrabStart(m_globalSettings.GrabTimeout);
						}
						else
						{
							if (m_expectedFramesCount == 1)
							{
								// single shot
								GrabbingState = GrabbingState.Single;
							}
							else
							{
								// multi shot
								GrabbingState = GrabbingState.Multi;
							}
							m_uniCamera.MultiShotStart((uint)m_expectedFramesCount);
						}
					}
					catch (UniControlException)
					{
						// A library error while starting puts the state back to Off; the counter
						// reset and video setup done above are not rolled back.
						GrabbingState = GrabbingState.Off;
					}
				}
			}
		}

		/// <summary>
		/// Stopping is set around the library stop call so listeners can see the transition. If
		/// stopping throws, the state is forced back to Off only when it is still Stopping. Video
		/// recording is stopped whenever the video manager is enabled, whatever the grab state was.
		/// </summary>
		public void StopGrab()
		{
			try
			{
				if (GrabbingState == GrabbingState.Continuous)
				{
					GrabbingState = GrabbingState.Stopping;
					m_uniCamera.GrabStop(enUniStopOption.enGARVIDEX_QUEUED_FRAME_GRAB);
					GrabbingState = GrabbingState.Off;
					m_expectedFramesCount = 0;
				}
				else if (GrabbingState == GrabbingState.Single || GrabbingState == GrabbingState.Multi)
				{
					GrabbingState = GrabbingState.Stopping;
					m_uniCamera.MultiShotStop();
					GrabbingState = GrabbingState.Off;
					m_expectedFramesCount = 0;
				}
				if (m_videoManager.Enabled)
					m_videoManager.StopRecording();
			}
			catch (Exception ex)
			{
				Trace.WriteLine(GetType().Name + "[" + GetHashCode() + "]." + MethodBase.GetCurrentMethod().Name + "\n" + ex);
				if (GrabbingState == GrabbingState.Stopping)
				{
					GrabbingState = GrabbingState.Off;
					m_expectedFramesCount = 0;
				}
			}
		}

		private delegate void StopGrabDelegate();

		public string GetFrameCountText()
		{
			return m_frameCounter.GetFrameCountText();
		}
		
		public string GetFramesPerSecondText()
		{
			return m_frameCounter.GetFramesPerSecondText();
		}

		public string GetRegisterName(uint registerAddress)
		{
			return m_registerNameMap.GetName(registerAddress);
		}

		public uint GetRegisterAddress(string registerName)
		{
			return m_registerNameMap.GetAddress(registerName);
		}

		public string[] GetRegisterNames()
		{
			return m_registerNameMap.GetNames();
		}

		/// <summary>
		/// Library errors from the load itself and from the wait are both swallowed, so callers
		/// never see a failed load.
		/// </summary>
		public void LoadUserProfile(uint channelNumber)
		{
			try
			{
				m_uniCamera.UserProfile_Load(channelNumber);
			}
			catch (UniControlException) { }
			try
			{
				WaitForEndOfUserProfileOperation();
			}
			catch (UniControlException)
			{ }
			finally
			{
				// Raised even when loading failed, so listeners re-read whatever state the camera
				// is now in. As in LoadSettings, the trigger cache is cleared first.
				m_triggerInfo = null;
				if (m_settingsLoaded != null)
				{
					m_settingsLoaded();
				}
				if (m_triggerConfigurationChanged != null)
				{
					m_triggerConfigurationChanged(Trigger);
				}
			}
		}

		/// <summary>
		/// A failed save request is swallowed, but the wait that follows can still throw if the
		/// camera reports a profile error status.
		/// </summary>
		public void SaveUserProfile(uint channelNumber)
		{
			try
			{
				m_uniCamera.UserProfile_Save(channelNumber);
			}
			catch (UniControlException) { }

			WaitForEndOfUserProfileOperation();
		}

		/// <summary>
		/// Polls up to 100 times, 100 ms apart (about 10 seconds), and stops early on a nonzero
		/// error status or once the UserProfile feature is no longer Available. Polling errors are
		/// ignored, and the exception is thrown only when the last status read was nonzero.
		/// </summary>
		private void WaitForEndOfUserProfileOperation()
		{
			uint errorStatus = 0;
			for (int i = 0; i < 100; i++)
			{
				try
				{
					errorStatus = m_uniCamera.UserProfile_ErrorStatus;

					if (errorStatus != 0)
						break;

					enUniFeatureState state = m_uniCamera.GetFeatureStatus(enUniFeature.enUCC_FEAT_UserProfile);
					if (state != enUniFeatureState.enFeatureState_Available)
						break;
				}
				catch (UniControlException)
				{ }
				Thread.Sleep(100);
			}
			if (errorStatus != 0)
				throw new UniControlException(m_id, uint.MaxValue);
		}

		/// <summary>
		/// Writes the channel as the UserProfile feature's value, then marks the feature ReadOnly.
		/// </summary>
		public void SetDefaultUserProfile(uint channelNumber)
		{
			m_uniCamera.SetFeatureValue(enUniFeature.enUCC_FEAT_UserProfile, channelNumber);
			m_uniCamera.SetFeatureStatus(enUniFeature.enUCC_FEAT_UserProfile, enUniFeatureState.enFeatureState_ReadOnly);
		}

		/// <summary>
		/// The camera library loads the file first; then this method reads the same file for the
		/// application's own settings. When the application element is missing, AdditionalSettings
		/// stay as they were. When it exists but has no element for this camera, an
		/// ArgumentException is thrown after the camera has already loaded.
		/// </summary>
		internal void LoadSettings(string filename, enUniSaveSettingsMode settingsMode)
		{
			m_settingsFilename = filename;
			m_settingsFileMode = settingsMode;
			m_uniCamera.LoadSettings(filename, settingsMode);

			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.Load(filename);

			XmlNode applNode = xmlDoc.DocumentElement.SelectSingleNode(Xml_ApplicationXPathExpression);
			if (applNode != null)
			{
				XmlElement cameraNode = Xml_GetCameraSettingsElement(applNode, settingsMode);
				if (cameraNode != null)
				{
					m_additionalSettings.ReadFromXml(cameraNode);
				}
				else
				{
					throw new System.ArgumentException("Inconsistence in xml");
				}
			}

			// Clearing the caches makes the Trigger and DataBitRate getters below re-read the
			// configuration from the camera.
			m_triggerInfo = null;
			m_dataBitRate = (enUniDataBitRate)0x69;

			// Listeners hear SettingsLoaded first, then the re-read bit rate, then the re-read
			// trigger configuration.
			if (m_settingsLoaded != null)
			{
				m_settingsLoaded();
			}

			if (m_dataBitRateChanged != null)
			{
				m_dataBitRateChanged(DataBitRate);
			}

			if (m_triggerConfigurationChanged != null)
			{
				m_triggerConfigurationChanged(Trigger);
			}
		}

		/// <summary>
		/// The camera library writes the file, and this method reopens it to replace this camera's
		/// element under the application element. It removes the existing element chosen by
		/// settingsMode, appends a new one and saves the file in place.
		/// </summary>
		internal void SaveSettings(string filename, enUniSaveSettingsMode settingsMode)
		{
			m_settingsFilename = filename;
			m_settingsFileMode = settingsMode;
			m_uniCamera.SaveSettings(filename, settingsMode);

			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.Load(filename);
			XmlNode applNode = xmlDoc.DocumentElement.SelectSingleNode(Xml_ApplicationXPathExpression);
			if (applNode != null)
			{
				XmlElement cameraNode = Xml_GetCameraSettingsElement(applNode, settingsMode);
				if (cameraNode != null)
					applNode.RemoveChild(cameraNode);
			}
			else
			{
				// create application's element
				XmlElement el = xmlDoc.CreateElement("IIDCApplication");
				el.SetAttribute("Name", Xml_ApplicationName);
				el.SetAttribute("Version", Xml_ApplicationVersion);
				xmlDoc.DocumentElement.AppendChild(el);
				applNode = el;
			}
			// selected camera's element
			XmlElement cameraChild = xmlDoc.CreateElement("Camera");
			cameraChild.SetAttribute("Model", m_uniCamera.ModelName);
			// Only per-camera saves record the serial number; a per-model element must have no
			// SerialNumber attribute to be found by Xml_GetCameraSettingsElement.
			if (settingsMode == enUniSaveSettingsMode.UniSaveSettingsModeCameraId)
				cameraChild.SetAttribute("SerialNumber", m_serialString);
			applNode.AppendChild(cameraChild);
			m_additionalSettings.WriteToXml(cameraChild);

			xmlDoc.Save(filename);
		}

		/// <summary>
		/// Matches the host MAC reported by the camera against every local interface. When more
		/// than one matches, the last one wins, and the result is null if none match or no MAC is
		/// reported.
		/// </summary>
		public NetworkInterface GetNetworkInterface()
		{
			NetworkInterface networkInterface = null;
			PhysicalAddress macAddress = HostMacAddress;
			foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
			{
				if (macAddress != null && macAddress.Equals(ni.GetPhysicalAddress()))
				{
					networkInterface = ni;
				}
			}
			return networkInterface;
		}

		public Image IdleImage
		{
			get { return Resources.Allied_Logo2_600; }
		}

		#endregion

		#region Registry methods

		public virtual void ReadRegistrySettings(RegistryKey regKey)
		{
			m_additionalSettings.ReadFromRegistry(regKey);
		}

		public virtual void WriteRegistrySettings(RegistryKey regKey)
		{
			m_additionalSettings.WriteToRegistry(regKey);
		}

		#endregion

		#region Init and frame handling

		/// <summary>
		/// Caches identity and sensor data from the handle, then subscribes to frame events. The
		/// serial string is needed by FullName and by the XML lookup, and the sensor Bayer pattern
		/// replaces the menu default when grabbing.
		/// </summary>
		protected virtual void Init()
		{
			m_id = m_uniCamera.SerialNumber;
			m_serialString = m_uniCamera.GetInfoString(enUniCameraInfo.enCamInfo_FactoryProgrammedSerialNumber);
			m_modelName = m_uniCamera.ModelName;

			m_imageEndianess = m_uniCamera.ImageEndianness;
			m_imageAlignment = m_uniCamera.ImageAlignment;

			m_sensorDimensions.Width = (int)m_uniCamera.MaxImageWidth;
			m_sensorDimensions.Height = (int)m_uniCamera.MaxImageHeight;
			m_sensorDepth = m_uniCamera.MaxImageDepth;
			m_sensorBayerPattern = m_uniCamera.BayerPattern;

			m_isCyMgCamera = m_uniCamera.HasFeature(enUniFeature.enUCC_FEAT_CYVideoStampRT);

			PrepareFrameHandling();
		}

		/// <summary>
		/// Each call adds one subscription per event, so it must be balanced by
		/// UnprepareFrameHandling to avoid handling every frame twice.
		/// </summary>
		protected void PrepareFrameHandling()
		{
			m_uniCamera.OnFrameReady += OnFrameReady;
			m_uniCamera.OnFrameDropped += OnFrameDropped;
		}

		protected void UnprepareFrameHandling()
		{
			m_uniCamera.OnFrameReady -= OnFrameReady;
			m_uniCamera.OnFrameDropped -= OnFrameDropped;
		}

		/// <summary>
		/// Runs on the library's callback thread. A failed read counts as a dropped frame and still
		/// moves the expected count down, so a multi shot ends even when some frames fail.
		/// </summary>
		protected void OnFrameReady()
		{
			// check beginning of shooting, should ignore frame event
			if (!m_isDisposed && GrabbingState != GrabbingState.Off)
			{
				try
				{
					GetImageFromCamera(m_globalSettings.GrabTimeout);

					m_frameCounter.IncGoodFrames(1);

					UpdateExpectedFramesCount();
					DateTime now = DateTime.Now;
					TimeSpan timeFromLastFrameDisplayed = now - m_lastFrameDisplayTime;
					TimeSpan timeFromLastCounterDisplayed = now - m_lastCounterDisplayTime;
					// Display events are throttled to one per FrameUpdateInterval ms, but the last
					// expected frame always fires. For example, with 100 ms, frames arriving 30 ms
					// apart refresh the view about every fourth frame.
					if (((timeFromLastFrameDisplayed.TotalMilliseconds > m_globalSettings.FrameUpdateInterval) || (m_expectedFramesCount == 0)))
					{
						if (m_frameReady != null)
							m_frameReady();
						m_lastFrameDisplayTime = now;
					}

					if (((timeFromLastCounterDisplayed.TotalMilliseconds > m_globalSettings.CounterUpdateInterval) || (m_expectedFramesCount == 0)))
					{
						if (m_frameCounterChanged != null)
							m_frameCounterChanged();
						m_lastCounterDisplayTime = now;
					}
				}
				catch (AccessViolationException ex)
				{
					Trace.WriteLine(GetType().Name + "[" + GetHashCode() + "]." + MethodBase.GetCurrentMethod().Name + ": System.AccessViolationException while getting image data\n" + ex);
					m_frameCounter.IncDroppedFrames(1);
					UpdateExpectedFramesCount();
				}
				catch (UniControlException ex)
				{
					string msg = String.Format("ERROR: Unable to get an image from {0} (reason: 0x{1,8:X}={2})!", FullName, ex.ReturnCode, ex.Message);
					SelviNexler.LogMessage(DateTime.Now, msg);
					m_frameCounter.IncDroppedFrames(1);
					UpdateExpectedFramesCount();
				}
				// When the shot is complete, StopGrab is marshalled through BeginInvoke on the
				// first open camera settings or image form if called off its thread. With no such
				// form open this throws.
				if (m_expectedFramesCount == 0)
				{
					FormCollection fc = Application.OpenForms;
					Form form = null;
					for (int i = 0; i < fc.Count; i++)
					{
						if ((fc[i] is CameraSettingsForm || fc[i] is CameraImageForm))
						{
							form = fc[i];
							break;
						}
					}
					if (form == null)
						throw new System.InvalidOperationException("Camera Form Not Found!");

					if (fc.Count > 0)
					{
						if (form.InvokeRequired)
						{
							form.BeginInvoke(new StopGrabDelegate(StopGrab));
						}
						else
						{
							StopGrab();
						}
					}
				}
			}
		}

		/// <summary>
		/// Counts the drop and applies the same expected-count and end-of-shot handling as
		/// OnFrameReady, without reading any image.
		/// </summary>
		protected void OnFrameDropped()
		{
			if (GrabbingState != GrabbingState.Off)
			{
				m_frameCounter.IncDroppedFrames(1);
				UpdateExpectedFramesCount();
				DateTime now = DateTime.Now;
				TimeSpan timeFromLastCounterDisplayed = now - m_lastCounterDisplayTime;
				if (((timeFromLastCounterDisplayed.TotalMilliseconds > m_globalSettings.CounterUpdateInterval) || (m_expectedFramesCount == 0)))
				{
					if (m_frameCounterChanged != null)
						m_frameCounterChanged();
				}

				if (m_expectedFramesCount == 0)
				{
					FormCollection fc = Application.OpenForms;
					Form form = null;
					for (int i = 0; i < fc.Count; i++)
					{
						if ((fc[i] is CameraSettingsForm || fc[i] is CameraImageForm))
						{
							form = fc[i];
							break;
						}
					}
					if (form == null)
						throw new System.InvalidOperationException("Camera Form Not Found!");

					if (fc.Count > 0)
					{
						if (form.InvokeRequired)
						{
							form.BeginInvoke(new StopGrabDelegate(StopGrab));
						}
						else
						{
							StopGrab();
						}
					}
				}
			}
		}

		/// <summary>
		/// Holding the buffer's write lock keeps the native copy, the frame-number update and the
		/// hand-off to the video manager together. The Disposed check skips the read if the buffer
		/// was torn down while waiting for the lock.
		/// </summary>
		private void GetImageFromCamera(uint timeout)
		{
			if (m_imageBuffer != null)
			{
				object bufferLock = m_imageBuffer.WriteMutex.Lock();
				try
				{
					if (!m_imageBuffer.Disposed)
					{
						uint frameNumber = 0;
						m_uniCamera.GetNativeImageEx(m_imageBuffer.WriteData, m_imageBuffer.WriteFormatInfo, ref frameNumber, timeout);
						m_lastFrameNumber = frameNumber;

						m_imageBuffer.NewDataWritten();

						m_videoManager.AddFrame(m_imageBuffer.WriteData, m_imageBuffer.WriteFormatInfo);
					}
				}
				finally
				{
					m_imageBuffer.WriteMutex.Release(bufferLock);
				}
			}
		}

		/// <summary>
		/// Only positive counts move toward zero; negative (continuous) counts are never changed.
		/// </summary>
		private void UpdateExpectedFramesCount()
		{
			if (m_expectedFramesCount > 0)
				--m_expectedFramesCount;
		}

		#endregion

		#region Xml- methods

		/// <summary>
		/// Returns the first matching child element, or null. Per-model mode matches Model with no
		/// SerialNumber attribute; any other mode matches both Model and the cached serial string.
		/// </summary>
		private XmlElement Xml_GetCameraSettingsElement(XmlNode applNode, enUniSaveSettingsMode settingsMode)
		{
			XmlElement cameraNode = null;
			foreach (XmlNode childNode in applNode.ChildNodes)
			{
				if (childNode is XmlElement)
				{
					XmlElement element = childNode as XmlElement;
					if (settingsMode == enUniSaveSettingsMode.UniSaveSettingsModeCameraTypeId)
					{
						if ((element.GetAttribute("Model") == m_uniCamera.ModelName) && !element.HasAttribute("SerialNumber"))
						{
							cameraNode = element;
							break;
						}
					}
					else
					{
						if ((element.GetAttribute("Model") == m_uniCamera.ModelName) && (element.GetAttribute("SerialNumber") == m_serialString))
						{
							cameraNode = element;
							break;
						}
					}
				}
			}
			return cameraNode;
		}

		private string Xml_ApplicationXPathExpression
		{
			// Selects the application element whose Name and Version attributes equal this
			// assembly's name and the version string below.
			get { return "/IIDCConfig/IIDCApplication[@Name='" + Xml_ApplicationName + "' and @Version='" + Xml_ApplicationVersion + "']"; }
		}

		private string Xml_ApplicationName
		{
			get
			{
				Assembly thisAssembly = Assembly.GetExecutingAssembly();
				AssemblyName assemblyName = thisAssembly.GetName();
				return assemblyName.Name;
			}
		}

		private string Xml_ApplicationVersion
		{
			get
			{
				Assembly thisAssembly = Assembly.GetExecutingAssembly();
				AssemblyName assemblyName = thisAssembly.GetName();
				Version version = assemblyName.Version;
				return version.Major + "." + version.Minor + "." + version.Revision;
			}
		}

		#endregion

		#region AllocatedBandWidth

		/// <summary>
		/// Asks the library what a free grab would use for the current mode, color and AOI.
		/// bufferCount starts with all bits set and busLoad at zero, and the values PrepareFreeGrab
		/// writes back are what the caller receives.
		/// </summary>
		protected void GetTransportParameter(
			out uint bufferCount,
			out uint busLoad)
		{
			uint mode = (uint)m_uniCamera.CurDcamMode;
			enUniColorCode colorCode = (enUniColorCode)m_uniCamera.CurColorCode;
			uint width = m_uniCamera.Aoi.Width;
			uint height = m_uniCamera.Aoi.Height;

			uint xOffset = m_uniCamera.Aoi.Left;
			uint yOffset = m_uniCamera.Aoi.Top;

			bufferCount = ~0u;
			busLoad = 0;

			// try to get mode, color and width
			m_uniCamera.PrepareFreeGrab(
				ref mode,
				ref colorCode,
				ref width,
				ref height,
				ref bufferCount,
				ref xOffset,
				ref yOffset,
				ref busLoad);
		}

		#endregion
 
		#region Private fields

		protected AdditionalSettings m_additionalSettings = new AdditionalSettings();

		protected static GlobalSettings m_globalSettings = null;

		protected UniCamera m_uniCamera = null;

		protected bool m_isOpen = false;
		protected UInt32 m_id = 0;
		protected string m_serialString = null;
		protected string m_modelName = null;

		protected GrabbingState m_currGrabbingState = GrabbingState.Off;
		protected ImageBuffer m_imageBuffer = new ImageBuffer();
		protected FrameCounter m_frameCounter = new FrameCounter();

		protected int m_expectedFramesCount = 0; // 0 if not grabbing at all, but just receiving frames (e.g. like in 'Snap Shot' operation)
		protected uint m_lastFrameNumber = 0;

		protected enUniEndianness m_imageEndianess;
		protected enUniAlignment m_imageAlignment;

		protected Size m_sensorDimensions = new Size(0, 0);
		protected uint m_sensorDepth = 0;
		protected enUniBayerPattern m_sensorBayerPattern;

		protected PreparedImageFormat m_preparedImageFormat;

		protected DateTime m_lastFrameDisplayTime;
		protected DateTime m_lastCounterDisplayTime;

		protected string m_settingsFilename = "";
		protected enUniSaveSettingsMode m_settingsFileMode = enUniSaveSettingsMode.UniSaveSettingsModeCameraId;
		protected enUniDataBitRate m_dataBitRate = (enUniDataBitRate)0x69;

		private VideoManager m_videoManager = new VideoManager();

		private RegisterNameMap m_registerNameMap;

		/// <summary>
		/// Holds the AOI, color code and debayer choices a grab was prepared with; 0xff marks the
		/// color code as unset, both initially and after Dispose.
		/// </summary>
		protected class PreparedImageFormat : IDisposable
		{
			private Rectangle m_aoiRectangle = new Rectangle();
			private enUniColorCode m_colorCode = (enUniColorCode)0xff;
			private DebayerMethod m_debayerMethod;
			private enUniBayerPattern m_debayerPattern;

			public void Dispose()
			{
				m_colorCode = (enUniColorCode)0xff;
			}

			public void Init(
				int nWidth,
				int nHeight,
				enUniColorCode eColor,
				DebayerMethod debayerMethod,
				enUniBayerPattern debayerPattern)
			{
				m_debayerMethod = debayerMethod;
				m_debayerPattern = debayerPattern;
			}

			public Rectangle AOIRectangle { get { return m_aoiRectangle; } }
			public enUniColorCode ColorCode { get { return m_colorCode; } }
			public DebayerMethod DebayerMethod { get { return m_debayerMethod; } }
			public enUniBayerPattern DebayerPattern { get { return m_debayerPattern; } }

			public void ReadFromCamera(UniCamera camera)
			{
				m_aoiRectangle = ToRectangle(camera.Aoi);
				m_colorCode = camera.CurColorCodeEn;
			}
		}

		/// <summary>
		/// Keeps running totals of good and dropped frames and turns them into text. The FPS text
		/// comes from the change since the last calculation, smoothed by GetCurrentFps.
		/// </summary>
		protected class FrameCounter
		{
			private int m_totalGoodFramesCount = 0;
			private int m_totalDroppedFramesCount = 0;
			private int m_lastGoodFramesCount = 0;
			private int m_lastDroppedFramesCount = 0;

			private int m_lastFpsTick = 0;
			private float m_lastFpsGood = 0;
			private float m_lastFpsTotal = 0;
			private int m_fpsGoodDivisor = 0;
			private int m_fpsTotalDivisor = 0;

			/// <summary>
			/// Reset stamps the current tick, but setting it back to 0 here makes the first FPS
			/// pass only record a baseline and show "---". Later Resets, such as the one in
			/// StartGrab, keep the real tick.
			/// </summary>
			public FrameCounter()
			{
				Reset();
				m_lastFpsTick = 0;
			}

			public int TotalGoodFramesCount { get { return m_totalGoodFramesCount; } }
			public int TotalDroppedFramesCount { get { return m_totalDroppedFramesCount; } }

			public void Reset()
			{
				m_totalGoodFramesCount = 0;
				m_totalDroppedFramesCount = 0;
				m_lastGoodFramesCount = 0;
				m_lastDroppedFramesCount = 0;

				m_lastFpsTick = Environment.TickCount;
				m_lastFpsGood = 0;
				m_fpsGoodDivisor = 1;
				m_fpsTotalDivisor = 1;
			}

			public void IncGoodFrames(int increment)
			{
				m_totalGoodFramesCount += increment;
			}

			public void IncDroppedFrames(int increment)
			{
				m_totalDroppedFramesCount += increment;
			}

			/// <summary>
			/// Examples: 5 good and 2 dropped gives "     5/     2", 5 good alone gives "     5", 2
			/// dropped alone gives "---/     2", and nothing at all gives "---/---".
			/// </summary>
			public string GetFrameCountText()
			{
				string result;
				if ((m_totalGoodFramesCount > 0) && (m_totalDroppedFramesCount > 0))
					result = String.Format("{0,6}/{1,6}", m_totalGoodFramesCount, m_totalDroppedFramesCount);
				else if (m_totalGoodFramesCount > 0)
					result = String.Format("{0,6}", m_totalGoodFramesCount);
				else if (m_totalDroppedFramesCount > 0)
					result = String.Format("---/{0,6}", m_totalDroppedFramesCount);
				else
					result = "---/---";

				return result;
			}

			/// <summary>
			/// A new value is calculated only when frames arrived and at least 754 ms have passed
			/// since the last calculation. Otherwise the result is null, or "---" while the last
			/// good rate is about zero. The total rate is appended after "/" only when dropped
			/// frames exist and it differs from the good rate by more than 0.1.
			/// </summary>
			public string GetFramesPerSecondText()
			{
				string result = null;
				int frameCountDiff = m_totalGoodFramesCount - m_lastGoodFramesCount;
				int frameCountTotalDiff = (m_totalGoodFramesCount + m_totalDroppedFramesCount) - (m_lastGoodFramesCount + m_lastDroppedFramesCount);
				int currentTick = Environment.TickCount;
				int tickDiff = currentTick - m_lastFpsTick;

				if ((m_totalGoodFramesCount == 0) && (m_totalDroppedFramesCount == 0))
				{
					result = "---";
				}
				else if ((frameCountDiff > 0) || (frameCountTotalDiff > 0))
				{
					// it's time to calculate fps
					if (tickDiff >= 754)
					{
						if (m_lastFpsTick != 0)
						{
							float fpsGood = GetCurrentFps(frameCountDiff, tickDiff, ref m_lastFpsGood, ref m_fpsGoodDivisor);
							float fpsTotal = GetCurrentFps(frameCountTotalDiff, tickDiff, ref m_lastFpsTotal, ref m_fpsTotalDivisor);

							result = GetFpsString(fpsGood);
							if (Math.Abs((fpsGood - fpsTotal)) > 0.1f && m_totalDroppedFramesCount > 0)
							{
								result += "/" + GetFpsString(fpsTotal);
							}

							m_lastFpsGood = fpsGood;
							m_lastFpsTotal = fpsTotal;
						}
						else result = "---";

						m_lastGoodFramesCount = m_totalGoodFramesCount;
						m_lastDroppedFramesCount = m_totalDroppedFramesCount;
						m_lastFpsTick = currentTick;
					}
					else
					{
						if (m_lastFpsGood < 0.0001f)
						{
							result = "---";
						}
					}
				}
				return result;
			}

			/// <summary>
			/// Blends the instant rate with the previous one, and the divisor sets how much weight
			/// the previous rate gets. Example: last 10, current 12, divisor 1; the gap of 2
			/// exceeds 1.4, so divisor becomes 1/2+1 = 1 and then 2, giving (24+2*10)/4 = 11. A
			/// jump larger than the current rate sets divisor to 0 and then 1, so the new rate
			/// dominates.
			/// </summary>
			private float GetCurrentFps(int frameCountDiff, int tickDiff, ref float lastFps, ref int divisor)
			{
				float currentFps = ((float)frameCountDiff) / (((float)tickDiff) / 1000f);
				if (lastFps < 0.001f)
					lastFps = currentFps;

				if (Math.Abs(lastFps - currentFps) > 1.4f)
					divisor = divisor / 2 + 1;
				if (Math.Abs(lastFps - currentFps) > currentFps / 2f)
					divisor = 3;
				if (Math.Abs(lastFps - currentFps) > currentFps)
					divisor = 0;

				++divisor;

				currentFps = (2f * currentFps + divisor * lastFps) / (divisor + 2);

				return currentFps;
			}

			/// <summary>
			/// Rates under 10 show two decimals; higher rates show one decimal, with 0.05 added
			/// before formatting.
			/// </summary>
			private string GetFpsString(float fps)
			{
				string result;
				if (fps < 0.0001f)
					result = "---";
				else if (fps < 10)
					result = String.Format("{0,6:F2}", fps);
				else
					result = String.Format("{0,6:F1}", fps + 0.05f);
				return result;
			}
		}

		private bool m_isDisposed = false;

		protected bool m_isCyMgCamera = false;

		protected TriggerCtrlInfo m_triggerInfo;

		/// <summary>
		/// Direct calls into the control DLL that write an 8-bit image straight into a locked
		/// Bitmap's pixel memory.
		/// </summary>
		protected class CameraImageHelper
		{
			[DllImport("UniControl.dll", CharSet = CharSet.Ansi, SetLastError = false, ExactSpelling = true)]
			public static extern uint UCC_GrabNativeImage(
				uint CamId, IntPtr pImage, IntPtr pbIsColor, uint nTimeOut, IntPtr pSISData);

			[DllImport("UniControl.dll", CharSet = CharSet.Ansi, SetLastError = false, ExactSpelling = true)]
			public static extern uint UCC_GetNativeImage(
				uint CamId, IntPtr pImage, uint nTimeOut, IntPtr pSISData);

			/// <summary>
			/// Only Format8bppIndexed bitmaps are accepted; the bits are locked write-only for the
			/// whole native call, which fills them in place.
			/// </summary>
			public static void GrabNativeImage(uint cameraId, Bitmap bm, uint timeout)
			{
				if (bm.PixelFormat != PixelFormat.Format8bppIndexed)
					throw new Exception("Bitmap pixel format should be Format8bppIndexed for color code Mono8");

				Rectangle rect = new Rectangle(0, 0, bm.Width, bm.Height);
				BitmapData bmpData = bm.LockBits(rect, ImageLockMode.WriteOnly, bm.PixelFormat);
				IntPtr pBitmapData = bmpData.Scan0;
				IntPtr NULLPTR = IntPtr.Zero;
				UCC_GrabNativeImage(
					cameraId,
					pBitmapData,
					NULLPTR,
					timeout,
					NULLPTR);
				bm.UnlockBits(bmpData);
			}

			public static void GetNativeImage(uint cameraId, Bitmap bm, uint timeout)
			{
				if (bm.PixelFormat != PixelFormat.Format8bppIndexed)
					throw new Exception("Bitmap pixel format should be Format8bppIndexed for color code Mono8");

				Rectangle rect = new Rectangle(0, 0, bm.Width, bm.Height);
				BitmapData bmpData = bm.LockBits(rect, ImageLockMode.WriteOnly, bm.PixelFormat);
				IntPtr pBitmapData = bmpData.Scan0;
				IntPtr NULLPTR = IntPtr.Zero;
				UCC_GetNativeImage(
					cameraId,
					pBitmapData,
					timeout,
					NULLPTR);
				bm.UnlockBits(bmpData);
			}
		}

		#endregion
	}

	#endregion
}
