using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using Brilato.Core;
using JalbeNix.CameraLogic;
using JalbeNix.CameraLogic.CameraControl;
using JalbeNix.CameraLogic.I2c;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.Vision.Contracts;
using JalbeNix.Vision.Enums;
using JalbeNix.Vision.Services;
using Native;
using TubeContracts.Enums;
using TubeContracts.Hardware;
using TubeHardware;
using TubeScan.Tests.Helpers;
using TubeSystem;
using TubeSystem.CameraLiveStream;
using Xunit;

namespace TubeScan.Tests.CameraLogic
{
    /// <summary>
    /// The camera logic takes its cameras from the camera service, whose Matrix Vision plug-in
    /// (on a simulated device) stands in the test output folder beside the driver stand-in. The
    /// plug-in looks for its driver in the working directory, and the cameras and the global data
    /// are shared, so these tests run alone.
    /// </summary>
    [CollectionDefinition(nameof(CameraLogicTests), DisableParallelization = true)]
    public class CameraLogicCollection
    {
    }

    [Collection(nameof(CameraLogicTests))]
    public class CameraLogicTests : IDisposable
    {
        private static readonly string outputFolder = Path.GetDirectoryName(typeof(CameraLogicTests).Assembly.Location);
        private readonly string previousDirectory = Environment.CurrentDirectory;
        private readonly TempFolder folder = new TempFolder();
        private readonly CameraService service;
        private readonly nqUserSettings settings = GD.Settings;
        private RecordingCameraThread simulation;

        /// <summary>
        /// UV flash of 40 µs after 3 µs and front light flash of 100 µs that is off; 5 µs more
        /// exposure than flash.
        /// </summary>
        private readonly IlluminationValues lights = new IlluminationValues
        {
            UVLightEnabled = true,
            UVLightFlashDuration = TimeSpan.FromTicks(400),
            UVLightFlashDelay = TimeSpan.FromTicks(30),
            FrontLightFlashDuration = TimeSpan.FromTicks(1000),
            ExposureTimeOffset = TimeSpan.FromTicks(50)
        };

        public CameraLogicTests()
        {
            ServiceExtensions.Services.Uninitialize();
            Environment.CurrentDirectory = outputFolder;
            nqDirectory.BasePath = folder.Path;
            GD.SystemSettings = new nqSystemSettings { UseVision = true, AoiStartOffset = 4, AoiExpansionSize = 16 };
            service = CameraLogicHelpers.CreateCameraService(outputFolder);
        }

        public void Dispose()
        {
            simulation?.StopCameraThread(out _, out _, false);
            AuxiliaryFunctions.CommandLineParser.Arguments.Instance.EvaluateArguments(new string[0]);
            GD.Settings = settings;
            StripeCameraControl.Instance.UnloadCameras();
            GD.SystemSettings = new nqSystemSettings();
            nqDirectory.BasePath = null;
            Environment.CurrentDirectory = previousDirectory;
            ServiceExtensions.Services.Uninitialize();
            folder.Dispose();
        }

        private string Serial => service.GetAttachedDevices().First().SerialNumber;

        private static byte[] BusData(JalbeNix.Vision.Contracts.II2C i2c)
        {
            var control = ((JalbeNix.MV.BlueFox.I2C)i2c).I2cControl;
            Assert.Equal(0x40, control.mvI2cInterfaceDeviceAddress.read());
            // The bus gets the first BytesToWrite bytes of the buffer.
            return control.mvI2cInterfaceBinaryBuffer.readBinary().Take((int)control.mvI2cInterfaceBytesToWrite.read()).ToArray();
        }

