using System;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.Signaling.Interface;
using JalbeNix.Signaling.Processing;
using JalbeNix.Signaling.Settings;
using TubeContracts.Configuration;
using TubeContracts.Hardware;

namespace TubeScan.Tests.Helpers
{
    /// <summary>
    /// Placement values in millimetres, lines and milliseconds; by default 100 lines of 1 mm make a
    /// repeat and the defect output stands 5 repeats after the camera.
    /// </summary>
    class MemoryPlacementSettings : ISettings, IPlacementSettings
    {
        public SettingsType[] Type { get; } = { SettingsType.Placement };
        public Settingsgroup Settingsgroup => Settingsgroup.Placement;
        public string Name => "Placement";
        public void Assign(object other) { }
        public int ImagesPerLane { get; set; } = 1;
        public double CameraToDefect { get; set; } = 500;
        public double CameraToTarget { get; set; }
        public double PlacementOffset { get; set; }
        public double RewinderSyncOffset { get; set; }
        public double WasteOffset { get; set; }
        public double RepeatHeight { get; set; } = 100;
        public double HoldeBeforeStop { get; set; }
        public double LineHeight { get; set; } = 1;
        public int AlarmSignalDuration_ms { get; set; } = 50;
        public int SignalDurationLines { get; set; } = 50;
        public double MaxSpeed_mpmin { get; set; }
        public double DecelTime_s { get; set; } = 1;
        public double SlowDownSpeed_mpmin { get; set; }
        public double SlowDownDistance_mm { get; set; } = 1;
        public int AlarmSignalDuration_s { get; set; }
        public int HoldBeforeStop_mm { get; set; }
        public int DefectSignalDuration_stripes { get; set; }
        public int ResumeAfterStart_mm { get; set; }
        public int StartSlowDownDistance_mm { get; set; }
        public int DefectRepeatAccumulation { get; set; }
        public bool UseBrakingCurve { get; set; }
    }

    /// <summary>
    /// Camera that reports the lines it is told to; line 0 is the start of repeat 0 unless
    /// LastInspectedRepeat says otherwise.
    /// </summary>
    class SimulatedCameraInfo : IService, ICameraInfoService
    {
        public SimulatedCameraInfo() { this.Register(); }
        public ServiceType ServiceType => ServiceType.CameraInfo;
        public event Action<long> AcquiredLine = l => { };
        public event Action<long> MachineStopped = l => { };
        public event EventHandler<CameraStripeEventArgs> CameraResumed = (s, e) => { };
        public double CurrentSpeed { get; set; }
        public (int, long) LastInspectedRepeat { get; set; } = (0, 0L);
        public long LastAcquiredLine { get; private set; }
        public void Acquire(long line) { LastAcquiredLine = line; AcquiredLine(line); }
        public void Stop() => MachineStopped(LastAcquiredLine);
    }

    /// <summary>
    /// IO control that keeps the level of each pin instead of driving a board.
    /// </summary>
    class RecordingIOControl : IService, IIOControl
    {
        private readonly object m_Lock = new object();
        private IOPins m_High;
        public RecordingIOControl() { this.Register(); }
        public ServiceType ServiceType => ServiceType.IOControl;
        public int Refreshes { get; private set; }
        public bool IsHigh(IOPins pin) { lock (m_Lock) return (m_High & pin) == pin; }
        public void Refresh(bool force = false) { lock (m_Lock) Refreshes++; }
        public void SetIO(IOPins mask, bool sendIfChanged = false) => SetIO(mask, true, sendIfChanged);
        public void SetIO(IOPins mask, bool high, bool sendIfChanged) { lock (m_Lock) m_High = high ? m_High | mask : m_High & ~mask; }
        public void ResetIO(IOPins mask, bool sendIfChanged = false) => SetIO(mask, false, sendIfChanged);
        public void SetPhysicalStripeHeight(int stripeHeightInEncoderPulses) { }
        public void ClearController() { lock (m_Lock) m_High = 0; }
    }

    static class SignalingHelpers
    {
        /// <summary>
        /// The settings adapter, queue and output context joined as Initializer.RegisterServices
        /// joins them, in an initialized registry, but without its once-per-process guard and
        /// without the camera events. The queue class is internal, so it is made by name.
        /// </summary>
        public static (ISignalQueue queue, SignalOutputContext output) Join(IPlacementSettings placement)
        {
            new SignalQueueSettingsAdapter(placement).Register();
            var queue = (ISignalQueue)Activator.CreateInstance(typeof(ISignalQueue).Assembly.GetType("JalbeNix.Signaling.Queue.SignalQueue", true));
            return (queue, new SignalOutputContext());
        }
    }
}
