/*
 * Wraps one camera, picked by serial number, together with the forms that show it and a modal
 * configuration dialog. Show opens the camera, keeps it in m_camera and hands it to the
 * FormManager. The grab, format, image and register methods then act on the manager's camera, so
 * they need Show, or a running dialog, to have set it first. ShowDialog runs DialogMain on its own
 * thread and refuses to start while Show's camera is open. Camera settings move as text through
 * temporary files, and a camera is opened just for that when none is open.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using AlliedVisionTech.UniControlNet;
using AlliedVisionTech.UniTransformNet;
using AlliedVisionTech.UniFoundationNet;

namespace SelviNex
{
    public class SelviNexler : IDisposable
    {
        /// <summary>
        /// Matched against each camera's SerialNumber in CreateAndOpenCamera, and also put into
        /// error messages and exceptions.
        /// </summary>
        private uint m_cameraId;
        private FormManager m_formManager;
        /// <summary>
        /// Set by CreateAndOpenCamera. Show and DialogMain keep it open, and the settings helpers
        /// open it only for one read or write. It is null whenever no camera is held.
        /// </summary>
        private Camera m_camera;
        /// <summary>
        /// Cached settings text. The getter refills it only when it is null or empty, so it can be
        /// older than the camera until UpdateSettingsFromCamera runs.
        /// </summary>
        private string m_cameraSettings;
        private Thread m_configDialogThread;
        /// <summary>
        /// Written on the dialog thread and read by ShowDialog only after Join, so the caller sees
        /// the final value.
        /// </summary>
        private bool m_configDialogSuccess;
        /// <summary>
        /// Set by CreateAndOpenCamera when no matching camera is found, and by DialogMain when it
        /// catches an exception. DialogMain clears it at the start of each run.
        /// </summary>
        private string m_errorMessage;
        private bool m_isDisposed;

        /// <summary>
        /// Static, so one subscription receives messages from every instance, and LogMessage raises
        /// it.
        /// </summary>
        public static event LogMessageEventHandler LogMessageEvent;
        public delegate void LogMessageEventHandler( DateTime time, string message );

        private static ApplicationInfo _applicationInfo = new ApplicationInfo();
        /// <summary>
        /// Created lazily by the first successful CreateAndOpenCamera on a Win32NT platform and
        /// then shared by all instances.
        /// </summary>
        private static LorbeVia.RegistrySubKeyLimiter _settingsRegSubKeyLimiter = null;

        public SelviNexler( uint cameraId )
        {
            m_formManager = new FormManager();
            m_cameraId = cameraId;
        }

        /// <summary>
        /// Passes false, so the finalizer only sets m_isDisposed and does not dispose the camera or
        /// the forms.
        /// </summary>
        ~SelviNexler()
        {
            Dispose( false );
        }

        /// <summary>
        /// Handlers are stored on the FormManager rather than on this object, so they go away when
        /// Dispose releases the manager.
        /// </summary>
        public event FormClosedEventHandler PrimaryFormClosed
        {
            add
            {
                m_formManager.PrimaryFormClosed += value;
            }
            remove
            {
                m_formManager.PrimaryFormClosed -= value;
            }
        }

        public delegate void FormClosedEventHandler( uint cameraId );

        public static ApplicationInfo ApplicationInfo
        {
            get { return SelviNexler._applicationInfo; }
            set { SelviNexler._applicationInfo = value; }
        }


        public string CameraSettings
        {
            get
            {
                // The first read after construction opens a temporary camera when none is open,
                // through ReadSettingsFromCamera.
                if ( String.IsNullOrEmpty( m_cameraSettings ) )
                    ReadSettingsFromCamera();
                return m_cameraSettings;
            }
            set
            {
                m_cameraSettings = value;
                if ( String.IsNullOrEmpty( m_cameraSettings ) )
                    throw new ArgumentException( "Camera settings must not be empty!" );
                // The new text reaches the camera right away, and a camera is opened only for this
                // write when none is held.
                WriteSettingsToCamera();
            }
        }

        public void UpdateSettingsFromCamera()
        {
            // This method is intended to update the camera settings from another Form (e.g. Main Window)

            ReadSettingsFromCamera();
        }

        public FormType PrimaryFormType
        {
            get { return m_formManager.PrimaryFormType; }
            set { m_formManager.PrimaryFormType = value; }
        }

        public FormType EnabledFormTypes
        {
            get { return m_formManager.EnabledFormTypes; }
            set { m_formManager.EnabledFormTypes = value; }
        }

        public string ErrorMessage
        {
            get { return m_errorMessage; }
        }

		public bool AutoShow
		{
		    get { return m_formManager.AutoShow; }
			set { m_formManager.AutoShow = value; }
		}

        public string GetFormTitle( FormType formType )
        {
            // Yields null when the manager has no form of this type, and the method then returns
            // null.
            ICameraFormBase form = m_formManager.GetForm( formType );
            if ( form == null )
            {
                return null;
            }

            // Handle Cross-Thread operations here. Form.Text is currently the only public method
            // which is used by us Cross-Thread so this must be manually updated if this changed.
            if ( form.Form.InvokeRequired )
            {
                // Create delegate with return value.
                Delegate del = Delegate.CreateDelegate( typeof( GetStringDelegate ), form.Form, "get_Text", true );
                // The delegate is bound to the Text getter of this form, and Invoke runs it on the
                // form's UI thread and waits for the string.
                return (string)form.Form.Invoke( del );
            }
            else
            {
                return form.Form.Text;
            }
        }

        public string SetFormTitle( FormType formType )
        {
            throw new Exception( "The method or operation is not implemented." );
        }

        private delegate string GetStringDelegate();


        public void Show()
        {
            // Opens the camera only once. Later calls reuse m_camera, because Hide and Close leave
            // it open and only Dispose releases it.
            if ( m_camera == null && !CreateAndOpenCamera() )
            {
                throw new Exception( "Creating camera for ID " + m_cameraId + " failed." );
            }
            // Grab, format and register methods read the camera from the manager, so they work
            // only after this assignment.
            m_formManager.Camera = m_camera;
            m_formManager.Show();
        }

        public void Hide()
        {
            m_formManager.Hide();
        }

        public void Close()
        {
            m_formManager.Close();
        }

        /// <summary>
        /// Runs the dialog on a separate STA thread, because Windows Forms dialogs need a
        /// single-threaded apartment, and blocks the caller until it ends. Only one dialog may run
        /// at a time, and none while Show's camera is open. The field is cleared after Join so the
        /// next call can start again.
        /// </summary>
        public bool ShowDialog()
        {
            if ( m_configDialogThread != null )
                throw new Exception( "Configuration dialog already running." );
            if ( m_camera != null )
                throw new Exception( "Configuration dialog can not be shown while the camera is open." );

            m_configDialogThread = new Thread( DialogMain );
            m_configDialogThread.SetApartmentState( ApartmentState.STA );
            m_configDialogThread.Start();
            m_configDialogThread.Join();
            m_configDialogThread = null;
            return m_configDialogSuccess;
        }

        public bool GrabSingleImage()
        {
            // Reads the manager's camera, which DialogMain sets to null when it ends, so grabbing
            // needs an open Show or a running dialog.
            Camera camera = m_formManager.Camera;
            if ( camera == null )
            {
                throw new Exception( "Can not grab images, camera is not open." );
            }
            // A count of 1 grabs one frame. StartContinuousGrabbing passes -1 for its continuous
            // mode. Failures come as exceptions, since the result is always true.
            camera.StartGrab( 1 );
            return true;
        }

        public bool StartContinuousGrabbing()
        {
            Camera camera = m_formManager.Camera;
            if ( camera == null )
            {
                throw new Exception( "Can not grab images, camera is not open." );
            }
            camera.StartGrab( -1 );
            return true;
        }

        public bool StopGrabbing()
        {
            Camera camera = m_formManager.Camera;
            // Unlike the start methods, this does nothing when no camera is open, so it can be
            // called at any time.
            if ( camera != null )
            {
                camera.StopGrab();
            }
            return true;
        }

        public void GetCameraFormatParameter( out AOI aoi, out Size sensorSize, out uint videoMode, out enUniColorCode colorCode, out uint busLoad )
        {
            Camera camera = m_formManager.Camera;
            if ( camera == null )
            {
                // Every accessor from here on throws this same exception when no camera is open.
                throw new UniControlException( m_cameraId, 0x88000010u );
            }

            aoi = camera.UniCamera.Aoi;
            sensorSize = camera.SensorDimensions;
            // The current mode enum is cast to uint, which is the same value
            // SetCameraFormatParameter takes back as videoMode.
            videoMode = (uint)camera.UniCamera.CurDcamMode;

            colorCode = camera.CurrentImageColorCode;
            busLoad = camera.AdditionalSettings.BusLoad;
        }

        public void SetCameraFormatParameter( AOI aoi, uint videoMode, enUniColorCode colorCode, uint busLoad )
        {
            Camera camera = m_formManager.Camera;
            if ( camera == null )
            {
                throw new UniControlException( m_cameraId, 0x88000010u );
            }

            // Bus load is set before PrepareGrab, so the new value is in place when the grab is
            // prepared.
            camera.AdditionalSettings.BusLoad = busLoad;

            // The mode always spans the full sensor size, and the AOI below picks the part that is
            // grabbed.
            FreeMode freeMode = new FreeMode( videoMode, colorCode, (uint)camera.SensorDimensions.Width, (uint)camera.SensorDimensions.Height );
            // Each AOI field is cast to int. For example, Left 10, Top 20, Width 640 and Height
            // 480 give Rectangle(10, 20, 640, 480).
            Rectangle rect = new Rectangle( (int)aoi.Left, (int)aoi.Top, (int)aoi.Width, (int)aoi.Height );

            camera.PrepareGrab( freeMode, rect );
        }

        public void GetImageData( out UniTransportFormatInfo formatInfo, out Size imageSize, out byte[] imageData )
        {
            Camera camera = m_formManager.Camera;
            if ( camera == null )
            {
                throw new UniControlException( m_cameraId, 0x88000010u );
            }

            formatInfo = camera.DisplayFormatInfo;
            imageSize = camera.DisplayImageSize;
            // The method name says it returns a copy, so the caller gets its own array rather than
            // the camera's buffer.
            imageData = camera.GetDisplayImageDataCopy();
        }

        public void GetReceivedImagesCount( out uint goodFramesCount, out uint droppedFramesCount )
        {
            Camera camera = m_formManager.Camera;
            if ( camera == null )
            {
                throw new UniControlException( m_cameraId, 0x88000010u );
            }

            // Both totals are cast to uint for the out parameters.
            goodFramesCount = (uint)camera.TotalGoodFramesCount;
            droppedFramesCount = (uint)camera.TotalDroppedFramesCount;
        }

        public uint ReadRegister( uint address )
        {
            Camera camera = m_formManager.Camera;
            if ( camera == null )
            {
                throw new UniControlException( m_cameraId, 0x88000010u );
            }
            // The address is passed straight to the camera, and no range is checked here.
            return camera.UniCamera.GetRegister( address );
        }

        public void WriteRegister( uint address, uint value )
        {
            Camera camera = m_formManager.Camera;
            if ( camera == null )
            {
                throw new UniControlException( m_cameraId, 0x88000010u );
            }
            camera.UniCamera.SetRegister( address, value );
        }

        /// <summary>
        /// Logging Function
        /// </summary>
        internal static void LogMessage( DateTime time, string message )
        {
            // Without subscribers, messages are dropped silently.
            if ( null != SelviNexler.LogMessageEvent )
            {
                SelviNexler.LogMessageEvent( time, message );
            }
        }

        /// <summary>
        /// If no camera is open, one is opened only for this read and disposed afterwards, also when
        /// the read throws, leaving m_camera null as before. The settings pass through a temporary
        /// file because SaveSettings takes a file name.
        /// </summary>
        private void ReadSettingsFromCamera()
        {
            // True means a camera was already held before this call. False means the finally block
            // must dispose the camera opened here and reset m_camera to null.
            bool cameraOpen = true;
            if ( m_camera == null )
            {
                if ( !CreateAndOpenCamera() )
                    throw new Exception( m_errorMessage );
                cameraOpen = false;
            }
            // GetTempFileName creates an empty file, and the finally block deletes it whether or
            // not the save succeeds.
            string filename = Path.GetTempFileName();
            try
            {
                m_camera.UniCamera.SaveSettings( filename, enUniSaveSettingsMode.UNI_SAVE_MODE_ALWAYS );
                // The whole file becomes the cached text that CameraSettings returns and that
                // WriteSettingsToCamera later writes back.
                m_cameraSettings = File.ReadAllText( filename );
            }
            finally
            {
                File.Delete( filename );
                if ( !cameraOpen )
                {
                    m_camera.Dispose();
                    m_camera = null;
                }
            }
        }

        private void WriteSettingsToCamera()
        {
            bool cameraOpen = true;
            if ( m_camera == null )
            {
                if ( !CreateAndOpenCamera() )
                    throw new Exception( m_errorMessage );
                cameraOpen = false;
            }
            string filename = Path.GetTempFileName();
            try
            {
                // The cached text is written unchanged, so LoadSettings receives the same format
                // that SaveSettings produced.
                File.WriteAllText( filename, m_cameraSettings );
                m_camera.UniCamera.LoadSettings( filename, enUniSaveSettingsMode.UNI_SAVE_MODE_ALWAYS );
            }
            finally
            {
                File.Delete( filename );
                if ( !cameraOpen )
                {
                    m_camera.Dispose();
                    m_camera = null;
                }
            }
        }

        /// <summary>
        /// Runs on the STA thread started by ShowDialog. It records its outcome in
        /// m_configDialogSuccess and m_errorMessage, and always releases the camera and clears the
        /// manager's camera before returning.
        /// </summary>
        private void DialogMain()
        {
            string oldSettings = null;
            try
            {
                m_configDialogSuccess = false;
                m_errorMessage = null;
                // Save settings before modification so we can restore them if aborted
                oldSettings = CameraSettings;
                // Reading oldSettings above leaves m_camera null again, since that read used a
                // temporary camera, so the dialog's camera is opened here. If this fails,
                // m_errorMessage holds the reason and the result stays false.
                if ( !CreateAndOpenCamera() )
                {
                    return;
                }

                m_formManager.Camera = m_camera;
                // Only OK keeps the changes, and the camera's new settings are read back into the
                // cache.
                if ( m_formManager.ShowDialog() == DialogResult.OK )
                {
                    ReadSettingsFromCamera();
                    m_configDialogSuccess = true;
                }
                else
                {
                    // Any other result writes the saved text back through the setter onto the
                    // camera that is still open.
                    CameraSettings = oldSettings;
                    m_configDialogSuccess = false;
                }
            }
            catch ( Exception ex )
            {
                Trace.WriteLine( ex );
                m_errorMessage = ex.Message;
                m_configDialogSuccess = false;
                // Restore old settings if dialog failed
                try
                {
                    // Stops grabbing before the old settings are reloaded. Errors here are
                    // ignored, so the original exception's message stays in m_errorMessage.
                    m_camera.StopGrab();
                    CameraSettings = oldSettings;
                }
                catch ( Exception )
                { }
            }
            finally
            {
                // The dialog's camera is disposed here, so after ShowDialog returns no camera is
                // held and Show can open its own.
                if ( m_camera != null )
                {
                    m_camera.Dispose();
                    m_camera = null;
                }
                m_formManager.Camera = null;
            }
        }

        /// <summary>
        /// Returns false and sets m_errorMessage when no camera matches. Otherwise it stores the
        /// opened camera in m_camera and returns true.
        /// </summary>
        private bool CreateAndOpenCamera()
        {
            UniCamera camera = null;
            UniCamera[] arCams = UniControl.GetCameras();
            foreach ( UniCamera tmp in arCams )
            {
                // Unreachable cameras are skipped even if their serial numbers match. The first
                // reachable camera with a matching serial number is used.
                if ( tmp.IsReachable && (tmp.SerialNumber == m_cameraId) )
                {
                    camera = tmp;
                    break;
                }
            }
            if ( camera == null )
            {
                m_errorMessage = "Camera with ID " + m_cameraId + " not found.";
                return false;
            }

            m_camera = Camera.Create( camera );
            // Static, so it is created once and shared by all instances. It watches the registry
            // through WMI, which only Windows provides.
            if ( null == _settingsRegSubKeyLimiter && Environment.OSVersion.Platform == PlatformID.Win32NT )
            {
                _settingsRegSubKeyLimiter = new LorbeVia.RegistrySubKeyLimiter( RegistryHelper.Hive, RegistryHelper.CamerasSettingsKeyName, RegistryHelper.MaxCameraInfosInRegistry );
            }
            // If the property throws, the camera is treated as not controlled externally.
            bool bIsControlledExternally = false;
            try
            {
                bIsControlledExternally = m_camera.UniCamera.IsControlledExternally;
            }
            catch ( Exception )
            {
            }
            // The flag just read is passed on to Open.
            m_camera.Open( bIsControlledExternally );

            // Stored registry values are applied only when a key already exists for this camera.
            // Dispose writes them back through CreateCameraSettingsKey.
            Microsoft.Win32.RegistryKey key = RegistryHelper.OpenCameraSettingsKey( m_camera );
            if ( key != null )
				m_camera.ReadRegistrySettings(key);
           

            return true;
        }

        #region IDisposable Members
        protected virtual void Dispose( bool disposing )
        {
            if ( !m_isDisposed )
            {
                // Clean up managed resources if disposing
                if ( disposing )
                {
                    // A dialog running on its own thread uses the camera and the forms, so it
                    // ends first; it closes by itself when its camera is lost.
                    Thread dialogThread = m_configDialogThread;
                    // Join is skipped when Dispose runs on the dialog thread itself, because a
                    // thread that joins itself never returns.
                    if ( dialogThread != null && dialogThread != Thread.CurrentThread )
                        dialogThread.Join();

                    if ( m_camera != null )
                    {
                        // The camera's registry settings are saved before the camera is disposed.
                        // This happens only for a camera still held, such as one opened by Show.
                        m_camera.WriteRegistrySettings( RegistryHelper.CreateCameraSettingsKey( m_camera ) );
                        m_camera.Dispose();
                        m_camera = null;
                    }

                    if ( m_formManager != null )
                    {
                        m_formManager.Dispose();
                        m_formManager = null;
                    }
                }

                m_isDisposed = true;
            }
        }

        /// <summary>
        /// SuppressFinalize is called after cleanup, so the finalizer's Dispose(false) does not run
        /// again.
        /// </summary>
        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }
        #endregion
    }
}