        [Fact]
        public void StripeCamerasOfTheCameraServiceGetTheirAoiMirroringExposureAndTrigger()
        {
            var thread = new RecordingCameraThread(1);
            CameraLogicHelpers.InitVisionCameras(thread, Serial, lights, 100, 20, out int width, out int sensorHeight);

            Assert.True(thread.CameraInitializedOK);
            var camera = thread.GetStripeCamera(0);
            Assert.Equal(Serial, camera.SerialNumber);
            Assert.Equal(camera.Settings.SensorSize, new Size(width, sensorHeight));
            // The stripe (100 lines, 20 below the middle of the sensor) with 4 lines above it and
            // 16 more in all, so it can be shifted in software.
            var stripeTop = (sensorHeight - 100) / 2 + 20;
            Assert.Equal(new Rectangle(0, stripeTop - 4, width, 116), camera.Settings.Aoi);
            Assert.True(camera.Settings.MirrorLeftRight);
            Assert.False(camera.Settings.MirrorUpDown);
            // Exposure: the longest flash of an enabled light (40 µs) plus the offset (5 µs).
            Assert.Equal(TimeSpan.FromTicks(450), camera.Settings.ExposureTime);
            Assert.True(camera.Settings.ExternalTriggerIsEnabled);
            // The IO controller on the master camera's I2C bus holds the stripe height (40 - 2).
            Assert.Same(StripeCameraControl.Instance.IOControl, ServiceExtensions.Services[ServiceType.IOController]);
            Assert.Equal(new byte[] { 38, 0 }, BusData(StripeCameraControl.Instance.I2c.I2C));

            thread.StopCameraThread(out bool traversingStopped, out bool stripeStopped, false);
            Assert.False(thread.CameraInitializedOK);
            Assert.Throws<ArgumentOutOfRangeException>(() => StripeCameraControl.Instance.GetCamera(0));
        }

        [Fact]
        public void StripeCameraThreadPausesRunsWithTheLightsOnHandsOnFramesAndStops()
        {
            var thread = new RecordingCameraThread(1);
            CameraLogicHelpers.InitVisionCameras(thread, Serial, lights, 100, 0, out _, out _);
            thread.SetExternalTriggerEnabledState(false);
            thread.SetFrameRateForStripeCameras(200);

            thread.StartCameraThread();
            Assert.True(SpinWait.SpinUntil(() => thread.GetCurrentStripeCameraState() == uEyeThreadState.Pausing, 5000));
            Assert.True(tsThreadWatchDog.IsStripeCameraThreadRunning);
            // Paused: the illumination output (pin 6) is set.
            Assert.Equal(new byte[] { 38, 0x40 }, BusData(StripeCameraControl.Instance.I2c.I2C));

            thread.ChangeStripeCameraStateSync(uEyeThreadState.Running);
            Assert.True(thread.IsSCRunning);
            Assert.Equal(new byte[] { 38, 0x00 }, BusData(StripeCameraControl.Instance.I2c.I2C));
            Assert.True(SpinWait.SpinUntil(() => thread.Frames >= 5, 5000));

            thread.StopCameraThread(out bool traversingStopped, out bool stripeStopped, false);
            Assert.True(stripeStopped);
            Assert.False(traversingStopped);
            Assert.Equal(uEyeThreadState.Stopped, thread.GetCurrentStripeCameraState());
            Assert.False(tsThreadWatchDog.IsStripeCameraThreadRunning);
        }

        /// <summary>
        /// The serial number of the uEye camera attached, as the camera thread lists it.
        /// </summary>
        private static string AttachedUEyeSerial()
        {
            var list = new uEye.UEYE_CAMERA_LIST();
            uEye.GetCameraList(ref list);
            list.uci = new uEye.UEYE_CAMERA_INFO[list.dwCount];
            uEye.GetCameraList(ref list);
            return list.uci[0].SerNo;
        }

