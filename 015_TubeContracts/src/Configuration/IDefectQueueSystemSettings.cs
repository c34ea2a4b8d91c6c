/*
 * Settings contract for the defect queue view, with colors kept as strings, window position,
 * interval, orientation and control lengths as ints, and web range and distances as doubles. Every
 * member can be set except RepeatLength and CurrentCameraToTarget, which are read-only, so
 * consumers take those two as the implementation supplies them.
 */
namespace TubeContracts.Configuration
{
    public interface IDefectQueueSystemSettings
    {
        string RepeatColor { get; set; }
        string DefectColorWithinTargetDistance { get; set; }
        string DefectColorOutsideTargetDistance { get; set; }
        string TargetPositionColor { get; set; }
        string BackgroundColor { get; set; }
        string SelectedColor { get; set; }
        string DirectionArrowColor { get; set; }

        int LastWindowPosLeft { get; set; }
        int LastWindowPosTop { get; set; }
        int IntervalInMs { get; set; }
        double VisibleWebRange { get; set; }
        double RepeatLength { get; }
        double CurrentCameraToTarget { get; }
        int OrientationIndex { get; set; }
        int ControlLengthInWebDirection { get; set; }
        int ControlLengthInLateralDirection { get; set; }
        int FineMovementThreshold { get; set; }
        bool UsePlacementQueue { get; set; }
        int MaxRepeats { get; set; }
        bool ShowDefectOnTarget { get; set; }
    }
}
