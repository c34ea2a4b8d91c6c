/*
 * Drives the signal queue and signal output through in-memory placement settings, a simulated
 * camera and a recording I/O control, and checks which pins are high at which camera line. Signals
 * are created for a repeat and an image and then queued. They are processed either by the camera
 * acquiring lines or by calling Process directly with a line count. Each registered strategy pairs
 * a signal type with an output behaviour and a pin layout. The constructor clears the registry and
 * then puts the placement settings, camera and I/O control in place before any test initializes
 * the registry.
 */
using System;
using JalbeNix.ServiceRegistry;
using JalbeNix.Signaling.Interface;
using JalbeNix.Signaling.Processing;
using JalbeNix.Signaling.Settings;
using TubeContracts.Enums;
using TubeContracts.Hardware;
using TubeScan.Tests.Helpers;
using Xunit;

namespace TubeScan.Tests.Signaling
{
    /// <summary>
    /// 100 camera lines make a repeat; the defect output stands 5 repeats (500 mm) after the
    /// camera, so a signal at web position 3.0 reaches it at line 800 and lasts 50 lines.
    /// </summary>
    public class SignalingTests : IDisposable
    {
        /// <summary>
        /// Tests change these values before they call Join or build the adapter.
        /// </summary>
        private readonly MemoryPlacementSettings m_Placement = new MemoryPlacementSettings();
        private readonly SimulatedCameraInfo m_Camera;
        private readonly RecordingIOControl m_IO;

        public SignalingTests()
        {
            ServiceExtensions.Services.Uninitialize();
            new MemorySettingsService().Add(m_Placement);
            m_Camera = new SimulatedCameraInfo();
            m_IO = new RecordingIOControl();
        }

        public void Dispose()
        {
            ServiceExtensions.Services.Uninitialize();
        }

        /// <summary>
        /// Initializes the registry and returns the queue and output that SignalingHelpers.Join
        /// wires to the placement settings.
        /// </summary>
        private (ISignalQueue queue, SignalOutputContext output) Join()
        {
            Assert.True(ServiceExtensions.Services.Initialize());
            return SignalingHelpers.Join(m_Placement);
        }

        /// <summary>
        /// The only test that calls Initializer.RegisterServices: it joins the services once per
        /// process.
        /// </summary>
        [Fact]
        public void PlacementSignalSetsItsPinWhenTheCountedLineReachesItAndItsStrategyResetsIt()
        {
            Assert.True(ServiceExtensions.Services.Initialize());
            // This registers the queue and output, which are then fetched by service type.
            Initializer.RegisterServices();
            var queue = ServiceExtensions.Services[ServiceType.SignalQueue] as ISignalQueue;
            var output = ServiceExtensions.Services[ServiceType.SignalOutput] as ISignalOutput;
            // Defect signals use the DefectFound behaviour on the single defect pin.
            output.RegisterStrategy(SignalTypes.Defect, SignalOutputStrategies.DefectFound, IOStrategies.DefectPin);
            // The last image of repeat 2 ends at web position 3.0.
            queue.Add(queue.CreateSignal(2, 1, SignalTypes.Defect));

            m_Camera.Acquire(700);
            Assert.False(m_IO.IsHigh(IOPins.Defect));
            m_Camera.Acquire(810);
            Assert.True(m_IO.IsHigh(IOPins.Defect));
            m_Camera.Acquire(900);
            Assert.False(m_IO.IsHigh(IOPins.Defect));
            Assert.Equal(0, queue.Count);
            // Each Acquire call gave exactly one output refresh.
            Assert.Equal(3, m_IO.Refreshes);
        }

        [Fact]
        public void MachineStopDropsThePassedSignalsKeepsTheOnesAheadAndResetsThePins()
        {
            // One repeat is held back before a stop.
            m_Placement.HoldeBeforeStop = 100;
            var (queue, output) = Join();
            output.RegisterStrategy(SignalTypes.Defect, SignalOutputStrategies.DefectFound, IOStrategies.DefectPin);
            queue.Add(queue.CreateSignal(2, 1, SignalTypes.Defect));
            // The signals end at positions 3.0 and 8.0.
            queue.Add(queue.CreateSignal(7, 1, SignalTypes.Defect));
            output.Process(810);
            Assert.True(m_IO.IsHigh(IOPins.Defect));

            // Camera at 8.5, one repeat held back: signals up to 7.5 are dropped.
            output.ProcessMachineStop(850);

            // The stop resets the defect pin.
            Assert.False(m_IO.IsHigh(IOPins.Defect));
            // Only the repeat 7 signal remains, because its end at 8.0 lies beyond the 7.5 limit.
            var left = Assert.Single(queue.GetSignals(0, 100));
            Assert.Equal(7, left.Repeat);
        }

