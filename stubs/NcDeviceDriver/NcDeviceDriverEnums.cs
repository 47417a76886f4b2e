// Stand-in for the host program's interface assembly (not rebuilt here): the codes and values
// exchanged with the driver plug-in, spelled as the driver uses them.
namespace LanteRa.BaseTypes.DeviceDriver
{
    public enum NcDeviceDriverError
    {
        NoError,
        CommandFailed,
        CommandNotSupported,
        DeviceNotOpen,
        NoMoreNcDevices,
        UnknownDeviceProperty,
    }

    /// <summary>
    /// Requests to the driver as a whole (ControlDriver).
    /// </summary>
    public enum NcDeviceDriverControlSelectionCodeInfo
    {
        DriverVersion,
        Billboard,
        DeviceDriverStatus,
        DeviceStatus,
        AttachDebugInfo,
        AssignNcLogListener,
        AssignNcPnPEventListener,
        SupportNcPnpEvents,
        DeviceImportDialogFileFilter,
        DeviceImportDialogFileExt,
    }

    /// <summary>
    /// Requests to one opened device (ControlDevice, ControlSubDevice).
    /// </summary>
    public enum NcDeviceControlSelectionCodeInfo
    {
        DeviceSettingsString,
        DeviceSettingsFileName,
        DeviceInit,
        DevicePropertyDialog,
        GetDeviceParameterList,
        GetDeviceProperyType,
        GetDeviceProperyValueMin,
        GetDeviceProperyValueMax,
        GetDeviceProperyValueIncrement,
        SetDeviceProperyValue,
        CameraScanType,
        CameraFrameSizeX,
        CameraFrameSizeY,
        CameraColorType,
        CameraPixelDataType,
        CameraBusType,
        CameraImageCount,
        CameraSupportsAsynchronousDigitizing,
        CameraAsynchronousState,
        CameraAdditionalInfo,
        CameraDigitizeSynchronous,
        CameraImportSettings,
        CameraExportSettings,
        CameraGetImageFrame,
        CameraBeginDigitizeAsynchronous,
        CameraCompleteDigitizeAsynchronous,
        CameraAbortDigitizeAsynchronous,
        CameraReleaseImageFrame,
        CameraUserCommand1,
        CameraUserCommand2,
        CameraUserCommand3,
        CameraUserCommand4,
        CameraUserCommand5,
        AttachDebugInfo,
    }

    public enum NcDevicePropertyTypeInfo
    {
        Range,
    }

    public enum NcDeviceDriverPnPEventIdentifier
    {
        TerminateEvent,
        AddDevice,
    }

    public enum NcCameraDeviceDigitizeAsynchronousStateInfo
    {
        Invalid,
        Active,
        Completed,
        Error,
    }

    public enum NcCameraDevicePixelDataTypeInfo
    {
        UInt08,
        UInt16,
    }

    public enum NcCameraDeviceColorTypeInfo
    {
        Unknown,
        Monochrome,
        RGB,
    }

    public enum NcCameraDeviceScanTypeInfo
    {
        Frame,
    }

    public enum NcCameraDeviceBusTypeInfo
    {
        Unknown,
        IEEE1394,
        Ethernet,
    }
}
