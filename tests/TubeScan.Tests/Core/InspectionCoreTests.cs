using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using Brilato.Core;
using Brilato.Core.SystemQueues;
using Native;
using TubeContracts.Structs;
using Xunit;

namespace TubeScan.Tests.Core
{
    public class InspectionCoreTests
    {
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
            Assert.False(queue.Process(out on, 260, 2, -1, 0));
            Assert.True(queue.Process(out on, 270, 2, -1, 0));
            Assert.False(on);
            Assert.Equal(1, queue.ClearOldEntries(1000));
        }

        [Fact]
        public void MinMaxTemplatesWidenTheReferenceBandAndZonesLeaveOutExclusions()
        {
            using (var reference = new ExclusiveNativeBuffer(0, 4, 2, false))
            using (var min = new ExclusiveNativeBuffer(0, 4, 2, false))
            using (var max = new ExclusiveNativeBuffer(0, 4, 2, false))
            using (var zones = new ExclusiveNativeBuffer(0, 4, 2, false))
            {
                // Gray 100 with one pixel of 140 at (1, 0).
                for (int i = 0; i < 8; i++)
                    Marshal.WriteInt32(reference.MemoryPtr, i * 4, i == 1 ? 0x008C8C8C : 0x00646464);
                var inspection = new nqFineInspection(() => reference, () => min, () => max, () => zones) { Grid = 1, Tolerance = 10 };
                var result = new nqTemplateGeneratorResult();
                var lanes = new[] { new LANEstruc { left_pos = 0, width = 4, enabled = true } };
                var exclusion = new nqShape { Location = new Point(3, 0), Size = new Size(1, 2) };

                inspection.Signed_GenerateMinMaxImagesAndInspectionZones(false, true, true, new[] { exclusion }, lanes, result);

                Assert.True(result.NewMinMaxReady && result.NewInspectionZonesReady);
                Assert.Equal(90, Marshal.ReadByte(min.MemoryPtr, 3 * 4));
                Assert.Equal(150, Marshal.ReadByte(max.MemoryPtr, 2 * 4));
                Assert.Equal(110, Marshal.ReadByte(max.MemoryPtr, 3 * 4));
                Assert.Equal(nqFineInspection.ZoneLane, Marshal.ReadByte(zones.MemoryPtr, 2 * 4));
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
                Assert.False(creator.AddImage(image, Point.Empty));
                Marshal.WriteInt32(image.MemoryPtr, 4, 0x00000050);
                Assert.True(creator.AddImage(image, Point.Empty));
                using (Bitmap diff = creator.CalculateMaxDiff())
                {
                    Assert.Equal(0, diff.GetPixel(0, 0).A);
                    Assert.Equal(0x50, diff.GetPixel(1, 0).A);
                }
                creator.Reset(false);
                Assert.False(creator.Ready);
            }
        }
    }
}