        /// <summary>
        /// The alarm timer resets the pin on a timer thread, which sees a registry of its own in
        /// tests; so only the setting is checked here.
        /// </summary>
        [Fact]
        public void AlarmPinIsSetAsSoonAsTheCameraReachesTheSignals()
        {
            var (queue, output) = Join();
            output.RegisterStrategy(SignalTypes.Defect, SignalOutputStrategies.Alarm, IOStrategies.DefectPin);
            queue.Add(queue.CreateSignal(2, 1, SignalTypes.Defect));
            // Two identical signals are queued; both leave the queue once the alarm is set.
            queue.Add(queue.CreateSignal(2, 1, SignalTypes.Defect));

            output.Process(290);
            Assert.False(m_IO.IsHigh(IOPins.Defect));
            output.Process(310);
            Assert.True(m_IO.IsHigh(IOPins.Defect));
            Assert.Equal(0, queue.Count);
        }

        [Fact]
        public void FourLaneOutputSetsOnePinPerDefectiveLane()
        {
            var (queue, output) = Join();
            output.RegisterStrategy(SignalTypes.Defect, SignalOutputStrategies.DefectFound, IOStrategies.FourLanes);
            var signal = queue.CreateSignal(2, 1, SignalTypes.Defect);
            // Bits 0 and 2 mark the first and third lanes, which map to Q1 and Q3.
            signal.LaneMask = 0b0101;
            queue.Add(signal);

            output.Process(810);
            Assert.True(m_IO.IsHigh(IOPins.Q1));
            Assert.False(m_IO.IsHigh(IOPins.Q2));
            Assert.True(m_IO.IsHigh(IOPins.Q3));
            Assert.False(m_IO.IsHigh(IOPins.Q4));

            // Once the window has passed, the lane pins are reset.
            output.Process(900);
            Assert.False(m_IO.IsHigh(IOPins.Q1) || m_IO.IsHigh(IOPins.Q3));
        }

        [Fact]
        public void SixLaneOutputShowsLanesOneToThreeFirstAndFourToSixThen()
        {
            // The 100-line window is split into two halves of 50 lines, one half for each group of
            // three lanes.
            m_Placement.SignalDurationLines = 100;
            var (queue, output) = Join();
            output.RegisterStrategy(SignalTypes.Defect, SignalOutputStrategies.DefectFound, IOStrategies.SixLanes);
            var signal = queue.CreateSignal(2, 1, SignalTypes.Defect);
            // The mask marks zero-based lanes 1 and 3. Lane 1 is the middle pin of the first half,
            // and lane 3 is the first pin of the second half.
            signal.LaneMask = 0b001010;
            queue.Add(signal);

            // First half: lanes 0, 1, 2 on Lane4_5, Lane3_6, Lane2_7, with Lane1_3 set.
            output.Process(825);
            Assert.True(m_IO.IsHigh(IOPins.Lane1_3));
            Assert.False(m_IO.IsHigh(IOPins.Lane4_5));
            Assert.True(m_IO.IsHigh(IOPins.Lane3_6));
            Assert.False(m_IO.IsHigh(IOPins.Lane2_7));

            // Second half: lanes 3, 4, 5 on the same pins, Lane1_3 cleared.
            output.Process(875);
            Assert.False(m_IO.IsHigh(IOPins.Lane1_3));
            Assert.True(m_IO.IsHigh(IOPins.Lane4_5));
            Assert.False(m_IO.IsHigh(IOPins.Lane3_6));
            Assert.False(m_IO.IsHigh(IOPins.Lane2_7));
        }

        [Fact]
        public void SkippedRepeatIsNotSignalledButLeavesTheQueue()
        {
            var (queue, output) = Join();
            output.RegisterStrategy(SignalTypes.Defect, SignalOutputStrategies.DefectFound, IOStrategies.DefectPin);
            queue.Add(queue.CreateSignal(2, 1, SignalTypes.Defect));
            queue.Add(queue.CreateSignal(4, 1, SignalTypes.Defect));
            // Repeat 2 is marked as skipped.
            queue.Skip(2, true);

            output.Process(810);
            // The skipped signal leaves the queue at its line without setting the pin; the repeat
            // 4 signal remains.
            Assert.False(m_IO.IsHigh(IOPins.Defect));
            Assert.Equal(1, queue.Count);

            output.Process(1010);
            Assert.True(m_IO.IsHigh(IOPins.Defect));
        }

