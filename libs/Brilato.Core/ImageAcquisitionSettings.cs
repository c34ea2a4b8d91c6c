using System;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;

namespace Brilato.Core
{
    /// <summary>
    /// How the images of the web are taken, kept with the system: the longest distance between
    /// two traversing camera images (1000 mm at first; no less than 1 mm).
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class ImageAcquisitionSettings : ObservableSettings, ISettings, IImageAcquisitionSettings
    {
        private double m_TraversingCamera_MaxDistanceBetweenImages_mm = 1000.0;

        public SettingsType[] Type => new[] { SettingsType.ImageAcquisition };

        public Settingsgroup Settingsgroup => Settingsgroup.Common;

        public string Name => "ImageAcquisition";

        public double TraversingCamera_MaxDistanceBetweenImages_mm
        {
            get { return m_TraversingCamera_MaxDistanceBetweenImages_mm; }
            set { SetValue(ref m_TraversingCamera_MaxDistanceBetweenImages_mm, Math.Max(1.0, value)); }
        }

        /// <summary>
        /// Copies the values of another IImageAcquisitionSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is IImageAcquisitionSettings source)
            {
                TraversingCamera_MaxDistanceBetweenImages_mm = source.TraversingCamera_MaxDistanceBetweenImages_mm;
            }
        }
    }
}
