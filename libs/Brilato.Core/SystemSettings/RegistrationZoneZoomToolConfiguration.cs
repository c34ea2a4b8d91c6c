using System.Windows;
using System.Xml.Serialization;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;

namespace Brilato.Core.SystemSettings
{
    /// <summary>
    /// The zoom tool on the registration zone, kept with the system. The zone itself is the one of
    /// the loaded job.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class RegistrationZoneZoomToolConfiguration : ISettings, IRegistrationZoneZoomToolConfiguration
    {
        public SettingsType[] Type => new[] { SettingsType.RegistrationZoomTool };

        public Settingsgroup Settingsgroup => Settingsgroup.UserInterface;

        public string Name => "RegistrationZoneZoomTool";

        /// <summary>
        /// Image pixels shown around the zone.
        /// </summary>
        public int ZoneToBorderDistanceInImagePixel { get; set; } = 50;

        /// <summary>
        /// Screen pixels of the tool window.
        /// </summary>
        public int WindowSize { get; set; } = 300;

        /// <summary>
        /// The registration zone of the loaded job (64 x 64) in image pixels from the repeat's top.
        /// </summary>
        [XmlIgnore]
        public Rect RegistrationZoneInImagePixel => new Rect(GD.Settings.RegistrationSampleZoneX, GD.Settings.RegistrationSampleZoneY, 64, 64);

        /// <summary>
        /// Copies the stored values of another RegistrationZoneZoomToolConfiguration; anything
        /// else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is RegistrationZoneZoomToolConfiguration source)
            {
                ZoneToBorderDistanceInImagePixel = source.ZoneToBorderDistanceInImagePixel;
                WindowSize = source.WindowSize;
            }
        }
    }
}