        [Fact]
        public void SignalOfOneTypeSetsOnlyThePinOfItsStrategy()
        {
            var (queue, output) = Join();
            output.RegisterStrategy(SignalTypes.Defect, SignalOutputStrategies.DefectFound, IOStrategies.DefectPin);
            // QLink signals get their own final-stop strategy and pin, which a defect signal does
            // not touch.
            output.RegisterStrategy(SignalTypes.QLink, SignalOutputStrategies.FinalStop, IOStrategies.FinalStopPin);
            queue.Add(queue.CreateSignal(2, 1, SignalTypes.Defect));

            output.Process(810);
            Assert.True(m_IO.IsHigh(IOPins.Defect));
            Assert.False(m_IO.IsHigh(IOPins.FinalStop));
            // The defect signal stays queued while its window is open and leaves once the window
            // has passed.
            Assert.Equal(1, queue.Count);

            output.Process(900);
            Assert.Equal(0, queue.Count);
        }

        [Fact]
        public void WithoutStrategiesQueuedSignalsAreDropped()
        {
            var (queue, output) = Join();
            queue.Add(queue.CreateSignal(2, 1, SignalTypes.Defect));

            output.Process(100);

            Assert.Equal(0, queue.Count);
        }

        [Fact]
        public void SignalPositionsFollowTheImageAndTheWasteOffset()
        {
            m_Placement.ImagesPerLane = 4;
            m_Placement.WasteOffset = 50;
            var (queue, output) = Join();

            // With 4 images per lane, image 1 of repeat 2 ends a quarter of the way in: 2 + 1/4 =
            // 2.25.
            Assert.Equal(2.25, queue.CreateSignal(2, 1, SignalTypes.Defect).StopPosition);
            // Images outside 1 to ImagesPerLane are taken as the last one.
            Assert.Equal(3.0, queue.CreateSignal(2, 0, SignalTypes.Defect).StopPosition);
            var waste = queue.CreateSignal(2, 4, SignalTypes.QLinkWaste);
            // For a waste signal, the signal position is the image's end (2 + 4/4 = 3.0). The stop
            // position adds the waste offset of 50 mm, which is half a repeat at 100 mm per
            // repeat, giving 3.5.
            Assert.Equal(3.0, waste.SignalPosition);
            Assert.Equal(3.5, waste.StopPosition);
        }

        [Fact]
        public void PlacementDistancesAndCameraLinesAreTurnedIntoRepeats()
        {
            m_Camera.LastInspectedRepeat = (10, 5000L);
            m_Camera.CurrentSpeed = 2;
            m_Placement.MaxSpeed_mpmin = 120;
            m_Placement.DecelTime_s = 2;
            m_Placement.SlowDownSpeed_mpmin = 60;
            m_Placement.SlowDownDistance_mm = 500;
            Assert.True(ServiceExtensions.Services.Initialize());
            var adapter = new SignalQueueSettingsAdapter(m_Placement);

            Assert.Equal(10.5, adapter.CameraLineToRepeat(5050));
            // The signal lasts 50 lines, which is half a repeat.
            Assert.Equal(0.5, adapter.SignalDurationRepeats);
            // Braking from 2 m/s at 1 m/s² takes 2 m; the final stop starts at the slow-down speed.
            Assert.Equal(20, adapter.SlowDownDistanceRepeats, 6);
            // From 60 m/min (1 m/s) at 1 m/s², the stop takes 0.5 m, which is 5 repeats of 100 mm.
            Assert.Equal(5, adapter.FinalStopDistanceRepeats, 6);
            // The default distance is the 500 mm to the output, 5 repeats.
            Assert.Equal(5, adapter.DistanceToDefectRepeats);
            m_Placement.CameraToTarget = 1000;
            m_Placement.PlacementOffset = 20;
            // 5.1 repeats is 510 mm at 100 mm per repeat.
            Assert.Equal(5.1, adapter.DistanceToDefectRepeats, 6);
            m_Placement.CameraToDefect = 0;
            // A CameraToDefect of 0 gives 0, even though the target and offset are still set.
            Assert.Equal(0, adapter.DistanceToDefectRepeats);
            m_Placement.SlowDownSpeed_mpmin = 0;
            // Without a slow-down speed, the final stop distance is 0.
            Assert.Equal(0, adapter.FinalStopDistanceRepeats);
        }
    }
}
