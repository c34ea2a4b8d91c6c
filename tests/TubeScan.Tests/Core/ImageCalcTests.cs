/*
 * Tests the native image routines of inspection on tiny hand-filled 32-bit buffers. These are
 * min/max template building, half-turn rotation, line copying, the repeat taken from a circular
 * ring, trigger lookup, sync LED decoding and registration. The `Set` and `Get` helpers address a
 * pixel through `ApplyOffset` from `TopLine`, so row numbers are relative to the buffer's top line
 * and may be negative.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Brilato.Core;
using Native;
using TubeTraverse;
using Xunit;

namespace TubeScan.Tests.Core
{
    public class ImageCalcTests
    {
        private static void Set(ExclusiveNativeBuffer buffer, int x, int y, byte value)
        {
            // The row is found relative to `TopLine` and scaled by `Stride`, with 4 bytes per
            // pixel. The first three channel bytes get the value and the fourth is left as it was.
            IntPtr pixel = buffer.MemoryPtr + (int)(buffer.ApplyOffset(buffer.TopLine, y) * buffer.Stride) + x * 4;
            for (int c = 0; c < 3; c++)
                Marshal.WriteByte(pixel, c, value);
        }

        private static byte Get(ExclusiveNativeBuffer buffer, int x, int y, int c = 0)
        {
            return Marshal.ReadByte(buffer.MemoryPtr + (int)(buffer.ApplyOffset(buffer.TopLine, y) * buffer.Stride) + x * 4 + c);
        }

        [Fact]
        public void MinMaxTakesEachGridCellsExtremesWidenedByTheTolerances()
        {
            using (var reference = new ExclusiveNativeBuffer(0, 4, 2, false))
            using (var min = new nqRGBBuffers(4, 2))
            using (var max = new nqRGBBuffers(4, 2))
            {
                Set(reference, 0, 0, 100);
                Set(reference, 1, 1, 120);
                Set(reference, 2, 0, 250);
                Set(reference, 3, 1, 250);
                // With 2×2 cells, the left cell holds 100, 120 and zeros, and the right cell holds
                // 250, 250 and zeros. The maxima are raised by 15, which equals 5 + 10: 120 gives
                // 135, while 250 would be 265 and is cut to 255. The minima of 0 cannot go lower
                // and stay 0.
                nqCalc.CalculateMinMaxOnCurrentBufferChannels(reference, min, max, 2, 2, 5, 5, 5, true, 10, 10, 10);

                Assert.Equal(0, Get(min.R, 1, 0));
                Assert.Equal(135, Get(max.R, 0, 1));
                Assert.Equal(0, Get(min.G, 3, 1));
                Assert.Equal(255, Get(max.B, 2, 1));
            }
        }

        [Fact]
        public void RotatedZonesTurnByHalfACircle()
        {
            using (var zones = new ExclusiveNativeBuffer(0, 3, 2, false))
            {
                Set(zones, 0, 0, 7);
                // A half turn moves (x, y) to (w−1−x, h−1−y). In this 3×2 buffer, (0, 0) goes to
                // (2, 1), and the corner it left is cleared.
                nqCalc.RotateInspectionZones(zones);
                Assert.Equal(7, Get(zones, 2, 1));
                Assert.Equal(0, Get(zones, 0, 0));
            }
        }

        [Fact]
        public void CopiedLinesLandAtTheTargetRowAndRowsOutsideAreLeftOut()
        {
            using (var source = new ExclusiveNativeBuffer(0, 2, 4, false))
            using (var target = new ExclusiveNativeBuffer(0, 2, 4, false))
            {
                for (int y = 0; y < 4; y++)
                    Set(source, 0, y, (byte)(y + 1));
                // Source rows 0 and 1 (values 1 and 2) land at target rows 2 and 3. Source rows
                // that would fall at target rows 4 and 5 lie outside the 4-row target and are not
                // written.
                target.CopyLines(source, 0, 0, 2, 4);
                Assert.Equal(new byte[] { 0, 0, 1, 2 }, new[] { Get(target, 0, 0), Get(target, 0, 1), Get(target, 0, 2), Get(target, 0, 3) });
                target.ClearUsedLines();
                Assert.Equal(0, Get(target, 0, 3));
            }
        }

        [Fact]
        public void TheReferenceKeepsItsExtraLinesAboveTheTopLine()
        {
            using (var ring = new ExclusiveNativeBuffer(0, 2, 10, true))
            using (var reference = new ExclusiveNativeBuffer(0, 2, 10, false))
            {
                for (int y = 0; y < 10; y++)
                    Set(ring, 0, y, (byte)(y + 1));
                ExclusiveNativeSnapshootBuffer repeat = ring.CreateCircularSnapShot(2, 3);
                // Values in the ring equal the row number + 1. After the copy, ring row 2 (value
                // 3) sits at physical row 0, one line above `TopLine` 1. The rows follow on from
                // there, so relative row 6 (physical 7) holds ring row 9 (value 10).
                global::TubeSystem.nqUtilities.CopyBufferNTimesLength(repeat, reference, 2, 1, 1, 2);

                Assert.Equal(1, reference.TopLine);
                Assert.Equal(3, reference.RowsInUse);
                Assert.Equal(3, Get(reference, 0, -1));
                Assert.Equal(4, Get(reference, 0, 0));
                Assert.Equal(10, Get(reference, 0, 6));
            }
        }

        [Fact]
        public void TheTriggerOfTheRepeatIsFoundAndOlderOnesAreDropped()
        {
            var triggers = new Queue<AbsLine_TopLine>(new[] { new AbsLine_TopLine { AbsLine = 50 }, new AbsLine_TopLine { AbsLine = 130 } });
            long position = 0;
            // The trigger at 50 is older and is dropped. The trigger at 130 is the one found, and
            // 130 − 100 gives the 30 returned; `position` takes the trigger's absolute line.
            Assert.Equal(30, nqTraversingCameraCode.Instance.LocateTraversingCameraSequence_lines(100, triggers, 90, 10, ref position));
            Assert.Equal(130, position);
            // Calling again finds no trigger left in the queue, and `int.MaxValue` marks that
            // nothing was found.
            Assert.Equal(int.MaxValue, nqTraversingCameraCode.Instance.LocateTraversingCameraSequence_lines(100, triggers, 90, 10, ref position));
        }

        [Fact]
        public void SyncLedCodeHasABitPerBrightLedAndFailsForALedOutsideTheStripe()
        {
            using (var stripe = new ExclusiveNativeBuffer(0, 8, 4, false))
            {
                Set(stripe, 1, 2, 200);
                Set(stripe, 6, 1, 200);
                var code = nqTraversingCameraCode.Instance;
                var thresholds = new byte[] { 100, 100 };
                // Each LED is read at its x on a common row plus its own y offset, and a bright
                // LED sets its bit (LED i gives bit i). LED 0 is lit on row 2 and LED 1 on row 1.
                // With offsets 0 and 0, only bit 0 is set (1). With offset −1 for LED 1, both bits
                // are set (3). An x of 9 outside the 8-pixel stripe gives −1.
                Assert.Equal(1, code.ReadTraversingCameraSyncLedsState(8, false, false, stripe.MemoryPtr, new[] { 1, 6 }, new[] { 0, 0 }, thresholds, 4));
                Assert.Equal(3, code.ReadTraversingCameraSyncLedsState(8, false, false, stripe.MemoryPtr, new[] { 1, 6 }, new[] { 0, -1 }, thresholds, 4));
                Assert.Equal(-1, code.ReadTraversingCameraSyncLedsState(8, false, false, stripe.MemoryPtr, new[] { 1, 9 }, new[] { 0, 0 }, thresholds, 4));
            }
        }

        [Fact]
        public void RegistrationFindsTheShiftOfTheReferencePattern()
        {
            var reference = new[] { 0, 0, 0, 10, 50, 20, 0, 0, 0 };
            var live = new[] { 0, 0, 0, 0, 0, 10, 50, 20, 0 };
            // 36 bytes hold the nine 4-byte ints of each profile.
            IntPtr r = Marshal.AllocHGlobal(36), l = Marshal.AllocHGlobal(36);
            try
            {
                Marshal.Copy(reference, 0, r, 9);
                Marshal.Copy(live, 0, l, 9);
                int shift = 0;
                // The peak sits at index 4 in the reference and at index 6 in the live profile.
                // The shift is therefore 2, and the shapes match fully, giving a score of 1.0.
                Assert.Equal(1.0, nqTraversingCameraCode.Instance.ComputeTraversingCameraRegistration(r, l, 5, 9, ref shift), 6);
                Assert.Equal(2, shift);
            }
            finally
            {
                Marshal.FreeHGlobal(r);
                Marshal.FreeHGlobal(l);
            }
        }
    }
}
