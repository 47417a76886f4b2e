/*
 * Declares severity levels and the sink the camera class sends its log messages to.
 */
namespace LanteRa.DeviceDriver.GARVIDEXNcUni
{
    public enum LogLevel
    {
        AuditTrail,
        Debug,
        Error,
        Information,
        Warning,
    };

    internal interface ILogTarget
    {
        void SendLogMessage(LogLevel eLevel, string strMessage);
    }
}
