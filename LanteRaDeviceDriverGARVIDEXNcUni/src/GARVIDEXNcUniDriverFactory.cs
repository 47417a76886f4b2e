using LanteRa.BaseTypes.DeviceDriver;

namespace LanteRa.DeviceDriver.GARVIDEXNcUni
{
    /// <summary>
    /// The host finds this factory by this attribute, so without it the driver is never created.
    /// </summary>
    [NcDeviceDriverFactoryAttribute]
    public class GARVIDEXNcUniDriverFactory
    {
        /// <summary>
        /// Create an instance of the device driver.
        /// </summary>
        /// <returns>The device driver.</returns>
        public INcDeviceDriver CreateInstance()
        {
            return GARVIDEXNcUniDriver.CreateInstance();
        }
    }
}
