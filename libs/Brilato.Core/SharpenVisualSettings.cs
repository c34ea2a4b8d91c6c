using System;
using System.Collections.Generic;
using System.Linq;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry.ServiceContracts;

namespace Brilato.Core
{
    /// <summary>
    /// How strongly the stripe cameras' image is sharpened for display, kept with the job: one of
    /// the levels Off, Weak and Strong, by its key.
    /// </summary>
    [StoreIn(StoreIn.Job)]
    public class SharpenVisualSettings : ObservableSettings, ISettings
    {
        public const string Off = "OFF";
        public const string Weak = "WEAK";
        public const string Strong = "STRONG";

        private static readonly KeyValuePair<string, string>[] s_Levels =
        {
            new KeyValuePair<string, string>(Off, "Off"),
            new KeyValuePair<string, string>(Weak, "Weak"),
            new KeyValuePair<string, string>(Strong, "Strong")
        };

        private string m_SelectedSettingsKey = Off;

        public SettingsType[] Type => new[] { SettingsType.SharpenVisual };

        public Settingsgroup Settingsgroup => Settingsgroup.UserInterface;

        public string Name => "SharpenVisual";

        /// <summary>
        /// Keys are taken in any case; a key that names no level leaves the choice as it is.
        /// </summary>
        public string SelectedSettingsKey
        {
            get { return m_SelectedSettingsKey; }
            set
            {
                string key = value?.ToUpperInvariant();
                if (s_Levels.Any(level => level.Key == key))
                {
                    SetValue(ref m_SelectedSettingsKey, key);
                }
            }
        }

        /// <summary>
        /// Strength of the sharpening at the chosen level (0 is none), and its radius in image
        /// pixels.
        /// </summary>
        public double Amount => m_SelectedSettingsKey == Strong ? 2.0 : m_SelectedSettingsKey == Weak ? 1.0 : 0.0;

        public double Width => 1.0;

        /// <summary>
        /// The keys of the levels with the names to show.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> GetLocalizedKeyNamesRange()
        {
            return s_Levels.ToList();
        }

        /// <summary>
        /// Copies the choice of another SharpenVisualSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is SharpenVisualSettings source)
            {
                SelectedSettingsKey = source.SelectedSettingsKey;
            }
        }
    }
}
