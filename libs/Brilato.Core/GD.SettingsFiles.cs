using System;
using System.IO;
using TubeStorage.Xml;
using TubeSystem;

namespace Brilato.Core
{
    public static partial class GD
    {
        /// <summary>
        /// Object version of the settings files GD writes and the highest it reads.
        /// </summary>
        private const int SettingsFileVersion = 1;

        /// <summary>
        /// Reads the settings of the job or configuration folder <paramref name="directory"/>
        /// into GD: the user settings (Settings) with the web viewing and scan mode settings, and,
        /// with <paramref name="loadArticle"/>, also the system settings (SystemSettings), which
        /// the configuration folder holds. Each file is read from the folder, else from its
        /// backup sub folder; settings whose file is in neither keep their defaults (system
        /// settings: those in use).
        /// </summary>
        /// <param name="jobName">Name of the job the folder holds (nqDirectory.noJob_subdir for
        /// the configuration).</param>
        /// <param name="bmvDataHandlingEnabled">For the roll map, which is not part of this
        /// library; not read here.</param>
        /// <param name="width">Width of the reference image view, for the roll map; not read
        /// here.</param>
        /// <param name="bCalculateAndSetDimensionValues">For the dimension values of the roll map;
        /// not read here.</param>
        /// <exception cref="Exception">A file exists but neither it nor its backup can be read.</exception>
        public static void ReInitFromDirectory(string directory, string jobName, bool loadArticle, bool bmvDataHandlingEnabled, int width, bool bCalculateAndSetDimensionValues)
        {
            if (loadArticle)
            {
                SystemSettings = ReadSettingsFile(directory, nqFile.DefinitionSystemSettingsFileName, () => SystemSettings);
            }

            nqUserSettings settings = ReadSettingsFile(directory, nqFile.DefinitionUserSettingsFileName, () => new nqUserSettings());
            settings.mWebViewingSettings = ReadSettingsFile(directory, nqFile.DefinitionWebViewingFileName, () => new nqWebViewingSettings());
            settings.mScanModeInspectionSettings = ReadSettingsFile(directory, nqFile.DefinitionScanModeInspectionFileName, () => new nqScanModeInspectionSettings());
            Settings = settings;
        }

        /// <summary>
        /// Writes GD's settings to <paramref name="directory"/> (created if missing), each with
        /// the TubeScan version: user settings, web viewing and scan mode settings, and, for the
        /// configuration (<paramref name="jobName"/> nqDirectory.noJob_subdir), the system
        /// settings of the machine. The settings registered with the settings service are not
        /// saved here; GD.SystemProvider.RaiseSaveJobEvent does that.
        /// </summary>
        public static void SaveAllSettings(string directory, string jobName)
        {
            Directory.CreateDirectory(directory);
            if (jobName == nqDirectory.noJob_subdir)
            {
                SaveSystemSettings(directory);
            }
            WriteSettingsFile(Settings, directory, nqFile.DefinitionUserSettingsFileName, "UserSettings");
            WriteSettingsFile(Settings.mWebViewingSettings, directory, nqFile.DefinitionWebViewingFileName, "WebViewingSettings");
            WriteSettingsFile(Settings.mScanModeInspectionSettings, directory, nqFile.DefinitionScanModeInspectionFileName, "ScanModeInspectionSettings");
        }

        /// <summary>
        /// Writes the system settings of the machine (SystemSettings) to the configuration folder
        /// <paramref name="directory"/>, with the TubeScan version.
        /// </summary>
        public static void SaveSystemSettings(string directory)
        {
            // The time of the save: a start with the clock more than a day behind it is refused.
            SystemSettings.SaveTicks = DateTime.UtcNow.Ticks;
            WriteSettingsFile(SystemSettings, directory, nqFile.DefinitionSystemSettingsFileName, "SystemSettings");
        }

        private static T ReadSettingsFile<T>(string directory, string fileName, Func<T> missing)
        {
            if (!File.Exists(Path.Combine(directory, fileName)) && !File.Exists(Path.Combine(directory, nqDirectory.BackupSuffix, fileName)))
            {
                return missing();
            }
            return nqSafeSerializationWrapper.DeserializeFromFile<T>(directory, fileName, SettingsFileVersion);
        }

        private static void WriteSettingsFile(object settings, string directory, string fileName, string name)
        {
            CustomXmlSerializer.SerializeToFile(settings, Path.Combine(directory, fileName), SettingsFileVersion, name, nqTubeScanVersion.TubeScanAssemblyVersion, FileOptions.WriteThrough);
        }
    }
}
