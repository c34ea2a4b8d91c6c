namespace TubeContracts.Configuration
{
    /// <summary>
    /// Read-only distances, offsets and timing used to place signals on the web.
    /// </summary>
    public interface IPlacementSettings
    {
        int ImagesPerLane { get; }
        double CameraToDefect { get; }
        double CameraToTarget { get; }
        double PlacementOffset { get; }
        double RewinderSyncOffset { get; }
        double WasteOffset { get; }
        double RepeatHeight { get; }
        double HoldeBeforeStop { get; }
        double LineHeight { get; }
        int AlarmSignalDuration_ms { get; }
        int SignalDurationLines { get; }
        double MaxSpeed_mpmin { get; }
        double DecelTime_s { get; }
        double SlowDownSpeed_mpmin { get; }
        double SlowDownDistance_mm { get; }
    }
}
