using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;
using AlliedVisionTech.UniControlNet;

using LanteRa.BaseTypes.DeviceDriver;
using LanteRa.DeviceDriver.GARVIDEXNcUni.Properties;
using IC = AlliedVisionTech.UniControlNet.UniControl;

namespace LanteRa.DeviceDriver.GARVIDEXNcUni {
  /// <summary>
  /// The GARVIDEXNcUniDriver is the driver class for the device type GARVIDEX camera object. The driver is located 
  /// in the library file GARVIDEXNcUni.NET.dll.
  /// You can create an object of the GARVIDEXNcUniDriver class with CreateInstance.
  /// </summary>
  public class GARVIDEXNcUniDriver : INcDeviceDriver, IDisposable, ILogTarget {
    /// <summary>
    /// The constructor is private, so CreateInstance is the only way in, and later calls return the
    /// same object. The camera enumeration in the constructor therefore runs once per process.
    /// </summary>
    private static GARVIDEXNcUniDriver m_Instance = null;

    /// <summary>
    /// Delayed log messages
    /// </summary>
    List<LogMessage> m_lstDeferredLogMessages;

    // Cameras that can be accessed by this driver 
    private Dictionary<uint, CameraData> m_dictAvailableCameras;

    // Cameras that have been called either via OpenDevice or that are in m_dictOpenedCameras
    private Dictionary<uint, CameraData> m_dictCameras;

    // Cameras that have been opened with OpenDevice
    private Dictionary<uint, GARVIDEXNcUniCam> m_dictOpenedCameras;

    // Cameras that have been used by driver. This is only used in sending PnPNotifications
    // as two cameras can't have the same serial number, m_dictUsedCameras is just a list of 
    // indices that have been in use
    private Dictionary<uint, GARVIDEXNcUniCam> m_dictUsedCameras;

    // Enable/Disable the PnP event handling
    private bool m_bUseNcPnpEventListener;

    // Hardcoded, that indicates whether already opened camera parameters can be set or not.
    bool m_bEnableSettingDeviceParameter;

    /// <summary>
    /// These are the only property names the parameter requests in ControlDevice accept. Each name
    /// here also needs a matching Equals branch in every GetDeviceProprety/SetDeviceProperyValue
    /// case.
    /// </summary>
    private string[] m_arrDevicePropertyNames;

    // the device(s) that will be monitored for PnP events
    private INcDevicePnPNotifications m_NcPnpEventListener;
    private INcDeviceEventLogAccess m_NcLogEventListener;
    private bool m_bDisposed;

    /// <summary>
    /// This is non-null while NodeList is running, and OnNodeListChange starts no second worker
    /// during that time.
    /// </summary>
    private Thread m_NodeListChangeThread;

    /// <summary>
    /// nId is the camera serial number and the key in every dictionary. strNcAlias is strName with
    /// spaces turned into underscores, then "_" and the serial.
    /// </summary>
    private struct CameraData {
      public UniCamera Camera;
      public uint nId;
      public string strNcAlias;
      public string strName;
    }

    /// <summary>
    /// This is a log entry held in m_lstDeferredLogMessages until a log listener is assigned.
    /// </summary>
    private struct LogMessage {
      public LogLevel eLevel;
      public string strMessage;
    }

    /// <summary>
    /// constructor
    /// </summary>
    private GARVIDEXNcUniDriver() {
      m_NodeListChangeThread = null;
      m_bDisposed = false;
      // set to true if you have implemented the PnP event handling for your device.
      m_bUseNcPnpEventListener = true;
      m_bEnableSettingDeviceParameter = true;
      m_arrDevicePropertyNames = new String[] { "Timeout" };
      //
      // LastError values
      //
      m_NcLogEventListener = null;
      m_NcPnpEventListener = null;
      LastErrorCode = NcDeviceDriverError.NoError;
      LastErrorMessage = String.Empty;
      //
      // fetch list of known devices
      //
      m_lstDeferredLogMessages = new List<LogMessage>();
      // One-time initialization of plugin driver
      IC.Init();
      m_dictAvailableCameras = new Dictionary<uint, CameraData>();
      m_dictCameras = new Dictionary<uint, CameraData>();
      m_dictOpenedCameras = new Dictionary<uint, GARVIDEXNcUniCam>();
      m_dictUsedCameras = new Dictionary<uint, GARVIDEXNcUniCam>();
      // IC.Init above has to run before this enumeration.
      UniCamera[] cams = AlliedVisionTech.UniControlNet.UniControl.GetCameras();

      CameraData acamdat;
      foreach (UniCamera cam in cams) {
        try {
          // Each camera is opened only long enough to read its model name and interface type, then
          // closed again. OpenDevice later wraps it in GARVIDEXNcUniCam.
          cam.Open();
          acamdat.Camera = cam;
          acamdat.nId = cam.SerialNumber;
          acamdat.strName = cam.GetInfoString(AlliedVisionTech.UniFoundationNet.enUniCameraInfo.CAMERA_INFO_MODEL_NAME)
                                          + " " + cam.GetInfoString(AlliedVisionTech.UniFoundationNet.enUniCameraInfo.CAMERA_INFO_INTERFACE_TYPE);
          // Example: a name "A B" and serial 1234 give the alias "A_B_1234". OpenDevice relies on
          // the serial following the last underscore.
          acamdat.strNcAlias = acamdat.strName.Replace(' ', '_') + "_" + acamdat.nId;
          cam.Close();
        }
        catch (Exception e) {
          // No log listener can be assigned yet, so this message always goes to the deferred list.
          String strMessage = "Caught exception during camera enumeration : " + e.GetType().Name + " (" + e.Message + ") - device will not be listed";
          SendLogMessage(LogLevel.Error, strMessage);
          continue;
        }
        // A camera whose info read failed never reaches this line, so it is not listed at all. A
        // duplicate serial overwrites the earlier entry.
        m_dictAvailableCameras[cam.SerialNumber] = acamdat;
        m_dictCameras[cam.SerialNumber] = acamdat;
      }
      // NodeList relies on both dictionaries being filled before the first change notification
      // arrives.
      IC.OnNodeListChanged += OnNodeListChange;
    }

