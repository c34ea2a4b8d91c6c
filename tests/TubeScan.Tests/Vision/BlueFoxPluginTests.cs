/*
 * Loads the camera plug-in and the driver library copied into the test output folder, then checks
 * device discovery through CameraService, test pattern stripes at a set frame rate, settings saved
 * and loaded, IO lines and I2C, and the test console run as a child process with piped input and
 * output. Each test makes the output folder the working directory and restores the earlier one on
 * dispose, together with a temporary folder that takes settings and written files. LoadCamera
 * opens the first attached device directly, and WaitForStripe waits up to a second for a stripe.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using JalbeNix.MV.BlueFox;
using JalbeNix.ServiceRegistry;
using JalbeNix.Vision.Contracts;
using JalbeNix.Vision.DriverContracts;
using JalbeNix.Vision.Enums;
using JalbeNix.Vision.Services;
using TubeScan.Tests.Helpers;
using Xunit;

namespace TubeScan.Tests.Vision
{
    /// <summary>
    /// The installed-driver check of the plug-in looks in the working directory, which these
    /// tests set to the test output folder (where the plug-in, the driver stand-in and the test
    /// console are copied), so they run alone.
    /// </summary>
    [CollectionDefinition(nameof(BlueFoxPluginTests), DisableParallelization = true)]
    public class BlueFoxPluginCollection
    {
    }

    /// <summary>
    /// Joins the collection defined above, which turns off parallel runs, because every test
    /// changes the process-wide current directory.
    /// </summary>
    [Collection(nameof(BlueFoxPluginTests))]
    public class BlueFoxPluginTests : IDisposable
    {
        /// <summary>
        /// Computed once from where the test assembly was loaded.
        /// </summary>
        private static readonly string outputFolder = Path.GetDirectoryName(typeof(BlueFoxPluginTests).Assembly.Location);
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the directory from
        /// before the test changed it and Dispose can put it back.
        /// </summary>
        private readonly string previousDirectory = Environment.CurrentDirectory;
        private readonly TempFolder folder = new TempFolder();

        public BlueFoxPluginTests()
        {
            Environment.CurrentDirectory = outputFolder;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = previousDirectory;
            folder.Dispose();
        }

        [Fact]
        public void CameraServiceLoadsThePluginAndHandsOutTheSimulatedCamera()
        {
            // CameraService scans the entry assembly's folder; under dotnet test that is the test
            // host's folder in the SDK, so its DynamicLoader is pointed at the test output folder.
            var loaderType = typeof(CameraService).Assembly.GetType("JalbeNix.Vision.Services.DynamicLoader", true);
            // Created through reflection by type name, with the output folder and the *.Camera.dll
            // pattern as its arguments.
            var loader = Activator.CreateInstance(loaderType, outputFolder, "*.Camera.dll");
            var driverLoaders = ((IEnumerable<IDriverDeviceLoader>)loaderType.GetProperty("DeviceLoaders").GetValue(loader)).ToArray();
            // Exactly one device loader must be found, and it must be the plug-in's DeviceLoader.
            Assert.Equal("DeviceLoader", Assert.Single(driverLoaders).GetType().Name);

            // Clears the shared service registry so the CameraService created next starts from an
            // empty one; it is cleared again at the end.
            ServiceExtensions.Services.Uninitialize();
            var service = new CameraService();
            // Replaces the loaders the constructor found with the one from the output folder by
            // setting the private field m_deviceLoaders.
            typeof(CameraService).GetField("m_deviceLoaders", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(service, driverLoaders);
            // Settings files the camera writes go to the temporary folder.
            service.SettingsDirectory = folder.Path;

            Assert.Equal("mvDeviceManager.dll", Path.GetFileName(Assert.Single(service.AvailableDrivers).FileName));
            var device = Assert.Single(service.GetAttachedDevices());
            Assert.StartsWith("FF", device.SerialNumber);
            Assert.Equal("mvBlueFOX3-2024C", device.ProductFamily);

            // The camera is disposed by the using block before the registry is cleared.
            using (var camera = service.LoadDevice(device, DeviceUsage.Primary, null))
            {
                Assert.Equal(device.SerialNumber, camera.SerialNumber);
                Assert.Equal(DeviceType.Bluefox, camera.DeviceType);
                Assert.Equal(new Version(2, 50, 0, 0), camera.CurrentDriverVersion);
                Assert.Equal(new System.Drawing.Size(1936, 1216), camera.Settings.SensorSize);
            }

            ServiceExtensions.Services.Uninitialize();
        }

        [Fact]
        public void CameraDeliversTestPatternStripesAtTheConfiguredRate()
        {
            using (var camera = LoadCamera())
            {
                camera.Settings.ExposureTime = TimeSpan.FromMilliseconds(1);
                // The expected top of 578 equals the centred position (1216 − 100) / 2 = 558 plus
                // the 20 passed as second argument, with the full sensor width of 1936.
                camera.Settings.ApplyAoi(100, 20, out int realHeight);
                camera.Settings.FrameRate = 200;
                camera.Settings.MirrorLeftRight = true;
                Assert.Equal(new System.Drawing.Rectangle(0, 578, 1936, 100), camera.Settings.Aoi);
                // Compared to three decimal places.
                Assert.Equal(200, camera.Settings.FrameRate, 3);
                camera.InitializeImageMemory(32, 100);
                camera.StartDevice();

                var stripe = WaitForStripe(camera);
                var pixels = new byte[8];
                // Copies the first 8 bytes, two 4-byte pixels, out of the stripe while it is still
                // locked, so index 2 and index 6 are the same channel of neighbouring pixels.
                Marshal.Copy(stripe.Data, pixels, 0, pixels.Length);
                // Mirrored left-right: the red ramp falls by one from each pixel to the next.
                Assert.Equal((byte)(pixels[2] - 1), pixels[6]);
                // Unlock gives the buffer back to the camera; stripes left locked leave fewer free
                // buffers for new frames.
                stripe.Unlock();

                // Forty stripes taken in a row give 39 intervals between their time stamps.
                var stamps = Enumerable.Range(0, 40).Select(i =>
                {
                    var s = WaitForStripe(camera);
                    s.Unlock();
                    return s.TimeStamp.TotalMilliseconds;
                }).ToList();
                // Sorting the intervals puts the median in the middle, so a few late or lost
                // frames do not move it.
                var periods = stamps.Skip(1).Select((t, i) => t - stamps[i]).OrderBy(p => p).ToList();
                // At 200 frames per second the median interval must round to 5.0 ms at one decimal
                // place.
                Assert.Equal(5.0, periods[periods.Count / 2], 1);
                // Frames that find no free buffer on a busy machine are lost, so the rate may fall short.
                Assert.InRange(camera.Statistics.FramesPerSecond, 150, 201);

                var bitmapFile = Path.Combine(folder.Path, "stripe.png");
                stripe = WaitForStripe(camera);
                // Writes the stripe as an image file before the buffer is given back.
                stripe.ToBitmap(bitmapFile);
                stripe.Unlock();
                Assert.True(new FileInfo(bitmapFile).Length > 0);
                camera.StopDevice();
                // After StopDevice no further stripe arrives, so a 50 ms wait ends in Timeout.
                Assert.Equal(AcquisitionResult.Timeout, camera.WaitForImage(TimeSpan.FromMilliseconds(50), out var none));
            }
        }

        [Fact]
        public void CameraSettingsSaveToAFileAndLoadBack()
        {
            var file = Path.Combine(folder.Path, "bluefox.xml");
            using (var camera = LoadCamera())
            {
                camera.Settings.ExposureTime = TimeSpan.FromMilliseconds(2.5);
                camera.Settings.GainSettings.RedGain = 100;
                camera.Settings.BlackLevelSettings.Offset = 12;
                // Saves exposure, red gain and black level offset; the two values changed next are
                // overwritten again by Load.
                camera.Settings.Save(file);

                camera.Settings.ExposureTime = TimeSpan.FromMilliseconds(7);
                camera.Settings.GainSettings.RedGain = 20;
                camera.Settings.Load(file);

                Assert.Equal(TimeSpan.FromMilliseconds(2.5), camera.Settings.ExposureTime);
                // The gain read back may be 99 or 100, not only exactly 100.
                Assert.InRange(camera.Settings.GainSettings.RedGain, 99, 100);
                Assert.Equal(12, camera.Settings.BlackLevelSettings.Offset);
                // After the save and load, a copy of the file exists in a bak subfolder beside it.
                Assert.True(File.Exists(Path.Combine(folder.Path, "bak", "bluefox.xml")));
            }
        }

        [Fact]
        public void CameraIOLinesAndI2cHoldTheValuesWritten()
        {
            using (var camera = LoadCamera())
            {
                // The flash output is set and cleared, and each state must read back; the trigger
                // input was never driven and reads as not set.
                camera.CameraIO.FlashOutputSignalStateIsSet = true;
                Assert.True(camera.CameraIO.FlashOutputSignalStateIsSet);
                camera.CameraIO.FlashOutputSignalStateIsSet = false;
                Assert.False(camera.CameraIO.FlashOutputSignalStateIsSet);
                Assert.False(camera.CameraIO.TriggerInputSignalStateIsSet);

                // Cast to the plug-in's I2C type to reach its control properties, where the
                // address passed here is read back below.
                var i2c = (I2C)camera.CreateI2cObject(0x20);
                i2c.Write(new byte[] { 0x12, 0x34 });
                Assert.Equal(0x20, i2c.I2cControl.mvI2cInterfaceDeviceAddress.read());
                Assert.Equal(new byte[] { 0x12, 0x34 }, i2c.I2cControl.mvI2cInterfaceBinaryBuffer.readBinary());
                // The interface speed reads as kHz_400 without having been set in this test.
                Assert.Equal("kHz_400", i2c.I2cControl.mvI2cInterfaceSpeed.readS());
            }
        }

        [Fact]
        public async Task TestConsoleRunsWithRedirectedInputAndWritesItsCsv()
        {
            var console = Path.Combine(outputFolder, "JalbeNix.MV.TestConsole.exe");
            // Starts the console under the mono runtime with the temporary folder passed twice as
            // arguments; input and output are piped so the test can answer prompts and read the
            // results.
            var start = new ProcessStartInfo("mono", $"\"{console}\" \"{folder.Path}\" \"{folder.Path}\"")
            {
                WorkingDirectory = outputFolder,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            // MONO_IOMAP set to all lets the runtime match file paths regardless of case and of
            // backslashes.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var process = Process.Start(start))
            {
                var output = new System.Text.StringBuilder();
                var measured = new TaskCompletionSource<bool>();
                // Output lines arrive on another thread, so appends are locked, and the first line
                // holding fps= completes measured.
                process.OutputDataReceived += (sender, e) =>
                {
                    lock (output)
                    {
                        output.AppendLine(e.Data);
                    }
                    // Data is null once the output stream closes.
                    if (e.Data != null && e.Data.Contains("fps="))
                    {
                        measured.TrySetResult(true);
                    }
                };
                // Started before input is written so the prompt and later lines are read as they
                // come.
                process.BeginOutputReadLine();
                // Answers the lines-per-stripe prompt with 100, which the CSV check below finds as
                // Height=100.
                process.StandardInput.WriteLine("100");
                process.StandardInput.Flush();
                // The first measurement ends the acquisition (a slow machine takes longer for it).
                await Task.WhenAny(measured.Task, Task.Delay(60000));
                // Sent even when no fps= line came within 60 seconds, so the console still gets
                // the input it waits for before ending.
                process.StandardInput.WriteLine();
                process.StandardInput.Close();
                Assert.True(process.WaitForExit(60000), "The test console did not end.");
                // The WaitForExit overload without a timeout also waits until the redirected
                // output has been fully read, so the text taken below is complete.
                process.WaitForExit();
                string text;
                lock (output)
                {
                    text = output.ToString();
                }
                Assert.Contains("Please enter desired number of lines per stripe", text);
                Assert.Contains(" IO 0: \t Type: Output \t Current state: ON", text);
                Assert.Contains("fps=", text);
            }

            // Exactly one performance CSV must exist, whose name holds the device family and a
            // part that varies between runs.
            var csv = Assert.Single(Directory.GetFiles(folder.Path, "mvBlueFOX3-2024C_*_performance.csv"));
            var lines = File.ReadAllLines(csv);
            Assert.Equal("Aoi;TransferRate (MB/s);Fps;CaptureTime (s);ImageProcessingTime (s)", lines[0]);
            // Y=558 is the centred top for 100 lines on the 1216-line sensor, since the console
            // applies no offset.
            Assert.Contains(lines.Skip(1), l => l.StartsWith("{X=0,Y=558,Width=1936,Height=100};"));
        }

        private Camera LoadCamera()
        {
            // Uses the plug-in's loader singleton directly, without CameraService, and takes the
            // first attached device.
            var device = DeviceLoader.Instance.GetAttachedDevices().First();
            DeviceLoader.Instance.SettingsDirectory = folder.Path;
            // Loads with Standard usage; the cast fails if the loader returns another device type.
            return (Camera)DeviceLoader.Instance.LoadDevice(device, DeviceUsage.Standard, null);
        }

        private static ICameraStripe WaitForStripe(IAcquisitionDevice camera)
        {
            // Anything other than Success within one second fails the test; the caller must Unlock
            // the stripe it gets back.
            Assert.Equal(AcquisitionResult.Success, camera.WaitForImage(TimeSpan.FromSeconds(1), out var stripe));
            return stripe;
        }
    }
}
