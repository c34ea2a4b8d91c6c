/*
 * Tests the PDF roll report: the roll defect history and its counters, the chart drawn from it,
 * the report service fed by the roll counter, and the up-front array allocator. Each test points
 * nqDirectory at a fresh temporary folder, clears the service registry and registers in-memory
 * settings. Report tests create the report service and fill a roll counter, which initialises the
 * services. They then wait on the service's success or failure event for the output file. Written
 * PDFs are read back with PdfPig and checked by their text lines and drawn paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AuxiliaryFunctions;
using JalbeNix.PdfReport.Service;
using JalbeNix.PdfReport.Settings;
using JalbeNix.RollCounter;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Enums;
using TubeContracts.Hardware;
using TubeContracts.PdfReport;
using TubePDFHistory;
using TubeScan.Tests.Helpers;
using TubeSystem;
using UglyToad.PdfPig;
using Xunit;
using static TubePDFHistory.PdfRollDefectHistory;

namespace TubeScan.Tests.Pdf
{
    /// <summary>
    /// Tests in one collection do not run in parallel. This matters because the constructor sets
    /// the static nqDirectory.BasePath and clears the shared service registry.
    /// </summary>
    [Collection("nqDirectory")]
    public class PdfReportTests : IDisposable
    {
        private readonly TempFolder m_Folder = new TempFolder();
        private readonly MemorySettingsService m_Settings;
        /// <summary>
        /// Kept as a field so tests can change its properties after it has been added to the
        /// settings service.
        /// </summary>
        private readonly PdfReportSettings m_ReportSettings = new PdfReportSettings { CompanyName = "Acme Labels", AddressLine1 = "Mill Road 7" };

        public PdfReportTests()
        {
            // This is set first, so every file written below the base path lands in the temporary
            // folder.
            nqDirectory.BasePath = m_Folder.Path;
            // Clears any services a previous test left registered before this test's settings are
            // added.
            ServiceExtensions.Services.Uninitialize();
            m_Settings = new MemorySettingsService();
            // Three lanes with two images each; the history and counter fixtures below use the
            // same shape.
            m_Settings.Add(new MemoryRollSettings { NumberOfLanes = 3, ImagesPerLane = 2, MaxRepeatsPerRoll = 20 });
            m_Settings.Add(new MemoryRollCounterSettings());
            m_Settings.Add(new MemoryDistanceMonitoringSettings());
            m_Settings.Add(m_ReportSettings);
        }

        public void Dispose()
        {
            // The registry is cleared before the folder is deleted.
            ServiceExtensions.Services.Uninitialize();
            m_Folder.Dispose();
        }

        /// <summary>
        /// Lines of a page: its words by height, each line left to right.
        /// </summary>
        private static string[] Lines(UglyToad.PdfPig.Content.Page page)
        {
            // PDF y grows upward, so sorting by descending bottom lists the lines top to bottom.
            // Rounding puts words on one baseline that differ by a fraction into the same group.
            return page.GetWords().GroupBy(w => Math.Round(w.BoundingBox.Bottom)).OrderByDescending(g => g.Key)
                .Select(g => string.Join(" ", g.OrderBy(w => w.BoundingBox.Left).Select(w => w.Text))).ToArray();
        }

        /// <summary>
        /// 6 repeats of 2 images on 3 lanes, set as the inspection does: the lines of a repeat, then
        /// the counters. Defects in lane 1 (repeat 1) and lane 0 (repeat 3); repeat 2 not inspected;
        /// lane 2 off in repeats 3 and 4.
        /// </summary>
        private static PdfRollDefectHistory FillHistory()
        {
            // Cells are set for the current label line (repeat × 2 + image).
            // IncrementRepeatAndLabelCounters then moves on by the 2 images and counts the given
            // active lanes.
            var history = new PdfRollDefectHistory(20, 3);
            for (int repeat = 0; repeat < 6; repeat++)
            {
                for (int image = 0; image < 2; image++)
                {
                    for (int lane = 0; lane < 3; lane++)
                    {
                        // The conditions apply in order of precedence: a not-inspected repeat
                        // overrides everything, then a disabled lane, then the two defect cells,
                        // and otherwise the cell has no defect.
                        var type = repeat == 2 ? RollDefectTypes.InspectionDisabled
                            : (repeat == 3 || repeat == 4) && lane == 2 ? RollDefectTypes.LaneDisabled
                            : (repeat == 1 && lane == 1 && image == 0) || (repeat == 3 && lane == 0 && image == 1) ? RollDefectTypes.Defect
                            : RollDefectTypes.NoDefect;
                        history.Set(image, lane, type);
                    }
                }
                // The empty list gives the not-inspected repeat no active lane, so its labels add
                // nothing to the label counters.
                int[] activeLanes = repeat == 2 ? new int[0] : repeat == 3 || repeat == 4 ? new[] { 0, 1 } : new[] { 0, 1, 2 };
                // Each of these six calls must be accepted; the counter test shows a case where a
                // call is refused.
                Assert.True(history.IncrementRepeatAndLabelCounters(2, activeLanes, false));
            }
            return history;
        }

        [Fact]
        public void RollDefectHistoryIsWrittenAsAPdfWithItsChartPage()
        {
            var file = Path.Combine(m_Folder.Path, "history.pdf");
            using (var document = new Brilato.Pdf.PdfDocument())
            {
                var page = document.Pages.Add();
                page.DrawString("Roll 7", 50, 40, 12, true, System.Drawing.Color.Black);
                // Three lanes are drawn in the 495×600 area below the title, and their numbers
                // come out as the single line "1 2 3".
                new PdfRollDefectHistoryChart(page, 50, 80, 495, 600, 3, FillHistory());
                document.SaveToFile(file);
            }

            using (var pdf = PdfDocument.Open(file))
            {
                var page = Assert.Single(pdf.GetPages());
                // Only two text lines are expected: the title and the lane numbers.
                Assert.Equal(new[] { "Roll 7", "1 2 3" }, Lines(page));
                var paths = page.ExperimentalAccess.Paths;
                // The two defect dots are filled; frame, lane lines and hatching are stroked.
                Assert.True(paths.Count(p => p.IsFilled) >= 2);
                Assert.True(paths.Count(p => p.IsStroked) > 10);
            }
        }

        [Fact]
        public void AnEmptyDocumentIsSavedAsAPdfForTheWarmUpOfTheProgram()
        {
            using (var stream = new MemoryStream())
            {
                // A new document with nothing added still saves as a one-page PDF.
                new Brilato.Pdf.PdfDocument().SaveToStream(stream);

                using (var pdf = PdfDocument.Open(stream.ToArray()))
                {
                    Assert.Equal(1, pdf.NumberOfPages);
                }
            }
        }

        /// <summary>
        /// 4 repeats of 2 images on 3 lanes: a medium defect in lane 1, a good repeat, a repeat not
        /// inspected, a small defect in lane 0 with lane 2 off.
        /// </summary>
        private static RollCounterService FillRollCounter()
        {
            var counter = new RollCounterService();
            // Initialize is called after the counter exists and must return true.
            Assert.True(ServiceExtensions.Services.Initialize());
            uint mask = 0;
            var results = new int[2, 4];
            // A single non-zero cell in the first repeat's result grid, paired with a Medium size
            // for lane index 1.
            results[0, 2] = 1;
            // The last array gives the defect size per lane, which decides what the report counts
            // under a size filter.
            counter.AddInspectedRepeat(results, new[] { true, true, true }, ref mask, new bool[2], new[] { LaneDefectSize.None, LaneDefectSize.Medium, LaneDefectSize.None });
            counter.AddInspectedRepeat(new int[2, 4], new[] { true, true, true }, ref mask, new bool[2], new LaneDefectSize[3]);
            // All three lanes are active in this not-inspected repeat. The report still expects 4
            // labels in every lane.
            counter.AddNotInspectedRepeat(new[] { true, true, true });
            results = new int[2, 4];
            results[1, 1] = 1;
            // Lane index 2 is off in this last repeat. The Small size at index 0 is the defect
            // that the Medium report filter in a later test drops.
            counter.AddInspectedRepeat(results, new[] { true, true, false }, ref mask, new bool[2], new[] { LaneDefectSize.Small, LaneDefectSize.None, LaneDefectSize.None });
            return counter;
        }

        private static string CreateReport(IPdfReportService service, string name, IPdfReportSetup setup)
        {
            var result = new TaskCompletionSource<string>();
            // The handlers are attached before CreateReport, so a report that finishes quickly is
            // not missed; whichever event fires first completes the task.
            service.ReportGenerationSuccessdAsync += fileName => result.TrySetResult(fileName);
            service.ReportGenerationFailedAsync += ex => result.TrySetException(ex);
            service.CreateReport(name, setup);
            // This waits up to 60 seconds. If the task faulted, the wait throws an
            // AggregateException wrapping the reported exception.
            Assert.True(result.Task.Wait(TimeSpan.FromSeconds(60)));
            return result.Task.Result;
        }

        [Fact]
        public void ReportServiceWritesTheReportOfARollWithTheRollCounterData()
        {
            // The instance is not kept; the test reaches the service through the registry after
            // FillRollCounter initialises it.
            new PdfReportService();
            var counter = FillRollCounter();
            var service = (IPdfReportService)ServiceExtensions.Services[ServiceType.PdfReports];
            var setup = new ReportSetup { RollNumber = counter.GetRollNumber(true), MachineName = "Press 3", Operator = "Kim", TubeScanVersion = "7.0.53" };

            var file = CreateReport(service, "Job 42/A", setup);

            Assert.Equal(Path.Combine(nqDirectory.BasePath, "Reports"), Path.GetDirectoryName(file));
            // The slash in the job name becomes an underscore in the file name, followed by the
            // roll number and a further part.
            Assert.StartsWith("Job 42_A_" + setup.RollNumber + "_", Path.GetFileName(file));
            using (var pdf = PdfDocument.Open(file))
            {
                Assert.Equal(2, pdf.NumberOfPages);
                var lines = Lines(pdf.GetPage(1));
                Assert.Contains("Acme Labels", lines);
                Assert.Contains("Roll report", lines);
                Assert.Contains("Job Job 42/A", lines);
                Assert.Contains("Machine number Press 3", lines);
                // 12 labels with 2 defective ones give the 2/12 = 16.67 % shown below.
                Assert.Contains("Number of labels (total) 12", lines);
                Assert.Contains("Number of defect labels (total) 2", lines);
                Assert.Contains("Number of defects (absolute) 2", lines);
                Assert.Contains("Number of defects (% - only defective labels) 16.67 %", lines);
                // Lane rows read lane number, labels, defects; lanes 1 and 2 each hold one defect
                // from FillRollCounter.
                Assert.Contains("1 4 1", lines);
                Assert.Contains("2 4 1", lines);
                Assert.Contains("3 4 0", lines);
                Assert.Contains("Total 12 2", lines);
                // 400 ticks of 100 ns make 40 µs, computed by Lights.ToMicrons as ticks / 10.
                Assert.Contains("Front light 40 Microseconds", lines);
                Assert.Contains("UV Off", lines);
                // This line is built from LightInspectionSettingName and the red, green and blue
                // tolerances 10, 12 and 14 of InspectionInfo.
                Assert.Contains("Brightness Light A R 10 / G 12 / B 14", lines);
                // ColorInspectionSettingName is left null.
                Assert.Contains("Color sensitivity No inspection", lines);
                Assert.Contains(lines, line => line.EndsWith("Page 1 of 2"));

                var chartPage = pdf.GetPage(2);
                Assert.Contains(Lines(chartPage), line => line.EndsWith("Page 2 of 2"));
                Assert.Contains(chartPage.ExperimentalAccess.Paths, p => p.IsFilled);
            }
        }

        [Fact]
        public void ReportOfThePreviousRollCountsDefectsFromTheReportSizeInTheJobFolder()
        {
            new PdfReportService();
            var counter = FillRollCounter();
            int roll = counter.GetRollNumber(true);
            // Swap starts a new roll, and the extra repeat goes to it. With UseCurrentRoll off,
            // the report covers the roll filled earlier.
            counter.Swap();
            counter.AddNotInspectedRepeat(new[] { true, true, true });
            var service = (IPdfReportService)ServiceExtensions.Services[ServiceType.PdfReport];
            service.UseCurrentRoll = false;
            // With the report size set to Medium, the Small defect in lane 1 no longer counts,
            // while the Medium one in lane 2 still does.
            m_ReportSettings.InspectionDefectSizeToPdfReport = LaneDefectSize.Medium;
            // Adds the job name as a subfolder under ReportsPath, as the directory assertion
            // shows.
            m_ReportSettings.GroupByJobName = true;

            var file = CreateReport(service, "Job 9", new ReportSetup { RollNumber = roll, ReportsPath = Path.Combine(m_Folder.Path, "out") });

            Assert.Equal(Path.Combine(m_Folder.Path, "out", "Job 9"), Path.GetDirectoryName(file));
            using (var pdf = PdfDocument.Open(file))
            {
                var lines = Lines(pdf.GetPage(1));
                Assert.Contains("Number of labels (total) 12", lines);
                Assert.Contains("Number of defect labels (total) 1", lines);
                Assert.Contains("Number of defects (absolute) 1", lines);
                Assert.Contains("1 4 0", lines);
            }
        }

        [Fact]
        public void AReportWithoutSetupIsReportedAsFailed()
        {
            new PdfReportService();
            FillRollCounter();
            var service = (IPdfReportService)ServiceExtensions.Services[ServiceType.PdfReport];

            // Assert.Throws needs exactly an AggregateException, so a null setup must fail through
            // the failure event rather than by CreateReport throwing directly.
            var error = Assert.Throws<AggregateException>(() => CreateReport(service, "Job", null));
            Assert.IsType<ArgumentNullException>(error.InnerException);
        }

        [Fact]
        public void RollDefectIntervalsCoverTheCountedLinesOfALaneWithTheirStopIncluded()
        {
            var history = FillHistory();
            history.Set(0, 1, RollDefectTypes.Defect);

            var defects = history.GetRollDefectIntervals(RollDefectTypes.Defect, 1);
            Assert.Equal(new[] { (2, 2, 1) }, defects.Select(i => (i.Start, i.Stop, i.Length)));
            Assert.Equal(new[] { (4, 5, 2) }, history.GetRollDefectIntervals(RollDefectTypes.InspectionDisabled, 0).Select(i => (i.Start, i.Stop, i.Length)));
            Assert.Equal(new[] { (6, 9, 4) }, history.GetRollDefectIntervals(RollDefectTypes.LaneDisabled, 2).Select(i => (i.Start, i.Stop, i.Length)));
            Assert.Equal(new[] { (0, 3, 4), (10, 11, 2) }, history.GetRollDefectIntervals(RollDefectTypes.NoDefect, 2).Select(i => (i.Start, i.Stop, i.Length)));
            Assert.Equal(RollDefectTypes.Defect, history.Get(12, 1));
            Assert.Equal(RollDefectTypes.InvalidLabelLineRequested, history.Get(20, 0));
        }

        [Fact]
        public void CountersCountADefectiveRepeatOnceAndTheLabelsOfTheActiveLanes()
        {
            var history = FillHistory();

            Assert.Equal(6, history.RepeatCounterTotal);
            // Repeats 1 and 3 hold defects. The not-inspected repeat 2 counts as good, giving 4
            // good repeats.
            Assert.Equal(2, history.DefectiveRepeatCounterTotal);
            Assert.Equal(4, history.GoodRepeatCounterTotal);
            // 6 repeats of 2 images make 12 label lines.
            Assert.Equal(12, history.LabelLineCounter);
            // The active lanes per repeat are 3, 3, 0, 2, 2, 3, which makes 13 lanes × 2 images =
            // 26.
            Assert.Equal(26, history.LabelCounterTotal);
            Assert.Equal(2, history.DefectiveLabelCounterTotal);
            // Lane 2 is active only in repeats 0, 1 and 5, giving 3 × 2 = 6.
            Assert.Equal(new[] { 10, 10, 6 }, Enumerable.Range(0, 3).Select(history.GetLabelCounterOfLane));
            Assert.Equal(new[] { 1, 1, 0 }, Enumerable.Range(0, 3).Select(history.GetDefectiveLabelCounterOfLane));

            // Two defective lanes in one repeat make one defective repeat.
            history.Set(0, 0, RollDefectTypes.Defect);
            // These defects are in lanes 0 and 2 of the same new repeat.
            history.Set(1, 2, RollDefectTypes.Defect);
            Assert.True(history.IncrementRepeatAndLabelCounters(2, new[] { 0, 1, 2 }, false));
            Assert.Equal(3, history.DefectiveRepeatCounterTotal);
            // Each defective label counts, so the total rises by 2 to 4.
            Assert.Equal(4, history.DefectiveLabelCounterTotal);

            var full = new PdfRollDefectHistory(10, 1, 2);
            // Passing true makes the repeat defective without any cell being set. The second call
            // is refused and changes no counter.
            Assert.True(full.IncrementRepeatAndLabelCounters(1, new[] { 0 }, true));
            Assert.False(full.IncrementRepeatAndLabelCounters(1, new[] { 0 }, true));
            Assert.Equal((1, 1, 1), (full.RepeatCounterTotal, full.DefectiveRepeatCounterTotal, full.DefectiveLabelCounterTotal));

            var copy = new PdfRollDefectHistory(20, 3);
            // The copy is filled before Clear, so the two can be compared afterwards.
            copy.CopyFrom(history);
            history.Clear();
            // Clear zeroes the counters and returns every cell to InspectionDisabled.
            Assert.Equal((0, 0, RollDefectTypes.InspectionDisabled), (history.LabelCounterTotal, history.GetLabelCounterOfLane(0), history.Get(2, 1)));
            Assert.Equal((7, 3, RollDefectTypes.Defect), (copy.RepeatCounterTotal, copy.DefectiveRepeatCounterTotal, copy.Get(2, 1)));

            // The copy keeps its own measurement results.
            var measured = new PdfRollDefectHistory(20, 3, 10, 2);
            measured.SetMeasurementDefect(1, 4.5, 7);
            var measuredCopy = new PdfRollDefectHistory(20, 3, 10, 2);
            measuredCopy.CopyFrom(measured);
            // Changing the source after CopyFrom leaves the copy reading 4.5 and 7.
            measured.SetMeasurementDefect(1, 9, 9);
            Assert.Equal((4.5, 7), (measuredCopy.GetMeasurementDefects(0)[1].Result, measuredCopy.GetMeasurementDefects(0)[1].ErrorCode));
        }

        [Fact]
        public void ArraysAllocatedUpFrontHaveTheirShapeAndStartEmpty()
        {
            // The dimensions come from the length array, and the result is cast to the matching
            // rank.
            var matrix = (RollDefectTypes[,])Memory.CreateArrayAndForceMemoryAllocation(typeof(RollDefectTypes), new[] { 3000, 7 });
            var names = (string[,,])Memory.CreateArrayAndForceMemoryAllocation(typeof(string), new[] { 3, 700, 5 });

            Assert.Equal((3000, 7), (matrix.GetLength(0), matrix.GetLength(1)));
            // Every cell of a fresh matrix is expected to read as InspectionDisabled.
            Assert.All(matrix.Cast<RollDefectTypes>(), cell => Assert.Equal(RollDefectTypes.InspectionDisabled, cell));
            Assert.Equal(new[] { 3, 700, 5 }, Enumerable.Range(0, 3).Select(names.GetLength));
            // Cells of the reference-type array start null.
            Assert.All(names.Cast<string>(), Assert.Null);
            // A zero length gives an empty array, not an error.
            Assert.Empty(Memory.CreateArrayAndForceMemoryAllocation(typeof(int), new[] { 0 }));
        }

        class ReportSetup : IPdfReportSetup
        {
            public string CompanyLogoFileName { get; set; }
            /// <summary>
            /// The defaults make a complete setup, so a test only sets roll number, names or path.
            /// </summary>
            public IIlluminationSettings IIlluminationSettings { get; set; } = new Lights();
            public IPdfReportInspectionInfo InspectionInfo { get; set; } = new InspectionInfo();
            public string LogoPath { get; set; }
            public string MachineName { get; set; }
            public string Operator { get; set; }
            /// <summary>
            /// A blank 64×16 bitmap supplies the reference image.
            /// </summary>
            public System.Drawing.Bitmap ReferenceImageWithExclusionRegions { get; set; } = new System.Drawing.Bitmap(64, 16);
            public string ReportsPath { get; set; }
            public int RollNumber { get; set; }
            public string TubeScanVersion { get; set; }
        }

        class InspectionInfo : IPdfReportInspectionInfo
        {
            public string ColorInspectionSettingName { get; set; }
            public double ColorToleranceBlue { get; set; }
            public double ColorToleranceGreen { get; set; }
            public double ColorToleranceRed { get; set; }
            /// <summary>
            /// These defaults feed the report's inspection section; the light name and the
            /// tolerances form the "Brightness" line checked above.
            /// </summary>
            public string DefectInspectionSettingName { get; set; } = "Fine";
            public int DefectMinHeight { get; set; } = 3;
            public int DefectMinWidth { get; set; } = 2;
            public int DefectsInRadius { get; set; } = 1;
            public int DefectSize { get; set; } = 4;
            public bool? FineInspection { get; set; }
            public string LightInspectionSettingName { get; set; } = "Light A";
            public double LightToleranceBlue { get; set; } = 14;
            public double LightToleranceGreen { get; set; } = 12;
            public double LightToleranceRed { get; set; } = 10;
        }

        /// <summary>
        /// Front light on for 40 µs, the others off.
        /// </summary>
        class Lights : IIlluminationSettings
        {
            public bool FrontLightEnabled => true;
            public TimeSpan FrontLightFlashDelay => TimeSpan.Zero;
            /// <summary>
            /// 400 ticks is 40 µs.
            /// </summary>
            public TimeSpan FrontLightFlashDuration => TimeSpan.FromTicks(400);
            public bool UVLightEnabled => false;
            public TimeSpan UVLightFlashDelay => TimeSpan.Zero;
            public TimeSpan UVLightFlashDuration => TimeSpan.Zero;
            public bool BackLight1Enabled => false;
            public TimeSpan BackLight1FlashDelay => TimeSpan.Zero;
            public TimeSpan BackLight1FlashDuration => TimeSpan.Zero;
            public bool BackLight2Enabled => false;
            public TimeSpan BackLight2FlashDelay => TimeSpan.Zero;
            public TimeSpan BackLight2FlashDuration => TimeSpan.Zero;
            public TimeSpan ExposureTimeOffset => TimeSpan.Zero;
            /// <summary>
            /// One tick is 100 ns, so ticks / 10 gives the time in microseconds; FromMicrons
            /// reverses this.
            /// </summary>
            public double ToMicrons(TimeSpan timeSpan) => timeSpan.Ticks / 10.0;
            public TimeSpan FromMicrons(double microns) => TimeSpan.FromTicks((long)(microns * 10));
            /// <summary>
            /// These three helpers treat their input as microseconds, at 10 ticks each.
            /// </summary>
            public TimeSpan GetValidInputDurations(uint inputValue) => TimeSpan.FromTicks(inputValue * 10L);
            public TimeSpan GetValidFlashDelay(int value) => TimeSpan.FromTicks(value * 10L);
            public TimeSpan GetNearestFlashDuration(uint rounded) => TimeSpan.FromTicks(rounded * 10L);
        }
    }
}
