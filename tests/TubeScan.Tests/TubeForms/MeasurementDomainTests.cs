/*
 * Exercises the distance monitoring behind the measurement windows on synthetic images: white
 * shapes on black bitmaps are read into native buffers, zones with one or two reticles are taught
 * on a reference image and then measured against shifted images. DistanceMonitoring.Instance is
 * one shared object. The constructor and Dispose therefore clear the service registry, its defect
 * history, its reference image and its zones. The DistanceMonitoring collection keeps these tests
 * from running alongside other classes in that collection. Further tests cover copying, storing
 * and rotating the settings, result texts, the defect history and the sorting of the history list.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using Brilato.Core.DistanceMonitoring;
using Brilato.Core.GrayValueProfile;
using Brilato.Core.SystemSettings;
using JalbeNix.Extensions;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using Native;
using TubeContracts.Enums;
using TubeContracts.Inspection;
using TubeContracts.Inspection.Features.Measurement;
using TubeScan.Tests.Helpers;
using TubeStorage.Xml;
using TubeSystem;
using Xunit;

namespace TubeScan.Tests.Measurement
{
    /// <summary>
    /// The distance monitoring the measurement windows rest on: gray value profiles and their
    /// edges, the zones measured against the reference image, the job's measurement settings, the
    /// results and the defect history. One pixel is 0.1 mm (the default camera resolution).
    /// </summary>
    [Collection("DistanceMonitoring")]
    public class MeasurementDomainTests : IDisposable
    {
        /// <summary>
        /// Size used by default for every test image; EdgeAt and the band images fill its full
        /// height.
        /// </summary>
        private const int Width = 100;
        private const int Height = 40;

        public MeasurementDomainTests()
        {
            ServiceExtensions.Services.Uninitialize();
            DistanceMonitoring.Instance.DefectHistory.Clear();
        }

        public void Dispose()
        {
            ServiceExtensions.Services.Uninitialize();
            DistanceMonitoring.Instance.DefectHistory.Clear();
            // Drops the reference image and zones that the repeat test hands to the shared
            // instance.
            DistanceMonitoring.Instance.ReferenceImage = null;
            DistanceMonitoring.Instance.CreateZones(null, false);
        }

        /// <summary>
        /// A black image of 100 × 40 with what draw paints on it.
        /// </summary>
        internal static ExclusiveNativeBuffer Image(Action<Graphics> draw, int width = Width, int height = Height)
        {
            // Drawing happens on a 32-bit ARGB bitmap, which FromBitmapARGB then reads into a new
            // native buffer of the same size. The bitmap is disposed here, and the buffer goes to
            // the caller.
            using (var bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.Black);
                    draw(g);
                }
                var image = new ExclusiveNativeBuffer(0, width, height, false);
                image.FromBitmapARGB(bitmap);
                return image;
            }
        }

        /// <summary>
        /// Black left of x, white from x on.
        /// </summary>
        internal static ExclusiveNativeBuffer EdgeAt(int x)
        {
            // With x 50, columns 0 to 49 are black and columns 50 to 99 are white, which gives one
            // rising edge.
            return Image(g => g.FillRectangle(Brushes.White, x, 0, Width - x, Height));
        }

        /// <summary>
        /// Builds zone 1 with one reticle per point, numbered from 1 and parented to the zone. Each
        /// reticle has a 40 × 10 processing area centred on its point, so (50, 20) covers x 30..70
        /// and y 15..25.
        /// </summary>
        private static MeasurementData Zone(params Point[] reticles)
        {
            return new MeasurementData
            {
                Id = 1,
                Reticles = reticles.Select((p, i) => new ReticleData { Id = i + 1, ParentId = 1, Location = p, ProcessingAreaWidth = 40, ProcessingAreaHeight = 10 }).ToList()
            };
        }

        [Fact]
        public void AnEdgeIsAStepOfAtLeastTheThresholdPlacedAtTheCentroidOfItsGradient()
        {
            // The rises 0→100→200 sit at half positions 1.5 and 2.5 with equal weight, so the
            // centroid is 2.0 and the step 0→200 is 200. A threshold of 250 finds nothing. At
            // threshold 20, the fall 200→170, a step of 30, also counts and is the last edge, with
            // polarity −1.
            var profile = new GrayValueProfile1D(new double[] { 0, 0, 100, 200, 200, 180, 170 });

            var edges = profile.FindEdges(150, 10, GrayValueProfilePreciseEdgeDetectionMethod.Centroid);

            GrayValueEdge edge = Assert.Single(edges);
            Assert.Equal(2.0, edge.Position, 6);
            Assert.Equal(1, edge.Polarity);
            Assert.Equal(200, edge.Step, 6);
            Assert.Empty(profile.FindEdges(250, 10, GrayValueProfilePreciseEdgeDetectionMethod.Centroid));
            Assert.Equal(-1, profile.FindEdges(20, 10, GrayValueProfilePreciseEdgeDetectionMethod.Centroid).Last().Polarity);
        }

        [Fact]
        public void AVerticalZoneProfilesAlongXAndTheEvaluationModeCombinesItsProcessingLines()
        {
            // Three rows of 2 pixels: the centre row is bright in column 1 only.
            var pixels = new byte[2 * 3 * 4];
            // Writes v into the first three bytes of a 4-byte pixel, so every colour channel, and
            // hence gray, equals v.
            void Set(int x, int y, byte v) { int i = (y * 2 + x) * 4; pixels[i] = pixels[i + 1] = pixels[i + 2] = v; }
            // Column 1 holds 30, 90 and 0 over rows 0 to 2, and column 0 stays 0.
            Set(1, 0, 30); Set(1, 1, 90); Set(1, 2, 0);

            // Vertical profiles run along x, one value per column: the centre row gives 90; the
            // mean of all rows gives (30 + 90 + 0) / 3 = 40; the median of {30, 90, 0} gives 30.
            // Horizontal profiles run along y in the centre column, which gives 30, 90, 0.
            double[] center = GrayValueProfile1D.FromPixels(pixels, 2, 3, MeasurementOrientation.Vertical, GrayValueProfileEvaluationMode.CenterOnly, GrayValueProfileChannelIndex.Gray, false).Values;
            double[] all = GrayValueProfile1D.FromPixels(pixels, 2, 3, MeasurementOrientation.Vertical, GrayValueProfileEvaluationMode.AverageOfAll, GrayValueProfileChannelIndex.Gray, false).Values;
            double[] median = GrayValueProfile1D.FromPixels(pixels, 2, 3, MeasurementOrientation.Vertical, GrayValueProfileEvaluationMode.CenterWithMedianOfNeighbors, GrayValueProfileChannelIndex.Gray, false).Values;
            double[] alongY = GrayValueProfile1D.FromPixels(pixels, 2, 3, MeasurementOrientation.Horizontal, GrayValueProfileEvaluationMode.CenterOnly, GrayValueProfileChannelIndex.Gray, false).Values;

            Assert.Equal(new[] { 0.0, 90.0 }, center.Select(v => Math.Round(v, 3)));
            Assert.Equal(new[] { 0.0, 40.0 }, all.Select(v => Math.Round(v, 3)));
            Assert.Equal(new[] { 0.0, 30.0 }, median.Select(v => Math.Round(v, 3)));
            Assert.Equal(new[] { 30.0, 90.0, 0.0 }, alongY.Select(v => Math.Round(v, 3)));
        }

        [Fact]
        public void AZoneIsValidOnlyWhereItsReticlesFindAnEdgeInsideTheReferenceImage()
        {
            ExclusiveNativeBuffer reference = EdgeAt(50);

            // At x 50 the area covers 30..70 and contains the edge. At x 20 it covers 0..40, which
            // is all black. At x 95 it reaches 75..115, past the 100-pixel image, so teaching
            // fails there too.
            var onEdge = Zone(new Point(50, 20));
            var flat = Zone(new Point(20, 20));
            var outside = Zone(new Point(95, 20));

            Assert.True(new DistanceMonitoringSingleZone(onEdge, reference, false).ProcessReferenceImageProfiles());
            Assert.False(onEdge.ReferenceFailed);
            Assert.False(new DistanceMonitoringSingleZone(flat, reference, false).ProcessReferenceImageProfiles());
            Assert.True(flat.ReferenceFailed);
            Assert.False(new DistanceMonitoringSingleZone(outside, reference, false).ProcessReferenceImageProfiles());
        }

        [Fact]
        public void ASingleZoneReportsHowFarItsEdgeMovedAfterRegistrationAndFailsOutsideItsTolerances()
        {
            var data = Zone(new Point(50, 20));
            data.NegativeToleranceInMillimeter = -0.5;
            data.PositiveToleranceInMillimeter = 0.5;
            // The difference is (measured − reference edge) × 0.1 mm. A move to 53 gives +0.3,
            // within ±0.5. A move to 57 gives +0.7 and fails. An x offset of 3 cancels the 3-pixel
            // move, so the result reads 0.0. An all-black image has no edge to find.
            var zone = new DistanceMonitoringSingleZone(data, EdgeAt(50), false);
            Assert.True(zone.ProcessReferenceImageProfiles());

            MeasurementResult within = zone.Measure(EdgeAt(53), 0, 0);
            MeasurementResult beyond = zone.Measure(EdgeAt(57), 0, 0);
            MeasurementResult registered = zone.Measure(EdgeAt(53), 3, 0);
            MeasurementResult lost = zone.Measure(Image(g => { }), 0, 0);

            Assert.True(within.Succeeded);
            Assert.Equal(0.3, within.DifferenceInMillimeter, 6);
            Assert.Equal(MeasurementFailure.OutOfTolerance, beyond.MeasurementError);
            Assert.Equal(0.7, beyond.DifferenceInMillimeter, 6);
            Assert.Equal(0.0, registered.DifferenceInMillimeter, 6);
            Assert.Equal(MeasurementFailure.EdgesNotFound, lost.MeasurementError);
        }

        [Fact]
        public void ARotatedZoneLiesOnTheTurnedImageAndReportsDifferencesAsShown()
        {
            // Image x 50 is shown at 49 when the image is turned by 180 degrees.
            var data = Zone(new Point(49, 19));
            // Shown points map to image points as x' = 99 − x and y' = 39 − y. The shown area
            // 29..69 × 14..24 turns to (100 − 69, 40 − 24) = (31, 16). An image move of +3 appears
            // as −3 when shown, which gives −0.3 mm, and the rising edge shows as falling, with
            // polarity −1.
            var zone = new DistanceMonitoringSingleZone(data, EdgeAt(50), true);

            Assert.True(zone.ProcessReferenceImageProfiles());
            Assert.Equal(new Rectangle(31, 16, 40, 10), zone.ImageArea(data.Reticles[0], EdgeAt(50)));
            Assert.Equal(-0.3, zone.Measure(EdgeAt(53), 0, 0).DifferenceInMillimeter, 6);
            GrayValueProfile1D shown = zone.ProcessReferenceImageProfile(EdgeAt(50), false);
            Assert.Equal(-1, shown.SelectedEdge.Polarity);
        }

        [Fact]
        public void ADualZoneReportsTheChangeOfTheDistanceBetweenItsEdges()
        {
            // Band(l, r) is white from l to r. Each 20-wide reticle area sees one edge, and the
            // reference distance is 40 px, which is 4.0 mm. Band 28..72 spans 44 px, so it
            // measures 4.4 mm, a difference of +0.4. Band 25..75 gives +1.0 and fails. Band 33..73
            // keeps 40 px, so a pure shift reads 0.
            ExclusiveNativeBuffer Band(int left, int right) => Image(g => g.FillRectangle(Brushes.White, left, 0, right - left, Height));
            var data = Zone(new Point(30, 20), new Point(70, 20));
            data.Reticles.ForEach(r => r.ProcessingAreaWidth = 20);
            var zone = new DistanceMonitoringDualZone(data, Band(30, 70), false);
            Assert.True(zone.ProcessReferenceImageProfiles());

            MeasurementResult wider = zone.Measure(Band(28, 72), 0, 0);
            MeasurementResult muchWider = zone.Measure(Band(25, 75), 0, 0);
            MeasurementResult shifted = zone.Measure(Band(33, 73), 0, 0);

            Assert.Equal(0.4, wider.DifferenceInMillimeter, 6);
            Assert.Equal(4.4, wider.MeasuredDistance, 6);
            Assert.True(wider.Succeeded);
            Assert.Equal(MeasurementFailure.OutOfTolerance, muchWider.MeasurementError);
            Assert.Equal(0.0, shifted.DifferenceInMillimeter, 6);
        }

        [Fact]
        public void AnIconBasedZoneFindsItsPatchWhereItMovedWithItsQuality()
        {
            // A white 6 × 6 square and a gray 4 × 5 block both lie inside the 24 × 16 area around
            // (50, 20), which spans x 38..62 and y 12..28. Registration finds the 2-pixel move,
            // 0.2 mm. A blank reference offers nothing to register, so teaching fails.
            void Pattern(Graphics g, int dx)
            {
                g.FillRectangle(Brushes.White, 44 + dx, 14, 6, 6);
                g.FillRectangle(Brushes.Gray, 52 + dx, 18, 4, 5);
            }
            var data = Zone(new Point(50, 20));
            data.Reticles[0].ProcessingAreaWidth = 24;
            data.Reticles[0].ProcessingAreaHeight = 16;
            data.ProcessingMethod = DistanceMonitoringProcessingMethod.IconBasedRegistration;
            var zone = new DistanceMonitoringSingleZone(data, Image(g => Pattern(g, 0)), false);
            Assert.True(zone.ProcessReferenceImageProfiles());

            MeasurementResult result = zone.Measure(Image(g => Pattern(g, 2)), 0, 0);

            Assert.True(result.Succeeded);
            Assert.Equal(0.2, result.DifferenceInMillimeter, 6);
            Assert.True(result.IconBasedMeasurementResult.RegistrationQuality > 0.99);
            Assert.Equal(0.2, result.IconBasedMeasurementResult.TotalOffsetInMillimeter, 6);
            Assert.False(new DistanceMonitoringSingleZone(data, Image(g => { }), false).ProcessReferenceImageProfiles());
        }

        [Fact]
        public void TheToolEditsCopiesAndNewZonesStartFromTheDefaultZone()
        {
            // The system setting put into the in-memory settings service gives new reticles their
            // 60 × 8 area. Tolerance and orientation come from DefaultZone. The copy is deep,
            // since moving a copied reticle leaves the original at (50, 20). ReticlesGeneric
            // exposes the same reticle objects.
            var registry = new MemorySettingsService();
            registry.Add(new nqSystemSettingDistanceMonitoring { InitialProcessingAreaWidth = 60, InitialProcessingAreaHeight = 8 });
            var settings = new MeasurementSettings();
            settings.DefaultZone.PositiveToleranceInMillimeter = 0.25;
            settings.DefaultZone.Orientation = MeasurementOrientation.Horizontal;
            settings.MeasurementZones = new[] { Zone(new Point(50, 20)) }.ToList();

            var copy = settings.GetCopyOfZoneData();
            copy[0].Reticles[0].Location = new Point(1, 1);
            MeasurementData dual = settings.NewZoneFromDefault(2);

            Assert.Equal(new Point(50, 20), settings.MeasurementZones[0].Reticles[0].Location);
            Assert.Equal(new[] { 1, 2 }, dual.Reticles.Select(r => r.Id));
            Assert.All(dual.Reticles, r => Assert.Equal(new Size(60, 8), new Size(r.ProcessingAreaWidth, r.ProcessingAreaHeight)));
            Assert.Equal(0.25, dual.PositiveToleranceInMillimeter);
            Assert.Equal(MeasurementOrientation.Horizontal, dual.Orientation);
            Assert.Equal(2, dual.ReticlesGeneric.Count);
            Assert.Same(dual.Reticles[1], dual.ReticlesGeneric[1]);
        }

        [Fact]
        public void TheMeasurementSettingsAreKeptWithTheJobAndTurnWithTheImage()
        {
            using (var folder = new TempFolder())
            {
                var settings = new MeasurementSettings { ReferenceImageSize = new Size(Width, Height) };
                var data = Zone(new Point(10, 20), new Point(30, 20));
                data.ParentId = 4;
                data.EdgeThreshold = 77;
                data.ProcessingMethod = DistanceMonitoringProcessingMethod.IconBasedRegistration;
                settings.MeasurementZones.Add(data);
                string path = Path.Combine(folder.Path, nqFile.DefinitionMeasurementFileName);

                // The settings are written with the custom XML serializer under the job's
                // measurement file name, read back and assigned. Rotate then turns every reticle
                // by 180° within the 100 × 40 reference size: (10, 20) becomes (99 − 10, 39 − 20)
                // = (89, 19), and (30, 20) becomes (69, 19).
                CustomXmlSerializer.SerializeToFile(settings, path, 1, "MeasurementSettings", null, FileOptions.None);
                var loaded = new MeasurementSettings();
                loaded.Assign(CustomXmlDeserializer.DeserializeTypeFile<MeasurementSettings>(path, 1));
                loaded.Rotate();

                Assert.Equal(nqFile.DefinitionMeasurementFileName, typeof(MeasurementSettings).GetCustomAttribute<SaveAsAttribute>().FileName);
                Assert.Equal(StoreIn.Job, typeof(MeasurementSettings).GetCustomAttribute<StoreInAttribute>().StoreIn);
                MeasurementData zone = Assert.Single(loaded.MeasurementZones);
                Assert.Equal(4, zone.ParentId);
                Assert.Equal(77, zone.EdgeThreshold);
                Assert.Equal(DistanceMonitoringProcessingMethod.IconBasedRegistration, zone.ProcessingMethod);
                Assert.Equal(new[] { new Point(89, 19), new Point(69, 19) }, zone.Reticles.Select(r => r.Location));
            }
        }

        [Fact]
        public void AZoneKeepsTheFailureOfThePreviousRepeatUntilTheNextRepeat()
        {
            // The first argument marks a failure. Repeat 1 failed, so at repeat 2 GetResult shows
            // the new text but still reports a failure, even after a second result in the same
            // repeat. Repeat 3 clears the flag, because repeat 2 had no failure.
            var data = new MeasurementData();
            data.SetResult(true, "+0.70 mm", 1);
            data.SetResult(false, "+0.10 mm", 2);
            string text = data.GetResult(out bool previousFailed);
            data.SetResult(false, "+0.05 mm", 2);
            data.GetResult(out bool sameRepeat);
            data.SetResult(false, "0.00 mm", 3);
            data.GetResult(out bool later);

            Assert.Equal("+0.10 mm", text);
            Assert.False(data.Failed);
            Assert.True(previousFailed);
            Assert.True(sameRepeat);
            Assert.False(later);
        }

        [Fact]
        public void AResultIsShownAsASignedDifferenceInTheUsersUnitsOrAsItsFailure()
        {
            // Millimetres are shown signed with two decimals. In inches, 0.508 mm / 25.4 = 0.02,
            // shown with three decimals. With the last flag set, 12.3 is shown unsigned. An edge
            // failure shows its text instead of a number.
            Assert.Equal("+0.30 mm", MeasurementResult.ToDisplayString(true, MeasurementFailure.Success, 0.3, true, false));
            Assert.Equal("-0.70 mm", MeasurementResult.ToDisplayString(false, MeasurementFailure.OutOfTolerance, -0.7, true, false));
            Assert.Equal("+0.020 in", MeasurementResult.ToDisplayString(true, MeasurementFailure.Success, 0.508, false, false));
            Assert.Equal("12.30 mm", MeasurementResult.ToDisplayString(false, MeasurementFailure.Incomplete, 12.3, true, true));
            Assert.Equal("Edges not found", MeasurementResult.ToDisplayString(false, MeasurementFailure.EdgesNotFound, 0, true, false));
        }

        [Fact]
        public void MeasuringARepeatSetsTheZonesResultsAndReportsAndKeepsOnlyTheFailedOnes()
        {
            // Both zones measure +0.3 mm for the edge moved from 50 to 53. Zone good passes under
            // the default tolerance, and zone bad fails its +0.1 limit. The result array has one
            // slot per zone: null where the zone passed, a failed result where it did not. Only
            // the failure is pushed to the defect history, with zone 2, repeat 7, its code and
            // 0.3.
            var registry = new MemorySettingsService();
            registry.Add(new nqSystemSettingDistanceMonitoring { Enabled = true });
            var settings = new MeasurementSettings();
            MeasurementData good = Zone(new Point(50, 20));
            MeasurementData bad = Zone(new Point(50, 20));
            bad.Id = 2;
            bad.PositiveToleranceInMillimeter = 0.1;
            settings.MeasurementZones.AddRange(new[] { good, bad });
            registry.Add(settings);
            DistanceMonitoring.Instance.ReferenceImage = EdgeAt(50);
            DistanceMonitoring.Instance.CreateZones(settings, false);

            IMeasurementResult[] results = DistanceMonitoring.Instance.DoMeasure(EdgeAt(53), 7, 0, 0, false);

            Assert.True(DistanceMonitoring.Instance.Enabled);
            Assert.Same(settings, Brilato.Core.GD.Settings.mMeasurementSettings);
            Assert.Equal(new Size(Width, Height), settings.ReferenceImageSize);
            Assert.Null(results[0]);
            Assert.True(results[1].Failed);
            Assert.Equal("+0.30 mm", good.GetResult(out _));
            Assert.True(bad.Failed);
            var popped = new DefectHistoryElement[6];
            Assert.Equal(1, DistanceMonitoring.Instance.DefectHistory.TryPopRange(popped));
            Assert.Equal(2, popped[0].ZoneId);
            Assert.Equal(7, popped[0].Repeat);
            Assert.Equal(MeasurementFailure.OutOfTolerance, popped[0].ErrorCode);
            Assert.Equal(0.3, popped[0].Result, 6);
            // A repeat with every zone in tolerance reports nothing.
            Assert.Null(DistanceMonitoring.Instance.DoMeasure(EdgeAt(50), 8, 0, 0, false));
        }

        [Fact]
        public void TheDefectHistoryKeepsTheNewestDefects()
        {
            // Adds five entries more than the history holds, so the five oldest are dropped;
            // TryPopRange pops the newest first.
            for (int repeat = 1; repeat <= DistanceMonitoring.MaximumDefectHistory + 5; repeat++)
            {
                DistanceMonitoring.Instance.AddToDefectHistory(new DefectHistoryElement { Repeat = repeat });
            }
            var popped = new DefectHistoryElement[2];

            Assert.Equal(DistanceMonitoring.MaximumDefectHistory, DistanceMonitoring.Instance.DefectHistory.Count);
            DistanceMonitoring.Instance.DefectHistory.TryPopRange(popped);
            Assert.Equal(new[] { 105, 104 }, popped.Select(p => p.Repeat));
        }

        [Fact]
        public void DefectDetailsSortNewestRepeatFirstAndEmptyOnesLast()
        {
            var details = new[]
            {
                new DistanceMonitoringMetaData(),
                new DistanceMonitoringMetaData { Repeat = 3, ZoneID = 2, Result = new IconBasedMeasurementResult() },
                new DistanceMonitoringMetaData { Repeat = 9, ZoneID = 1, Result = new IconBasedMeasurementResult() },
                new DistanceMonitoringMetaData { Repeat = 3, ZoneID = 1, Result = new IconBasedMeasurementResult() }
            };

            // The sort puts the higher repeat first and, within a repeat, the lower zone id. A
            // detail without a Result comes last and prints as an empty string. ToString writes
            // the zone id with two digits.
            Array.Sort(details);

            Assert.Equal(new[] { "9/1", "3/1", "3/2", "0/0" }, details.Select(d => d.Repeat + "/" + d.ZoneID));
            Assert.StartsWith("Repeat 9, zone 01: ", details[0].ToString());
            Assert.Equal(string.Empty, details[3].ToString());
        }

        private class Row
        {
            public int Repeat { get; set; }
        }

        [Fact]
        public void TheHistoryListSortsByAColumnProperty()
        {
            var list = new SortableBindingList<Row> { new Row { Repeat = 2 }, new Row { Repeat = 7 }, new Row { Repeat = 4 } };
            var resets = 0;
            // Counts only Reset notifications; sorting by the Repeat column through IBindingList
            // must raise exactly one.
            list.ListChanged += (s, e) => resets += e.ListChangedType == ListChangedType.Reset ? 1 : 0;

            ((IBindingList)list).ApplySort(TypeDescriptor.GetProperties(typeof(Row))["Repeat"], ListSortDirection.Descending);

            Assert.Equal(new[] { 7, 4, 2 }, list.Select(r => r.Repeat));
            Assert.True(((IBindingList)list).IsSorted);
            Assert.Equal(1, resets);
        }

        [Fact]
        public void TheProfileIsDrawnAsACurveWithItsEdges()
        {
            // The single edge of this profile lies between samples 2 and 3, at 2.5.
            var profile = new GrayValueProfile1D(new double[] { 0, 0, 0, 255, 255, 255 });
            profile.SelectedEdge = profile.FindEdges(100, 10, GrayValueProfilePreciseEdgeDetectionMethod.Centroid).Single();
            using (var bitmap = new Bitmap(60, 30))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                new GrayValueProfile1DPainter(profile).DrawBackgroundImage(g, new Rectangle(0, 0, 60, 30));

                // The edge at 2.5 is drawn at x 29.5 in green; the curve starts low on the left.
                Color edge = bitmap.GetPixel(29, 2);
                Assert.True(edge.G > 100 && edge.R < 100, edge.ToString());
                // The point (3, 29) lies on the curve's low start near the bottom. The point (5,
                // 5) is high on the left, where nothing is drawn, so the background stays white.
                Assert.NotEqual(Color.White.ToArgb(), bitmap.GetPixel(3, 29).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(5, 5).ToArgb());
            }
        }
    }
}
