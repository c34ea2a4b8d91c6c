/*
 * Tests the production signal queues, the rewinder skip path and the IO pins they drive. It also
 * tests the dynamic repeat averaging, fine inspection templates and zones, the averaging min/max
 * creator, and blob assignment to lanes. Most tests share the global `GD` state and the services
 * registered by `ProgramStart.RegisterServicesAndSettings`. `Dispose` therefore puts back the two
 * display settings the tests change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Runtime.InteropServices;
using Brilato.Core;
using Brilato.Core.SystemQueues;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using Native;
using TubeScan.Tests.Helpers;
using TubeSystem;
using TubeSystem.Objects;
using TubeSystem.Workflow;
using TubeContracts.Enums;
using TubeSpeedAlgorithms;
using TubeContracts.Hardware;
using TubeContracts.Structs;
using Xunit;

namespace TubeScan.Tests.Core
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel. Sharing "nqDirectory" with
    /// `StripeTests` keeps their use of the global `GD` state apart.
    /// </summary>
    [Collection("nqDirectory")]
    public class InspectionCoreTests : BaseFolderTests
    {
        public override void Dispose()
        {
            // Undoes the scale width and rotation that some tests set on the shared global
            // settings, before the base class cleans up.
            GD.Settings.UserControlWindowScaleWidth = 1f;
            GD.Settings.RotateLiveImage = false;
            base.Dispose();
        }

        [Fact]
        public void SignalQueueOrdersByPositionAndKeepsTheSignalOnForItsStripes()
        {
            var queue = new nqRingBufferWithPriority<nqSignalEntry, long>(8);
            var reached = new List<long>();
            queue.EvtReachedSignal += (entry, camera, position) => reached.Add(position);
            foreach (long position in new long[] { 300, 100, 200 })
            {
                var entry = new nqSignalEntry { SignalPosition = position };
                queue.OrderedInsertWithTolerance(ref entry, 0);
            }

            Assert.True(queue.Process(out bool on, 250, 2, -1, 0));
            Assert.True(on);
            Assert.Equal(new long[] { 100, 200 }, reached);
            // The return value reports a change of the output. At 260 the signal is still within
            // its 2 stripes, so nothing changes. At 270 the signal ends, so the call returns true
            // with `on` false.
            Assert.False(queue.Process(out on, 260, 2, -1, 0));
            Assert.True(queue.Process(out on, 270, 2, -1, 0));
            Assert.False(on);
            // Only the entry at 300 is left, and it is older than 1000.
            Assert.Equal(1, queue.ClearOldEntries(1000));
        }

        /// <summary>
        /// Repeat 3 with defects in lanes 2 and 3: skipping the lane-3 defect leaves the lane-2
        /// signal, waiting for the rewinder and handed on to the signal queue; the repeat then
        /// selected as a whole on the rewinder's roll map and skipped leaves no lane.
        /// </summary>
        [Fact]
        public void SkippingOneLanesDefectKeepsTheSignalOfTheRepeatsOtherLanesAndTheWholeRepeatNone()
        {
            var data = new DefectsData();
            for (int repeat = 1; repeat <= 3; repeat++)
                data.LivePositionIncrementToMaximum();
            data.rmwAddLaneDefectOnCurrentPosition(2, 1, WasteState.Manual, LaneDefectSize.Large);
            data.rmwAddLaneDefectOnCurrentPosition(3, 2, WasteState.Manual, LaneDefectSize.Large);
            var waiting = new nqWorkflowSignalQueue(10);
            waiting.PopulateQueue(data, 4, new QLinkRewinderSyncInfo(1000, 0, 0, 0, 0, 0, 0, 0, 0), false, false, false, false);
            // The same signal goes into the plain ring buffer with the lane mask of the waiting
            // queue. This lets both queues be checked against one skip.
            var entry = new nqSignalEntry { LaneMask = waiting.Peek().LaneMask, RepeatID = 3, IsSkipable = true };
            var queued = new nqRingBufferWithPriority<nqSignalEntry, long>(4);
            queued.Enqueue(ref entry);
            var skipped = new SelectedDefect(data.Defects[2].Single(), false);

            Assert.True(waiting.MarkDefectAsSkipped(skipped, 0));
            Assert.True(queued.SkipWorkflowSignal(skipped));
            // Lane 2 is bit 0x2, so the mask keeps only that lane. The waiting entry is still not
            // skipped as a whole.
            Assert.Equal(0x2u, waiting.Peek().LaneMask);
            Assert.False(waiting.Peek().IsSkipped);
            Assert.Equal(0x2u, queued.ToArray().Single().LaneMask);

            var wholeRepeat = new SelectedDefect(data.Defects[2].Single(), true);
            // Selecting the whole repeat marks the waiting entry as skipped but leaves it in that
            // queue. The ring buffer entry, by contrast, is removed outright.
            Assert.True(waiting.MarkDefectAsSkipped(wholeRepeat, 0));
            Assert.True(queued.SkipWorkflowSignal(wholeRepeat));
            Assert.True(waiting.Peek().IsSkipped);
            Assert.Empty(queued.ToArray());
        }

        /// <summary>
        /// As the stripe thread works off the production's queues each stripe: the IO control's
        /// defect pin (the defect control method the start registers) and final stop pin are high
        /// from the reaching stripe for the signal's stripes.
        /// </summary>
        [Fact]
        public void ReachedDefectAndFinalStopSignalsSetTheirPinsOnTheIOControlForTheirStripes()
        {
            var io = new RecordingIOControl();
            ProgramStart.RegisterServicesAndSettings();
            var defect = new nqSignalEntry { SignalPosition = 3900, LaneMask = 1 };
            var stop = new nqSignalEntry { SignalPosition = 3900 };
            GD.Production.qDefects.OrderedInsertWithTolerance(ref defect, 0);
            GD.Production.qFinalStop.OrderedInsertWithTolerance(ref stop, 0);

            foreach (long line in new long[] { 3900, 3910, 3920 })
            {
                // `Process` reports changes only. The defect goes on at 3900, holds through 3910
                // (false) and ends at 3920 (true) after its 2 stripes.
                Assert.Equal(line != 3910, GD.Production.qDefects.Process(out _, line, 2, -1, 0));
                GD.Production.qFinalStop.Process(out _, line, 2, 0, 0);
                // Both pins stay high for the two stripes from 3900 and are low from 3920.
                Assert.Equal(line < 3920, io.IsHigh(IOPins.DefectIO));
                Assert.Equal(line < 3920, io.IsHigh(IOPins.FinalStop));
            }
        }

        /// <summary>
        /// The repeat entry and the reference after it make the averages anew with the repeat's
        /// lines: the averaged repeat height is the new repeat's at once.
        /// </summary>
        [Fact]
        public void AfterARepeatChangeTheAveragedRepeatHeightIsTheNewRepeats()
        {
            GD.Production.CreateDynRegistrationY(1500);
            GD.Production.DynRepeatHeight.PushOnly(1500);
            // Creating the averaging anew with 2000 drops the earlier 1500 samples. The average is
            // therefore exactly 2000, not a mix of the two heights.
            GD.Production.CreateDynRegistrationY(2000);
            Assert.Equal(2000, GD.Production.DynRepeatHeight.AverageValue);
        }

        /// <summary>
        /// Four lanes, the fourth off; with the live image turned lane 1 lies at the right edge,
        /// where the fine zones inspect it and its defect is counted in lane 1.
        /// </summary>
        [Fact]
        public void WithTheLiveImageTurnedTheFineInspectionCountsADefectInTheLaneItLiesIn()
        {
            ProgramStart.RegisterServicesAndSettings();
            GD.Settings.RotateLiveImage = true;
            const int w = 8, h = 2;
            ExclusiveNativeBuffer[] buffers = Enumerable.Range(0, 7).Select(i => new ExclusiveNativeBuffer(0, w, h, false)).ToArray();
            ExclusiveNativeBuffer reference = buffers[0], live = buffers[1], min = buffers[2], max = buffers[3], zones = buffers[4], map = buffers[5], overlay = buffers[6];
            try
            {
                for (int i = 0; i < w * h; i++)
                {
                    Marshal.WriteInt32(reference.MemoryPtr, i * 4, 0x00646464);
                    // Only pixel index 7, the last column of row 0, is white. Every other live
                    // pixel equals the gray reference.
                    Marshal.WriteInt32(live.MemoryPtr, i * 4, i == 7 ? 0x00FFFFFF : 0x00646464);
                }
                // The lanes cover columns 0–1, 2–3, 4–5 and 6–7, and the fourth lane is disabled.
                // With the image turned, lane 1 maps onto columns 6–7, where the white pixel lies.
                var lanes = Enumerable.Range(0, 4).Select(i => new LANEstruc { left_pos = 2 * i, width = 2, enabled = i < 3 }).ToArray();
                new nqFineInspection(() => reference, () => min, () => max, () => zones).Signed_GenerateMinMaxImagesAndInspectionZones(false, true, true, null, lanes, new nqTemplateGeneratorResult());
                var results = new int[1, 5];
                var filter = new nqBlobFilter(w, h, 1);

                // One defect pixel is found, and its count lands at `results[0, 1]`, the lane-1
                // entry.
                Assert.Equal(1, nqFineInspection.DetectDefects(live, 0, min, max, zones, map, overlay, lanes, 1, results));
                Assert.Equal(1, results[0, 1]);
                // The blob filter reads the map through the `0x000000FF` mask. The single pixel
                // passes the filter's default limits and is again counted for lane 1.
                filter.Process(map, 0x000000FF);
                Assert.Equal(1, nqFineInspection.AssignBlobs(new[] { filter }, lanes, 1, w, h, results));
                Assert.Equal(1, results[0, 1]);
            }
            finally
            {
                foreach (var buffer in buffers)
                    buffer.Dispose();
            }
        }

        [Fact]
        public void MinMaxTemplatesWidenTheReferenceBandByTheHighResolutionTolerancesAndZonesLeaveOutExclusions()
        {
            ProgramStart.RegisterServicesAndSettings();
            var light = (HRLightInspectionSettings)ServiceExtensions.Settings[SettingsType.HRLightInspection];
            var color = (HRColorInspectionSettings)ServiceExtensions.Settings[SettingsType.HRColorInspection];
            // The light and color tolerances add up to 6 + 4 = 10 for each channel.
            light.LightToleranceRed = light.LightToleranceGreen = light.LightToleranceBlue = 6;
            color.ColorToleranceRed = color.ColorToleranceGreen = color.ColorToleranceBlue = 4;
            using (var reference = new ExclusiveNativeBuffer(0, 4, 2, false))
            using (var min = new ExclusiveNativeBuffer(0, 4, 2, false))
            using (var max = new ExclusiveNativeBuffer(0, 4, 2, false))
            using (var zones = new ExclusiveNativeBuffer(0, 4, 2, false))
            {
                // Gray 100 with one pixel of 140 at (1, 0).
                for (int i = 0; i < 8; i++)
                    Marshal.WriteInt32(reference.MemoryPtr, i * 4, i == 1 ? 0x008C8C8C : 0x00646464);
                var inspection = new nqFineInspection(() => reference, () => min, () => max, () => zones) { Grid = 1 };
                var result = new nqTemplateGeneratorResult();
                var lanes = new[] { new LANEstruc { left_pos = 0, width = 4, enabled = true } };
                var exclusion = new nqShape { Location = new Point(3, 0), Size = new Size(1, 2) };

                inspection.Signed_GenerateMinMaxImagesAndInspectionZones(false, true, true, new[] { exclusion }, lanes, result);

                Assert.True(result.NewMinMaxReady && result.NewInspectionZonesReady);
                // Column 3 is plain gray 100 far from the bright pixel, so its minimum is 100 − 10
                // = 90.
                Assert.Equal(90, Marshal.ReadByte(min.MemoryPtr, 3 * 4));
                // The 140 pixel at column 1 raises the maximum of its neighbour at column 2 to 140
                // + 10 = 150. Column 3, two columns away, keeps 100 + 10 = 110.
                Assert.Equal(150, Marshal.ReadByte(max.MemoryPtr, 2 * 4));
                Assert.Equal(110, Marshal.ReadByte(max.MemoryPtr, 3 * 4));
                Assert.Equal(nqFineInspection.ZoneLane, Marshal.ReadByte(zones.MemoryPtr, 2 * 4));
                // The exclusion shape covers column 3 on both rows, so that column gets no zone.
                // Column 2 inside the lane keeps the lane zone.
                Assert.Equal(nqFineInspection.ZoneNone, Marshal.ReadByte(zones.MemoryPtr, 3 * 4));
            }
        }

        [Fact]
        public void AveragingIsReadyAfterTheRepeatCountAndShowsWhereTheMaximumRose()
        {
            var creator = AveragingMinMaxCreator.Instance;
            creator.Settings = new AveragingSettings { Enabled = true, RepeatCount = 2, DifferenceAmplificationFactor = 1 };
            creator.Reset(true);
            using (var image = new ExclusiveNativeBuffer(0, 2, 1, false))
            {
                // With a repeat count of 2, the first image is not enough to make the creator
                // ready.
                Assert.False(creator.AddImage(image, Point.Empty));
                // Writes 0x50 into the lowest byte of pixel 1 only. The second image therefore
                // differs from the first at that pixel alone.
                Marshal.WriteInt32(image.MemoryPtr, 4, 0x00000050);
                Assert.True(creator.AddImage(image, Point.Empty));
                using (Bitmap diff = creator.CalculateMaxDiff())
                {
                    // With an amplification factor of 1, the rise of 0x50 shows unchanged as alpha
                    // at pixel 1. Pixel 0 did not change and stays 0.
                    Assert.Equal(0, diff.GetPixel(0, 0).A);
                    Assert.Equal(0x50, diff.GetPixel(1, 0).A);
                }
                creator.Reset(false);
                Assert.False(creator.Ready);
            }
        }

        [Fact]
        public void FineDefectsCountOnlyAsBlobsTheFilterOfTheirZoneKeepsInTheLaneOfTheBlob()
        {
            const int w = 10, h = 8;
            using (var live = new ExclusiveNativeBuffer(0, w, h, false))
            using (var min = new ExclusiveNativeBuffer(0, w, h, false))
            using (var max = new ExclusiveNativeBuffer(0, w, h, false))
            using (var zones = new ExclusiveNativeBuffer(0, w, h, false))
            using (var map = new ExclusiveNativeBuffer(0, w, h, false))
            using (var overlay = new ExclusiveNativeBuffer(0, w, h, false))
            {
                for (int i = 0; i < w * h; i++)
                {
                    int x = i % w, y = i / w;
                    // One isolated pixel at (1, 1) and a 3×3 block at columns 6–8, rows 4–6 are
                    // white. Every other pixel is 0x80, inside the 0x40–0xC0 band.
                    bool defect = (x == 1 && y == 1) || (x >= 6 && x <= 8 && y >= 4 && y <= 6);
                    Marshal.WriteInt32(live.MemoryPtr, i * 4, defect ? 0x00FFFFFF : 0x00808080);
                    Marshal.WriteInt32(min.MemoryPtr, i * 4, 0x00404040);
                    Marshal.WriteInt32(max.MemoryPtr, i * 4, 0x00C0C0C0);
                    Marshal.WriteInt32(zones.MemoryPtr, i * 4, nqFineInspection.ZoneLane);
                }
                // Lanes in reference window pixels, half an image column each: columns 0-3 and 4-9.
                var lanes = new[] { new LANEstruc { left_pos = 0, width = 2, enabled = true }, new LANEstruc { left_pos = 2, width = 3, enabled = true } };
                // At a scale of 0.5, the lane positions double in the image: lane 1 covers columns
                // 0–3 and lane 2 covers columns 4–9.
                GD.Settings.UserControlWindowScaleWidth = 0.5f;
                var results = new int[2, 3];
                var lane = new nqBlobFilter(w, h, 1) { MinBlobWidth = 3, MinBlobHeight = 3, MinBlobExclusionWidth = 2, MinBlobExclusionHeight = 2 };
                var secondary = new nqBlobFilter(w, h, 1);

                // 1 + 9 = 10 pixels fall outside the band.
                Assert.Equal(10, nqFineInspection.DetectDefects(live, 0, min, max, zones, map, overlay, lanes, 2, results));
                // The 3×3 minimum size keeps only the block and rejects the isolated pixel. The
                // secondary filter finds nothing under its `0x0000FF00` mask.
                Assert.Equal(1, lane.Process(map, 0x000000FF));
                Assert.Equal(0, secondary.Process(map, 0x0000FF00));
                Assert.Equal(1, nqFineInspection.AssignBlobs(new[] { lane, secondary }, lanes, 2, w, h, results));
                // The block lies in lane 2. The total of 9 shows that after assignment only the
                // kept blob's pixels are counted, not the 10 found before.
                Assert.Equal(9, results[1, 2]);
                Assert.Equal(9, results.Cast<int>().Sum());
            }
        }
    }
}