        [Fact]
        public void OnTheUEyePathTheMasterCamerasI2cDrivesTheOutputsAndTheCameraGetsItsAoi()
        {
            GD.SystemSettings.UseVision = false;
            var thread = new RecordingCameraThread(1);
            try
            {
                CameraLogicHelpers.InitUEyeCameras(thread, new[] { AttachedUEyeSerial() }, lights, 100, 20, out int width, out int sensorHeight);

                var master = thread.MasterCamera;
                master.GetResolution(out int sensorWidth, out int height);
                Assert.Equal((sensorWidth, height), (width, sensorHeight));
                Assert.Equal(0, master.GetAoi(out Rectangle aoi));
                Assert.Equal(new Rectangle(0, (sensorHeight - 100) / 2 + 20, width, 100), aoi);
                Assert.Equal(10, thread.GetBlackLevelOffset(0));

                // The IO expander (0x40) holds the stripe height (as the settings window sets it:
                // 50 - 2), the outputs, the light flags (UV: 0x02) and the flash index; register 1
                // the encoder offset.
                var io = ServiceExtensions.Services[ServiceType.IOController] as IIOControlService;
                Assert.Same(master.I2C, io);
                Assert.Equal(50, io.SetStripeHeight(50));
                io.SetIO(IOPins.Defect | IOPins.LineDistanceCorrection, true);
                var outputs = new byte[7];
                Assert.Equal(0, master.ReadI2C(0x40, -1, ref outputs));
                Assert.Equal(new byte[] { 48, 0x01, 0x01, 0, 0, 0x02, 0 }, outputs);
                var offset = new byte[2];
                master.ReadI2C(0x40, 0x01, ref offset);
                Assert.Equal(new byte[] { 0, 3 }, offset);
            }
            finally
            {
                thread.StopCameraThread(out _, out _, false);
            }

            Assert.False(thread.MasterCamera.IsOpen());
        }

        /// <summary>
        /// /usesim: the simulated stripe camera the camera init makes replays the raw file the
        /// stream writer records (/createsim), a stripe height of rows a frame, from the start
        /// again after the last, into memories of the 4-byte pixels the stripe copy reads.
        /// </summary>
        [Fact]
        public void ASimulatedStripeCameraReplaysTheRecordedStreamInOrderAndWrapped()
        {
            const int width = 8, height = 2;
            var recorded = new List<byte[]>();
            var writer = new CameraStreamWriter();
            writer.Start(width, 1, folder.Path, null, null);
            for (int stripe = 0; stripe < 3; stripe++)
            {
                // Every colour byte of row y of the recording is y + 1; the camera's alpha is 255.
                var bytes = Enumerable.Range(0, width * height * 4).Select(i => i % 4 == 3 ? (byte)255 : (byte)(stripe * height + i / (width * 4) + 1)).ToArray();
                recorded.Add(bytes);
                var handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
                writer.Record(new[] { handle.AddrOfPinnedObject() }, height, new[] { 0 }, stripe * height, 0, false);
                handle.Free();
            }
            writer.Stop();

            GD.SystemSettings.UseVision = false;
            var thread = new RecordingCameraThread(1, true);
            var stripes = new List<byte[]>();
            try
            {
                CameraLogicHelpers.InitUEyeCameras(thread, new[] { "" }, lights, height, 0, out _, out _,
                    Path.Combine(folder.Path, string.Format(nqFile.OutputSimulationStreamFileNamePattern, 0)), width);
                var camera = thread.MasterCamera;
                camera.CaptureVideo(0);
                for (int frame = 0; frame < 4; frame++)
                {
                    IntPtr pointer = IntPtr.Zero;
                    int id = 0;
                    Assert.Equal(0, camera.WaitForNextImage(1000, ref pointer, ref id));
                    var stripe = new byte[width * height * 4];
                    Marshal.Copy(pointer, stripe, 0, stripe.Length);
                    stripes.Add(stripe);
                    camera.UnlockSeqBuf(id, pointer);
                }
            }
            finally
            {
                thread.StopCameraThread(out _, out _, false);
            }

            Assert.Equal(new[] { recorded[0], recorded[1], recorded[2], recorded[0] }, stripes);
        }

