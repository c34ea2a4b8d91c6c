using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Brilato.Core;
using JalbeNix.ServiceRegistry;
using JalbeNix.Vision.DriverContracts;
using JalbeNix.Vision.Services;
using TubeContracts.Hardware;
using TubeHardware;
using TubeHardware.StepperMotor.Parameters;
using CommandLineParser = AuxiliaryFunctions.CommandLineParser;

namespace TubeScan.Tests.Helpers
{
    /// <summary>
    /// The camera thread class as the program makes it (as 023 does), recording the frames it
    /// hands on; with useSimulation as with /usesim.
    /// </summary>
    class RecordingCameraThread : uEyeThreadClass
    {
        public RecordingCameraThread(int stripeCameras, bool useSimulation = false)
            : base(stripeCameras, false, useSimulation, true, null, ThreadPriority.Normal)
        {
        }

        public int Frames;

        protected override void doEventCameraFrame(IntPtr[] aLastStripes, long[] aTopLines, int[] aMissedTriggers, long aHardwareTimestamp, EmergencyError err, Action unlockBufferAction)
        {
            Interlocked.Increment(ref Frames);
            unlockBufferAction();
        }

        protected override void doEventCameraFrame(IntPtr[] aLastStripes, long[] aTopLines, int[] aMissedTriggers, long aHardwareTimestamp, EmergencyError err)
        {
            Interlocked.Increment(ref Frames);
        }

        protected override void doEventTraversingCameraThreadInitialized() { }
        protected override void doEventTraversingCameraThreadFinished() { }
        protected override void doEventTraversingCameraFrame(IntPtr lastImage) { }
        protected override double GetCurrentSpeed_m_per_sec() => 1.0;
        protected override double GetMinSpeedMissedTriggerDetect_m_per_sec() => nqHardwareConst.MinSpeedMissedTriggerDetect_m_per_sec;
    }

    /// <summary>
    /// A camera thread without cameras, for GD.Vision: the stripe camera control also saves on a
    /// job save and asks the camera thread first; the program has one by then.
    /// </summary>
    class IdleCameraThread : IuEyeThreadClass
    {
        public void InitializeIlluminationOnFpga() { }
        public bool IsSCRunning => false;
        public void ChangeStripeCameraStateSync(uEyeThreadState desiredState, bool noWait = false) { }
        public InqEye TraversingCamera => null;
        public bool CameraInitializedOK => false;
        public bool SetThreadPriority(ThreadPriority newPrio) => false;
        public AuxiliaryFunctions.LocklessRingBuffer<Brilato.Core.CamerasStripeData> StripeData => null;
    }

    /// <summary>
    /// Flash settings of the lights, in the form the settings service hands them out.
    /// </summary>
    class IlluminationValues : IIlluminationSettings
    {
        private static readonly Brilato.Core.Illumination.IlluminationTimingsCalculator calculator = Brilato.Core.Illumination.IlluminationTimingsCalculator.Instance;

        public bool FrontLightEnabled { get; set; }
        public TimeSpan FrontLightFlashDelay { get; set; }
        public TimeSpan FrontLightFlashDuration { get; set; }
        public bool UVLightEnabled { get; set; }
        public TimeSpan UVLightFlashDelay { get; set; }
        public TimeSpan UVLightFlashDuration { get; set; }
        public bool BackLight1Enabled { get; set; }
        public TimeSpan BackLight1FlashDelay { get; set; }
        public TimeSpan BackLight1FlashDuration { get; set; }
        public bool BackLight2Enabled { get; set; }
        public TimeSpan BackLight2FlashDelay { get; set; }
        public TimeSpan BackLight2FlashDuration { get; set; }
        public TimeSpan ExposureTimeOffset { get; set; }

        public double ToMicrons(TimeSpan timeSpan) => calculator.ToMicrons(timeSpan);
        public TimeSpan FromMicrons(double microns) => calculator.FromMicrons(microns);
        public TimeSpan GetValidInputDurations(uint inputValue) => calculator.FromMicrons(inputValue);
        public TimeSpan GetValidFlashDelay(int value) => calculator.FromMicrons(Math.Max(0, value));
        public TimeSpan GetNearestFlashDuration(uint rounded) => calculator.FromMicrons(rounded);
    }

    /// <summary>
    /// Black level settings of the uEye cameras.
    /// </summary>
    class BlackLevelValues : ICameraSettings
    {
        public int BlackLevelOffset { get; set; } = -1;
        public bool BlackLevelModeAuto { get; set; } = true;
        public ThreadPriority CameraThreadPriority { get; set; }
        public bool CombineStripes { get; set; }
        public string BayerFilter { get; set; }
        public bool EnableStripeCamerasMissingTriggerDetection { get; set; }
        public int NumberOfMissingTriggerAsEmergencyError { get; set; }
        public bool UseVision => false;
    }

