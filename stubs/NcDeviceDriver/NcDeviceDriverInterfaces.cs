// Stand-in for the host program's interface assembly (not rebuilt here): the driver plug-in
// interface with the members the GARVIDEX driver implements.
namespace LanteRa.BaseTypes.DeviceDriver
{
    /// <summary>
    /// The driver plug-in as the host calls it. The host creates the class marked with
    /// NcDeviceDriverFactoryAttribute and calls its CreateInstance method to get the driver.
    /// </summary>
    public interface INcDeviceDriver
    {
        bool GetLastError(out NcDeviceDriverError err, out string errMsg);
        bool ControlDriver(NcDeviceDriverControlSelectionCodeInfo selCode, ref object data);
        bool GetDeviceCount(out int deviceCount);
        bool GetDeviceInfo(int nIndex, out string alias, out string deviceName, out string instanceId);
        bool OpenDevice(string alias, out int tempDeviceId);
        bool CloseDevice(int tempDeviceId);
        bool ControlDevice(int tempDeviceId, NcDeviceControlSelectionCodeInfo selCode, ref object data, ref object dataEx);
        bool ControlSubDevice(int tempDeviceId, int subDeviceIndex, NcDeviceControlSelectionCodeInfo selCode, ref object data, ref object dataEx);
        bool ShowDevicePropertyDialog(int tempDeviceId, int subDeviceIndex, out bool isDialogCancelled);
        bool ShowDeviceTestDialog(int tempDeviceId, int subDeviceIndex);
        void ShowDriverAboutDialog();
    }

    /// <summary>
    /// The host's event log; handed to the driver with AssignNcLogListener.
    /// </summary>
    public interface INcDeviceEventLogAccess
    {
        void AddAuditTrail(INcDeviceDriver sender, string message);
        void AddDebugMessage(INcDeviceDriver sender, string message);
        void AddError(INcDeviceDriver sender, string message);
        void AddInformation(INcDeviceDriver sender, string message);
        void AddWarning(INcDeviceDriver sender, string message);
    }

    /// <summary>
    /// The host's plug-and-play listener; handed to the driver with AssignNcPnPEventListener.
    /// </summary>
    public interface INcDevicePnPNotifications
    {
        void PnPEventInProgress(INcDeviceDriver sender, string eventName, string[] openedDeviceAliases);
        void PnPEventProcessed(INcDeviceDriver sender, NcDeviceDriverPnPEventIdentifier eventId, string alias);
    }

    /// <summary>
    /// Marks the class the host creates to get a driver instance.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class NcDeviceDriverFactoryAttribute : System.Attribute
    {
    }
}
