using System;
using System.ComponentModel;
using System.Globalization;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;

namespace Brilato.Core.Services
{
    /// <summary>
    /// Converts lengths between the text the user reads and types and millimetres or metres. The
    /// user's unit format is the Metric flag of the user IO settings (SettingsType.UserIO): metric
    /// shows millimetres and metres, otherwise inches and feet. Numbers are read and written in
    /// the current culture. While no user IO settings are registered the format is metric.
    /// </summary>
    public class UserIOConversion : IUserIOConversionService
    {
        public const double MillimetersPerInch = 25.4;
        public const double MetersPerFoot = 0.3048;

        /// <summary>
        /// Format of a value when the caller gives none: at most two decimals.
        /// </summary>
        public const string DefaultFormat = "{0:0.##}";

        private ISettingsService m_SettingsService;
        private INotifyPropertyChanged m_FollowedSettings;
        private readonly object m_Lock = new object();

        public UserIOConversion()
        {
            this.Register();
        }

        public ServiceType ServiceType => ServiceType.UserIOConversion;

        public bool Initialized { get; private set; }

        public event Action UserFormatChanged = () => { };

        /// <summary>
        /// Needs the settings service only: the user IO settings are registered later (the
        /// workflow editor registers its settings after the registry is initialized), so they are
        /// looked up on each conversion and followed from the moment they are registered.
        /// </summary>
        public void Initialize()
        {
            if (Initialized)
            {
                return;
            }

            var settingsService = this.GetRegistry()[ServiceType.Settings] as ISettingsService;
            if (settingsService == null)
            {
                return;
            }

            m_SettingsService = settingsService;
            settingsService.RegisteredEvent += OnSettingsRegistered;
            Follow(FormattingSettings);
            Initialized = true;
        }

        public string UserUnitMM => Metric ? "mm" : "in";

        public string UserUnitM => Metric ? "m" : "ft";

        /// <summary>
        /// Text in the user's small unit (mm or inch) as millimetres; defaultValue when the text
        /// is no finite number.
        /// </summary>
        public double UserToMM(string textInput, double defaultValue = 0)
        {
            if (!TryParse(textInput, out double value))
            {
                return defaultValue;
            }

            return Metric ? value : value * MillimetersPerInch;
        }

        public string MMToUser(double value, string format = null)
        {
            return Format(Metric ? value : value / MillimetersPerInch, format);
        }

        /// <summary>
        /// Text in the user's large unit (m or foot) as metres; defaultValue when the text is no
        /// finite number.
        /// </summary>
        public double UserToM(string textInput, double defaultValue = 0)
        {
            if (!TryParse(textInput, out double value))
            {
                return defaultValue;
            }

            return Metric ? value : value * MetersPerFoot;
        }

        public string MToUser(double value, string format = null)
        {
            return Format(Metric ? value : value / MetersPerFoot, format);
        }

        private IStringFormattingSettings FormattingSettings
        {
            get
            {
                if (m_SettingsService == null)
                {
                    throw new InvalidOperationException("UserIOConversion not initialized");
                }

                return m_SettingsService[SettingsType.UserIO] as IStringFormattingSettings;
            }
        }

        private bool Metric => FormattingSettings?.Metric ?? true;

        private static bool TryParse(string textInput, out double value)
        {
            return double.TryParse(textInput, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out value)
                   && !double.IsNaN(value) && !double.IsInfinity(value);
        }

        private static string Format(double value, string format)
        {
            return string.Format(CultureInfo.CurrentCulture, format ?? DefaultFormat, value);
        }

        private void OnSettingsRegistered(ISettings settings)
        {
            if (settings is IStringFormattingSettings && Array.IndexOf(settings.Type, SettingsType.UserIO) >= 0)
            {
                Follow(FormattingSettings);
                UserFormatChanged();
            }
        }

        /// <summary>
        /// Follows the changes of the user IO settings in use (if they tell of them) and no
        /// longer those followed before.
        /// </summary>
        private void Follow(IStringFormattingSettings settings)
        {
            lock (m_Lock)
            {
                if (m_FollowedSettings != null)
                {
                    m_FollowedSettings.PropertyChanged -= OnFormattingSettingsChanged;
                }

                m_FollowedSettings = settings as INotifyPropertyChanged;
                if (m_FollowedSettings != null)
                {
                    m_FollowedSettings.PropertyChanged += OnFormattingSettingsChanged;
                }
            }
        }

        /// <summary>
        /// An empty property name stands for all properties.
        /// </summary>
        private void OnFormattingSettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == nameof(IStringFormattingSettings.Metric))
            {
                UserFormatChanged();
            }
        }
    }
}
