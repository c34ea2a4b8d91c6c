using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;

namespace Brilato.Core.SystemSettings
{
    /// <summary>
    /// The graphical defect queue (GD.SystemSettings.DefectQueueConfiguration): its colours (WPF
    /// colour names), where its window stood, how often it is drawn, how much of the web it shows
    /// (mm) and how the defects are moved to the target. The repeat length and the distance from
    /// the camera to the target are those of the loaded job and the placement settings.
    /// </summary>
    public class DefectQueueConfiguration : IDefectQueueSystemSettings
    {
        public string RepeatColor { get; set; } = "LightGray";
        public string DefectColorWithinTargetDistance { get; set; } = "Red";
        public string DefectColorOutsideTargetDistance { get; set; } = "Orange";
        public string TargetPositionColor { get; set; } = "Blue";
        public string BackgroundColor { get; set; } = "White";
        public string SelectedColor { get; set; } = "Yellow";
        public string DirectionArrowColor { get; set; } = "Black";

        public int LastWindowPosLeft { get; set; }
        public int LastWindowPosTop { get; set; }

        /// <summary>
        /// Milliseconds between two drawings of the queue.
        /// </summary>
        public int IntervalInMs { get; set; } = 200;

        /// <summary>
        /// Millimetres of web the queue shows.
        /// </summary>
        public double VisibleWebRange { get; set; } = 5000;

        /// <summary>
        /// Repeat height of the loaded job in mm.
        /// </summary>
        public double RepeatLength => GD.Settings.PhysicalRepeatHeight_mm;

        /// <summary>
        /// Distance from the camera to the target in mm (the placement settings; 0 while none are
        /// registered).
        /// </summary>
        public double CurrentCameraToTarget => (ServiceExtensions.Settings?[SettingsType.Placement] as IPlacementSettings)?.CameraToTarget ?? 0.0;

        /// <summary>
        /// Quarter turns the queue is drawn turned by (0 to 3).
        /// </summary>
        public int OrientationIndex { get; set; }

        /// <summary>
        /// Size of the queue's control in pixels, along and across the web.
        /// </summary>
        public int ControlLengthInWebDirection { get; set; } = 600;
        public int ControlLengthInLateralDirection { get; set; } = 120;

        /// <summary>
        /// Millimetres from the target within which a defect is moved to slowly.
        /// </summary>
        public int FineMovementThreshold { get; set; } = 50;

        /// <summary>
        /// The placement queue (the defects to move to) is used instead of the defect list.
        /// </summary>
        public bool UsePlacementQueue { get; set; }

        /// <summary>
        /// Most repeats the queue shows.
        /// </summary>
        public int MaxRepeats { get; set; } = 10;

        /// <summary>
        /// A defect that reached the target is shown until the next one is chosen.
        /// </summary>
        public bool ShowDefectOnTarget { get; set; }
    }
}
