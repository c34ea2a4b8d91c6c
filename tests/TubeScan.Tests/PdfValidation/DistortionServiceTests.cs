/*
 * Checks the distortion service against a camera whose calibration is built here. Each test
 * registers in-memory offset settings, a serial-number service and a storage service over a
 * temporary folder. It writes a calibration file through that storage, and only then lets the
 * global service registry initialize the distortion service and load it. The registry, the parsed
 * command-line arguments and GD.Settings are process-wide, so the constructor and Dispose reset
 * all three. The edge arrays give the columns of stripe edges 5 mm apart, and every expected
 * millimetre, column and colour below is traced from them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using AuxiliaryFunctions.CommandLineParser;
using Brilato.Core;
using Brilato.Core.Services;
using Brilato.Core.SystemSettings;
using JalbeNix.PdfValidation.HorizontalDistortion;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeScan.Tests.Helpers;
using Xunit;

namespace TubeScan.Tests.PdfValidation
{
    /// <summary>
    /// The distortion correction of the line cameras (part 010): a calibration file is written to
    /// the system folder as the storage writes it and loaded by the service as the program does.
    /// One camera of 1000 pixels sees a calibration bar with stripe edges every 5 mm.
    /// </summary>
    [Collection("nqDirectory")]
    public class DistortionServiceTests : IDisposable
    {
        /// <summary>
        /// One serial ties together the camera entry of the offset settings, the serial-number
        /// service and the prefix the calibration file is saved under, so all three must agree.
        /// </summary>
        private const string Serial = "SN1";
        /// <summary>
        /// Camera width in columns, also the calibration bitmap width and the width of every test
        /// bitmap; both edge arrays end at column 1000 (SpreadEdges: 600 + 400), so 20 stripes of 5
        /// mm give 100 mm over 1000 columns, 0.1 mm per pixel.
        /// </summary>
        private const int Width = 1000;

        private readonly TempFolder m_Folder = new TempFolder();
        /// <summary>
        /// Taken before the constructor replaces GD.Settings, so Dispose can put the global
        /// settings back.
        /// </summary>
        private readonly nqUserSettings m_PreviousSettings = GD.Settings;

        public DistortionServiceTests()
        {
            // Services registered by an earlier test are dropped, and the arguments are evaluated
            // again from an empty command line before fresh settings are set.
            ServiceExtensions.Services.Uninitialize();
            Arguments.Instance.EvaluateArguments(new string[0]);
            GD.Settings = new nqUserSettings();
        }

        public void Dispose()
        {
            // Same reset as the constructor, then the saved settings come back and the temporary
            // folder with the calibration file is removed.
            ServiceExtensions.Services.Uninitialize();
            Arguments.Instance.EvaluateArguments(new string[0]);
            GD.Settings = m_PreviousSettings;
            m_Folder.Dispose();
        }

        /// <summary>
        /// The storage service with only the system folder.
        /// </summary>
        private class SystemStorageService : KeyService, IStorageService
        {
            /// <summary>
            /// Constructing it registers it under the storage service type; only the system storage
            /// exists, over the given directory, and RollStorage is null.
            /// </summary>
            public SystemStorageService(string directory) : base(ServiceType.StorageService)
            {
                SystemStorage = new Storage(new StorageEventArgs(directory));
            }
            public bool Initialized => true;
            public void Initialize() { }
            public event Action<IStorage> JobLoad = s => { };
            public event Action<IStorage> JobSave = s => { };
            public event Action<IStorage> OrderLoad = s => { };
            public event Action<IStorage> OrderSave = s => { };
            public event Action<IStorage> RollLoad = s => { };
            public event Action<IStorage> RollSave = s => { };
            public event Action<IStorage> SystemLoad = s => { };
            public event Action<IStorage> SystemSave = s => { };
            public IStorage RollStorage => null;
            public IStorage SystemStorage { get; }
            public string CurrentJobName { get; set; }
            public bool JobIsLoaded => false;
            public string CurrentDisplayJobName => string.Empty;
            public string CurrentReportJobName => string.Empty;
            /// <summary>
            /// Save and Backup only raise SystemSave; Start writes the calibration by calling
            /// SystemStorage.Save directly, not through these.
            /// </summary>
            public void Save() => SystemSave(SystemStorage);
            public void Backup(string directory, string jobName, string orderName) => SystemSave(new Storage(new StorageEventArgs(directory)));
        }

        /// <summary>
        /// The serial numbers of the attached cameras, all stripe cameras.
        /// </summary>
        private class StripeCameras : KeyService, ISerialNumberService
        {
            /// <summary>
            /// Registers under the serial-number service type; every serial counts as a stripe
            /// camera of model "stripe".
            /// </summary>
            public StripeCameras(params string[] serials) : base(ServiceType.SerialNumberService) { CameraSerialNumbers = serials; }
            public bool Initialized => true;
            public void Initialize() { }
            public string SystemID => "TS-TEST";
            public string[] CameraSerialNumbers { get; }
            public string GetCameraModel(string serialNumber) => "stripe";
            public bool IsStripeCamera(string serialNumber) => true;
        }

        /// <summary>
        /// A web lane bounded by the columns Left and Right, as the mask tests use it.
        /// </summary>
        private class Lane : IWebLane
        {
            public double Left { get; set; }
            public double Right { get; set; }
        }

        /// <summary>
        /// Stripe edges 5 mm apart at these columns; an even spread gives 0.1 mm per pixel.
        /// </summary>
        private static double[] EvenEdges => Enumerable.Range(0, 21).Select(i => 50.0 * i).ToArray();

        /// <summary>
        /// The lens spreads the right side: edge i at 30 i + i², from 31 to 69 pixels apart.
        /// </summary>
        private static double[] SpreadEdges => Enumerable.Range(0, 21).Select(i => 30.0 * i + i * i).ToArray();

        /// <summary>
        /// Registers the services the distortion service needs, writes the calibration file of the
        /// camera (when edges are given) and loads it.
        /// </summary>
        private DistortionService Start(double[] edges, Action<DistortionOffsetSettings> offsets = null)
        {
            // Only one camera is listed, starting at column 0 and 1000 columns wide; each test's
            // callback adjusts these settings before they go to the in-memory settings service.
            var offsetSettings = new DistortionOffsetSettings();
            offsetSettings.Cameras.Add(new DistortionCamera { SerialNumber = Serial, LeftCalibration = 0, Width = Width });
            offsets?.Invoke(offsetSettings);
            // The settings and serial services are created only to register themselves, and must
            // exist before Services.Initialize below.
            new MemorySettingsService().Add(offsetSettings);
            new StripeCameras(Serial);
            var storageService = new SystemStorageService(m_Folder.Path);

            // With null edges no calibration file is written, which the test for the missing file
            // relies on.
            if (edges != null)
            {
                var calibration = new DistortionSettings2
                {
                    SerialNumber = Serial,
                    UndistortionArray = edges,
                    AbsolutePos = -1,
                    CalibrationBitmapWidth = Width,
                    CalibrationDate = DateTime.Now.AddDays(-1)
                };
                // Saved under the camera's file prefix and the current DistortionSettings2
                // version, so Load finds it.
                storageService.SystemStorage.Save(DistortionSettings2.GetFilePrefix(Serial), DistortionSettings2.VERSION, calibration);
            }

            var service = new DistortionService();
            // Initialize succeeds only when every registered service initializes; the service
            // answers to both the Distortion and DistortionService types, and Load runs once the
            // file is on disk.
            Assert.True(ServiceExtensions.Services.Initialize());
            Assert.Same(service, ServiceExtensions.Services[ServiceType.Distortion]);
            Assert.Same(service, ServiceExtensions.Services[ServiceType.DistortionService]);
            service.Load();
            return service;
        }

        /// <summary>
        /// Ten bands of 100 columns, each of its own colour.
        /// </summary>
        private static Bitmap Bands(int height)
        {
            // Filled pixel by pixel; x / 100 gives bands 0 to 9, so band 1 starts at column 100.
            var bitmap = new Bitmap(Width, height, PixelFormat.Format32bppArgb);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < Width; x++)
                    bitmap.SetPixel(x, y, BandColor(x / 100));
            return bitmap;
        }

        /// <summary>
        /// Red rises by 20 per band and green falls by 20, so neighbouring bands differ and a blend
        /// of bands 0 and 1 has red strictly between 0 and 20.
        /// </summary>
        private static Color BandColor(int band) => Color.FromArgb(255, 20 * band, 255 - 20 * band, (band * 77) % 256);

        [Fact]
        public void WithoutItsServicesTheServiceIsNotInitialized()
        {
            // Only the settings service is registered, so registry initialization fails, the
            // service stays uninitialized and asking for Calibrated throws.
            new MemorySettingsService();
            var service = new DistortionService();
            Assert.False(ServiceExtensions.Services.Initialize());
            Assert.False(service.Initialized);
            Assert.Throws<InvalidOperationException>(() => service.Calibrated);
        }

        [Fact]
        public void PixelsAndMillimetresByTheCalibration()
        {
            // Inside positions count from edge 0; outside ones add the 10 mm installation offset
            // and the 2 mm sled wall.
            var service = Start(SpreadEdges, o => { o.SledWallThicknessMM = 2; o.InstallationOffsetMM = 10; });

            Assert.True(service.Calibrated, service.NotCalibratedReasons);
            // 100 mm over 1000 columns gives 0.1 mm per pixel, and 25.4 / 0.1 gives 254 dpi.
            Assert.Equal(0.1, service.ResolutionInMillimeterPerPixel, 9);
            Assert.Equal(254, service.Dpi, 6);
            // Edge 5 (column 175) is 25 mm from edge 0; column 195 lies 20 of the 41 columns on to
            // edge 6 (216, 30 mm).
            Assert.Equal(25, service.GetAbsolutePositionInsideMM(175, false), 9);
            Assert.Equal(25 + 5 * 20.0 / 41, service.GetAbsolutePositionInsideMM(195, false), 9);
            Assert.Equal(175, service.GetAbsolutePositionInsidePX(25, false), 9);
            // 25 mm inside + 10 + 2 = 37 mm outside, and the inverse leads back to column 175.
            Assert.Equal(37, service.GetAbsolutePositionOutsideMM(175, false), 9);
            Assert.Equal(175, service.GetAbsolutePositionOutsidePX(37, false), 9);
            // Turned, the columns count from the other side.
            Assert.Equal(25, service.GetAbsolutePositionInsideMM(Width - 1 - 175, true), 9);
            // Columns 175 and 216 are edges 5 and 6, one 5 mm stripe apart.
            Assert.Equal(5.0, service.GetDistanceMM(175, 216, false), 9);
        }

        [Fact]
        public void MeasuredFromTheFrontTheTubeWidthIsCountedBack()
        {
            var service = Start(EvenEdges, o => { o.MeasureFromFront = true; o.TubeScanWidthMM = 300; o.SledWallThicknessMM = 2; });

            // On even edges column 250 is edge 5, 25 mm; from the front the position is the tube
            // width less two walls less that: 300 − 4 − 25 = 271.
            Assert.Equal(300 - 4 - 25, service.GetAbsolutePositionInsideMM(250, false), 9);
            Assert.Equal(250, service.GetAbsolutePositionInsidePX(271, false), 9);
        }

        [Fact]
        public void ShiftedAndCompensatedMillimetresLeadBackToTheirColumn()
        {
            var service = Start(EvenEdges, o => { o.MeasureFromFront = true; o.TubeScanWidthMM = 300; o.SledWallThicknessMM = 2; o.CompensationFactor = 2; o.HShift = 10; });

            // Column 250 is looked up as 260 (26 mm), doubled and counted from the front.
            Assert.Equal(300 - 4 - 52, service.GetAbsolutePositionInsideMM(250, false), 9);
            // Inverse: 300 − 4 − 244 = 52 mm, halved to 26 mm at column 260, shifted back by 10 to
            // 250.
            Assert.Equal(250, service.GetAbsolutePositionInsidePX(244, false), 9);
        }

        [Fact]
        public void UndistortStraightensTheImageAndDistortTakesItBack()
        {
            var service = Start(SpreadEdges);
            using (var camera = Bands(3))
            using (var straight = service.Undistort(camera, false, false))
            using (var back = service.Distort(straight, false, false))
            {
                // Column 100, the start of band 1, lies 15.1 mm from the left; straightened at 0.1
                // mm per pixel that is column 151.
                Assert.Equal(BandColor(0), straight.GetPixel(140, 1));
                Assert.Equal(BandColor(1), straight.GetPixel(160, 1));

                // Only the last 5 columns and those near a band boundary (2 before, 3 after) are
                // left out; elsewhere the round trip through Undistort and Distort must return the
                // camera colour exactly.
                for (int x = 0; x < Width - 5; x++)
                {
                    if (x % 100 < 3 || x % 100 > 97)
                        continue;
                    Assert.Equal(camera.GetPixel(x, 1), back.GetPixel(x, 1));
                }
            }
        }

        [Fact]
        public void AveragedPixelsBlendTheSourcePixels()
        {
            // pixelsAveraged is true here, so straightened pixels blend source pixels.
            var service = Start(SpreadEdges);
            using (var camera = Bands(1))
            using (var straight = service.Undistort(camera, false, true))
            {
                // Straightened column 151 covers source columns 99.74 to 100.48: a quarter of
                // column 99 (band 0) and half of column 100 (band 1), blended.
                var blended = straight.GetPixel(151, 0);
                // Band 0 has red 0 and band 1 red 20, so a blend lies between 1 and 19.
                Assert.InRange(blended.R, BandColor(0).R + 1, BandColor(1).R - 1);
                // Column 120 is 12 mm, about source column 78 between edges 2 (64) and 3 (99),
                // well inside band 0, so averaging keeps its colour.
                Assert.Equal(BandColor(0), straight.GetPixel(120, 0));
            }
        }

        [Fact]
        public void WithoutACalibrationFileTheReasonIsGiven()
        {
            // No calibration file exists, so the service is not calibrated and its reasons text
            // names both missing sources.
            var service = Start(null);

            Assert.False(service.Calibrated);
            Assert.Contains("Settings not found for " + Serial, service.NotCalibratedReasons);
            Assert.Contains("6.x distortion settings not found", service.NotCalibratedReasons);
        }

        [Fact]
        public void NoDistortionLeavesTheImageAsItIs()
        {
            // The switch is added and then parsed from a command line that contains it; Dispose
            // evaluates an empty one again.
            Arguments.Instance.AddArgument("NoDistortion").EvaluateArguments(new[] { "/NoDistortion" });
            GD.Settings.PhysicalRepeatHeight_mm = 300;
            GD.Settings.StripeWidthTotalNumberOfUsedPixels = Width;
            var service = Start(SpreadEdges);

            Assert.True(service.Calibrated);
            Assert.Equal(0.1, service.ResolutionInMillimeterPerPixel, 9);
            Assert.Equal(254, service.Dpi, 6);
            using (var camera = Bands(2))
            using (var straight = service.Undistort(camera, false, true))
            using (var back = service.Distort(straight, true, false))
            {
                // Every seventh column: with the switch neither Undistort nor Distort, even
                // rotated, changes a pixel.
                for (int x = 0; x < Width; x += 7)
                {
                    Assert.Equal(camera.GetPixel(x, 1), straight.GetPixel(x, 1));
                    Assert.Equal(camera.GetPixel(x, 1), back.GetPixel(x, 1));
                }
            }
        }

        /// <summary>
        /// A white mask with a red block at columns 100 to 149 of the left lane.
        /// </summary>
        private static Bitmap Mask()
        {
            // White background with a red block 50 columns wide from column 100, over all 3 rows.
            var mask = new Bitmap(Width, 3, PixelFormat.Format32bppArgb);
            using (var g = Graphics.FromImage(mask))
            {
                g.Clear(Color.White);
                g.FillRectangle(Brushes.Red, 100, 0, 50, 3);
            }
            return mask;
        }

        /// <summary>
        /// Two lanes splitting the 1000 columns at 500, shared by both mask tests and never
        /// changed.
        /// </summary>
        private static readonly IWebLane[] TwoLanes = { new Lane { Left = 0, Right = 500 }, new Lane { Left = 500, Right = 1000 } };

        [Fact]
        public void TheMaskIsRepeatedIntoEveryLane()
        {
            // With even edges millimetres and columns are proportional, so the block at 100–149 is
            // copied to 600–649 in the lane starting at column 500.
            var service = Start(EvenEdges);
            using (var mask = Mask())
            using (var multiplied = service.MultiplyMask(mask, TwoLanes))
            {
                foreach (int x in new[] { 100, 149, 600, 649 })
                    Assert.Equal(Color.Red.ToArgb(), multiplied.GetPixel(x, 1).ToArgb());
                // The borders of each copy and the outermost columns stay white.
                foreach (int x in new[] { 99, 150, 599, 650, 0, 999 })
                    Assert.Equal(Color.White.ToArgb(), multiplied.GetPixel(x, 1).ToArgb());
                // The source mask is unchanged; MultiplyMask returns a new bitmap.
                Assert.Equal(Color.White.ToArgb(), mask.GetPixel(600, 1).ToArgb());
            }
        }

        [Fact]
        public void TheMaskIsRepeatedByMillimetresNotByColumns()
        {
            var service = Start(SpreadEdges);
            using (var mask = Mask())
            using (var multiplied = service.MultiplyMask(mask, TwoLanes))
            {
                // The block lies 15.1 to 21.7 mm into the left lane; the right lane starts at 59.6
                // mm, so its copy covers about columns 672 to 752 and not 600 to 649.
                Assert.Equal(Color.Red.ToArgb(), multiplied.GetPixel(700, 1).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), multiplied.GetPixel(745, 1).ToArgb());
                // Column 620 lies in the column-for-column range 600–649 and must stay white; 770
                // is past the copy's end near 752.
                Assert.Equal(Color.White.ToArgb(), multiplied.GetPixel(620, 1).ToArgb());
                Assert.Equal(Color.White.ToArgb(), multiplied.GetPixel(770, 1).ToArgb());
            }
        }
    }
}
