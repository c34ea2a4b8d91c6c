using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Brilato.Core
{
    /// <summary>
    /// Inspection settings by name (the key), each written to the settings file of its kind.
    /// </summary>
    public class nqBaseInspectionSettings<T> : Dictionary<string, T> where T : nqBaseInspectionSetting
    {
        /// <summary>
        /// The keys of the entries with the names to show: the name in the operator's language
        /// (the current UI culture) where the entry is localizable and has one, else the key.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, string>> GetLocalizedKeyNamesRange(IEnumerable<KeyValuePair<string, T>> entries)
        {
            string language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            return entries.Select(entry => new KeyValuePair<string, string>(entry.Key, LocalizedName(entry.Key, entry.Value, language))).ToList();
        }

        private static string LocalizedName(string key, T entry, string language)
        {
            string name = entry != null && entry.Localizable ? entry.Localization?[language] : null;
            return string.IsNullOrEmpty(name) ? key : name;
        }
    }
}