        /// <summary>
        /// A start on a new base folder: with the settings the start registers and makes, the
        /// camera init gets through on the uEye stand-in, and its stripe camera delivers stripes
        /// of the made scan mode's height.
        /// </summary>
        [Fact]
        public void AStartWithNoSavedConfigurationInitializesTheUEyeCameraAndItDeliversStripes()
        {
            nqUserSettings settings = GD.Settings;
            GD.SystemSettings = new nqSystemSettings();
            GD.Settings = new nqUserSettings();
            CameraLogicHelpers.RegisterSettingsAsTheStart();
            var thread = new RecordingCameraThread(GD.Settings.NumberOfStripeCamerasExpected);
            try
            {
                CameraLogicHelpers.InitCamerasAsTheStart(thread);
                var camera = thread.MasterCamera;
                Assert.Equal(0, camera.GetAoi(out Rectangle aoi));
                Assert.Equal(new Size(GD.Settings.StripeWidthPerCamera, GD.Settings.CameraStripeHeight_lines), aoi.Size);
                // The IO expander (0x40) holds the stripe's encoder pulses less 2.
                var pulses = new byte[1];
                Assert.Equal(0, camera.ReadI2C(0x40, -1, ref pulses));
                Assert.Equal(GD.Settings.StripeCamera_EncoderStripeHeightWithOffset_pulses - 2, pulses[0]);
                camera.CaptureVideo(0);
                for (int frame = 0; frame < 3; frame++)
                {
                    IntPtr pointer = IntPtr.Zero;
                    int id = 0;
                    Assert.Equal(0, camera.WaitForNextImage(1000, ref pointer, ref id));
                    camera.UnlockSeqBuf(id, pointer);
                }
            }
            finally
            {
                thread.StopCameraThread(out _, out _, false);
                GD.Settings = settings;
            }
        }

        /// <summary>
        /// A camera whose serial number is not configured takes the first free slot; in the
        /// master slot it is the IO controller as a configured master camera would be.
        /// </summary>
        [Fact]
        public void AnUnknownCameraInTheMasterSlotBecomesTheIOController()
        {
            GD.SystemSettings.UseVision = false;
            var thread = new RecordingCameraThread(1);
            var serials = new[] { "not attached" };
            try
            {
                CameraLogicHelpers.InitUEyeCameras(thread, serials, lights, 100, 0, out _, out _);
                Assert.Equal(AttachedUEyeSerial(), serials[0]);
                Assert.Same(thread.MasterCamera.I2C, ServiceExtensions.Services[ServiceType.IOController]);
            }
            finally
            {
                thread.StopCameraThread(out _, out _, false);
            }
        }

        /// <summary>
        /// The camera init reads each camera's settings from the configuration folder: from the
        /// camera family's file there the camera gets a file of its own beside it.
        /// </summary>
        [Fact]
        public void TheCameraInitReadsTheCamerasSettingsFromTheConfigurationFolder()
        {
            var device = service.GetAttachedDevices().First();
            var thread = new RecordingCameraThread(1);
            CameraLogicHelpers.InitVisionCameras(thread, device.SerialNumber, lights, 100, 0, out _, out _);
            Directory.CreateDirectory(nqDirectory.pathNycamConfig);
            thread.GetStripeCamera(0).Settings.Save(Path.Combine(nqDirectory.pathNycamConfig, $"bluefox_{device.ProductFamily}_Standard.xml"));
            thread.StopCameraThread(out _, out _, false);

            thread = new RecordingCameraThread(1);
            CameraLogicHelpers.InitVisionCameras(thread, device.SerialNumber, lights, 100, 0, out _, out _);
            thread.StopCameraThread(out _, out _, false);
            Assert.True(File.Exists(Path.Combine(nqDirectory.pathNycamConfig, $"bluefox_{device.ProductFamily}_Standard_{device.SerialNumber}.xml")));
        }

