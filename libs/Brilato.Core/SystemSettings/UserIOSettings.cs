using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;

namespace Brilato.Core.SystemSettings
{
    /// <summary>
    /// The units the operator works in, kept with the system; the user IO conversion service
    /// formats lengths by it. Metric by default.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class UserIOSettings : ObservableSettings, ISettings, IUserIOSettings
    {
        public SettingsType[] Type => new[] { SettingsType.UserIO };

        public Settingsgroup Settingsgroup => Settingsgroup.UserInterface;

        public string Name => "UserIO";

        /// <summary>
        /// The system settings' units (GD.SystemSettings.bMetric, which the main window toggles).
        /// </summary>
        public bool Metric
        {
            get { return GD.SystemSettings.bMetric; }
            set
            {
                if (value != GD.SystemSettings.bMetric)
                {
                    GD.SystemSettings.bMetric = value;
                    NotifyPropertyChange();
                }
            }
        }

        /// <summary>
        /// The system settings' language (GD.SystemSettings.CurrentLanguage).
        /// </summary>
        public TubeContracts.Enums.Language CurrentLanguage
        {
            get { return GD.SystemSettings.CurrentLanguage; }
            set
            {
                if (value != GD.SystemSettings.CurrentLanguage)
                {
                    GD.SystemSettings.CurrentLanguage = value;
                    NotifyPropertyChange();
                }
            }
        }

        /// <summary>
        /// Copies the values of another IUserIOSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is IUserIOSettings source)
            {
                Metric = source.Metric;
            }
        }
    }
}
