using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry.ServiceContracts;

namespace Brilato.Core.InspectionConfig
{
    /// <summary>
    /// How the stripe cameras expose (an nqStrobeMode by its name), kept with the system. Empty
    /// until it is chosen, which stands for nqStrobeMode.Default.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class StrobeIlluminationSettings : ObservableSettings, ISettings
    {
        private string m_StrobeMode = string.Empty;

        public SettingsType[] Type => new[] { SettingsType.StrobeIllumination };

        public Settingsgroup Settingsgroup => Settingsgroup.Common;

        public string Name => "StrobeIllumination";

        public string StrobeMode
        {
            get { return m_StrobeMode; }
            set { SetValue(ref m_StrobeMode, value ?? string.Empty); }
        }

        /// <summary>
        /// Copies the mode of another StrobeIlluminationSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is StrobeIlluminationSettings source)
            {
                StrobeMode = source.StrobeMode;
            }
        }
    }
}
