/*
 * Wraps the traversing camera's configuration as observable settings objects. The image, sync LED
 * and stepper motor classes hold no fields. Their properties read and write straight through
 * GD.SystemSettings or GD.Settings and raise a notice only when the stored value differs, so their
 * Assign has nothing to copy. The view window and user interface classes keep their own clamped
 * fields and copy them in Assign from any object of their interface. The sync LED class also
 * raises plain events for its search range and brightness weight, and converts millimetres to
 * pixels by the hardware settings' stripe camera resolution.
 */
using System;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration.EagleView;

namespace Brilato.Core
{
    /// <summary>
    /// The image of the traversing (EagleView) camera: its size, as the system settings hold it
    /// (GD.SystemSettings.TraversingCameraConfiguration.CameraImage), and its master gain, as the
    /// job holds it (GD.Settings.TraversingCameraCameraMasterGainFactor, 0 to 100). It only looks
    /// them up, so it is not stored itself.
    /// </summary>
    public class EagleViewCameraImageSettings : ObservableSettings, ISettings, IEagleViewCameraImage
    {
        public SettingsType[] Type => new[] { SettingsType.EagleViewCameraImage };

        public Settingsgroup Settingsgroup => Settingsgroup.Common;

        public string Name => "EagleViewCameraImage";

        /// <summary>
        /// Read anew on every call, so it always reflects the current system settings.
        /// </summary>
        public int ImageWidth => GD.SystemSettings.TraversingCameraConfiguration.CameraImage.ImageWidth;

        public int ImageHeight => GD.SystemSettings.TraversingCameraConfiguration.CameraImage.ImageHeight;

        public int MasterGainFactor
        {
            get { return GD.Settings.TraversingCameraCameraMasterGainFactor; }
            set
            {
                // The value is read back after the write, so the notice follows what the setting
                // holds afterwards, not just what was passed in.
                int before = GD.Settings.TraversingCameraCameraMasterGainFactor;
                GD.Settings.TraversingCameraCameraMasterGainFactor = value;
                if (GD.Settings.TraversingCameraCameraMasterGainFactor != before)
                {
                    NotifyPropertyChange();
                }
            }
        }

        /// <summary>
        /// Looked up on every use rather than kept, so each access goes through the current
        /// GD.SystemSettings.
        /// </summary>
        private static nqSystemSettingTraversingCamera.nqCameraImage Image => GD.SystemSettings.TraversingCameraConfiguration.CameraImage;

        public double Resolution_mm
        {
            get { return Image.Resolution_mm; }
            // Set compares, writes and then notifies under the name Resolution_mm, which
            // CallerMemberName supplies.
            set { Set(Image.Resolution_mm, value, v => Image.Resolution_mm = v); }
        }

        /// <summary>
        /// Derived, so it raises no notice of its own when Resolution_mm changes. For example, 0.1
        /// mm per pixel and 1280 pixels give 128 mm.
        /// </summary>
        public double FieldOfViewWidth_mm => Image.Resolution_mm * ImageWidth;

        public double FieldOfViewHeight_mm => Image.Resolution_mm * ImageHeight;

        public int ColorSaturationU
        {
            get { return Image.ColorSaturationU; }
            set { Set(Image.ColorSaturationU, value, v => Image.ColorSaturationU = v); }
        }

        public int ColorSaturationV
        {
            get { return Image.ColorSaturationV; }
            set { Set(Image.ColorSaturationV, value, v => Image.ColorSaturationV = v); }
        }

        public string EdgeEnhancement
        {
            get { return Image.EdgeEnhancement; }
            set { Set(Image.EdgeEnhancement, value, v => Image.EdgeEnhancement = v); }
        }

        public string BayerFilter
        {
            get { return Image.BayerFilter; }
            set { Set(Image.BayerFilter, value, v => Image.BayerFilter = v); }
        }

        /// <summary>
        /// Returns the stabilization object from the system settings, so changes made through it
        /// raise no notice from this class.
        /// </summary>
        public IImageStabilization Stabilization => Image.Stabilization;

        /// <summary>
        /// Holds nothing of its own to copy.
        /// </summary>
        public void Assign(object other)
        {
        }

        /// <summary>
        /// Shared by the pass-through properties. object.Equals treats two nulls as equal, so
        /// setting a null string over null changes nothing. The property name comes from the
        /// calling property unless one is given.
        /// </summary>
        private void Set<T>(T before, T value, Action<T> set, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            if (!Equals(before, value))
            {
                set(value);
                NotifyPropertyChange(propertyName);
            }
        }
    }

