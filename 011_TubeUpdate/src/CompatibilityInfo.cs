/*
 * Reads the version stamp of a configuration directory's user settings file and sorts it into one
 * of four states: Ignore, Compatible, Incompatible or Unknown. The constructor stores the job name
 * and directory, runs CheckSettingsState, and then keeps a copy of the version it found in
 * VersionInitially. CheckSettingsState can be called again after updates have run, and it replaces
 * VersionCurrent and State. GetSettingsVersion tries the main directory first and then its backup
 * subfolder, and it swallows every read failure. The nested ArticleDescription types wrap job
 * directories and refuse paths that do not exist.
 */
using NLog;
using Brilato.Core;
using System;
using System.IO;
using TubeStorage.Xml;
using TubeSystem;

namespace TubeUpdate
{
    internal class CompatibilityInfo
    {
        public class ArticleDescriptions
        {
            public ArticleDescriptions(string newJobName, bool loadingArticle)
            {
                // Old always points at the configuration folder, and New at the named folder under
                // the jobs directory.
                string jobDirectory = nqDirectory.pathNycamConfig;
                string jobDirectory2 = Path.Combine(nqDirectory.pathJobs, newJobName);
                Old = new ArticleDescription(jobDirectory);
                New = new ArticleDescription(jobDirectory2);
            }

            public ArticleDescription Old { get; private set; }

            public ArticleDescription New { get; private set; }
        }

        public class ArticleDescription
        {
            public string DirectoryPath { get; private set; }

            public string DirectoryBackupPath => Path.Combine(DirectoryPath, nqDirectory.BackupSuffix);

            public string Name => new DirectoryInfo(DirectoryPath).Name;

            public ArticleDescription(string jobDirectory)
            {
                // Constructing an ArticleDescription throws DirectoryNotFoundException for a
                // missing folder, so a successfully built instance referred to an existing
                // directory at that moment.
                if (Directory.Exists(jobDirectory))
                {
                    DirectoryPath = jobDirectory;
                    return;
                }

                throw new DirectoryNotFoundException(jobDirectory);
            }
        }

        public string DirectoryPath { get; private set; }

        public string DirectoryBackupPath => Path.Combine(DirectoryPath, nqDirectory.BackupSuffix);

        internal Version VersionCurrent { get; private set; }

        internal Version VersionInitially { get; private set; }

        internal SettingsCompatibilityState State { get; private set; }

        /// <summary>
        /// True whenever the job name differs from the no-job subfolder name, so any named job
        /// counts as a loaded article.
        /// </summary>
        internal bool LoadingArticle => nqDirectory.noJob_subdir != JobName;

        internal string JobName { get; private set; }

        internal CompatibilityInfo(string JobToCheck, string jobName)
        {
            JobName = jobName;
            DirectoryPath = JobToCheck;
            CheckSettingsState();
            // UpdatePool.ApplyUpdates calls CheckSettingsState again, which reassigns
            // VersionCurrent. This copy keeps the pre-update version for dialog texts and for the
            // jobs backup folder name.
            VersionInitially = (Version)VersionCurrent.Clone();
        }

        internal void CheckSettingsState()
        {
            SettingsCompatibilityState state = SettingsCompatibilityState.Unknown;
            ObjectVersion settingsVersion = GetSettingsVersion();
            VersionCurrent = settingsVersion.TypeAssemblyVersion;
            // An unreadable version (Zero) stays Unknown instead of counting as an old major
            // version; with no settings file at all, as in a new configuration folder, there is
            // nothing to check.
            bool noSettingsFile = !File.Exists(Path.Combine(DirectoryPath, nqFile.DefinitionUserSettingsFileName))
                && !File.Exists(Path.Combine(DirectoryBackupPath, nqFile.DefinitionUserSettingsFileName));
            // Once a version has been read, a major below 4 means Ignore. For example, 3.9.0 is
            // ignored, while 5.0.0 goes on to the update pool check.
            if (settingsVersion == ObjectVersion.Zero ? noSettingsFile : IgnoreUpdate(VersionCurrent))
            {
                state = SettingsCompatibilityState.Ignore;
            }
            else if (settingsVersion != ObjectVersion.Zero)
            {
                // Incompatible as soon as any registered update still reports itself required for
                // this version.
                state = (UpdatePool.IsUpdateRequired(VersionCurrent) ? SettingsCompatibilityState.Incompatible : SettingsCompatibilityState.Compatible);
            }

            State = state;
        }

        private bool IgnoreUpdate(Version version)
        {
            // For example, 3.12.0 gives true and 4.0.0 gives false.
            return version.Major < 4;
        }

        private ObjectVersion GetSettingsVersion()
        {
            // Zero is the "nothing readable" result that CheckSettingsState tests for.
            ObjectVersion result = ObjectVersion.Zero;
            try
            {
                // The backup copy is read only if reading the main file throws.
                result = CustomXmlDeserializer.GetObjectVersion(DirectoryPath, nqFile.DefinitionUserSettingsFileName);
            }
            catch
            {
                try
                {
                    result = CustomXmlDeserializer.GetObjectVersion(DirectoryBackupPath, nqFile.DefinitionUserSettingsFileName);
                }
                catch
                {
                }
            }

            // The software version is used only when neither copy yielded an object version. It
            // uses the same main-then-backup order.
            if (result == ObjectVersion.Zero)
            {
                try
                {
                    result = CustomXmlDeserializer.GetSoftwareVersion(DirectoryPath, nqFile.DefinitionUserSettingsFileName);
                }
                catch
                {
                    try
                    {
                        result = CustomXmlDeserializer.GetSoftwareVersion(DirectoryBackupPath, nqFile.DefinitionUserSettingsFileName);
                    }
                    catch
                    {
                    }
                }
            }

            return result;
        }
    }
}
