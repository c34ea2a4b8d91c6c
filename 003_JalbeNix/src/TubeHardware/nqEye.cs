using System;
using System.Collections.Generic;
using System.Linq;
using NLog;

namespace TubeHardware
{
    /// <summary>
    /// A camera of the program: an IDS uEye camera opened through the uEye driver
    /// (CreateRealCamera), or a simulated camera that delivers generated or recorded frames
    /// (CreateSimulatedCamera, with mEyeSim). The settings written are kept, so both kinds answer
    /// the same way; a real camera gets them sent as well. Most functions return a driver code
    /// (Native.IS_*).
    /// </summary>
    public partial class nqEye : InqEye
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The task of the camera in the machine.
        /// </summary>
        public enum CameraModes
        {
            StripeCamera,
            TraversingCamera
        }

        /// <summary>
        /// Width (X) and height (Y) of the sensor in pixels.
        /// </summary>
        public struct Resolution
        {
            public int X;
            public int Y;
        }

        /// <summary>
        /// The driver of a real camera; null for a simulated one.
        /// </summary>
        private readonly global::uEye camera;
        private readonly int cameraID;
        private readonly int hShift;
        private readonly int vShift;
        private readonly int aoiExtensionBottom;
        private readonly int simulationBuffers;
        private readonly string serialNumber;
        private readonly string model;
        private readonly nqEyeI2C i2c;
        private bool open = true;

        /// <summary>
        /// Sensor data, read by GetSensorInfo.
        /// </summary>
        public global::uEye.SENSORINFO sensorInfo;

        private nqEye(global::uEye camera, nqEyeSimulator simulator, CameraModes mode, int cameraID, int hShift, int vShift, int aoiExtensionBottom, SerialPortType portType, string serialNumber, string model, int simulationBuffers)
        {
            this.camera = camera;
            mEyeSim = simulator;
            CameraMode = mode;
            this.cameraID = cameraID;
            this.hShift = hShift;
            this.vShift = vShift;
            this.aoiExtensionBottom = aoiExtensionBottom;
            PortType = portType;
            this.serialNumber = serialNumber;
            this.model = model;
            this.simulationBuffers = simulationBuffers;
            i2c = new nqEyeI2C(this);
            GetSensorInfo();
            aoi = new System.Drawing.Rectangle(0, 0, (int)sensorInfo.nMaxWidth, (int)sensorInfo.nMaxHeight);
        }

        /// <summary>
        /// Opens the uEye camera with the given device ID. portTypes tells per camera ID how its
        /// serial bus is reached (the camera's own I2C when missing); with configureGpioForI2C, a
        /// camera reached over its serial port gets its GPIOs set up for I2C.
        /// </summary>
        public static nqEye CreateRealCamera(CameraModes mode, int cameraID, int hShift, int vShift, int aoiExtensionBottom, Dictionary<byte, SerialPortType> portTypes, bool configureGpioForI2C)
        {
            var driver = new global::uEye();
            int result = driver.InitCamera(cameraID, IntPtr.Zero);
            if (result != Native.IS_SUCCESS)
            {
                throw new CameraOperationException(result, $"InitCamera (device {cameraID})");
            }

            var info = new global::uEye.CAMINFO();
            driver.GetCameraInfo(ref info);
            var list = new global::uEye.UEYE_CAMERA_LIST();
            global::uEye.GetCameraList(ref list);
            list.uci = new global::uEye.UEYE_CAMERA_INFO[list.dwCount];
            global::uEye.GetCameraList(ref list);
            var entry = list.uci.FirstOrDefault(c => c.dwDeviceID == cameraID);
            string model = string.IsNullOrEmpty(entry.Model) ? "uEye" : entry.Model;

            SerialPortType portType = SerialPortType.sptI2C;
            if (portTypes != null && portTypes.TryGetValue((byte)cameraID, out var configured) && configured != SerialPortType.sptUndefined && configured != SerialPortType.sptAuto)
            {
                portType = configured;
            }

            var eye = new nqEye(driver, null, mode, cameraID, hShift, vShift, aoiExtensionBottom, portType, info.SerNo, model, 0);
            log.Info("Camera {0} opened as {1}.", eye, mode);
            if (configureGpioForI2C && portType == SerialPortType.SerialPort)
            {
                eye.AllowConfigureGPIOforI2C = true;
                eye.ConfigureGPIOforI2C();
                eye.AllowConfigureGPIOforI2C = false;
            }

            return eye;
        }

