namespace TubeRecorder
{
    /// <summary>
    /// The event tracks of a roll below its lanes (track numbers from 1, as
    /// DefectFileService.AddTrackEvent takes them).
    /// </summary>
    public enum TrackEvents
    {
        /// <summary>
        /// Repeats in which the distance monitoring found a measurement defect.
        /// </summary>
        MonitoringOn = 1
    }
}