    /// <summary>
    /// Create of instance of the device driver class.
    /// </summary>
    /// <returns></returns>
    public static GARVIDEXNcUniDriver CreateInstance() {
      if (m_Instance == null) {
        m_Instance = new GARVIDEXNcUniDriver();
      }
      return m_Instance;
    }

    /// <summary>
    /// This is the only place that unsubscribes from OnNodeListChanged and calls IC.Release.
    /// Dispose does neither.
    /// </summary>
    ~GARVIDEXNcUniDriver() {
      IC.OnNodeListChanged -= OnNodeListChange;
      IC.Release();
    }

    /// <summary>
    /// The error state is static and shared by every caller. GetLastError reads it and resets it.
    /// </summary>
    public static String LastErrorMessage {
      get { return m_strLastErrorMessage; }
      set { m_strLastErrorMessage = value; }
    }
    private static string m_strLastErrorMessage;


    public static NcDeviceDriverError LastErrorCode {
      get { return m_eLastErrorCode; }
      set { m_eLastErrorCode = value; }
    }
    private static NcDeviceDriverError m_eLastErrorCode;

    // Log messages may need to be added, even if we don't have a log event listener.
    // In these cases the messages are added to a list and sent once the assignment has been made.
    #region things with log messages

    // send a log message to m_NcLogEventListener in case it
    // has been assigned.
    public void SendLogMessage(LogLevel eLevel, string strMessage) {
      // With no listener, every level is queued unchecked. An unknown level only throws once a
      // listener is present, including while deferred messages are being flushed.
      if (m_NcLogEventListener != null) {
        switch (eLevel) {
          case LogLevel.AuditTrail:
            m_NcLogEventListener.AddAuditTrail(this, strMessage);
            break;
          case LogLevel.Debug:
            m_NcLogEventListener.AddDebugMessage(this, strMessage);
            break;
          case LogLevel.Error:
            m_NcLogEventListener.AddError(this, strMessage);
            break;
          case LogLevel.Information:
            m_NcLogEventListener.AddInformation(this, strMessage);
            break;
          case LogLevel.Warning:
            m_NcLogEventListener.AddWarning(this, strMessage);
            break;
          default:
            throw new GarvidexNcDriverException("unknown LogLevel");
        }
      }
      else {
        // Messages are appended so the flush in ControlDriver delivers them in the order they were
        // raised.
        LogMessage msg;
        msg.eLevel = eLevel;
        msg.strMessage = strMessage;
        m_lstDeferredLogMessages.Add(msg);
      }
    }
    #endregion things with log messages

    /// <summary>
    /// Overload on LastError for better handling of last error
    /// </summary>
    public bool GetLastError(out NcDeviceDriverError err, out String errMsg) {
      // Reading an error clears it, so a second call returns false. With no error, errMsg is null
      // rather than empty.
      bool res = (m_eLastErrorCode != NcDeviceDriverError.NoError);
      if (res) {
        err = m_eLastErrorCode;
        errMsg = m_strLastErrorMessage;
        m_eLastErrorCode = NcDeviceDriverError.NoError;
        m_strLastErrorMessage = String.Empty;
      }
      else {
        err = NcDeviceDriverError.NoError;
        errMsg = null;
      }
      return res;
    }


