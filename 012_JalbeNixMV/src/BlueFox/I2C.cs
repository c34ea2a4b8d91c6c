namespace JalbeNix.MV.BlueFox
{
    using System.Linq;
    using mv.impact.acquire;
    using mv.impact.acquire.GenICam;
    using JalbeNix.Vision.Contracts;
    using NLog;
    using System.Threading;

    /// <summary>
    /// <remarks>
    /// mvobsidian has GPIO 0 - 3. It's configured for I2C (inout).
    /// GPIOs configured using the loca IO macro. 
    /// <see cref="https://forum.matrix-vision.com/archive/index.php/t-4078.html"/> for configurtion
    /// of IO devices.
    /// </remarks>
    /// </summary>
    public class I2C : II2C
    {
        /// <summary>
        /// Address from the register for writing and reading I2C -> same
        /// Bit 15-14: interpreted as a Unicast-I2C-command 
        /// Bit 17-16: Device selection 0x3(2 bits): 
        /// -> Internal I2C Bus: 0x00-device with the highest timing-priority.
        /// -> extenal I2C Bus: 0x00-device with the highest timing-priority.
        /// </summary>
        private const long regAddr = 0x10000;

        private byte i2cDeviceAddress;

        public I2C(IAcquisitionDevice camera, byte i2cDeviceAddress)
        {
            this.i2cDeviceAddress = i2cDeviceAddress;
            this.Camera = camera;
            this.I2cControl = new mvI2cInterfaceControl((camera as Camera).Device);

            this.I2cControl.mvI2cInterfaceSpeed.writeS("kHz_400");
        }

        public mvI2cInterfaceControl I2cControl { get; private set; }
        public IAcquisitionDevice Camera { get; private set; }

        /// <see cref="https://forum.matrix-vision.com/archive/index.php/t-4078.html"/>
        public void ConfigureGPIOForI2C()
        {
        }

        public void Write(byte[] data)
        {
            // At most 3 attempts. Only the last failure is logged as an error and nothing is
            // thrown, so callers cannot tell that the data was not sent.
            for (int tryNr = 0; tryNr < 3; tryNr++)
            {
                this.I2cControl.mvI2cInterfaceDeviceAddress.write(this.i2cDeviceAddress);
                // The byte count is the length of data.
                this.I2cControl.mvI2cInterfaceBytesToWrite.write(data.Length);
                this.I2cControl.mvI2cInterfaceDeviceSubAddress.write(-1);
                this.I2cControl.mvI2cInterfaceBinaryBuffer.writeBinary(data);

                var result = (TDMR_ERROR)this.I2cControl.mvI2cInterfaceWrite.call();
                if (result == TDMR_ERROR.DMR_NO_ERROR) break;
                if (tryNr == 2) log.Error("Error sending I2C command, giving up: {0} ({1}), values ({2})",result, (int)result, string.Join(",", data));
                else
                {
                    log.Warn("Error sending I2C command, try {3}: {0} ({1}), values ({2})", result, (int)result, string.Join(",", data), tryNr);
                    // Sleep(0) only gives up the time slice; there is no real delay between
                    // attempts.
                    Thread.Sleep(0);
                }
            }
        }

        private static Logger log = LogManager.GetCurrentClassLogger();
    }
}