        /// <summary>
        /// A start with /usesim (of a file not recorded: a generated web) and the further
        /// arguments on a new base folder whose hardware settings expect a traversing camera (of
        /// the serial number given) or not: the camera init as the start does it, then check; on
        /// a thread (and registry) of their own, as a message box of the init holds its thread.
        /// </summary>
        private void SimulatedStart(bool traversingCameraExpected, string traversingCameraSerial, Action<RecordingCameraThread> check, params string[] arguments)
        {
            ExceptionDispatchInfo error = null;
            var start = new Thread(() =>
            {
                try
                {
                    GD.SystemSettings = new nqSystemSettings();
                    GD.Settings = new nqUserSettings();
                    CameraLogicHelpers.RegisterSettingsAsTheStart();
                    GD.SystemSettings.HardwareDefinition.TraversingCameraExpected = traversingCameraExpected;
                    GD.SystemSettings.HardwareDefinition.CameraSerialNumberOfTraversingCamera = traversingCameraSerial;
                    AuxiliaryFunctions.CommandLineParser.Arguments.Instance.AddArgument("TcGuiSimulation")
                        .EvaluateArguments(new[] { "/usesim", "none.raw", "0", "0" }.Concat(arguments).ToArray());
                    simulation = new RecordingCameraThread(GD.Settings.NumberOfStripeCamerasExpected, true);
                    CameraLogicHelpers.InitCamerasAsTheStart(simulation);
                    check(simulation);
                }
                catch (Exception e)
                {
                    error = ExceptionDispatchInfo.Capture(e);
                }
                finally
                {
                    ServiceExtensions.Services.Uninitialize();
                }
            }) { IsBackground = true };
            start.Start();
            Assert.True(start.Join(20000), "The start is held.");
            error?.Throw();
        }

        /// <summary>
        /// A traversing camera expected and its serial number not set yet: the camera left over
        /// after the stripe cameras becomes the traversing camera, and its serial number is kept.
        /// </summary>
        [Fact]
        public void TheCameraLeftOverBecomesTheExpectedTraversingCameraAndItsSerialIsKept()
        {
            SimulatedStart(true, string.Empty, thread =>
            {
                Assert.NotNull(thread.TraversingCamera);
                Assert.Equal(thread.TraversingCamera.GetSerialNumber(), GD.Settings.cameraSerialNumberOfTraversingCamera);
                Assert.Equal(nqHardwareConst.TraversingCameraImageWidthForSimulationMode, GD.SystemSettings.TraversingCameraConfiguration.CameraImage.ImageWidth);
            });
        }

        /// <summary>
        /// /TcGuiSimulation without a traversing camera: the camera start sends the distance
        /// between the traversing camera's images and resets its trigger offset
        /// (TubeScanMain.StartCameraThreadClassObject) to no board; the simulated window is told.
        /// </summary>
        [Fact]
        public void WithTcGuiSimulationAndNoTraversingCameraTheCameraStartSendsTheImageDistance()
        {
            SimulatedStart(false, string.Empty, thread =>
            {
                int offset = -1;
                thread.NotifyUpdateTriggerOffset += (fullResolution, pulses) => offset = pulses;
                thread.SendDistanceBetweenImages_FullEncoderPulses((ushort)GD.Settings.TraversingCamera_DistanceBetweenImages_EncoderImpulses,
                    GD.Settings.TraversingCamera_IsHardwareFullResolutionMode, ResetTriggerOffsetControl.Reset);
                // An offset of 0 is the hardware's least value, 1.
                Assert.Equal(1, offset);
            }, "/TcGuiSimulation");
        }

        /// <summary>
        /// A simulated start with its traversing camera (the simulated camera 2, the last camera
        /// ID) calibrates the camera's stepper motor, the program's simulator, without the stall
        /// error.
        /// </summary>
        [Fact]
        public void ASimulatedStartCalibratesTheTraversingCamerasMotorSimulator()
        {
            SimulatedStart(true, "SIM0000002", thread => Assert.IsType<nqStepperMotorSimulator>(thread.TraversingCameraStepperMotor));
        }