    /// <summary>
    /// Driver wide functions 
    /// </summary>
    public bool ControlDriver(NcDeviceDriverControlSelectionCodeInfo selCode, ref Object data) {
      bool bRes = true;
      if (m_bDisposed == true) {
        throw new Exception("Invalid call to ControDriver - GARVIDEXNcUniDriver is already disposed");
      }
      // Only the code is reset here. LastErrorMessage keeps the text of the previous failure until
      // it is overwritten.
      LastErrorCode = NcDeviceDriverError.NoError;
      switch (selCode) {
        case NcDeviceDriverControlSelectionCodeInfo.DriverVersion:
          // the version number of the driver. This function is also called to get a driver description in a debug mode
          data = Assembly.GetExecutingAssembly().GetName().Version;
          bRes = true;
          break;
        case NcDeviceDriverControlSelectionCodeInfo.Billboard:
          data = Properties.Resources.YourCompanyLogo;
          bRes = true;
          break;
        case NcDeviceDriverControlSelectionCodeInfo.DeviceDriverStatus:
          data = Properties.Resources.Billboard;
          bRes = true;
          break;
        case NcDeviceDriverControlSelectionCodeInfo.DeviceStatus:
          // Get some information about the current device driver
          data = null;
          bRes = true;
          break;
        case NcDeviceDriverControlSelectionCodeInfo.AttachDebugInfo:
          bRes = true;
          break;
        case NcDeviceDriverControlSelectionCodeInfo.AssignNcLogListener:
          // Passing null detaches the log listener, and later messages are queued again. Data of
          // another type throws InvalidCastException.
          m_NcLogEventListener = (INcDeviceEventLogAccess)data;
          bRes = true;
          break;
        case NcDeviceDriverControlSelectionCodeInfo.AssignNcPnPEventListener:
          if (m_bUseNcPnpEventListener) {
            // Deferred messages are flushed only here, so the log listener has to be assigned
            // before the PnP listener. In the other order they stay queued until the next PnP
            // assignment. Each delivered message goes straight to the listener and is not queued
            // again, so the loop ends.
            m_NcPnpEventListener = (INcDevicePnPNotifications)data;
            // now clear deferred log messages
            while (m_lstDeferredLogMessages.Count > 0 && m_NcLogEventListener != null) {
              SendLogMessage(m_lstDeferredLogMessages[0].eLevel, m_lstDeferredLogMessages[0].strMessage);
              m_lstDeferredLogMessages.RemoveAt(0);
            }
          }
          // The caller is told whether PnP events will be used. When they are disabled, the
          // listener is not stored and the queue is not flushed.
          bRes = m_bUseNcPnpEventListener;
          break;
        case NcDeviceDriverControlSelectionCodeInfo.SupportNcPnpEvents:
          // Call this to check whether this driver supports your PnP event
          data = 1;
          bRes = true;
          break;
        case NcDeviceDriverControlSelectionCodeInfo.DeviceImportDialogFileFilter:
          data = new string[] { "GARVIDEX Camera Configuration File" };
          bRes = true;
          break;
        case NcDeviceDriverControlSelectionCodeInfo.DeviceImportDialogFileExt:
          data = new string[] { "xml" };
          bRes = true;
          break;
        default:
          LastErrorCode = NcDeviceDriverError.CommandNotSupported;
          LastErrorMessage = String.Format("The {0} doesn't support the requested function \"{1}\".", GetType().Name, (selCode.ToString()));
          SendLogMessage(LogLevel.Error, LastErrorMessage);
          bRes = false;
          break;
      }
      return bRes;
    }

    /// <summary>
    /// GetDeviceCount is an overload function. The function returns the number of devices the driver can support and
    /// it returns true, when the number of devices found is greater than 0.
    /// </summary>
    /// <param name="deviceCount"></param>
    /// <returns></returns>
    public bool GetDeviceCount(out int deviceCount) {
      // This count follows m_dictAvailableCameras, so it rises and falls as NodeList adds or
      // removes cameras.
      lock (this) {
        bool bRes = m_dictAvailableCameras.Count > 0;
        deviceCount = m_dictAvailableCameras.Count;
        return bRes;
      }
    }

    /// <summary>
    /// GetDeviceInfo is an overload function. It gives the caller information for a specific number of devices found
    /// from GetDeviceCount. The function takes in the index of the device, so we need to loop through all the
    /// available devices to get the specific device info.
    /// The parameters collected from this device shall be used to construct the database for the new device.
    /// </summary>
    /// <param name="nIndex"></param>
    /// <param name="alias"></param>
    /// <param name="deviceName"></param>
    /// <param name="instanceId"></param>
    /// <returns></returns>
    public bool GetDeviceInfo(int nIndex, out string alias, out string deviceName, out string instanceId) {
      if (m_bDisposed == true) {
        throw new Exception("Invalid call to ControDevice - GARVIDEXNcUniDriver is already disposed");
      }
      CameraData? acamdat;
      acamdat = null;
      int i = 0;
      // nIndex is a position in the dictionary's enumeration order, not a serial. The camera at a
      // given index can change after NodeList adds or removes entries.
      lock (this) {
        foreach (KeyValuePair<uint, CameraData> pair in m_dictAvailableCameras) {
          if (nIndex == i) {
            acamdat = pair.Value;
            break;
          }
          ++i;
        }
      }
      // A negative index, or one equal to or above the count, ends here.
      if (acamdat == null) {
        // invalid device
        deviceName = "unknown";
        instanceId = "unknown";
        alias = "unknown";
        //
        // Set LastError (optional, not mandated by the base class)
        //
        LastErrorCode = NcDeviceDriverError.NoMoreNcDevices;
        LastErrorMessage = "requested index exceeds camera count";
        SendLogMessage(LogLevel.Error, "GetDeviceInfo called with invalid device index");
        return false;
      }
      deviceName = acamdat.Value.strName;
      // instanceId is the serial in decimal, e.g. "1234".
      instanceId = "" + acamdat.Value.nId;
      alias = acamdat.Value.strNcAlias;
      return true;
    }

