/*
 * Holds the roll map display options and the limits that sort defects into size classes, as one
 * observable settings object registered under three settings types at once. Every setter writes
 * through SetValue. The appearance setters also raise the event on GD.SystemProvider, but only
 * when SetValue reports a change. The mm² size limits have pixel counterparts that are computed on
 * every read from the stripe camera resolution in the hardware settings, and the mm² setters
 * announce the matching pixel property. Assign copies all values through the setters, so it fires
 * the same notifications a direct edit would.
 */
using System;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;

namespace Brilato.Core.SystemSettings
{
    /// <summary>
    /// Roll map view and defect size classes, kept with the system. A defect is medium or large
    /// either relative to the blob filter's minimum area (the size factors) or absolutely by its
    /// area in mm² (converted to pixels with the stripe camera resolution). A change of the
    /// appearance (direction, lane order, smallest defect, bookmarks) is also announced through
    /// GD.SystemProvider.ChangeRollMapAppearanceEvent.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class RollMapSettings : ObservableSettings, ISettings, IRollMapExtendedSettings, IRollMapSettings
    {
        private string m_RollmapDirection = string.Empty;
        private bool m_AutoFullScaleEnabledOnStartUp;
        private int m_AutoFullScaleMaximumNumberOfDefects = 100;
        private double m_UserPreferredRepeatWidthInScreenPixel = 100;
        private int m_FlushIntervalSeconds = 30;
        private bool m_ShowCameraErrors;
        private bool m_UseDynamicRollMap;
        private bool m_HideWebDisplacementIndicator;
        private string m_LaneArrangement = string.Empty;
        private int m_MinimumRegistrationQualityForLivePixelsShow;
        private int m_MinimumUpdateIntervalInMilliseconds = 200;
        private int m_MinimumVisualDefectSize = 2;
        private bool m_ShowBookmarksOnLiveViewScreen;
        private bool m_ShowBookmarksOnRollMapScrollbar;
        private bool m_IconizeOnInspectionOff;
        /// <summary>
        /// The default factors are 2 for medium and 3 for large, times the blob filter's minimum
        /// area. Nothing here checks that the large factor exceeds the medium one.
        /// </summary>
        private int m_LargeSizeFactor = 3;
        private int m_MediumSizeFactor = 2;
        private bool m_UseRelativeDefectSizeClassification = true;
        /// <summary>
        /// The absolute limits start at 5 and 10 mm². As with the factors, their order isn't
        /// enforced, so medium may be set above large.
        /// </summary>
        private int m_MediumSizeAbsoluteMM2 = 5;
        private int m_LargeSizeAbsoluteMM2 = 10;
        private bool m_Show = true;
        private bool m_MirrorLaneNumbers;

        /// <summary>
        /// One object answers for all three roll map types; the array is new on each read.
        /// </summary>
        public SettingsType[] Type => new[] { SettingsType.RollMapBase, SettingsType.RollMapExtended, SettingsType.RollMapSettings };

        public Settingsgroup Settingsgroup => Settingsgroup.Rollmap;

        public string Name => "RollMap";

        /// <summary>
        /// Empty: the default direction.
        /// </summary>
        public string RollmapDirection
        {
            get { return m_RollmapDirection; }
            // The result of SetValue gates the event, so writing the same direction again raises
            // nothing.
            set { if (SetValue(ref m_RollmapDirection, value)) GD.SystemProvider.RaiseChangeRollMapAppearanceEvent(this); }
        }

        public bool AutoFullScaleEnabledOnStartUp
        {
            get { return m_AutoFullScaleEnabledOnStartUp; }
            set { SetValue(ref m_AutoFullScaleEnabledOnStartUp, value); }
        }

        public int AutoFullScaleMaximumNumberOfDefects
        {
            get { return m_AutoFullScaleMaximumNumberOfDefects; }
            set { SetValue(ref m_AutoFullScaleMaximumNumberOfDefects, value); }
        }

        public double UserPreferredRepeatWidthInScreenPixel
        {
            get { return m_UserPreferredRepeatWidthInScreenPixel; }
            set { SetValue(ref m_UserPreferredRepeatWidthInScreenPixel, value); }
        }

        /// <summary>
        /// Least seconds between two writes of the defect data; 0 writes at once, a negative value
        /// never.
        /// </summary>
        public int FlushIntervalSeconds
        {
            get { return m_FlushIntervalSeconds; }
            set { SetValue(ref m_FlushIntervalSeconds, value); }
        }

        public bool ShowCameraErrors
        {
            get { return m_ShowCameraErrors; }
            set { SetValue(ref m_ShowCameraErrors, value); }
        }

        public bool HideWebDisplacementIndicator
        {
            get { return m_HideWebDisplacementIndicator; }
            set { SetValue(ref m_HideWebDisplacementIndicator, value); }
        }

        /// <summary>
        /// Empty: the default arrangement.
        /// </summary>
        public string LaneArrangement
        {
            get { return m_LaneArrangement; }
            // Same rule as RollmapDirection: the event fires only when the value actually changes.
            set { if (SetValue(ref m_LaneArrangement, value)) GD.SystemProvider.RaiseChangeRollMapAppearanceEvent(this); }
        }

        public int MinimumRegistrationQualityForLivePixelsShow
        {
            get { return m_MinimumRegistrationQualityForLivePixelsShow; }
            set { SetValue(ref m_MinimumRegistrationQualityForLivePixelsShow, value); }
        }

        public int MinimumUpdateIntervalInMilliseconds
        {
            get { return m_MinimumUpdateIntervalInMilliseconds; }
            set { SetValue(ref m_MinimumUpdateIntervalInMilliseconds, value); }
        }

        public int MinimumVisualDefectSize
        {
            get { return m_MinimumVisualDefectSize; }
            // A change to the smallest visual defect size is also announced through the appearance
            // event.
            set { if (SetValue(ref m_MinimumVisualDefectSize, value)) GD.SystemProvider.RaiseChangeRollMapAppearanceEvent(this); }
        }

        public bool ShowBookmarksOnLiveViewScreen
        {
            get { return m_ShowBookmarksOnLiveViewScreen; }
            // Unlike the scrollbar bookmarks below, the live view bookmarks raise no appearance
            // event.
            set { SetValue(ref m_ShowBookmarksOnLiveViewScreen, value); }
        }

        public bool ShowBookmarksOnRollMapScrollbar
        {
            get { return m_ShowBookmarksOnRollMapScrollbar; }
            set { if (SetValue(ref m_ShowBookmarksOnRollMapScrollbar, value)) GD.SystemProvider.RaiseChangeRollMapAppearanceEvent(this); }
        }

        /// <summary>
        /// True: the lanes are numbered from the other side of the web.
        /// </summary>
        public bool MirrorLaneNumbers
        {
            get { return m_MirrorLaneNumbers; }
            // Mirroring changes the lane numbering, so a change here also raises the appearance
            // event.
            set { if (SetValue(ref m_MirrorLaneNumbers, value)) GD.SystemProvider.RaiseChangeRollMapAppearanceEvent(this); }
        }

        public bool IconizeOnInspectionOff
        {
            get { return m_IconizeOnInspectionOff; }
            set { SetValue(ref m_IconizeOnInspectionOff, value); }
        }

        public int LargeSizeFactor
        {
            get { return m_LargeSizeFactor; }
            set { SetValue(ref m_LargeSizeFactor, value); }
        }

        public int MediumSizeFactor
        {
            get { return m_MediumSizeFactor; }
            set { SetValue(ref m_MediumSizeFactor, value); }
        }

        public bool UseRelativeDefectSizeClassification
        {
            get { return m_UseRelativeDefectSizeClassification; }
            set { SetValue(ref m_UseRelativeDefectSizeClassification, value); }
        }

        public int MediumSizeAbsoluteMM2
        {
            get { return m_MediumSizeAbsoluteMM2; }
            set
            {
                // The pixel value is derived, so its change is announced explicitly, and only when
                // the mm² value actually changed.
                if (SetValue(ref m_MediumSizeAbsoluteMM2, value))
                {
                    NotifyPropertyChange(nameof(MediumSizeAbsolutePX));
                }
            }
        }

        public int LargeSizeAbsoluteMM2
        {
            get { return m_LargeSizeAbsoluteMM2; }
            set
            {
                // As with the medium limit, LargeSizeAbsolutePX is announced only after a real
                // change.
                if (SetValue(ref m_LargeSizeAbsoluteMM2, value))
                {
                    NotifyPropertyChange(nameof(LargeSizeAbsolutePX));
                }
            }
        }

        /// <summary>
        /// MediumSizeAbsoluteMM2 in pixels of the stripe cameras.
        /// </summary>
        public int MediumSizeAbsolutePX => SquareMillimetresToPixels(MediumSizeAbsoluteMM2);

        /// <summary>
        /// LargeSizeAbsoluteMM2 in pixels of the stripe cameras.
        /// </summary>
        public int LargeSizeAbsolutePX => SquareMillimetresToPixels(LargeSizeAbsoluteMM2);

        public bool Show
        {
            get { return m_Show; }
            set { SetValue(ref m_Show, value); }
        }

        public bool UseDynamicRollMap
        {
            get { return m_UseDynamicRollMap; }
            set { SetValue(ref m_UseDynamicRollMap, value); }
        }

        /// <summary>
        /// A pixel covers the square of the stripe camera resolution of the registered hardware
        /// settings. Example: 0.1 mm per pixel gives 100 pixels per mm², so 5 mm² are 500 pixels.
        /// </summary>
        private static int SquareMillimetresToPixels(int squareMillimetres)
        {
            // Falls back to the default resolution when there is no settings registry, no Hardware
            // entry, or an entry of another type. A change of resolution raises no notice for the
            // pixel properties; readers see it on their next read.
            double resolution = (ServiceExtensions.Settings?[SettingsType.Hardware] as HardwareSettings)?.StripeCameraResolutionMM ?? HardwareSettings.DefaultStripeCameraResolutionMM;
            // A zero resolution would divide by zero and a negative one would only square to a
            // positive area, so both take the default.
            if (resolution <= 0)
            {
                resolution = HardwareSettings.DefaultStripeCameraResolutionMM;
            }
            // For example, 0.2 mm per pixel means 0.04 mm² per pixel, so 10 mm² become 250 pixels.
            // Math.Round rounds halves to even, so 12.5 becomes 12.
            return (int)Math.Round(squareMillimetres / (resolution * resolution));
        }

        /// <summary>
        /// Copies the values of another RollMapSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            // Anything other than a RollMapSettings, null included, changes nothing.
            if (other is RollMapSettings source)
            {
                // Each setter runs, so one copy can raise the appearance event once for each
                // changed appearance value, up to five times. The two mm² lines also announce
                // their pixel values.
                RollmapDirection = source.RollmapDirection;
                AutoFullScaleEnabledOnStartUp = source.AutoFullScaleEnabledOnStartUp;
                AutoFullScaleMaximumNumberOfDefects = source.AutoFullScaleMaximumNumberOfDefects;
                UserPreferredRepeatWidthInScreenPixel = source.UserPreferredRepeatWidthInScreenPixel;
                FlushIntervalSeconds = source.FlushIntervalSeconds;
                ShowCameraErrors = source.ShowCameraErrors;
                HideWebDisplacementIndicator = source.HideWebDisplacementIndicator;
                LaneArrangement = source.LaneArrangement;
                MinimumRegistrationQualityForLivePixelsShow = source.MinimumRegistrationQualityForLivePixelsShow;
                MinimumUpdateIntervalInMilliseconds = source.MinimumUpdateIntervalInMilliseconds;
                MinimumVisualDefectSize = source.MinimumVisualDefectSize;
                ShowBookmarksOnLiveViewScreen = source.ShowBookmarksOnLiveViewScreen;
                ShowBookmarksOnRollMapScrollbar = source.ShowBookmarksOnRollMapScrollbar;
                IconizeOnInspectionOff = source.IconizeOnInspectionOff;
                LargeSizeFactor = source.LargeSizeFactor;
                MediumSizeFactor = source.MediumSizeFactor;
                UseRelativeDefectSizeClassification = source.UseRelativeDefectSizeClassification;
                MediumSizeAbsoluteMM2 = source.MediumSizeAbsoluteMM2;
                LargeSizeAbsoluteMM2 = source.LargeSizeAbsoluteMM2;
                Show = source.Show;
                UseDynamicRollMap = source.UseDynamicRollMap;
                MirrorLaneNumbers = source.MirrorLaneNumbers;
            }
        }
    }
}
