using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using AuxiliaryFunctions.CommandLineParser;
using NLog;
using TubeContracts.Enums;

namespace Brilato.Core
{
    /// <summary>
    /// Sets the culture of the program's threads to the operator's language, so the resources
    /// (TubeResources) and number and date formats follow it.
    /// </summary>
    public static class TubeScanLanguages
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Command line argument naming a culture ("/L:de-DE"); TubeScan passes its own culture
        /// this way to the programs it starts.
        /// </summary>
        private const string CultureArgument = @"(l|L):(.+)";

        private static readonly Dictionary<Language, string> s_Cultures = new Dictionary<Language, string>
        {
            { Language.nqGerman, "de-DE" },
            { Language.nqEnglish, "en-US" },
            { Language.nqFrench, "fr-FR" },
            { Language.nqItalian, "it-IT" },
            { Language.nqSpanish, "es-ES" },
            { Language.nqChinese, "zh-CN" },
            { Language.nqJapanese, "ja-JP" },
            { Language.nqNetherland, "nl-NL" },
            { Language.nqBulgarian, "bg-BG" },
            { Language.nqRussian, "ru-RU" },
            { Language.nqPolish, "pl-PL" },
            { Language.nqKorean, "ko-KR" },
            { Language.nqDanish, "da-DK" },
            { Language.nqFinnish, "fi-FI" },
        };

        /// <summary>
        /// Sets the culture of this thread and of every thread started later. A culture given on
        /// the command line (/L:) wins over <paramref name="language"/> when its language is one
        /// of the program's; a language that is none of them gives German.
        /// </summary>
        /// <returns>The language set.</returns>
        public static Language InitLanguage(Language language)
        {
            CultureInfo culture = null;
            IArgument argument = Arguments.Instance[CultureArgument];
            if (argument.IsSet && argument.Values.Count > 1)
            {
                try
                {
                    CultureInfo given = CultureInfo.GetCultureInfo(argument.Values[1]);
                    KeyValuePair<Language, string> match = s_Cultures.FirstOrDefault(entry => new CultureInfo(entry.Value).TwoLetterISOLanguageName == given.TwoLetterISOLanguageName);
                    if (match.Value != null)
                    {
                        language = match.Key;
                        culture = given.IsNeutralCulture ? new CultureInfo(match.Value) : given;
                    }
                }
                catch (CultureNotFoundException ex)
                {
                    log.Warn(ex, "Unknown culture on the command line: {0}", argument.Values[1]);
                }
            }

            if (!s_Cultures.ContainsKey(language))
            {
                language = Language.German;
            }
            culture = culture ?? new CultureInfo(s_Cultures[language]);

            SetCurrentThreadCulture(culture);
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            log.Info("Language: {0} ({1})", language, culture.Name);
            return language;
        }

        /// <summary>
        /// Sets the culture of the calling thread only; other threads keep theirs until the
        /// program starts again.
        /// </summary>
        public static void SetCurrentThreadLanguage(Language language)
        {
            SetCurrentThreadCulture(new CultureInfo(s_Cultures.TryGetValue(language, out string name) ? name : s_Cultures[Language.German]));
        }

        private static void SetCurrentThreadCulture(CultureInfo culture)
        {
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
        }
    }
}
