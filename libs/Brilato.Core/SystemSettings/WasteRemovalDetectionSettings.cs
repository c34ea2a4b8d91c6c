using JalbeNix.ServiceRegistry.ServiceContracts;

namespace Brilato.Core.SystemSettings
{
    /// <summary>
    /// Settings of the waste removal detection, kept with the system.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class WasteRemovalDetectionSettings : ISettings
    {
        public SettingsType[] Type => new[] { SettingsType.WasteRemoval };

        public Settingsgroup Settingsgroup => Settingsgroup.QLink;

        public string Name => "WasteRemovalDetection";

        /// <summary>
        /// Distance in repeats from the camera to the place where the removed waste is marked on
        /// the rewinder (the roll map's waste position marker).
        /// </summary>
        public int WasteOffsetRepeats { get; set; }

        /// <summary>
        /// Copies the values of another WasteRemovalDetectionSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is WasteRemovalDetectionSettings source)
            {
                WasteOffsetRepeats = source.WasteOffsetRepeats;
            }
        }
    }
}