        [Fact]
        public void FlashAndIOControlWriteTheirBytesToTheCamerasI2cBus()
        {
            service.SettingsDirectory = folder.Path;
            using (var camera = service.LoadDevice(service.GetAttachedDevices().First(), DeviceUsage.Standard, null))
            {
                var flash = new I2cFlashControl();
                flash.AssignFromCamera(camera);
                flash.ConfigureGpioForI2c();

                // UV is device 1, in the upper seven bits; the strobe camera flag is 2; 40 µs are
                // 50 FPGA units, of which bits 2 to 7 (48) go; the last write latches (bit 0).
                flash.SendFlashDurationForStrobeCamera(IlluminationDevice.UV, TimeSpan.FromTicks(400));
                Assert.Equal(new byte[] { 0x02, 0x32 | 0x01 }, BusData(flash.I2C));

                var io = new I2cIOControl(flash.I2C);
                Assert.Same(io, ServiceExtensions.Services[ServiceType.IOHandler]);
                io.SetPhysicalStripeHeight(10);
                io.SetIO(IOPins.Defect | IOPins.SlowDown, true);
                Assert.Equal(new byte[] { 8, 0x03 }, BusData(flash.I2C));
                io.ResetIO(IOPins.Defect, true);
                Assert.Equal(new byte[] { 8, 0x02 }, BusData(flash.I2C));

                // After a flash setting the flash control sends the outputs again.
                flash.SendFlashDurationForEagleViewCamera(IlluminationDevice.BackLight1, TimeSpan.FromTicks(1000));
                Assert.Equal(new byte[] { 8, 0x02 }, BusData(flash.I2C));
            }
        }

        [Fact]
        public void WhiteBalanceGainsAreComputedFromTheCamerasImageIntoTheBufferNotInUse()
        {
            var thread = new RecordingCameraThread(1);
            CameraLogicHelpers.InitVisionCameras(thread, Serial, lights, 100, 0, out int width, out int sensorHeight);
            var camera = thread.GetStripeCamera(0);

            // Left half (R 200, G 100, B 80), right half (R 50, G 100, B 200).
            Directory.CreateDirectory(nqDirectory.pathNycamConfig);
            using (var image = new Bitmap(8, 4))
            {
                for (int x = 0; x < 8; x++)
                    for (int y = 0; y < 4; y++)
                        image.SetPixel(x, y, x < 4 ? Color.FromArgb(200, 100, 80) : Color.FromArgb(50, 100, 200));
                image.Save(Path.Combine(nqDirectory.pathNycamConfig, $"WhiteBalance_{camera.Model}_Stripe_{camera.SerialNumber}.bmp"), System.Drawing.Imaging.ImageFormat.Bmp);
            }

            GD.Settings.WhiteBalRedAverage = GD.Settings.WhiteBalGreenAverage = GD.Settings.WhiteBalBlueAverage = 100;
            GD.Settings.MirrorLeftRight = true;
            GD.Production.UseWhiteBalanceShadowBuffer[0] = false;
            tsMemory memory = GD.Memory;
            // The memory as the start sizes it after the camera init (uEyeThread_ReinitMainMemory).
            using (GD.Memory = new tsMemory(width, 100, 1, width, sensorHeight, 0, 0, 0, 0))
            {
                var main = GD.Memory.WhiteBalanceBuffer[0];
                var shadow = GD.Memory.WhiteBalanceShadowBuffer[0];
                thread.CalculateColorCorrForStripeCameras(GD.Production.UseWhiteBalanceShadowBuffer, GD.Memory.WhiteBalanceBuffer, GD.Memory.WhiteBalanceShadowBuffer,
                    100, 100, 100, false, true, false, false);

                Assert.True(GD.Production.UseWhiteBalanceShadowBuffer[0]);
                Assert.True(Pixel(main, 0, 0).All(b => b == 0));
                // Gain = 128 * average / value, at most 255, bytes B, G, R; mirrored left to right.
                Assert.Equal(new byte[] { 64, 128, 255, 0 }, Pixel(shadow, 0, 0));
                Assert.Equal(new byte[] { 160, 128, 64, 0 }, Pixel(shadow, 7, 3));
            }

            GD.Memory = memory;
            GD.Settings.MirrorLeftRight = false;
            thread.StopCameraThread(out _, out _, false);
        }

        private static byte[] Pixel(ExclusiveNativeBuffer buffer, int x, int y)
        {
            var bytes = new byte[4];
            Marshal.Copy(new IntPtr(buffer.MemoryPtr.ToInt64() + y * buffer.Stride + x * 4), bytes, 0, 4);
            return bytes;
        }