    // =============================================================================
    // Device just-in-time open handling (such as: GigE, USB, other)
    // =============================================================================
    // Once-NC device ID has been assigned, we open the device
    /// <summary>
    /// OpenDevice shall open the device identified by its alias so that the driver is now aware of a new
    /// device.
    /// If there is already a connection for the device, the existing ID has to be returned.
    /// </summary>
    /// <param name="alias"></param>
    /// <param name="tempDeviceId"></param>
    /// <returns></returns>
    public bool OpenDevice(string alias, out int tempDeviceId) {
      // The serial is taken from the text after the last underscore, because the name part itself
      // contains underscores. "A_B_1234" gives 1234. An alias with no underscore is parsed whole.
      // A non-numeric or out-of-range suffix gives serial 0, which no camera has, so the open
      // below fails like any unknown alias.
      if (m_bDisposed == true) {
        throw new Exception("Invalid call to ControDevice - GARVIDEXNcUniDriver is already disposed");
      }
      
      uint nId;
      uint.TryParse(alias.Substring(alias.LastIndexOf("_")+1), out nId);
      lock (this) {
        // ensure it's not already opened
        if (m_dictOpenedCameras.ContainsKey(nId)) {
          // A second open of the same camera returns true with the existing id, but still sets
          // CommandFailed and logs an error. Callers that check LastErrorCode will see a failure.
          tempDeviceId = 0;
          //
          // Set LastError (optional, not mandated by the base class)
          //
          LastErrorCode = NcDeviceDriverError.CommandFailed;
          LastErrorMessage = "camera has already been opened";
          SendLogMessage(LogLevel.Error, "OpenDevice called on an already opened camera");
          // driver says it's OK
          tempDeviceId = (int)nId;	// allow return
          return true;
        }
        // A serial missing from m_dictAvailableCameras, e.g. a camera NodeList has removed, throws
        // KeyNotFoundException here and returns false.
        try {
          //	attempt to open camera - this has to work since we already have an API pointer!
          GARVIDEXNcUniCam cam = new GARVIDEXNcUniCam(m_dictAvailableCameras[nId].Camera, this);
          m_dictOpenedCameras[nId]
            = cam;
          // The entry in m_dictUsedCameras stays after CloseDevice. NodeList only checks its keys to
          // report a returning camera as AddDevice.
          m_dictUsedCameras[nId]
            = cam;
          //
          tempDeviceId = (int)nId;
        }
        catch (Exception e) {
          tempDeviceId = 0;
          //
          // Set LastError (optional, not mandated by the base class)
          //
          LastErrorCode = NcDeviceDriverError.CommandFailed;
          LastErrorMessage = "could not open camera, caught exception: " + e.ToString();
          SendLogMessage(LogLevel.Error, LastErrorMessage);
          // driver says it's not OK
          return false;
        }
        return true;
      }
    }

    /// <summary>
    /// A close function, closes the device via its temporary iD.
    /// </summary>
    /// <param name="tempDeviceId"></param>
    /// <returns></returns>
    public bool CloseDevice(int tempDeviceId) {
      // The id is the serial cast to int, so serials above int.MaxValue come in negative. This
      // cast restores them, since the default context is unchecked.
      uint nId = (uint)tempDeviceId;
      lock (this) {
        if (!m_dictOpenedCameras.ContainsKey(nId)) {
          //
          // Set LastError (optional, not mandated by the base class)
          //
          LastErrorCode = NcDeviceDriverError.CommandFailed;
          LastErrorMessage = "camera has not been opened";
          SendLogMessage(LogLevel.Error, "CloseDevice called on an not opened camera");
          //
          return false;
        }

        // Only the opened entry is removed. The camera stays available and stays marked as used.
        m_dictOpenedCameras[nId].Dispose();
        m_dictOpenedCameras.Remove(nId);
        return true;
      }
    }

