/*
 * Console test for a camera that loads the first attached device using a settings directory from
 * the first argument, then prints product details and digital IO states around toggling the flash
 * output. After it reads a lines-per-stripe count, each pass of the main loop searches for a
 * stripe height that the camera accepts and that is above the previous height. It then runs an
 * AcquisitionTask on that height until a stop is requested or the task ends. Results go to a CSV
 * named after the product and the current time, in the directory given by the second argument, and
 * the camera is disposed at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using mv.impact.acquire.GenICam;
using JalbeNix.MV.BlueFox;
using JalbeNix.Vision.Enums;

namespace JalbeNix.MV
{
    internal class Program
    {
        private static AcquisitionTask acquisition = new AcquisitionTask();

        private static readonly Dictionary<string, string> loadInfo = new Dictionary<string, string>()
        {
            { "FF001921", @"D:\mv\settings\6.xml" }
        };

        public static void Main(string[] args)
        {
            Console.WriteLine("Matrix Vision Test Console");
            Console.WriteLine("--------------------------");
            Camera camera = null;
            try
            {
                DeviceLoader.Instance.SettingsDirectory = args.Length > 0 ? args[0] : @"D:\vision tests";
                Console.WriteLine($"Using settings directory '{DeviceLoader.Instance.SettingsDirectory}'!");
                // First throws when no device is attached; the catch below logs it and leaves
                // camera null, so the next block fails on its first access and reports that
                // through its own catch.
                var attachedDevice = DeviceLoader.Instance.GetAttachedDevices().First();
                camera = DeviceLoader.Instance.LoadDevice(attachedDevice, DeviceUsage.Primary, null) as Camera;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }

            try
            {
                Console.WriteLine(
                    $"Using a '{camera.Device.product.readS()}' camera with serial number '{camera.SerialNumber}' and firmware '{camera.Firmware}'!");
                bool is64bit = IntPtr.Size == 8;
                Console.WriteLine($"is64bit={is64bit}");

                // States are printed before and after setting and clearing the flash output, so
                // the change shows on that line.
                ConsoleShowIOPinStates(camera);

                camera.CameraIO.FlashOutputSignalStateIsSet = true;
                ConsoleShowIOPinStates(camera);

                camera.CameraIO.FlashOutputSignalStateIsSet = false;
                ConsoleShowIOPinStates(camera);

                var i2c = camera.I2C;

                // 21760 is ten times the 2176-line search limit used below.
                acquisition.LinesToReach = 21760;
                // A TimeSpan tick is 100 ns, so 40 ticks set a 4 µs exposure.
                camera.Settings.ExposureTime = TimeSpan.FromTicks(40);

                Console.Write("Initializing buffers...");
                camera.InitializeImageMemory(512, 200);
                Console.WriteLine("ok!");
                int prevHeight = -1;
                Console.WriteLine("Please enter desired number of lines per stripe...");
                int linesPerStripe;
                // Prompts again until the input parses as an int.
                while (!int.TryParse(Console.ReadLine(), out linesPerStripe))
                {
                    Console.WriteLine("Invalid input, please enter desired number of lines per stripe, again!");
                }
                do
                {
                    // On the first pass prevHeight is -1, so the search starts at the requested
                    // count; later passes start one above the last accepted height, for example at
                    // 101 after 100.
                    int tryValue = Math.Max(linesPerStripe, prevHeight + 1);
                    bool settingAoi = false;

                    // A candidate is rejected and the next value tried when the setter throws,
                    // when the camera reads back a height different from the calculated one, or
                    // when the height equals the previous one; past 2176 the search gives up.
                    while (!settingAoi)
                    {
                        var aoi = camera.Settings.AoiCalculator.Calculate(tryValue, 0, out _, out _);
                        try
                        {
                            camera.Settings.Aoi = aoi;
                        }
                        catch
                        {
                            tryValue++;
                            if (tryValue > 2176)
                            {
                                break;
                            }

                            continue;
                        }

                        var currentAoi = camera.Settings.Aoi;
                        if (aoi.Height != currentAoi.Height)
                        {
                            tryValue++;
                            if (tryValue > 2176)
                            {
                                break;
                            }

                            continue;
                        }

                        if (currentAoi.Height == prevHeight)
                        {
                            tryValue++;
                            if (tryValue > 2176)
                            {
                                break;
                            }

                            continue;
                        }

                        settingAoi = true;
                        prevHeight = currentAoi.Height;
                    }

                    camera.Settings.FrameRate = 100000;

                    // A search that ran past 2176 skips acquisition for this pass.
                    if (tryValue <= 2176)
                    {
                        var test = camera.Settings.FullImageSize;
                        acquisition.Start(camera);

                        // Polls for a stop request while capture runs; Stop then waits for the
                        // task to finish.
                        while (acquisition.IsRunning)
                        {
                            if (StopRequest.IsPending)
                            {
                                acquisition.Stop(camera);
                                break;
                            }
                        }
                    }
                } while (!StopRequest.IsPending);

                // If acquisition was already stopped in the inner loop, the task is complete and
                // this call returns at once.
                acquisition.Stop(camera);
                acquisition.ResultsToFile(System.IO.Path.Combine(args.Length > 1 ? args[1] : @"d:\mv", $"{camera.Device.product.readS()}_{DateTime.Now:yyyy-MM-dd_hh-mm-ss-fff}_performance.csv"));

                if (acquisition.IsRunning)
                {
                    Console.WriteLine("Press any key to stop acquisition!");
                    Console.ReadLine();
                    Console.Write("Stopping the acquisition...");
                    acquisition.Stop(camera);
                    Console.WriteLine("done!");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            finally
            {
                // Disposal runs even after an exception and is skipped only when loading never
                // produced a camera.
                camera?.Dispose();
            }

            Console.WriteLine("Press any key to exit!");
            Console.ReadLine();
        }

        private static byte[][] netBuffer;

        /// <summary>
        /// Builds numberOfBuffers managed arrays of size bytes each.
        /// </summary>
        private static void AllocNet(int size, int numberOfBuffers)
        {
            netBuffer = new byte[numberOfBuffers][];
            for (int i = 0; i < numberOfBuffers; i++)
            {
                netBuffer[i] = new byte[size];
            }
        }

        private static IntPtr[] interopBuffer;

        /// <summary>
        /// Allocates unmanaged blocks with AllocCoTaskMem; each block must be released with
        /// Marshal.FreeCoTaskMem.
        /// </summary>
        private static void AllocInterop(int size, int numberOfBuffers)
        {
            interopBuffer = new IntPtr[numberOfBuffers];
            for (int i = 0; i < numberOfBuffers; ++i)
            {
                interopBuffer[i] = Marshal.AllocCoTaskMem(size);
            }
        }

        private static void ConsoleShowIOPinStates(Camera camera)
        {
            Console.WriteLine("---------------------");
            Console.WriteLine("Digital IO States:");

            var ci = camera.CameraIO as CameraIO;
            DigitalIOControl io = ci.DigitalIOControl;
            // Writing lineSelector first makes the lineMode and lineStatus reads that follow refer
            // to that line.
            foreach (var lineIndex in io.lineSelector.listOfValidValues)
            {
                io.lineSelector.write(lineIndex);
                ConsoleShowIOPinState(camera, lineIndex);
            }

            Console.WriteLine("---------------------");
        }

        private static void ConsoleShowIOPinState(Camera camera, long value)
        {
            var ci = camera.CameraIO as CameraIO;
            DigitalIOControl io = ci.DigitalIOControl;
            // A non-zero status prints ON and zero prints OFF.
            Console.WriteLine(
                " IO {0}: \t Type: {1} \t Current state: {2}",
                value,
                io.lineMode.readS(),
                Convert.ToBoolean(io.lineStatus.read()) ? "ON" : "OFF");
        }
    }
}
