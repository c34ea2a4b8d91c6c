using System;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration.Inspection;
using TubeContracts.Enums.Inspection;

namespace Brilato.Core
{
    /// <summary>
    /// Whether secondary rectangles are inspected as texture zones, kept with the job, with the
    /// tolerance of the light and dark blobs (0 to 100 percent of the zone's texture contrast)
    /// and what the zone editor shows of them.
    /// </summary>
    [StoreIn(StoreIn.Job)]
    public class TextureInspectionSettings : ObservableSettings, ISettings, ITextureInspectionSettings
    {
        private bool m_IsEnabled;
        private double m_BlobsLightTolerancePercentage = 50.0;
        private SelectedTextureInspectionOverlayImage m_SelectedOverlayImage = SelectedTextureInspectionOverlayImage.AllBlobs;

        public SettingsType[] Type => new[] { SettingsType.TextureInspection };

        public Settingsgroup Settingsgroup => Settingsgroup.Inspection;

        public string Name => "TextureInspection";

        public bool IsEnabled
        {
            get { return m_IsEnabled; }
            set { SetValue(ref m_IsEnabled, value); }
        }

        public double BlobsLightTolerancePercentage
        {
            get { return m_BlobsLightTolerancePercentage; }
            set { SetValue(ref m_BlobsLightTolerancePercentage, Math.Max(0.0, Math.Min(100.0, value))); }
        }

        public SelectedTextureInspectionOverlayImage SelectedOverlayImage
        {
            get { return m_SelectedOverlayImage; }
            set { SetValue(ref m_SelectedOverlayImage, value); }
        }

        /// <summary>
        /// Copies the values of another ITextureInspectionSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is ITextureInspectionSettings source)
            {
                IsEnabled = source.IsEnabled;
                BlobsLightTolerancePercentage = source.BlobsLightTolerancePercentage;
                SelectedOverlayImage = source.SelectedOverlayImage;
            }
        }
    }
}
