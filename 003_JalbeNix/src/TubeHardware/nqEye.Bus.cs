using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace TubeHardware
{
    public partial class nqEye
    {
        private const int WriteAttempts = 3;

        /// <summary>
        /// GPIO pins that carry the I2C bus when the camera is reached over its serial port.
        /// </summary>
        private static readonly uint[] I2cGpios = { global::uEye.IO_GPIO_1, global::uEye.IO_GPIO_2 };

        /// <summary>
        /// Sets the GPIOs of the camera up as I2C bus; only while AllowConfigureGPIOforI2C.
        /// </summary>
        public void ConfigureGPIOforI2C()
        {
            if (!AllowConfigureGPIOforI2C)
            {
                log.Warn("Camera {0}: configuring the GPIOs for I2C is not allowed now.", this);
                return;
            }

            foreach (uint gpio in I2cGpios)
            {
                int result = GpioCommand(global::uEye.IS_IO_CMD_GPIOS_SET_CONFIGURATION, gpio, global::uEye.IS_GPIO_I2C, out _);
                if (result != Native.IS_SUCCESS)
                {
                    log.Error("Camera {0}: GPIO {1} could not be set up for I2C (return code {2}).", this, gpio, result);
                }
            }
        }

        private int GpioCommand(uint command, uint gpio, uint configuration, out uint configured)
        {
            var data = new global::uEye.IO_GPIO_CONFIGURATION { u32Gpio = gpio, u32Configuration = configuration };
            int size = Marshal.SizeOf(typeof(global::uEye.IO_GPIO_CONFIGURATION));
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(data, buffer, false);
                int result = IO(command, buffer, (uint)size);
                configured = ((global::uEye.IO_GPIO_CONFIGURATION)Marshal.PtrToStructure(buffer, typeof(global::uEye.IO_GPIO_CONFIGURATION))).u32Configuration;
                return result;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// The bus is usable over the port: over the serial port only with the GPIOs set up as
        /// I2C.
        /// </summary>
        private bool BusReady(SerialPortType port)
        {
            if (port != SerialPortType.SerialPort)
            {
                return true;
            }

            return I2cGpios.All(gpio => GpioCommand(global::uEye.IS_IO_CMD_GPIOS_GET_CONFIGURATION, gpio, 0, out uint configuration) == Native.IS_SUCCESS
                                       && configuration == global::uEye.IS_GPIO_I2C);
        }

        /// <summary>
        /// Reads pData.Length bytes from a register of a device on the camera's I2C bus.
        /// </summary>
        public int ReadI2C(int s32DeviceAddr, int s32RegisterAddr, ref byte[] pData)
        {
            if (pData == null)
            {
                return Native.IS_INVALID_PARAMETER;
            }

            if (SuppressI2CReadCommunication)
            {
                Array.Clear(pData, 0, pData.Length);
                return Native.IS_SUCCESS;
            }

            if (!BusReady(PortType))
            {
                return Native.IS_IO_REQUEST_FAILED;
            }

            var data = pData;
            return Device(c => c.ReadI2C(s32DeviceAddr, s32RegisterAddr, data, data.Length), s => { s.ReadI2C(s32DeviceAddr, s32RegisterAddr, data); return Native.IS_SUCCESS; });
        }

        /// <summary>
        /// Writes pData (its first s32Length bytes; all with 0) to a register of a bus device
        /// (-1: no register), up to three times unless disableRewrite. With bEnablePolling the
        /// register is read back and must hold the data.
        /// </summary>
        public int WriteOverSerialBus(SerialPortType aUsedPort, byte s32DeviceAddr, int s32RegisterAddr, bool bEnablePolling, byte[] pData, int s32Length = 0, bool disableRewrite = false)
        {
            if (pData == null || s32Length < 0 || s32Length > pData.Length)
            {
                return Native.IS_INVALID_PARAMETER;
            }

            if (SuppressI2CWriteCommunication)
            {
                return Native.IS_SUCCESS;
            }

            if (!BusReady(aUsedPort))
            {
                return Native.IS_IO_REQUEST_FAILED;
            }

            int length = s32Length > 0 ? s32Length : pData.Length;
            int attempts = disableRewrite ? 1 : WriteAttempts;
            int result = Native.IS_NO_SUCCESS;
            for (int attempt = 1; attempt <= attempts; attempt++)
            {
                result = Device(c => c.WriteI2C(s32DeviceAddr, s32RegisterAddr, pData, length), s => { s.WriteI2C(s32DeviceAddr, s32RegisterAddr, pData, length); return Native.IS_SUCCESS; });
                if (result == Native.IS_SUCCESS && bEnablePolling)
                {
                    var readBack = new byte[length];
                    if (ReadI2C(s32DeviceAddr, s32RegisterAddr, ref readBack) != Native.IS_SUCCESS || !readBack.SequenceEqual(pData.Take(length)))
                    {
                        result = Native.IS_IO_REQUEST_FAILED;
                    }
                }

                if (result == Native.IS_SUCCESS)
                {
                    break;
                }

                log.Warn("Camera {0}: writing to bus device 0x{1:X2} failed in attempt {2} (return code {3}).", this, s32DeviceAddr, attempt, result);
            }

            if (result != Native.IS_SUCCESS)
            {
                I2CErrors.Count();
            }
            return result;
        }
    }
}
