// Stand-in for Matrix Vision's mvIMPACT Acquire .NET API: the I2C interface of the device.
namespace mv.impact.acquire.GenICam
{
    /// <summary>
    /// Writes to a device on the camera's I2C bus: address, optional sub-address (-1 for none),
    /// the bytes in the binary buffer and their count, then mvI2cInterfaceWrite.call().
    /// </summary>
    public class mvI2cInterfaceControl
    {
        public mvI2cInterfaceControl(Device device)
        {
            mvI2cInterfaceSpeed = new PropertyI64(device.Feature("mvI2cInterfaceControl/mvI2cInterfaceSpeed"));
            mvI2cInterfaceDeviceAddress = new PropertyI64(device.Feature("mvI2cInterfaceControl/mvI2cInterfaceDeviceAddress"));
            mvI2cInterfaceDeviceSubAddress = new PropertyI64(device.Feature("mvI2cInterfaceControl/mvI2cInterfaceDeviceSubAddress"));
            mvI2cInterfaceBytesToWrite = new PropertyI64(device.Feature("mvI2cInterfaceControl/mvI2cInterfaceBytesToWrite"));
            mvI2cInterfaceBinaryBuffer = new PropertyS(device.Feature("mvI2cInterfaceControl/mvI2cInterfaceBinaryBuffer"));
            mvI2cInterfaceWrite = new Method(device.Feature("mvI2cInterfaceControl/mvI2cInterfaceWrite"));
        }

        /// <summary>"kHz_100" or "kHz_400".</summary>
        public PropertyI64 mvI2cInterfaceSpeed { get; }
        public PropertyI64 mvI2cInterfaceDeviceAddress { get; }
        public PropertyI64 mvI2cInterfaceDeviceSubAddress { get; }
        public PropertyI64 mvI2cInterfaceBytesToWrite { get; }
        public PropertyS mvI2cInterfaceBinaryBuffer { get; }
        /// <summary>Sends the data; returns a TDMR_ERROR code.</summary>
        public Method mvI2cInterfaceWrite { get; }
    }
}