    /// <summary>
    /// ControlDevice is the overload function used to enter NcDeviceControlSelectionCodeInfo requests
    /// as specified in NcDeviceControlSelectionCodeInfo enumerator for a specific device via its tempDeviceId.
    /// Addition to the standard API is available in NcDeviceControlSelectionCodeInfo.
    /// </summary>
    /// <param name="tempDeviceId"></param>
    /// <param name="selCode"></param>
    /// <param name="data"></param>
    /// <param name="dataEx"></param>
    /// <returns></returns>
    public bool ControlDevice(int tempDeviceId, NcDeviceControlSelectionCodeInfo selCode, ref Object data, ref Object dataEx) {
      if (m_bDisposed == true) {
        throw new Exception("Invalid call to ControDevice - GARVIDEXNcUniDriver is already disposed");
      }
      LastErrorCode = NcDeviceDriverError.NoError;
      bool bRes = true;

      GARVIDEXNcUniCam cam;
      lock (this) {
        // Verify the camera is open.
        if (!m_dictOpenedCameras.ContainsKey((uint)tempDeviceId)) {
          // Unlike most failures, this one is not logged.
          LastErrorCode = NcDeviceDriverError.DeviceNotOpen;
          LastErrorMessage = "access failed, camera is not open";
          return false;
        }
        cam = m_dictOpenedCameras[(uint)tempDeviceId];
      }

      switch (selCode) {
        //***************************************************************************
        // Standard API calls
        //
        case NcDeviceControlSelectionCodeInfo.DeviceSettingsString:
          // get device settings
          try {
            data = cam.CameraSettings;
          }
          catch (Exception e) {
            LastErrorCode = NcDeviceDriverError.CommandFailed;
            LastErrorMessage = "GetDeviceSettingsString failed, caught exception while reading configuration: " + e.GetType().Name + " (" + e.Message + ")";
            SendLogMessage(LogLevel.Error, LastErrorMessage);
            bRes = false;
          }
          break;
        case NcDeviceControlSelectionCodeInfo.DeviceSettingsFileName:
          data = string.Empty;
          break;
        case NcDeviceControlSelectionCodeInfo.DeviceInit:
          {
            //
            // Initialize or reset device:
            // if set to an non-empty string the driver tries to write (re)write the device
            // configuration from file-content (xml).
            //
            string strFilePath = (string)data;
            // Only the exact empty string calls Initialize. Null or any other value goes to
            // CameraSettings as it is, with no file read. CameraImportSettings is the request that
            // reads a file first.
            if (strFilePath == string.Empty) {
              try {
                cam.Initialize();
              }
              catch (Exception e) {
                LastErrorCode = NcDeviceDriverError.CommandFailed;
                LastErrorMessage = "DeviceInit failed, caught exception while calling Initialize: " + e.ToString();
                SendLogMessage(LogLevel.Error, LastErrorMessage);
                bRes = false;
              }
            }
            else {
              try {
                cam.CameraSettings = strFilePath;
              }
              catch (Exception e) {
                LastErrorCode = NcDeviceDriverError.CommandFailed;
                LastErrorMessage = "DeviceInit failed, caught exception while writing configuration: " + e.GetType().Name + " (" + e.Message + ")";
                SendLogMessage(LogLevel.Error, LastErrorMessage);
                bRes = false;
              }
            }
          }
          break;
        case NcDeviceControlSelectionCodeInfo.DevicePropertyDialog:
          cam.Initialize();
          break;

        //********************************************************
        // Get/Set device specific parameters, applied for everyone
        // In order to get or set the device specific parameter you need to set m_bEnableSettingDeviceParameter to true!
        // You need also to list all properties you want to use in m_arrDevicePropertyNames
        // Getting or setting any known property in m_arrDevicePropertyNames will call here and will never reach the default
        // Setting or getting any unknown device properties will fail!
        //     
        case NcDeviceControlSelectionCodeInfo.GetDeviceParameterList:
          if (m_bEnableSettingDeviceParameter) {
            data = m_arrDevicePropertyNames;
          }
          else {
            data = null;
          }
          break;
        case NcDeviceControlSelectionCodeInfo.GetDeviceProperyType:
          // data must be a non-null string. The comparison is case-sensitive and ordinal, and null
          // throws NullReferenceException.
          if (m_bEnableSettingDeviceParameter && data.Equals("Timeout")) {
            dataEx = NcDevicePropertyTypeInfo.Range;
          }
          break;
        case NcDeviceControlSelectionCodeInfo.GetDeviceProperyValueMin:
          if (m_bEnableSettingDeviceParameter) {
            if (data.Equals("Timeout")) {
              dataEx = (int)cam.GetProperty("Timeout");
            }
            else {
              // property not known
              LastErrorCode = NcDeviceDriverError.UnknownDeviceProperty;
              bRes = false;
            }
          }
          break;
        case NcDeviceControlSelectionCodeInfo.GetDeviceProperyValueMax:
          if (m_bEnableSettingDeviceParameter) {
            if (data.Equals("Timeout")) {
              dataEx = int.MaxValue;
            }
            else {
              // property not known
              LastErrorCode = NcDeviceDriverError.UnknownDeviceProperty;
              bRes = false;
            }
          }
          break;
        case NcDeviceControlSelectionCodeInfo.GetDeviceProperyValueIncrement:
          if (m_bEnableSettingDeviceParameter) {
            if (data.Equals("Timeout")) {
              dataEx = 0;
            }
            else {
              // property not known
              LastErrorCode = NcDeviceDriverError.UnknownDeviceProperty;
              bRes = false;
            }
          }
          break;
        case NcDeviceControlSelectionCodeInfo.SetDeviceProperyValue:
          if (m_bEnableSettingDeviceParameter) {
            if (data.Equals("Timeout")) {
              // dataEx must hold a boxed int; a boxed long or uint throws InvalidCastException on
              // unboxing. A negative int wraps to a large uint.
              cam.SetProperty("Timeout", (uint)(int)dataEx);
            }
            else {
              // property not known
              LastErrorCode = NcDeviceDriverError.UnknownDeviceProperty;
              bRes = false;
            }
          }
          break;

        //********************************************************
        // Camera specific calls
        //
        case NcDeviceControlSelectionCodeInfo.CameraScanType:
          data = cam.GetScanType();
          break;
        case NcDeviceControlSelectionCodeInfo.CameraFrameSizeX:
          data = cam.FrameSizeX();
          break;
        case NcDeviceControlSelectionCodeInfo.CameraFrameSizeY:
          data = cam.FrameSizeY();
          break;
        case NcDeviceControlSelectionCodeInfo.CameraColorType:
          data = cam.GetColorType();
          break;
        case NcDeviceControlSelectionCodeInfo.CameraPixelDataType:
          data = cam.GetPixelDataType();
          break;
        case NcDeviceControlSelectionCodeInfo.CameraBusType:
          data = cam.GetBusType();
          break;
        case NcDeviceControlSelectionCodeInfo.CameraImageCount:
          // One image per digitize is reported, in line with CameraGetImageFrame filling a single
          // buffer.
          data = 1;
          break;
        case NcDeviceControlSelectionCodeInfo.CameraSupportsAsynchronousDigitizing:
          data = true;
          break;
        case NcDeviceControlSelectionCodeInfo.CameraAsynchronousState:
          data = cam.AsynchronousState();
          break;
        case NcDeviceControlSelectionCodeInfo.CameraAdditionalInfo:
          data = string.Empty;
          break;
        case NcDeviceControlSelectionCodeInfo.CameraDigitizeSynchronous:
          try {
            bRes = cam.DigitizeSynchronous();
          }
          catch (Exception e) {
            LastErrorCode = NcDeviceDriverError.CommandFailed;
            LastErrorMessage = "DigitizeSynchronous failed, caught exception: " + e.ToString();
            SendLogMessage(LogLevel.Error, LastErrorMessage);
            bRes = false;
          }
          break;
        case NcDeviceControlSelectionCodeInfo.CameraImportSettings:
          {
            string strImportPath = (string)data;
            try {
              // The whole file is read into memory and handed to CameraSettings in one assignment.
              using (StreamReader reader = new StreamReader(strImportPath)) {
                cam.CameraSettings = reader.ReadToEnd();
              }
            }
            catch (Exception e) {
              LastErrorCode = NcDeviceDriverError.CommandFailed;
              LastErrorMessage = "ImportSettings failed, caught exception in function " + e.TargetSite.ToString() + ": " + e.GetType().Name + "(" + e.Message + ")";
              SendLogMessage(LogLevel.Error, LastErrorMessage);
              bRes = false;
            }
          }
          break;
        case NcDeviceControlSelectionCodeInfo.CameraExportSettings:
          {
            string strExportPath = (string)data;
            try {
              // The file is overwritten, not appended to. It is written in UTF-8 without a byte
              // order mark, the StreamWriter default.
              using (StreamWriter writer = new StreamWriter(strExportPath, false)) {
                writer.Write(cam.CameraSettings);
              }
            }
            catch (Exception e) {
              LastErrorCode = NcDeviceDriverError.CommandFailed;
              LastErrorMessage = "ExportSettings failed, caught exception in function " + e.TargetSite.ToString() + ": " + e.GetType().Name + "(" + e.Message + ")";
              SendLogMessage(LogLevel.Error, LastErrorMessage);
              bRes = false;
            }
          }
          break;
        case NcDeviceControlSelectionCodeInfo.CameraGetImageFrame:
          // data must be a byte[]. Any exception here is not caught and reaches the caller.
          cam.GetImageFrame((byte[])data);
          break;
        case NcDeviceControlSelectionCodeInfo.CameraBeginDigitizeAsynchronous:
          try {
            cam.BeginDigitizeAsynchronous();
          }
          catch (Exception e) {
            LastErrorCode = NcDeviceDriverError.CommandFailed;
            LastErrorMessage = "BeginDigitizeAsynchronous failed, caught exception: " + e.ToString();
            SendLogMessage(LogLevel.Error, LastErrorMessage);
            bRes = false;
          }
          break;
        case NcDeviceControlSelectionCodeInfo.CameraCompleteDigitizeAsynchronous:
          cam.CompleteDigitizeAsynchronous();
          break;
        case NcDeviceControlSelectionCodeInfo.CameraAbortDigitizeAsynchronous:
          cam.AbortDigitizeAsynchronous();
          break;
        case NcDeviceControlSelectionCodeInfo.CameraReleaseImageFrame:
          break;
        case NcDeviceControlSelectionCodeInfo.CameraUserCommand1:
        case NcDeviceControlSelectionCodeInfo.CameraUserCommand2:
        case NcDeviceControlSelectionCodeInfo.CameraUserCommand3:
        case NcDeviceControlSelectionCodeInfo.CameraUserCommand4:
        case NcDeviceControlSelectionCodeInfo.CameraUserCommand5:
          bRes = false;
          break;
        case NcDeviceControlSelectionCodeInfo.AttachDebugInfo:
          data = null;
          break;
        default:
          // Unlike the default in ControlDriver, this sets the error without logging it.
          LastErrorCode = NcDeviceDriverError.CommandNotSupported;
          LastErrorMessage = String.Format("The {0} doesn't support the requested function \"{1}\".", GetType().Name, selCode.ToString());
          bRes = false;
          break;
      }
      // if we get here, return whether it failed or not
      return bRes;
    }