        /// <summary>
        /// A new base folder's configuration folder with the files of the build's Config.
        /// </summary>
        private static void UseTheBuildsConfig()
        {
            Directory.CreateDirectory(nqDirectory.pathNycamConfig);
            foreach (var file in Directory.GetFiles(Path.Combine(outputFolder, "Config")))
                File.Copy(file, Path.Combine(nqDirectory.pathNycamConfig, Path.GetFileName(file)));
        }

        /// <summary>
        /// White balance on, on the uEye stand-in: after the start's fill of the white balance
        /// buffers the first stripe copied is balanced (white stays white), not black. Strobe
        /// mode Expert (the settings window's) balances from the model's default image: the
        /// camera has no Expert image of its own.
        /// </summary>
        [Fact]
        public void WithWhiteBalanceOnTheFirstStripeAfterTheStartIsBalanced()
        {
            GD.SystemSettings.UseVision = false;
            UseTheBuildsConfig();
            var thread = new RecordingCameraThread(1);
            tsMemory memory = GD.Memory;
            try
            {
                CameraLogicHelpers.InitUEyeCameras(thread, new[] { AttachedUEyeSerial() }, lights, 100, 0, out int width, out int sensorHeight);
                int rows = GD.Settings.CameraStripeHeight_lines;
                GD.Production.UseWhiteBalanceShadowBuffer[0] = false;
                using (GD.Memory = new tsMemory(width, rows, 1, width, sensorHeight, 0, 0, 0, 0))
                using (var stripe = new ExclusiveNativeBuffer(0, width, rows, false))
                {
                    nqImaging.FillStripe(stripe.MemoryPtr, width, width, rows);
                    thread.CalculateColorCorrForStripeCameras(GD.Production.UseWhiteBalanceShadowBuffer, GD.Memory.WhiteBalanceBuffer, GD.Memory.WhiteBalanceShadowBuffer,
                        128, 128, 128, false, true, false, false);
                    var ring = GD.Memory.StripedBitmapRingBuffer;
                    nqImaging.CopyStripesWithWhiteBalance(ring.CreateCircularSnapShot(0L, ring.Height), new long[] { 0 }, new[] { stripe.MemoryPtr }, false);

                    Assert.Equal(new byte[] { 255, 255, 255, 255 }, Pixel(ring, width - 1, rows - 1));

                    thread.SetShutterModeForStripeCameras(nqStrobeMode.Expert);
                    thread.CalculateColorCorrForStripeCameras(GD.Production.UseWhiteBalanceShadowBuffer, GD.Memory.WhiteBalanceBuffer, GD.Memory.WhiteBalanceShadowBuffer,
                        128, 128, 128, false, true, false, false);
                    Assert.Equal(new byte[] { 128, 128, 128, 0 }, Pixel(GD.Memory.WhiteBalanceBuffer[0], width - 1, 0));
                }
            }
            finally
            {
                GD.Memory = memory;
                thread.StopCameraThread(out _, out _, false);
            }
        }

        /// <summary>
        /// A start with the camera service on a new base folder with the build's Config: the
        /// white balance fill of the start finds the stand-in camera's image (gain 1 at the
        /// default averages).
        /// </summary>
        [Fact]
        public void TheCameraServiceStartFindsTheStandInCamerasWhiteBalanceImage()
        {
            GD.Settings = new nqUserSettings();
            UseTheBuildsConfig();
            var thread = new RecordingCameraThread(1);
            CameraLogicHelpers.InitVisionCameras(thread, Serial, lights, 100, 0, out int width, out int sensorHeight);
            tsMemory memory = GD.Memory;
            using (GD.Memory = new tsMemory(width, 100, 1, width, sensorHeight, 0, 0, 0, 0))
            {
                thread.CalculateColorCorrForStripeCameras(GD.Production.UseWhiteBalanceShadowBuffer, GD.Memory.WhiteBalanceBuffer, GD.Memory.WhiteBalanceShadowBuffer,
                    128, 128, 128, false, true, false, false);
                var filled = GD.Production.UseWhiteBalanceShadowBuffer[0] ? GD.Memory.WhiteBalanceShadowBuffer[0] : GD.Memory.WhiteBalanceBuffer[0];
                Assert.Equal(new byte[] { 128, 128, 128, 0 }, Pixel(filled, width - 1, 0));
            }

            GD.Memory = memory;
            thread.StopCameraThread(out _, out _, false);
        }

