using System;
using Brilato.Core.SystemSettings;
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

        public int ImageWidth => GD.SystemSettings.TraversingCameraConfiguration.CameraImage.ImageWidth;

        public int ImageHeight => GD.SystemSettings.TraversingCameraConfiguration.CameraImage.ImageHeight;

        public int MasterGainFactor
        {
            get { return GD.Settings.TraversingCameraCameraMasterGainFactor; }
            set
            {
                int before = GD.Settings.TraversingCameraCameraMasterGainFactor;
                GD.Settings.TraversingCameraCameraMasterGainFactor = value;
                if (GD.Settings.TraversingCameraCameraMasterGainFactor != before)
                {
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

    /// <summary>
    /// The part of the traversing camera's AOI its window shows, kept with the system: the zoom
    /// against the whole AOI, no less than 1 (all of it).
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class EagleViewViewWindowSettings : ObservableSettings, ISettings, IViewWindow
    {
        private double m_ViewVsAoiZoom = 1.0;

        public SettingsType[] Type => new[] { SettingsType.EagleViewViewWindow };

        public Settingsgroup Settingsgroup => Settingsgroup.Common;

        public string Name => "EagleViewViewWindow";

        public double ViewVsAoiZoom
        {
            get { return m_ViewVsAoiZoom; }
            set
            {
                if (SetValue(ref m_ViewVsAoiZoom, Math.Max(1.0, value)))
                {
                    NotifyPropertyChange(nameof(CanZoomOut));
                }
            }
        }

        public bool CanZoomOut => ViewVsAoiZoom > 1.0;

        /// <summary>
        /// Copies the values of another IViewWindow; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is IViewWindow source)
            {
                ViewVsAoiZoom = source.ViewVsAoiZoom;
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

        public SettingsType[] Type => new[] { SettingsType.EagleViewUserInterface };

        public Settingsgroup Settingsgroup => Settingsgroup.Common;

        public string Name => "EagleViewUserInterface";

        public bool CylinderLengthInputUnitIsTeeth
        {
            get { return m_CylinderLengthInputUnitIsTeeth; }
            set { SetValue(ref m_CylinderLengthInputUnitIsTeeth, value); }
        }

        /// <summary>
        /// Copies the values of another IUserInterface; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is IUserInterface source)
            {
                CylinderLengthInputUnitIsTeeth = source.CylinderLengthInputUnitIsTeeth;
            }
        }
    }
}