    #region common for all device types

    /// <summary>
    /// A control of sub-device flow (sub-device flow switch for multi-head solutions)
    /// </summary>
    /// <param name="tempDeviceId"></param>
    /// <param name="subDeviceIndex"></param>
    /// <param name="selCode"></param>
    /// <param name="data"></param>
    /// <param name="dataEx"></param>
    /// <returns></returns>
    public bool ControlSubDevice(int tempDeviceId, int subDeviceIndex, NcDeviceControlSelectionCodeInfo selCode, ref Object data, ref Object dataEx) {
      if (m_bDisposed == true) {
        throw new Exception("Invalid call to ControDevice - GARVIDEXNcUniDriver is already disposed");
      }
      // Every sub-device request succeeds without doing anything, once the disposed check has
      // passed.
      // if we get here, return whether it failed or not
      return true;
    }

    #endregion device specific functions

    public bool ShowDevicePropertyDialog(int tempDeviceId, int subDeviceIndex, out bool isDialogCancelled) {
      bool isOk = false;
      LastErrorCode = NcDeviceDriverError.NoError;
      GARVIDEXNcUniCam showCam;
      lock (this) {
        if (!m_dictOpenedCameras.ContainsKey((uint)tempDeviceId)) {
          LastErrorCode = NcDeviceDriverError.DeviceNotOpen;
          LastErrorMessage = "property dialog can only be shown for opened devices";
          isDialogCancelled = false;
          return false;
        }
        showCam = m_dictOpenedCameras[(uint)tempDeviceId];
      }
      try {
        isOk = showCam.ShowPropertyDialog();
        // Cancelling still returns true. Only a closed device or an exception gives false.
        isDialogCancelled = !isOk;
        return true;
      }
      catch (Exception e) {
        LastErrorCode = NcDeviceDriverError.CommandFailed;
        LastErrorMessage = "error while showing property dialog - caught exception:" + e.ToString();
        SendLogMessage(LogLevel.Error, LastErrorMessage);
        isDialogCancelled = false;
        return false;
      }
    }

