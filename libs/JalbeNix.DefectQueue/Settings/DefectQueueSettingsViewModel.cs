/*
 * Exposes the defect queue configuration to a bindable settings view. Every getter reads the
 * current configuration object. Every setter clamps the value, stores it and raises a change
 * notification. Close only raises CloseRequested for whoever owns the window.
 */
using System;
using Brilato.Core;
using TubeContracts.Configuration;
using TubeContracts.MVVM;
using TubeContracts.Pattern;

namespace JalbeNix.DefectQueue.Settings
{
    /// <summary>
    /// The settings of the graphical defect queue (GD.SystemSettings.DefectQueueConfiguration) as
    /// the settings window shows them: each property reads and writes the configuration at once;
    /// the values are kept within their ranges (orientation 0 to 3, at least one repeat, an
    /// interval of at least 20 ms, no negative lengths).
    /// </summary>
    public class DefectQueueSettingsViewModel : NotifyPropertyChanged, IViewModelBase
    {
        /// <summary>
        /// Called on every access rather than held once, so a configuration object replaced
        /// elsewhere is used by the next read or write.
        /// </summary>
        private readonly Func<IDefectQueueSystemSettings> m_Settings;

        public DefectQueueSettingsViewModel()
            : this(() => GD.SystemSettings.DefectQueueConfiguration)
        {
        }

        /// <param name="settings">Gives the configuration edited (looked up on every access).</param>
        public DefectQueueSettingsViewModel(Func<IDefectQueueSystemSettings> settings)
        {
            m_Settings = settings;
        }

        public string Title => "Defect queue";

        /// <summary>
        /// Starts with an empty handler, so Close never meets a null event even with no subscriber.
        /// </summary>
        public event Action CloseRequested = () => { };

        private IDefectQueueSystemSettings Settings => m_Settings();

        public double VisibleWebRange
        {
            get { return Settings.VisibleWebRange; }
            // Negative values are stored as 0. The notification is raised even when the value was
            // clamped or unchanged, so a binding re-reads and shows the stored value.
            set { Settings.VisibleWebRange = Math.Max(0.0, value); NotifyPropertyChange(); }
        }

        public int MaxRepeats
        {
            get { return Settings.MaxRepeats; }
            // Zero or less is stored as 1.
            set { Settings.MaxRepeats = Math.Max(1, value); NotifyPropertyChange(); }
        }

        public int IntervalInMs
        {
            get { return Settings.IntervalInMs; }
            // Example: 5 is stored as 20, and the bound field then shows 20.
            set { Settings.IntervalInMs = Math.Max(20, value); NotifyPropertyChange(); }
        }

        public int OrientationIndex
        {
            get { return Settings.OrientationIndex; }
            // Wraps any integer into 0 to 3 instead of clamping; the added 4 turns negative
            // remainders positive. Examples: -1 gives (-1 + 4) % 4 = 3, 5 gives 1 and 4 gives 0.
            set { Settings.OrientationIndex = ((value % 4) + 4) % 4; NotifyPropertyChange(); }
        }

        public int ControlLengthInWebDirection
        {
            get { return Settings.ControlLengthInWebDirection; }
            // Lengths have a lower bound of 0 but no upper bound.
            set { Settings.ControlLengthInWebDirection = Math.Max(0, value); NotifyPropertyChange(); }
        }

        public int ControlLengthInLateralDirection
        {
            get { return Settings.ControlLengthInLateralDirection; }
            set { Settings.ControlLengthInLateralDirection = Math.Max(0, value); NotifyPropertyChange(); }
        }

        public int FineMovementThreshold
        {
            get { return Settings.FineMovementThreshold; }
            // A negative threshold is stored as 0.
            set { Settings.FineMovementThreshold = Math.Max(0, value); NotifyPropertyChange(); }
        }

        public bool ShowDefectOnTarget
        {
            get { return Settings.ShowDefectOnTarget; }
            // Flags and colours below are stored as given, without any checks.
            set { Settings.ShowDefectOnTarget = value; NotifyPropertyChange(); }
        }

        public bool UsePlacementQueue
        {
            get { return Settings.UsePlacementQueue; }
            set { Settings.UsePlacementQueue = value; NotifyPropertyChange(); }
        }

        public string RepeatColor
        {
            get { return Settings.RepeatColor; }
            // The colour text is not parsed here, so an empty or unknown value is stored as it is.
            set { Settings.RepeatColor = value; NotifyPropertyChange(); }
        }

        public string DefectColorWithinTargetDistance
        {
            get { return Settings.DefectColorWithinTargetDistance; }
            set { Settings.DefectColorWithinTargetDistance = value; NotifyPropertyChange(); }
        }

        public string DefectColorOutsideTargetDistance
        {
            get { return Settings.DefectColorOutsideTargetDistance; }
            set { Settings.DefectColorOutsideTargetDistance = value; NotifyPropertyChange(); }
        }

        public string TargetPositionColor
        {
            get { return Settings.TargetPositionColor; }
            set { Settings.TargetPositionColor = value; NotifyPropertyChange(); }
        }

        public string SelectedColor
        {
            get { return Settings.SelectedColor; }
            set { Settings.SelectedColor = value; NotifyPropertyChange(); }
        }

        public string BackgroundColor
        {
            get { return Settings.BackgroundColor; }
            set { Settings.BackgroundColor = value; NotifyPropertyChange(); }
        }

        public string DirectionArrowColor
        {
            get { return Settings.DirectionArrowColor; }
            set { Settings.DirectionArrowColor = value; NotifyPropertyChange(); }
        }

        public void Close()
        {
            // Closing is left to the event's subscribers; the view model holds no window.
            CloseRequested();
        }
    }
}
