/*
 * Each test gets a new instance, so the constructor builds the whole setup afresh. It saves the
 * global reference buffer, its present flag and the system magic wand settings into readonly
 * fields, then replaces them. It registers and tunes the auto-matrix settings, draws the two-tone
 * reference into a native buffer and creates the zone processing with one repeat covering the
 * image. Dispose puts the saved values back and clears the registry. The shared "nqDirectory"
 * collection makes xUnit run these tests one after another with the other tests that change the
 * same global state. The last four tests call Region, CopyImagePart, nqErrorQueue and
 * ExclusiveNativeBuffer directly, without the processing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using Brilato.Core;
using Brilato.Core.ImageProcessing;
using Brilato.Core.Inspection;
using Brilato.Core.Services;
using Brilato.Core.SystemQueues;
using ImageUI;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using Native;
using TubeContracts.Enums;
using TubeScan.Tests.Helpers;
using Xunit;
using Image = Brilato.Core.ImageProcessing.Image;
using Region = Brilato.Core.ImageProcessing.Region;

namespace TubeScan.Tests.Services
{
    /// <summary>
    /// The processing behind the zone editor (nqZoneProcessing) as the editor calls it, on a
    /// reference of 40 by 20 pixels: dark (grey 20) on the left half, bright (200) on the right,
    /// with the zone map service and the reference image service registered.
    /// </summary>
    [Collection("nqDirectory")]
    public class ZoneProcessingTests : IDisposable
    {
        /// <summary>
        /// These three values are read before the constructor replaces them, so Dispose can restore
        /// them.
        /// </summary>
        private readonly ExclusiveNativeBuffer m_PreviousReference = GD.Memory.mReference;
        private readonly bool m_PreviousPresent = GD.Production.ReferenceImagePresent;
        private readonly MagicWandToolSettings m_Wand = GD.SystemSettings.ZoneProcessingConfiguration.MagicWandToolSettings;
        private readonly nqZoneProcessing m_Processing;
        /// <summary>
        /// The registered auto-matrix settings; tests change values on this object after
        /// construction, and the processing uses them on its next call.
        /// </summary>
        private readonly AutoMatrixDetectionSettings m_AutoMatrix;

        public ZoneProcessingTests()
        {
            ServiceExtensions.Services.Uninitialize();
            var settings = new MemorySettingsService();
            // Registers the program's settings with the memory settings service, which the indexer
            // lookups and casts below depend on.
            ProgramStart.RegisterSettings();
            m_AutoMatrix = (AutoMatrixDetectionSettings)settings[SettingsType.AutoMatrix];
            // A minimum blob size of 10 lets each 400-pixel half count as a label. Expansion and
            // hole filling are 0, so regions keep exactly the drawn bounds the assertions check.
            m_AutoMatrix.LabelExtractionBlobMinimumSize = 10;
            m_AutoMatrix.ExpansionSizeInPixel = 0;
            m_AutoMatrix.FillingHoleSizeInPixel = 0;
            ((AutoMatrixMagicWandToolSettings)settings[SettingsType.AutoMatrixMagicWand]).ThresholdAsGrayValue = 20;
            // Both services are only constructed here; CompleteEditing later finds the zone map
            // service through the registry.
            new ReferenceImageProvider();
            new ZoneMapService();
            // Zero expansion and hole filling in the system wand settings keep the wand's region
            // to exactly the grey area it starts in.
            GD.SystemSettings.ZoneProcessingConfiguration.MagicWandToolSettings = new MagicWandToolSettings { ExpansionSizeInPixel = 0, FillingHoleSizeInPixel = 0 };

            using (var bitmap = new Bitmap(40, 20))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    // The left half, x 0 to 19, gets grey 20, and the right half, x 20 to 39, gets
                    // grey 200, so a wand click on the left yields bounds (0, 0, 20, 20).
                    g.Clear(Color.FromArgb(20, 20, 20));
                    g.FillRectangle(new SolidBrush(Color.FromArgb(200, 200, 200)), 20, 0, 20, 20);
                }
                GD.Memory.mReference = new ExclusiveNativeBuffer(0, 40, 20, false);
                GD.Memory.mReference.FromBitmapARGB(bitmap);
            }
            GD.Production.ReferenceImagePresent = true;
            m_Processing = new nqZoneProcessing(new List<Color> { Color.Red, Color.Orange }, ZonePixelMapColors.Mask);
            // One repeat covering the whole reference; every ROI the tests pass matches this
            // rectangle.
            m_Processing.UpdateSingleRepeat(new Rectangle(0, 0, 40, 20));
        }

        public void Dispose()
        {
            GD.Memory.mReference = m_PreviousReference;
            GD.Production.ReferenceImagePresent = m_PreviousPresent;
            GD.SystemSettings.ZoneProcessingConfiguration.MagicWandToolSettings = m_Wand;
            ServiceExtensions.Services.Uninitialize();
        }

        /// <summary>
        /// An empty (white) zone map of the reference's size.
        /// </summary>
        private static Image EmptyMap()
        {
            // A fresh map on each call, so drawings made for one wand call don't carry into the
            // next.
            var image = new Image(40, 20, false, "map", true, true);
            return image;
        }

        [Fact]
        public void TheMagicWandSelectsTheAreaOfLikeGreyOnlyOnce()
        {
            // The processing remembers pixels it has already selected. A second click in the same
            // grey area gives an empty region until ClearMagicWandBuffer clears that memory.
            Region first = m_Processing.MagicWandProcessing(EmptyMap(), new System.Windows.Point(5, 5), ZoneType.Mask, new Rectangle(0, 0, 40, 20));
            Region again = m_Processing.MagicWandProcessing(EmptyMap(), new System.Windows.Point(6, 6), ZoneType.Mask, new Rectangle(0, 0, 40, 20));
            m_Processing.ClearMagicWandBuffer();
            Region afterClearing = m_Processing.MagicWandProcessing(EmptyMap(), new System.Windows.Point(6, 6), ZoneType.Mask, new Rectangle(0, 0, 40, 20));

            // Worked number: 20 × 20 gives an area of 400.
            Assert.Equal(new Rectangle(0, 0, 20, 20), first.Bounds);
            Assert.Equal(400, first.Area);
            Assert.True(again.IsEmpty);
            Assert.Equal(400, afterClearing.Area);
        }

        [Fact]
        public void TheMagicWandStopsAtADrawnContour()
        {
            Image map = EmptyMap();
            using (Graphics g = Graphics.FromImage(map.Bitmap))
            using (var pen = new Pen(ZonePixelMapColors.Contour))
            {
                // A vertical contour at x = 10 from top to bottom. Starting at (2, 2), the fill
                // stops before it, giving a width of 10 although the grey goes on to x = 19.
                g.DrawLine(pen, 10, 0, 10, 19);
            }

            Region region = m_Processing.MagicWandProcessing(map, new System.Windows.Point(2, 2), ZoneType.Matrix, new Rectangle(0, 0, 40, 20));

            Assert.Equal(new Rectangle(0, 0, 10, 20), region.Bounds);
        }

        [Fact]
        public void AContourEndNearTheEndOfAnEarlierOneIsJoinedToIt()
        {
            // The new start (12, 12) lies about 2.83 pixels from the earlier end (10, 10), inside
            // the 5-pixel limit, so it snaps to (10, 10); the far end stays at (30, 30).
            m_AutoMatrix.ContourNeighbourhoodDetectionMaximumDistanceInPixel = 5;
            var earlier = new List<LineStruct> { new LineStruct(new Point(0, 0), new Point(10, 10), 1) };

            LineStruct line = m_Processing.PostProcessDrawnContour(new LineStruct(new Point(12, 12), new Point(30, 30), 1), earlier);

            Assert.Equal(new Point(10, 10), line.P1);
            Assert.Equal(new Point(30, 30), line.P2);
        }

        [Fact]
        public void LabelsAreTheBrightAreasLargeEnough()
        {
            // Threshold 128 lies between the greys 20 and 200, so only the bright right half
            // becomes a label.
            m_AutoMatrix.ThresholdAsGrayValue = 128;
            m_Processing.ExtractLabels(new Rectangle(0, 0, 40, 20), false, false);
            Assert.Equal(1, m_Processing.LabelCount);
            Assert.True(m_Processing.IsLabel(30, 10));
            Assert.False(m_Processing.IsLabel(5, 10));

            // A minimum of 1000 exceeds the 400-pixel half. With the third argument false the
            // count stays at 1; only with it true is the label dropped.
            m_AutoMatrix.LabelExtractionBlobMinimumSize = 1000;
            m_Processing.ExtractLabels(new Rectangle(0, 0, 40, 20), false, false);
            Assert.Equal(1, m_Processing.LabelCount);
            m_Processing.ExtractLabels(new Rectangle(0, 0, 40, 20), false, true);
            Assert.Equal(0, m_Processing.LabelCount);
        }

        [Fact]
        public void AllZonesAreSelectedWithTheirBoundsForAMove()
        {
            Image map = EmptyMap();
            using (Graphics g = Graphics.FromImage(map.Bitmap))
            using (var brush = new SolidBrush(ZonePixelMapColors.Matrix))
            {
                // Matrix pixels cover x 2 to 5 and y 3 to 7, and the shape covers (20, 10) to (25,
                // 15), so the union is LTRB (2, 3, 25, 15). A zero move gives an empty rectangle.
                g.FillRectangle(brush, 2, 3, 4, 5);
            }
            var shapes = new List<nqShape> { new nqShapeRectangle(new Point(20, 10), new Size(5, 5)) };

            m_Processing.FillSelectionBuffer(map, shapes, false);

            Assert.True(m_Processing.DetermineCurrentZoneBoundaries(shapes));
            Assert.Equal(Rectangle.FromLTRB(2, 3, 25, 15), m_Processing.GetRoiForMovingAllZones(new Point(1, 0)));
            Assert.True(m_Processing.GetRoiForMovingAllZones(Point.Empty).IsEmpty);
        }

        [Fact]
        public void TheInvertedSelectionBecomesOneZone()
        {
            Image map = EmptyMap();
            using (Graphics g = Graphics.FromImage(map.Bitmap))
            using (var brush = new SolidBrush(ZonePixelMapColors.Mask))
            {
                // The mask covers x 0 to 9. After the inverted selection becomes a zone, (5, 5)
                // inside the mask reads Empty and (30, 5) outside it reads Secondary.
                g.FillRectangle(brush, 0, 0, 10, 20);
            }

            m_Processing.FillSelectionBuffer(map, null, true);
            m_Processing.InvertedPixelFromLabelImageToNewZone(map, ZonePixelMapColors.Secondary);

            Assert.Equal(ZonePixelMapColors.Empty.ToArgb(), map.Bitmap.GetPixel(5, 5).ToArgb());
            Assert.Equal(ZonePixelMapColors.Secondary.ToArgb(), map.Bitmap.GetPixel(30, 5).ToArgb());
        }

        [Fact]
        public void CompletingTheEditingStoresTheMapWithErasedPixelsEmpty()
        {
            Image map = EmptyMap();
            using (Graphics g = Graphics.FromImage(map.Bitmap))
            {
                // Eraser pixels in the top-left 5 × 5 corner and mask pixels at x 30 to 34; the
                // stored map shows white where the eraser was and keeps the mask.
                g.FillRectangle(new SolidBrush(ZonePixelMapColors.Eraser), 0, 0, 5, 5);
                g.FillRectangle(new SolidBrush(ZonePixelMapColors.Mask), 30, 0, 5, 5);
            }

            m_Processing.CompleteEditing(map);

            // Cast to the concrete service to reach ZonePixelMap.
            var zoneMap = (ZoneMapService)ServiceExtensions.Services[ServiceType.ZoneMapService];
            using (Bitmap stored = zoneMap.ZonePixelMap.ToBitmap(false))
            {
                Assert.Equal(Color.White.ToArgb(), stored.GetPixel(1, 1).ToArgb());
                Assert.Equal(ZonePixelMapColors.Mask.ToArgb(), stored.GetPixel(31, 1).ToArgb());
            }
        }

        [Fact]
        public void ARegionIsPaintedAndMovedPixelForPixel()
        {
            // The 6 × 2 mask sets columns 1 and 2 of row 0 and column 4 of row 1. Placed at (10,
            // 0) and moved down by 1, these become (11, 1), (12, 1) and (14, 2), giving area 3 and
            // bounds LTRB (11, 1, 15, 3).
            var mask = new byte[6 * 2];
            mask[1] = mask[2] = mask[6 + 4] = 255;
            Region region = Region.FromMask(mask, 6, 2, new Point(10, 0)).Offset(new Point(0, 1));

            using (var bitmap = new Bitmap(20, 5))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                region.Fill(g, Brushes.Black);
                Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(11, 1).ToArgb());
                // (13, 1) lies between the set pixels, so it keeps the new bitmap's ARGB value of
                // 0.
                Assert.Equal(0, bitmap.GetPixel(13, 1).ToArgb());
            }
            Assert.Equal(Rectangle.FromLTRB(11, 1, 15, 3), region.Bounds);
            Assert.Equal(3, region.Area);
        }

        [Fact]
        public void APartOfAnImageIsCopiedMovedAndCutToTheImage()
        {
            // Source values 1 to 12 in a 4 × 3 grid. The 2 × 2 ROI holds 1, 2 and 5, 6; moved to
            // (3, 1), only column 3 fits in the 4-wide target, so 1 lands at (3, 1) and 5 at (3,
            // 2), and 2 and 6 are cut off.
            var source = new int[4 * 3];
            var target = new int[4 * 3];
            for (int i = 0; i < source.Length; i++)
                source[i] = i + 1;
            unsafe
            {
                fixed (int* s = source, t = target)
                {
                    new CopyImagePart { Roi = new Rectangle(0, 0, 2, 2), TargetImageOffset = new Point(3, 1) }
                        .Run((IntPtr)s, (IntPtr)t, 16, 4, 3);
                }
            }

            Assert.Equal(1, target[1 * 4 + 3]);
            Assert.Equal(5, target[2 * 4 + 3]);
            Assert.Equal(2, target.Count(v => v != 0));
        }

        [Fact]
        public void DefectsTheCameraHasRunPastAreDroppedFromTheQueue()
        {
            var queue = new nqErrorQueue(10) { MaximumDistance_lines = 100 };
            foreach (long line in new long[] { 100, 500, 900 })
            {
                var entry = new nqErrorEntry { value = line };
                queue.Enqueue(ref entry);
            }

            queue.EnsureMaxDistance(550);

            Assert.Equal(new long[] { 500, 900 }, queue.Select(e => e.value));
        }

        [Fact]
        public void ABufferGivesItsAlphaOnlyWhenAskedTo()
        {
            // Pixel (0, 0) has alpha 0. Reading the bitmap with true keeps that alpha through the
            // round trip, while reading it with false gives back 255.
            using (var buffer = new ExclusiveNativeBuffer("test", 2, 1, 4, false, false, false))
            using (var transparent = new Bitmap(2, 1, PixelFormat.Format32bppArgb))
            {
                transparent.SetPixel(0, 0, Color.FromArgb(0, 10, 20, 30));
                buffer.FromBitmap(transparent, true);
                using (Bitmap withAlpha = buffer.ToBitmap(true))
                    Assert.Equal(0, withAlpha.GetPixel(0, 0).A);
                buffer.FromBitmap(transparent, false);
                using (Bitmap opaque = buffer.ToBitmap(true))
                    Assert.Equal(255, opaque.GetPixel(0, 0).A);
            }
        }
    }
}