    public bool ShowDeviceTestDialog(int tempDeviceId, int subDeviceIndex) {
      return true;
    }

    /// <summary>
    /// "About this driver" dialog
    /// </summary>
    public void ShowDriverAboutDialog() {
      AssemblyName curAsm = Assembly.GetExecutingAssembly().GetName();
      MessageBox.Show(
          "Version: " + curAsm.Version.ToString() + "\r\n" +
              "LanteRa device driver for GARVIDEX cameras",
          "About " + curAsm.Name,
          MessageBoxButtons.OK);
    }
    #region INcDeviceDriverInterface Members

    public void Dispose() {
      lock (this) {
        // Only opened cameras are disposed. The available lists stay filled, and the change
        // subscription stays active until the finalizer runs.
        foreach (KeyValuePair<uint, GARVIDEXNcUniCam> a in m_dictOpenedCameras) {
          a.Value.Dispose();
        }
        m_dictOpenedCameras.Clear();
        // After this, a camera that reconnects is reported with TerminateEvent rather than
        // AddDevice, because no serial is remembered as used.
        m_dictUsedCameras.Clear();
        m_NcPnpEventListener = null;
      }
    }

    /// <summary>
    /// Create the OpenFileDialog upon the provided filename.
    /// </summary>
    /// <param name="currentFileName"></param>
    private OpenFileDialog CreateOpenFileDialog(string currentFileName) {
      OpenFileDialog result = new OpenFileDialog();
      result.CheckFileExists = true;
      result.Multiselect = false;
      result.Filter = "Image Files(*.BMP;*.JPG;*.GIF; *.PNG)|*.BMP;*.JPG;*.GIF;*.PNG|All files (*.*)|*.*";
      // InitialDirectory is set only when the given file exists. Otherwise the dialog uses its own
      // default folder.
      if (System.IO.File.Exists(currentFileName))
        result.InitialDirectory = System.IO.Path.GetDirectoryName(currentFileName);
      return result;
    }


    /// <summary>
    /// called when hardware is hotplugged.
    /// The relevant action here is to make sure a camera, if once "oepned", gets closed! This is guaranteed
    /// if we also close the handle of the camera. However, that will not result in a PnP event
    /// for us, since only NCs manage this!
    /// </summary>
    public void OnNodeListChange() {
      // Notifications that arrive while a worker is running are dropped, not queued. That worker
      // re-reads the full camera list anyway.
      if (m_NodeListChangeThread == null) {
        m_NodeListChangeThread = new Thread(this.NodeList);
        // The work runs on its own STA thread so the library callback returns at once. The thread
        // is a foreground thread, the Thread default.
        m_NodeListChangeThread.SetApartmentState(ApartmentState.STA);
        m_NodeListChangeThread.Start();
      }
    }