        /// <summary>
        /// A simulated camera that delivers a frame every simulationDelay_ms: a stripe camera the
        /// next rows of the recorded stream file streamPattern (/usesim) when there is one, a
        /// generated web otherwise. The sensor is stripeWidth wide (the simulation default when 0) and the
        /// AOI starts at stripeHeight lines; the buffer counts are used when image memory is set
        /// up without a count.
        /// </summary>
        public static nqEye CreateSimulatedCamera(CameraModes mode, int cameraID, int hShift, int vShift, int aoiExtensionBottom, int simulationDelay_ms,
            int numberOfStripeBuffers, int numberOfTraversingCameraBuffers, int stripeHeight, int stripeWidth, string streamPattern)
        {
            bool traversing = mode == CameraModes.TraversingCamera;
            int width = traversing ? nqHardwareConst.TraversingCameraImageWidthForSimulationMode
                : stripeWidth > 0 ? stripeWidth : nqHardwareConst.StripeWidthPerCameraForSimulationMode;
            int height = traversing ? nqHardwareConst.TraversingCameraImageHeightForSimulationMode : nqHardwareConst.CameraSensorHeightOfStripeCamerasForSimulationMode;
            string model = traversing ? nqHardwareConst.TraversingCameraModelForSimulationMode : nqHardwareConst.StripeCameraModelForSimulationMode;
            var simulator = new nqEyeSimulator(width, height, simulationDelay_ms, traversing ? null : streamPattern);
            var eye = new nqEye(null, simulator, mode, cameraID, hShift, vShift, aoiExtensionBottom, SerialPortType.sptI2C, $"SIM{cameraID:D7}", model,
                traversing ? numberOfTraversingCameraBuffers : numberOfStripeBuffers);
            if (!traversing && stripeHeight > 0 && stripeHeight <= height)
            {
                eye.SetAoi(0, (height - stripeHeight) / 2, width, stripeHeight);
            }

            log.Info("Simulated camera {0} created as {1}.", eye, mode);
            return eye;
        }

        /// <summary>
        /// The device behind a simulated camera; null for a real one.
        /// </summary>
        public nqEyeSimulator mEyeSim { get; }

        public CameraModes CameraMode { get; set; }

        /// <summary>
        /// The legacy IO controller on this camera's serial bus.
        /// </summary>
        public nqEyeI2C I2C => i2c;

        public nqI2CErrorCounter I2CErrors { get; } = new nqI2CErrorCounter();

        II2C InqEye.I2C => i2c;

        public bool AllowConfigureGPIOforI2C { get; set; }

        public int Handle => camera != null ? camera.CameraHandle : cameraID;

        public SerialPortType PortType { get; }

        public bool SuppressI2CReadCommunication { get; set; }

        public bool SuppressI2CWriteCommunication { get; set; }

        public bool IsOpen()
        {
            return open;
        }

        /// <summary>
        /// Closes the camera; its image memory is freed.
        /// </summary>
        public int ExitCamera()
        {
            if (!open)
            {
                return Native.IS_SUCCESS;
            }

            open = false;
            allocatedMemories.Clear();
            if (camera != null)
            {
                return camera.ExitCamera();
            }

            mEyeSim.Close();
            return Native.IS_SUCCESS;
        }

        public string GetSerialNumber()
        {
            return serialNumber;
        }

        public string GetCameraModel()
        {
            return model;
        }

        public override string ToString()
        {
            return $"{model} {serialNumber}";
        }

        public int GetCameraInfo(ref global::uEye.CAMINFO info)
        {
            if (camera != null)
            {
                return camera.GetCameraInfo(ref info);
            }

            info = new global::uEye.CAMINFO { SerNo = serialNumber, id = "Simulation", Version = TubeSystem.nqTubeScanVersion.TubeScanAssemblyVersion.ToString(), Date = string.Empty };
            return Native.IS_SUCCESS;
        }

        /// <summary>
        /// Reads the sensor data into sensorInfo.
        /// </summary>
        public int GetSensorInfo()
        {
            if (camera != null)
            {
                return camera.GetSensorInfo(ref sensorInfo);
            }

            sensorInfo = new global::uEye.SENSORINFO
            {
                strSensorName = model,
                nColorMode = global::uEye.IS_COLORMODE_BAYER,
                nMaxWidth = (uint)mEyeSim.SensorWidth,
                nMaxHeight = (uint)mEyeSim.SensorHeight,
                bMasterGain = true,
                bRGain = true,
                bGGain = true,
                bBGain = true,
                bGlobShutter = true
            };
            return Native.IS_SUCCESS;
        }

        public void GetResolution(out int Width, out int Height)
        {
            Width = (int)sensorInfo.nMaxWidth;
            Height = (int)sensorInfo.nMaxHeight;
        }

        public Resolution GetResolution()
        {
            GetResolution(out int width, out int height);
            return new Resolution { X = width, Y = height };
        }

        /// <summary>
        /// Runs call on the driver of a real camera; a simulated camera only keeps the setting.
        /// </summary>
        private int Driver(Func<global::uEye, int> call)
        {
            if (!open)
            {
                return Native.IS_CANT_COMMUNICATE_WITH_DRIVER;
            }

            return camera == null ? Native.IS_SUCCESS : call(camera);
        }
    }
}
