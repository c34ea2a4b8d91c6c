using System.Xml.Serialization;
using JalbeNix.ServiceRegistry.ServiceContracts;

namespace Brilato.Core.SystemSettings
{
    /// <summary>
    /// The threshold of the waste detection (WasteRemovalDetection), set in the settings window:
    /// an image whose brightness level is below BlackThreshold is dark, i.e. the web with the
    /// waste removed. Kept with the system.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class FlashOffDetectionSettings : ISettings
    {
        public SettingsType[] Type => new[] { SettingsType.FlashOffDetection };

        public Settingsgroup Settingsgroup => Settingsgroup.QLink;

        public string Name => "FlashOffDetection";

        /// <summary>
        /// Brightness level below which an image is dark; 0 (no image is darker) until set.
        /// </summary>
        public int BlackThreshold { get; set; }

        /// <summary>
        /// While true the waste detection reports the level of every image it checks
        /// (OnWasteThresholdMeasurement), so the threshold can be chosen; the settings window
        /// switches it on while it is shown. Not stored.
        /// </summary>
        [XmlIgnore]
        public bool MeasureThreshold { get; set; }

        /// <summary>
        /// Copies the threshold of another FlashOffDetectionSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is FlashOffDetectionSettings source)
            {
                BlackThreshold = source.BlackThreshold;
            }
        }
    }
}