    /// <summary>
    /// The part of the traversing camera's AOI its window shows, kept with the system: the zoom
    /// against the whole AOI, no less than 1 (all of it).
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class EagleViewViewWindowSettings : ObservableSettings, ISettings, IViewWindow
    {
        /// <summary>
        /// 1.0 shows the whole AOI, and the setter never lets it go lower.
        /// </summary>
        private double m_ViewVsAoiZoom = 1.0;
        private int m_MaxFps = 10;

        public SettingsType[] Type => new[] { SettingsType.EagleViewViewWindow };

        public Settingsgroup Settingsgroup => Settingsgroup.Common;

        public string Name => "EagleViewViewWindow";

        public double ViewVsAoiZoom
        {
            get { return m_ViewVsAoiZoom; }
            set
            {
                // For example, 0.5 is stored as 1.0. CanZoomOut depends on this value, so its
                // notice follows any change.
                if (SetValue(ref m_ViewVsAoiZoom, Math.Max(1.0, value)))
                {
                    NotifyPropertyChange(nameof(CanZoomOut));
                }
            }
        }

        /// <summary>
        /// True exactly when the view shows less than the whole AOI.
        /// </summary>
        public bool CanZoomOut => ViewVsAoiZoom > 1.0;

        public int MaxFps
        {
            get { return m_MaxFps; }
            // 0 or less becomes 1.
            set { SetValue(ref m_MaxFps, Math.Max(1, value)); }
        }

        /// <summary>
        /// Copies the values of another IViewWindow; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is IViewWindow source)
            {
                // Copied through the setters, so a source value below the limits is clamped as it
                // is copied.
                ViewVsAoiZoom = source.ViewVsAoiZoom;
                MaxFps = source.MaxFps;
            }
        }
    }

    /// <summary>
    /// How the traversing camera's windows ask for values, kept with the system.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class EagleViewUserInterfaceSettings : ObservableSettings, ISettings, IUserInterface
    {
        private bool m_CylinderLengthInputUnitIsTeeth;
        /// <summary>
        /// Starts at 10 seconds, and the setter keeps it at 1 or more.
        /// </summary>
        private int m_ReferenceSequenceUpdateTimerIntervalInSeconds = 10;

        public SettingsType[] Type => new[] { SettingsType.EagleViewUserInterface };

        public Settingsgroup Settingsgroup => Settingsgroup.Common;

        public string Name => "EagleViewUserInterface";

        public bool CylinderLengthInputUnitIsTeeth
        {
            get { return m_CylinderLengthInputUnitIsTeeth; }
            set { SetValue(ref m_CylinderLengthInputUnitIsTeeth, value); }
        }

        public int ReferenceSequenceUpdateTimerIntervalInSeconds
        {
            get { return m_ReferenceSequenceUpdateTimerIntervalInSeconds; }
            set { SetValue(ref m_ReferenceSequenceUpdateTimerIntervalInSeconds, Math.Max(1, value)); }
        }

        /// <summary>
        /// Copies the values of another IUserInterface; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            // Any IUserInterface is accepted, not only this class.
            if (other is IUserInterface source)
            {
                CylinderLengthInputUnitIsTeeth = source.CylinderLengthInputUnitIsTeeth;
                ReferenceSequenceUpdateTimerIntervalInSeconds = source.ReferenceSequenceUpdateTimerIntervalInSeconds;
            }
        }
    }

    /// <summary>
    /// The sync LEDs of the traversing camera as the system settings hold them
    /// (GD.SystemSettings.TraversingCameraConfiguration.SyncLeds); it only looks them up, so it
    /// is not stored itself. The search range in pixels follows from the millimetres by the
    /// stripe cameras' resolution (HardwareSettings).
    /// </summary>
    public class EagleViewSyncLedsSettings : ObservableSettings, ISettings, ISyncLeds
    {
        public SettingsType[] Type => new[] { SettingsType.EagleViewSyncLeds };

        public Settingsgroup Settingsgroup => Settingsgroup.Common;

        public string Name => "EagleViewSyncLeds";

        /// <summary>
        /// Each event starts with an empty handler, so raising it needs no null check, even with no
        /// subscribers.
        /// </summary>
        public event Action SearchStart_mm_Changed = () => { };
        public event Action SearchWidth_mm_Changed = () => { };
        public event Action LedsLocationsChanged = () => { };
        public event Action BrightnessThresholdChanged = () => { };

        private static nqSystemSettingTraversingCamera.nqSyncLeds Leds => GD.SystemSettings.TraversingCameraConfiguration.SyncLeds;

        /// <summary>
        /// Changes to the items of these arrays raise no notice or event from this class.
        /// </summary>
        public int[] LedX => Leds.LedX;

        public int[] LedY => Leds.LedY;

        public byte[] LedMaxOffBrightness => Leds.LedMaxOffBrightness;

        public byte[] LedMinOnBrightness => Leds.LedMinOnBrightness;

        public byte[] BrightnessThreshold => Leds.BrightnessThreshold;

        public double MaxOffVsMinOnBrightnessWeight
        {
            get { return Leds.MaxOffVsMinOnBrightnessWeight; }
            set
            {
                // Clamped to the range 0 to 1: 1.5 becomes 1.0 and -0.2 becomes 0.0. A change
                // raises both the property notice and BrightnessThresholdChanged.
                double weight = Math.Max(0.0, Math.Min(1.0, value));
                if (weight != Leds.MaxOffVsMinOnBrightnessWeight)
                {
                    Leds.MaxOffVsMinOnBrightnessWeight = weight;
                    NotifyPropertyChange();
                    BrightnessThresholdChanged();
                }
            }
        }

        public byte LedsSearchBrightnessThreshold
        {
            get { return Leds.LedsSearchBrightnessThreshold; }
            set
            {
                // Byte comparison; a change raises no event besides the property notice.
                if (value != Leds.LedsSearchBrightnessThreshold)
                {
                    Leds.LedsSearchBrightnessThreshold = value;
                    NotifyPropertyChange();
                }
            }
        }

        public double SearchStart_mm
        {
            get { return Leds.SearchStart_mm; }
            set
            {
                // Negative starts become 0. A change raises both the notice and
                // SearchStart_mm_Changed.
                double start = Math.Max(0.0, value);
                if (start != Leds.SearchStart_mm)
                {
                    Leds.SearchStart_mm = start;
                    NotifyPropertyChange();
                    SearchStart_mm_Changed();
                }
            }
        }

        public double SearchWidth_mm
        {
            get { return Leds.SearchWidth_mm; }
            set
            {
                // Negative widths become 0. A change raises both the notice and
                // SearchWidth_mm_Changed.
                double width = Math.Max(0.0, value);
                if (width != Leds.SearchWidth_mm)
                {
                    Leds.SearchWidth_mm = width;
                    NotifyPropertyChange();
                    SearchWidth_mm_Changed();
                }
            }
        }

        /// <summary>
        /// For example, 12 mm at 0.05 mm per pixel gives pixel 240. These derived values raise no
        /// notice themselves, so listeners follow the millimetre events.
        /// </summary>
        public int SearchStart => ToPixels(Leds.SearchStart_mm);

        /// <summary>
        /// End of the range: a start of 12 mm plus a width of 3 mm, at 0.05 mm per pixel, gives
        /// pixel 300.
        /// </summary>
        public int SearchEnd => ToPixels(Leds.SearchStart_mm + Leds.SearchWidth_mm);

        public int StripeShowLeftPosition
        {
            get { return Leds.StripeShowLeftPosition; }
            set
            {
                // Unclamped; any int is written.
                if (value != Leds.StripeShowLeftPosition)
                {
                    Leds.StripeShowLeftPosition = value;
                    NotifyPropertyChange();
                }
            }
        }

        /// <summary>
        /// Holds nothing of its own to copy.
        /// </summary>
        public void Assign(object other)
        {
        }

        private static int ToPixels(double millimetres)
        {
            // Falls back to the default resolution when there is no settings service or no
            // HardwareSettings under the Hardware key.
            double resolution = (ServiceExtensions.Settings?[SettingsType.Hardware] as HardwareSettings)?.StripeCameraResolutionMM ?? HardwareSettings.DefaultStripeCameraResolutionMM;
            // Math.Round rounds halves to even, so 2.5 pixels gives 2 and 3.5 gives 4.
            return (int)Math.Round(millimetres / resolution);
        }
    }

    /// <summary>
    /// The traversing camera's stepper motor as the system settings hold it
    /// (GD.SystemSettings.TraversingCameraConfiguration.StepperMotor); it only looks it up, so it
    /// is not stored itself.
    /// </summary>
    public class EagleViewStepperMotorSettings : ObservableSettings, ISettings, IStepperMotor
    {
        public SettingsType[] Type => new[] { SettingsType.EagleViewStepperMotor };

        public Settingsgroup Settingsgroup => Settingsgroup.Common;

        public string Name => "EagleViewStepperMotor";

        /// <summary>
        /// Like the other pass-through classes, every access reads the current system settings.
        /// </summary>
        private static nqSystemSettingTraversingCamera.nqStepperMotor Motor => GD.SystemSettings.TraversingCameraConfiguration.StepperMotor;

        /// <summary>
        /// Has no setter, so this class never changes it.
        /// </summary>
        public double LengthOfTraverse_mm => Motor.LengthOfTraverse_mm;

        public double TraverseResolution_mm
        {
            get { return Motor.TraverseResolution_mm; }
            set
            {
                // Exact double comparison: any difference, however small, is written and notified.
                if (value != Motor.TraverseResolution_mm)
                {
                    Motor.TraverseResolution_mm = value;
                    NotifyPropertyChange();
                }
            }
        }

        public short MaxPositionX
        {
            get { return Motor.MaxPositionX; }
            set
            {
                // A short, so the range is that of Int16; no further limit is applied here.
                if (value != Motor.MaxPositionX)
                {
                    Motor.MaxPositionX = value;
                    NotifyPropertyChange();
                }
            }
        }

        /// <summary>
        /// Holds nothing of its own to copy.
        /// </summary>
        public void Assign(object other)
        {
        }
    }
}
