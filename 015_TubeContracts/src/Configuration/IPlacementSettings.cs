namespace TubeContracts.Configuration
{
    /// <summary>
    /// Read-only distances, offsets and timing used to place signals on the web.
    /// </summary>
    public interface IPlacementSettings
    {
        int ImagesPerLane { get; }
        double CameraToDefect { get; set; }
        double CameraToTarget { get; set; }
        double PlacementOffset { get; }
        double RewinderSyncOffset { get; }
        double WasteOffset { get; }
        double RepeatHeight { get; }
        double HoldeBeforeStop { get; }
        double LineHeight { get; }
        int AlarmSignalDuration_ms { get; }
        int SignalDurationLines { get; }
        double MaxSpeed_mpmin { get; set; }
        double DecelTime_s { get; set; }
        double SlowDownSpeed_mpmin { get; set; }
        double SlowDownDistance_mm { get; set; }

        /// <summary>
        /// The alarm signal's length in seconds (AlarmSignalDuration_ms) and the hold before a
        /// stop in whole millimetres (HoldeBeforeStop).
        /// </summary>
        int AlarmSignalDuration_s { get; set; }
        int HoldBeforeStop_mm { get; set; }

        /// <summary>
        /// Length of a defect signal, in stripes.
        /// </summary>
        int DefectSignalDuration_stripes { get; set; }

        /// <summary>
        /// Millimetres after a start before signals are given again.
        /// </summary>
        int ResumeAfterStart_mm { get; set; }

        /// <summary>
        /// Millimetres before the target at which the machine starts slowing down.
        /// </summary>
        int StartSlowDownDistance_mm { get; set; }

        /// <summary>
        /// Defective repeats in a row that make one signal.
        /// </summary>
        int DefectRepeatAccumulation { get; set; }

        /// <summary>
        /// True: the stop distance follows the measured braking curve.
        /// </summary>
        bool UseBrakingCurve { get; set; }
    }
}
