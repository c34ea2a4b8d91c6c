using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry.ServiceContracts;

namespace Brilato.Core
{
    /// <summary>
    /// The synchronisation of the repeats with the reference image, kept with the job: across the
    /// web (X) and along it (Y). Y is the job setting GD.Settings.DisableYSynchronisation, whose
    /// changes the program follows.
    /// </summary>
    [StoreIn(StoreIn.Job)]
    public class RegistrationSettings : ObservableSettings, ISettings
    {
        private bool m_DisableXSynchronisation;

        public SettingsType[] Type => new[] { SettingsType.Registration };

        public Settingsgroup Settingsgroup => Settingsgroup.Inspection;

        public string Name => "Registration";

        /// <summary>
        /// True: the repeats are not moved across the web to the reference.
        /// </summary>
        public bool DisableXSynchronisation
        {
            get { return m_DisableXSynchronisation; }
            set { SetValue(ref m_DisableXSynchronisation, value); }
        }

        /// <summary>
        /// True: the repeats are not synchronised along the web (GD.Settings).
        /// </summary>
        public bool DisableYSynchronisation
        {
            get { return GD.Settings.DisableYSynchronisation; }
            set
            {
                if (value == GD.Settings.DisableYSynchronisation)
                {
                    return;
                }
                GD.Settings.DisableYSynchronisation = value;
                NotifyPropertyChange();
            }
        }

        /// <summary>
        /// Copies the values of another RegistrationSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is RegistrationSettings source)
            {
                DisableXSynchronisation = source.DisableXSynchronisation;
                DisableYSynchronisation = source.DisableYSynchronisation;
            }
        }
    }
}
