/*
 * Tests RollCounterService, which counts the current roll's inspected and not-inspected repeats,
 * labels, images and measurement defects, and keeps the previous roll after Swap. Each test
 * registers in-memory settings in an empty registry, then creates the counter and initializes the
 * registry, so a setting changed before that shapes the counter. AddRepeat turns (image, lane)
 * pairs into the result grid that AddInspectedRepeat reads.
 */
using System;
using System.Linq;
using JalbeNix.RollCounter;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeContracts.Inspection;
using TubeScan.Tests.Helpers;
using Xunit;

namespace TubeScan.Tests.RollCounter
{
    /// <summary>
    /// A web of 3 lanes with 2 images per lane and repeat.
    /// </summary>
    public class RollCounterServiceTests : IDisposable
    {
        private readonly MemorySettingsService m_Settings;
        private readonly MemoryRollSettings m_Roll = new MemoryRollSettings { NumberOfLanes = 3, ImagesPerLane = 2, MaxRepeatsPerRoll = 10 };
        private readonly MemoryRollCounterSettings m_Counting = new MemoryRollCounterSettings();

        private static readonly bool[] AllLanesOn = { true, true, true };
        /// <summary>
        /// Zone 0 is off by 0.4 mm and out of tolerance; zone 1 has no result, which
        /// GetMeasurementDefects reports as NaN.
        /// </summary>
        private static readonly IMeasurementResult[] OneZoneOutOfTolerance =
        {
            new FixedMeasurementResult { DifferenceInMillimeter = 0.4, MeasurementError = MeasurementFailure.OutOfTolerance },
            null
        };

        public RollCounterServiceTests()
        {
            ServiceExtensions.Services.Uninitialize();
            m_Settings = new MemorySettingsService();
            m_Settings.Add(m_Roll);
            m_Settings.Add(m_Counting);
            m_Settings.Add(new MemoryDistanceMonitoringSettings());
        }

        public void Dispose()
        {
            ServiceExtensions.Services.Uninitialize();
        }

        private static IRollCounterWriteService StartCounter()
        {
            var counter = new RollCounterService();
            Assert.True(ServiceExtensions.Services.Initialize());
            return counter;
        }

        /// <summary>
        /// An inspected repeat with all lanes on and a defect of the given size in each (image, lane).
        /// </summary>
        private static bool AddRepeat(IRollCounterWriteService counter, LaneDefectSize size, params (int image, int lane)[] defects)
        {
            // Two images by four columns: column 0 stays empty and lane n is column n + 1, so (1,
            // 2) marks lane 2 of image 1.
            var results = new int[2, 4];
            foreach (var (image, lane) in defects)
            {
                results[image, lane + 1] = 1;
            }
            // The lane mask written back is discarded; only the counter's returned flag is passed
            // on.
            uint laneMask = 0;
            return counter.AddInspectedRepeat(results, AllLanesOn, ref laneMask, new bool[2], new[] { size, size, size });
        }

        [Fact]
        public void CounterRegistersItselfAndCountsRepeatsLabelsAndRollsOfTheInspection()
        {
            var counter = new RollCounterService();
            Assert.True(ServiceExtensions.Services.Initialize());
            var read = ServiceExtensions.Services[ServiceType.RollCounterReadService] as IRollCounterReadService;
            Assert.Same(counter, read);

            // Lane 1 has a medium defect in image 0; lane 2 is switched off.
            var results = new int[2, 4];
            results[0, 2] = 1;
            // The mask starts with every bit set, and only lane 1's bit is left, which shows it is
            // overwritten, not added to.
            uint laneMask = 0xFF;
            var imageLines = new bool[] { false, true };
            var sizes = new[] { LaneDefectSize.None, LaneDefectSize.Medium, LaneDefectSize.None };
            Assert.True(counter.AddInspectedRepeat(results, new[] { true, true, false }, ref laneMask, imageLines, sizes));
            Assert.Equal(0b010u, laneMask);
            Assert.Equal(new[] { true, false }, imageLines);
            Assert.False(counter.AddInspectedRepeat(new int[2, 4], AllLanesOn, ref laneMask, imageLines, sizes));
            Assert.Equal(0u, laneMask);
            counter.AddNotInspectedRepeat(AllLanesOn);

            // Three repeats of 3 lanes and 2 images make 18 images and 9 labels; RepeatIndex is
            // the zero-based index of the last repeat.
            Assert.Equal(3, read.RepeatCount);
            Assert.Equal(2, read.RepeatIndex);
            Assert.Equal(18, read.ImageCount);
            Assert.Equal(9, read.GetLabelCount(-1));
            Assert.Equal(1, read.DefectiveRepeatCount);
            Assert.Equal(1, read.DefectiveImageCount);
            // The two repeats without a defect are good, the not-inspected one included; lane 1
            // has 6 images, one defective, which leaves 5.
            Assert.Equal(2, read.GetGoodRepeatCount(false, LaneDefectSize.Small, -1));
            Assert.Equal(5, read.GetGoodImageCountOfLane(1, false, LaneDefectSize.Small, -1));
            Assert.Equal(1, read.NotInspectedRepeats);
            // Lane 2 of the first repeat and all of the third.
            Assert.Equal(8, read.NotInspectedImageCount);
            Assert.False(read.LastRepeatInspected);
            Assert.Equal(new[] { (0, 1, LaneDefectSize.Medium) }, read.GetDefects(null, -1));
            var off = Assert.Single(read.GetNotInspectedIntervals(-1));
            // Repeat 2 alone was not inspected; lane 2 was also off in repeat 0, so its intervals
            // start at 0 and 2.
            Assert.Equal((2, 2), (off.Start, off.Stop));
            Assert.Equal(new[] { 0, 2 }, read.GetNotInspectedLaneIntervals(2, -1).Select(i => i.Start));

            int roll = read.GetRollNumber(true);
            // Swap keeps the counted roll as the previous one, under GetCounter(false), and starts
            // an empty current roll with a higher number.
            counter.Swap();

            Assert.Equal(0, read.RepeatCount);
            Assert.Equal(0, read.ImageCount);
            Assert.Equal(3, read.GetCounter(false).GetRepeatCount());
            Assert.Equal(roll, read.GetRollNumber(false));
            Assert.True(read.GetRollNumber(true) > roll);
        }