    /// <summary>
    /// Worker function for triggering NC PnP events, this way we don't hog the camera library API callback
    /// </summary>
    private void NodeList() {
      lock (this) {
        // Cameras are matched by serial number only.
        UniCamera[] arrAliveCams = AlliedVisionTech.UniControlNet.UniControl.GetCameras();
        List<uint> lstDeadCams = new List<uint>();
        // look for cameras that disappeared
        foreach (KeyValuePair<uint, CameraData> a in m_dictAvailableCameras) {
          bool bFoundCam = false;
          uint nCam = a.Key;
          for (int i = 0; i < arrAliveCams.Length; ++i) {
            if (arrAliveCams[i].SerialNumber == nCam) {
              bFoundCam = true;
              break;
            }
          }
          if (bFoundCam == false) {
            // camera isn't there any longer
            lstDeadCams.Add(nCam);
          }
        }
        // first remove all the cameras that we couldn't find
        foreach (uint nCam in lstDeadCams) {
          if (m_NcPnpEventListener != null) {
            // The open-camera list is built before the lost camera is removed, so it still contains
            // that camera if it was open. m_dictCameras is never pruned, so every open serial
            // resolves to an alias.
            string[] arrOpenList = new string[m_dictOpenedCameras.Count];
            // send the list of cameras we had opened until now 
            int i = 0;
            foreach (KeyValuePair<uint, GARVIDEXNcUniCam> a in m_dictOpenedCameras) {
              arrOpenList[i] = m_dictCameras[a.Key].strNcAlias;
              ++i;
            }
            m_NcPnpEventListener.PnPEventInProgress(this, "NodeListChange", arrOpenList);
          }
          // The alias is read before removal, because the TerminateEvent below needs it.
          string strTerminatedAlias = m_dictAvailableCameras[nCam].strNcAlias;
          m_dictAvailableCameras.Remove(nCam);
          // An open camera that disappears is disposed and closed here. CloseDevice with its id will
          // then fail.
          if (m_dictOpenedCameras.ContainsKey(nCam)) {
            m_dictOpenedCameras[nCam].Dispose();
            m_dictOpenedCameras.Remove(nCam);
          }
          if (m_NcPnpEventListener != null) {
            m_NcPnpEventListener.PnPEventProcessed(this, NcDeviceDriverPnPEventIdentifier.TerminateEvent, strTerminatedAlias);
          }
        }

        // now all the new cameras that have appeared
        foreach (UniCamera cam in arrAliveCams) {
          // Cameras removed above, or never listed because their info read failed, are handled again
          // here as new ones.
          if (!m_dictAvailableCameras.ContainsKey(cam.SerialNumber)) {
            // notify NC about camera loading issues - needs time
            if (m_NcPnpEventListener != null) {
              string[] arrOpenList = new string[m_dictOpenedCameras.Count];
              // send the list of cameras we had opened until now 
              int i = 0;
              foreach (KeyValuePair<uint, GARVIDEXNcUniCam> a in m_dictOpenedCameras) {
                arrOpenList[i] = m_dictCameras[a.Key].strNcAlias;
                ++i;
              }
              m_NcPnpEventListener.PnPEventInProgress(this, "NodeListChange", arrOpenList);
            }

            CameraData acamdat;
            try {
              // read data about the new camera
              cam.Open();
              acamdat.Camera = cam;
              acamdat.nId = cam.SerialNumber;
              acamdat.strName = cam.GetInfoString(AlliedVisionTech.UniFoundationNet.enUniCameraInfo.CAMERA_INFO_MODEL_NAME)
                                              + " " + cam.GetInfoString(AlliedVisionTech.UniFoundationNet.enUniCameraInfo.CAMERA_INFO_INTERFACE_TYPE);
              acamdat.strNcAlias = acamdat.strName.Replace(' ', '_') + "_" + acamdat.nId;
              cam.Close();
            }
            catch (Exception e) {
              String strMessage = "Caught exception during camera enumeration : " + e.GetType().Name + " (" + e.Message + ") - device will not be listed";
              SendLogMessage(LogLevel.Error, strMessage);
              if (m_NcPnpEventListener != null) {
                // On a failed read, the error text is sent in place of an alias.
                m_NcPnpEventListener.PnPEventProcessed(this, NcDeviceDriverPnPEventIdentifier.TerminateEvent, strMessage);
              }
              continue;
            }
            try {
              m_dictAvailableCameras.Add(cam.SerialNumber, acamdat);
              // m_dictCameras keeps the first CameraData recorded for a serial, so an alias once
              // issued stays the same across reconnects. OpenDevice uses the fresh camera object
              // from m_dictAvailableCameras.
              if (!(m_dictCameras.ContainsKey(cam.SerialNumber))) {
                m_dictCameras.Add(cam.SerialNumber, acamdat);
              }
            }
            catch {
              SendLogMessage(LogLevel.Error, " the same key ID is already added");
            }

            if (m_NcPnpEventListener != null) {
              var ev = NcDeviceDriverPnPEventIdentifier.TerminateEvent;
              // A returning camera that OpenDevice had opened before, and that Dispose has not
              // cleared, is reported as AddDevice. Any other new camera is reported with
              // TerminateEvent.
              if (m_dictUsedCameras.ContainsKey(cam.SerialNumber)) {
                // has been in use already - new event that needs to be send
                ev = NcDeviceDriverPnPEventIdentifier.AddDevice;
              }
              m_NcPnpEventListener.PnPEventProcessed(this, ev, acamdat.strNcAlias);
            }
          }
        }
      }
      // This clears the way for the next notification to start a new worker.
      m_NodeListChangeThread = null;
    }
    #endregion INcDeviceDriverInterface Members
  }
}