        /// <summary>
        /// A start with the camera service on a new base folder with the build's Config: the
        /// stand-in camera gets its family's settings, saved under its serial, and the save of a
        /// job (or of the settings window's return) writes the camera's settings into its own
        /// file, not the family's.
        /// </summary>
        [Fact]
        public void OnTheCameraServicePathAJobSaveWritesTheCamerasSettings()
        {
            UseTheBuildsConfig();
            var thread = new RecordingCameraThread(1);
            CameraLogicHelpers.InitVisionCameras(thread, Serial, lights, 100, 0, out _, out _);

            StripeCameraControl.Instance.SaveAllSettings();

            thread.StopCameraThread(out _, out _, false);
            // The save writes the camera's settings as the init set them into the camera's file;
            // the family's file stays as shipped.
            string file = Path.Combine(nqDirectory.pathNycamConfig, "bluefox_mvBlueFOX3-2024C_Standard");
            Assert.NotEqual(File.ReadAllText($"{file}_{Serial}.xml"), File.ReadAllText($"{file}.xml"));
            Assert.Equal(File.ReadAllText(Path.Combine(outputFolder, "Config", "bluefox_mvBlueFOX3-2024C_Standard.xml")), File.ReadAllText($"{file}.xml"));
        }

        [Fact]
        public void CameraInfoServiceRaisesLineAndStopEventsWithTheAcquiredLineCount()
        {
            var cameraInfo = new CameraInfoService();
            var registered = (ICameraInfoService)ServiceExtensions.Services[ServiceType.CameraInfo];
            Assert.Same(cameraInfo, registered);
            Assert.Same(cameraInfo, ServiceExtensions.Services[ServiceType.CameraService]);
            long acquired = -1, stopped = -1;
            registered.AcquiredLine += line => acquired = line;
            registered.MachineStopped += line => stopped = line;

            GD.Statistic.AccumulatedLines0 = 1234;
            GD.Statistic.AverageMachineSpeed_m_per_sec = 2.5;
            GD.Production.CurrentProcessedRepeatInfo.Set(7, 3);
            cameraInfo.FireAcquiredLine();
            Assert.Equal(1234, acquired);
            Assert.Equal(-1, stopped);
            GD.Statistic.AccumulatedLines0 = 1300;
            cameraInfo.FireMachineStopped();
            Assert.Equal(1300, stopped);
            Assert.Equal(1300, registered.LastAcquiredLine);
            Assert.Equal(2.5, registered.CurrentSpeed);
            Assert.Equal((7, 3L), registered.LastInspectedRepeat);
            GD.Statistic.AccumulatedLines0 = 0;
        }

        /// <summary>
        /// With two output bytes, each byte after the stripe height holds eight IO pins of its
        /// own: pin 1 (slow down) in the first, pin 8 (line distance correction) in the second.
        /// </summary>
        [Fact]
        public void EveryOutputPinLandsInItsOwnByteOfTheIOControl()
        {
            service.SettingsDirectory = folder.Path;
            using (var camera = service.LoadDevice(service.GetAttachedDevices().First(), DeviceUsage.Standard, null))
            {
                var flash = new I2cFlashControl();
                flash.AssignFromCamera(camera);
                var io = new I2cIOControl(flash.I2C, 2);
                io.SetIO(IOPins.SlowDown, true);
                Assert.Equal(new byte[] { 0, 0x02, 0x00 }, BusData(flash.I2C));
                io.SetIO(IOPins.LineDistanceCorrection, true);
                Assert.Equal(new byte[] { 0, 0x02, 0x01 }, BusData(flash.I2C));
            }
        }
    }
}
