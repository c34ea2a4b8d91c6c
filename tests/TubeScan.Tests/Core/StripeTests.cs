/*
 * Tests how camera stripes land in the circular ring buffer, how arriving stripes add to the line
 * statistics, and how the repeat height in camera lines follows from the physical height and the
 * scan mode's compensation. Both helpers address raw rows from the start of memory, with no top
 * line offset.
 */
using System;
using System.Runtime.InteropServices;
using Brilato.Core;
using Native;
using Xunit;

namespace TubeScan.Tests.Core
{
    /// <summary>
    /// The stripes of production on their way into the ring buffer: where they land, the lines
    /// they count and the repeat the data processing takes from the ring.
    /// </summary>
    [Collection("nqDirectory")]
    public class StripeTests
    {
        private static void Fill(ExclusiveNativeBuffer buffer, byte value)
        {
            // Writes every byte of every row, padding included, since the count is `Stride` ×
            // `Height`.
            for (int i = 0; i < buffer.Stride * buffer.Height; i++)
                Marshal.WriteByte(buffer.MemoryPtr, i, value);
        }

        private static byte Get(ExclusiveNativeBuffer buffer, int x, int y)
        {
            // Reads byte 0 of pixel (x, y) from the raw row y.
            return Marshal.ReadByte(buffer.MemoryPtr + y * buffer.Stride + x * 4);
        }

        /// <summary>
        /// The camera thread stores into a snapshot of the whole ring (TubeScanMain.7.cs) from
        /// stripe memories of 400 rows: each camera's stripe lands at its own top line.
        /// </summary>
        [Fact]
        public void EachCamerasStripeLandsAtItsTopLineAndTheRowsAfterItStay()
        {
            // The ring holds three stripe heights, enough for the second stripe starting at one
            // stripe height.
            int height = GD.Settings.CameraStripeHeight_lines;
            using (var ring = new ExclusiveNativeBuffer(0, 4, 3 * height, true))
            using (var first = new ExclusiveNativeBuffer(0, 2, 400, false))
            using (var second = new ExclusiveNativeBuffer(0, 2, 400, false))
            {
                Fill(ring, 0x11);
                Fill(first, 0xAA);
                Fill(second, 0xBB);
                ExclusiveNativeSnapshootBuffer snapshot = ring.CreateCircularSnapShot(0L, ring.Height);

                // Each camera's stripe is copied side by side into the ring. The first camera's 2
                // columns land at columns 0–1 from its top line of height/2, and the second
                // camera's land at columns 2–3 from its top line of height.
                nqImaging.CopyStripes(snapshot, new long[] { height / 2, height }, new[] { first.MemoryPtr, second.MemoryPtr }, false);

                // The first stripe fills exactly one stripe height from height/2. The row before
                // it and the row after it keep the 0x11 fill.
                Assert.Equal(new byte[] { 0x11, 0xAA, 0xAA, 0x11 }, new[] { Get(ring, 0, height / 2 - 1), Get(ring, 0, height / 2), Get(ring, 1, height / 2 + height - 1), Get(ring, 0, height / 2 + height) });
                Assert.Equal(new byte[] { 0x11, 0xBB, 0x11 }, new[] { Get(ring, 2, height - 1), Get(ring, 3, 2 * height - 1), Get(ring, 2, 2 * height) });
            }
        }

        [Fact]
        public void AStripeCountsItsStripeHeightForItselfAndEachMissedTrigger()
        {
            var lines = new int[1];
            long before = GD.Statistic.AccumulatedLines0;

            // Two triggers were missed, so this stripe counts for itself and the two missed ones.
            GD.Statistic.NewStripeArrived(new[] { 2 }, 0, lines, 1);

            // 1 + 2 missed triggers give 3 stripe heights.
            Assert.Equal(3 * GD.Settings.CameraStripeHeight_lines, lines[0]);
            Assert.Equal(before + lines[0], GD.Statistic.AccumulatedLines0);
        }

        [Fact]
        public void ARepeatHasTheCameraLinesOfItsHeightAfterTheScanModesCompensation()
        {
            nqUserSettings saved = GD.Settings;
            try
            {
                // Replaces the global settings with fresh ones. The `finally` below restores them
                // so that other tests keep theirs.
                GD.Settings = new nqUserSettings { PhysicalRepeatHeight_mm = 150 };
                Assert.Equal((int)Math.Round(150 / GD.Settings.CameraResolution_mm), GD.Settings.CameraRepeatHeightCorrected_lines);

                GD.Settings.ScanModeInspectionSetting.HeightCompensationFactor = 1.02;

                // A factor of 1.02 turns 150 mm into 153 mm before dividing by the camera
                // resolution and rounding.
                Assert.Equal((int)Math.Round(153 / GD.Settings.CameraResolution_mm), GD.Settings.CameraRepeatHeightCorrected_lines);
            }
            finally
            {
                GD.Settings = saved;
            }
        }
    }
}