    static class CameraLogicHelpers
    {
        /// <summary>
        /// The program's camera service with the camera plug-ins of the test output folder (under
        /// dotnet test the entry assembly, whose folder the service scans, is the test host).
        /// </summary>
        public static CameraService CreateCameraService(string pluginFolder)
        {
            var loaderType = typeof(CameraService).Assembly.GetType("JalbeNix.Vision.Services.DynamicLoader", true);
            var loader = Activator.CreateInstance(loaderType, pluginFolder, "*.Camera.dll");
            var driverLoaders = ((IEnumerable<IDriverDeviceLoader>)loaderType.GetProperty("DeviceLoaders").GetValue(loader)).ToArray();
            var service = new CameraService();
            typeof(CameraService).GetField("m_deviceLoaders", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(service, driverLoaders);
            return service;
        }

        /// <summary>
        /// Initializes the cameras of the thread class on the uEye path as the program does: the
        /// uEye cameras attached become stripe cameras (an unknown serial takes the free slot, its
        /// serial is written to serials), mirrored left to right, hardware triggered, with the
        /// light flags of the 5M240 FPGA; the encoder gives 40 pulses per stripe and is 3 pulses
        /// late. With a recorded stream (/usesim), simulated cameras of simulationWidth replay it
        /// instead.
        /// </summary>
        public static void InitUEyeCameras(uEyeThreadClass thread, string[] serials, IIlluminationSettings lights, int stripeHeight, int stripeOffset, out int stripeWidth, out int sensorHeight,
            string simulationStream = null, int simulationWidth = 0)
        {
            string traversingSerial = null;
            thread.InitCameras(
                new Dictionary<byte, SerialPortType>(), 0, new BlackLevelValues(), lights, lights, false,
                3, 40, 0, nqEyeColorConverter.RGB8_Median, nqEyeColorConverter.RGB8_Median,
                40, 4, true, false,
                false, serials.Length,
                serials.Length, out stripeWidth, stripeHeight, 0, new int[serials.Length].Select(o => stripeOffset).ToArray(),
                0, stripeHeight + 64, out uint pixelClock, simulationStream != null, false, false,
                true, null, ref traversingSerial, serials, new int[serials.Length], new bool[serials.Length],
                out sensorHeight, 4,
                out int traversingWidth, out int traversingHeight, 1280,
                1000, 4, 120, 80,
                false, false, false, 100, 100, 0,
                null, 0, 0, 0, 0, 0, stripeHeight, simulationWidth, simulationStream);
        }

        /// <summary>
        /// Initializes the cameras of the thread class on the vision path as the program does: one
        /// stripe camera with the given serial, strobe lights on the 5M570 FPGA, mirrored left to
        /// right; the encoder gives 40 pulses per stripe.
        /// </summary>
        public static void InitVisionCameras(uEyeThreadClass thread, string serial, IIlluminationSettings lights, int stripeHeight, int stripeOffset, out int stripeWidth, out int sensorHeight)
        {
            string traversingSerial = null;
            thread.InitCameras(
                new Dictionary<byte, SerialPortType>(), 0, new BlackLevelValues(), lights, lights, true,
                0, 40, 0, nqEyeColorConverter.RGB8_Median, nqEyeColorConverter.RGB8_Median,
                40, 8, true, false,
                false, 1,
                1, out stripeWidth, stripeHeight, 0, new[] { stripeOffset },
                0, stripeHeight + 64, out uint pixelClock, false, false, false,
                true, null, ref traversingSerial, new[] { serial }, new[] { 0 }, new[] { false },
                out sensorHeight, 4,
                out int traversingWidth, out int traversingHeight, 1936,
                1000, 4, 100, 100,
                false, false, false, 100, 100, 0,
                null, 0, 0, 0, 0, 0, 0, 0, null);
        }

        /// <summary>
        /// Registers the settings as the start does: Program.RegisterSettings after the first
        /// initialization of the registry, with the start's storage and settings services.
        /// </summary>
        public static void RegisterSettingsAsTheStart()
        {
            ProgramStart.RegisterServicesAndSettings();
            ServiceExtensions.Services.Initialize();
        }

        /// <summary>
        /// Initializes the cameras of the thread class as the start does (023 TubeScanMain.7.cs
        /// :429-449): the IO expander address, then InitCameras with the settings in GD and the
        /// program's arguments.
        /// </summary>
        public static void InitCamerasAsTheStart(uEyeThreadClass thread)
        {
            I2C.RegisterAddressForI2COnStripeCamera = GD.SystemSettings.I2CRegisterAddress;
            uint strobeSyncMode = ((GD.SystemSettings.StrobeMode == nqStrobeMode.Expert) ? 64u : 2u);
            nqEyeColorConverter stripeColorConverterMode = ((global::CameraLogic.nqBayerFilter)GD.SystemSettings.BayerFilter).ColorConversionMode;
            nqEyeColorConverter trvColorConverterMode = ((global::CameraLogic.nqBayerFilter)GD.SystemSettings.TraversingCameraConfiguration.CameraImage.BayerFilter).ColorConversionMode;
            var serialPortHandles = new Dictionary<byte, SerialPortType> { { 100, SerialPortType.USB }, { 66, SerialPortType.UART0 }, { 98, SerialPortType.UART0 } };
            thread.InitCameras(serialPortHandles, GD.SystemSettings.StripeCameraConfiguration.ReconnectTimeout_ms, global::TubeScan.CameraSettings.Instance,
                GD.Settings.IlluminationSettingsDigitalStrobe, GD.Settings.IlluminationSettingsEagleView, GD.SystemSettings.HardwareDefinition.HasFpgaType5M570,
                GD.Settings.ScanModeInspectionSetting.EncoderStripeOffset_pulses, GD.Settings.StripeCamera_EncoderStripeHeightWithOffset_pulses, strobeSyncMode,
                stripeColorConverterMode, trvColorConverterMode, 0xFFFFFFFF, GD.Settings.NoOfStripeBuffers, GD.Settings.MirrorLeftRight, GD.Settings.MirrorUpDown,
                GD.Production.SoftwareTriggerForStripeCamerasEnabled, GD.Settings.NumberOfStripeCamerasExpected, GD.Settings.GetFullNumberOfCamerasExpected(),
                out GD.Settings.StripeWidthPerCamera, GD.Settings.CameraStripeHeight_lines, GD.Settings.ScanModeInspectionSetting.GlobalStripeOffset,
                GD.Settings.StripeOffsets, GD.SystemSettings.StripeCameraConfiguration.HiddenCameraAoiExtensionBottom, 400, out uint traversingCameraSwVersion,
                CommandLineParser.UseSimArg.UseSimulation, CommandLineParser.Arguments.Instance["ForceUseRealTraversingCameraDuringSimulation"].IsSet,
                GD.SystemSettings.TraversingCameraExpected, CommandLineParser.Arguments.Instance["TcGuiSimulation"].IsSet,
                GD.Settings.CameraSerialNumberOfTraversingCamera, ref GD.Settings.cameraSerialNumberOfTraversingCamera, GD.Settings.CameraSerialNumberOfCameraIDMinus1,
                GD.SystemSettings.CameraMasterGains, GD.SystemSettings.CameraGainBoosts, out GD.Settings.CameraSensorHeightOfStripeCameras,
                GD.Settings.NumberOfCameraDriverImageBuffersForTraversingCamera, out GD.SystemSettings.TraversingCameraConfiguration.CameraImage.ImageWidth,
                out GD.SystemSettings.TraversingCameraConfiguration.CameraImage.ImageHeight, GD.Settings.StripeWidthTotal, GD.Settings.MaxCameraRepeatHeight_lines,
                GD.Settings.NumberOfTubeScanImageBuffersForTraversingCamera, GD.Settings.ColorSaturationU, GD.Settings.ColorSaturationV,
                GD.TCProduction.SoftwareTriggerEnabled, GD.Settings.WebViewingSetting.TraversingCameraMirrorLeftRight,
                GD.Settings.WebViewingSetting.TraversingCameraMirrorUpDown, GD.SystemSettings.TraversingCameraConfiguration.CameraImage.ColorSaturationU,
                GD.SystemSettings.TraversingCameraConfiguration.CameraImage.ColorSaturationV, GD.Settings.TraversingCameraCameraMasterGainFactor,
                (nqIStepperMotorParameters)GD.SystemSettings.TraversingCameraConfiguration.StepperMotor, GD.SystemSettings.StripeCameraConfiguration.CameraHShift,
                GD.SystemSettings.StripeCameraConfiguration.CameraVShift, GD.SystemSettings.AoiStartOffset, GD.SystemSettings.AoiExpansionSize,
                CommandLineParser.UseSimArg.DelayInMS, GD.Settings.CameraStripeHeight_lines, CommandLineParser.UseSimArg.WidthInPixel,
                CommandLineParser.UseSimArg.FileName);
        }
    }
}