        [Fact]
        public void WithoutItsSettingsTheCounterStaysUninitializedUntilTheyCome()
        {
            // Without the counting settings the counter cannot start, and the registry hides it
            // until a later Initialize finds them.
            m_Settings.Remove(m_Counting);
            var counter = new RollCounterService();

            Assert.False(ServiceExtensions.Services.Initialize());
            Assert.Null(ServiceExtensions.Services[ServiceType.RollCounter]);

            m_Settings.Add(m_Counting);
            Assert.True(ServiceExtensions.Services.Initialize());
            Assert.Same(counter, ServiceExtensions.Services[ServiceType.RollCounter]);
        }

        [Fact]
        public void ChangedCountingRulesRecountTheStoredRepeats()
        {
            var counter = StartCounter();
            counter.AddNotInspectedRepeat(AllLanesOn);
            AddRepeat(counter, LaneDefectSize.Medium, (1, 2));
            Assert.Equal(1, counter.DefectiveRepeatCount);
            // Rules other than the counted ones are answered from the stored repeats.
            Assert.Equal(0, counter.GetDefectiveImageCount(false, LaneDefectSize.Large, -1));
            // With not-inspected repeats counted at the Small threshold, the 6 images of that
            // repeat plus the one medium defect make 7; at Large the medium defect does not count.
            Assert.Equal(7, counter.GetDefectiveImageCount(true, LaneDefectSize.Small, -1));

            m_Counting.CountNotInspectedAsDefect = true;
            m_Counting.RaisePropertyChanged(nameof(IRollCounterSettings.CountNotInspectedAsDefect));

            // After the notification the counter's totals follow the new rule: both repeats and
            // all 7 images are defective, so no repeat is good.
            Assert.Equal(2, counter.DefectiveRepeatCount);
            Assert.Equal(7, counter.DefectiveImageCount);
            Assert.Equal(0, counter.GetGoodRepeatCount(true, LaneDefectSize.Small, -1));
        }

        [Fact]
        public void MeasurementDefectMakesARepeatDefectiveOnlyOnce()
        {
            m_Counting.CountMeasurmentAsDefect = true;
            var counter = StartCounter();
            Assert.True(AddRepeat(counter, LaneDefectSize.Small, (0, 0)));
            Assert.False(AddRepeat(counter, LaneDefectSize.Small));

            // Repeat 0 was already defective and repeat 1 becomes defective once, which gives 2
            // defective repeats against 3 measurement defects.
            counter.AddMeasurementResults(OneZoneOutOfTolerance, 0);
            counter.AddMeasurementResults(OneZoneOutOfTolerance, 1);
            counter.AddMeasurementResults(OneZoneOutOfTolerance, 1);

            Assert.Equal(2, counter.DefectiveRepeatCount);
            Assert.Equal(3, counter.MeasurementDefectCount);
            var zones = counter.GetMeasurementDefects(1);
            Assert.Equal((0.4, (int)MeasurementFailure.OutOfTolerance), zones[0]);
            Assert.True(double.IsNaN(zones[1].measuredDistance));
            // Repeat 2 was never added, so it has no measurement data.
            Assert.Null(counter.GetMeasurementDefects(2));

            // A recount from the stored repeats comes to the same number.
            m_Counting.RaisePropertyChanged(nameof(IRollCounterSettings.CountMeasurmentAsDefect));
            Assert.Equal(2, counter.DefectiveRepeatCount);
        }

        [Fact]
        public void ReusedRepeatsOfANewRollCarryNoMeasurementsOfAnOldOne()
        {
            m_Counting.CountMeasurmentAsDefect = true;
            var counter = StartCounter();
            AddRepeat(counter, LaneDefectSize.Small);
            counter.AddMeasurementResults(OneZoneOutOfTolerance, 0);
            Assert.Equal(1, counter.DefectiveRepeatCount);

            // The second swap makes the first store the current roll again, emptied.
            counter.Swap();
            counter.Swap();
            AddRepeat(counter, LaneDefectSize.Small);

            // The reused repeat 0 carries nothing of the old roll's measurement under any rule,
            // and its first zone reads reticleId 0.
            Assert.Equal(0, counter.MeasurementDefectCount);
            Assert.Equal(0, counter.DefectiveRepeatCount);
            Assert.Equal(0, counter.GetDefectiveRepeatCount(false, LaneDefectSize.Large, -1));
            Assert.Equal(0, counter.GetMeasurementDefects(0)[0].reticleId);
        }

        [Fact]
        public void FullRollStoresAndCountsNoFurtherRepeats()
        {
            m_Roll.MaxRepeatsPerRoll = 1;
            var counter = StartCounter();
            // The single allowed repeat is stored; later repeats, defective or not inspected, are
            // dropped uncounted.
            Assert.False(AddRepeat(counter, LaneDefectSize.Small));

            Assert.False(AddRepeat(counter, LaneDefectSize.Large, (0, 0)));
            counter.AddNotInspectedRepeat(AllLanesOn);

            Assert.Equal(1, counter.RepeatCount);
            Assert.Equal(6, counter.ImageCount);
            Assert.Equal(0, counter.DefectiveRepeatCount);
            Assert.Equal(0, counter.NotInspectedRepeats);
        }
    }
}
