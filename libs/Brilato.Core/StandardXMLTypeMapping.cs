using System;
using Brilato.Core.SystemSettings;
using TubeStorage.Xml;

namespace Brilato.Core
{
    /// <summary>
    /// Type mappings every program sets up before it reads any settings file.
    /// </summary>
    public static class StandardXMLTypeMapping
    {
        /// <summary>
        /// The types of GD's settings files, mapped by their names without assembly, so a file
        /// resolves them whichever assembly name and version its writer recorded. The settings
        /// update sets up mappings of its own for old type names, apart from these.
        /// </summary>
        private static readonly Type[] s_SettingsTypes =
        {
            typeof(nqSystemSettings),
            typeof(nqSystemSettingStripeCamera),
            typeof(nqSystemSettingTraversingCamera),
            typeof(WasteConfiguration),
            typeof(nqUserSettings),
            typeof(nqWebViewingSettings),
            typeof(nqWebViewingSetting),
            typeof(nqScanModeInspectionSettings),
            typeof(nqScanModeInspectionSetting),
            typeof(nqLocalization),
        };

        public static void InitializeTypeMappings()
        {
            foreach (Type type in s_SettingsTypes)
            {
                CustomXmlDeserializer.AddStandardTypeMapping(type.FullName, type);
            }
        }
    }
}
