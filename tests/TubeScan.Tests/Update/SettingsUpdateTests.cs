/*
 * Writes a configuration with the current program, edits its XML files to look older, and checks
 * how CompatibilityInfo, UpdatePool and CompatibilityUpdate judge and rewrite it, followed by a
 * fresh load through GD. Each test works in its own temporary folder set as nqDirectory.BasePath.
 * The global GD settings and the deserializer's type map are reset before and after every test,
 * because GD and CustomXmlDeserializer keep static state that would otherwise pass from one test
 * to the next. Other tests cover the save time stamp, the update dialogs and the language read
 * from the system settings.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using AuxiliaryFunctions.Xml;
using Brilato.Core;
using TubeContracts.Enums;
using TubeResources;
using TubeScan.Tests.Helpers;
using TubeStorage.Xml;
using TubeSystem;
using TubeUpdate;
using Xunit;

namespace TubeScan.Tests.Update
{
    /// <summary>
    /// Tests in the nqDirectory collection run one after another, since each points the static
    /// nqDirectory.BasePath at its own folder.
    /// </summary>
    [Collection("nqDirectory")]
    public class SettingsUpdateTests : IDisposable
    {
        private readonly TempFolder m_Folder = new TempFolder();

        private string Config => nqDirectory.pathRenlatixConfig;

        public SettingsUpdateTests()
        {
            // Set first, before ResetGD or any settings path is used, so everything saved and
            // loaded stays inside this test's folder.
            nqDirectory.BasePath = m_Folder.Path;
            ResetGD();
        }

        public void Dispose()
        {
            ResetGD();
            m_Folder.Dispose();
        }

        private static void ResetGD()
        {
            GD.Settings = new nqUserSettings();
            GD.SystemSettings = new nqSystemSettings();
            // Cleared so a type map left by an earlier load or update does not reach the next
            // test.
            CustomXmlDeserializer.typeMap = null;
        }

        /// <summary>
        /// Saves a configuration with this version, then makes it look as written by 4.10: the
        /// user settings carry that version and the mirror flags of before 4.20, the system
        /// settings name the waste configuration and the type cache a shape list by their old
        /// TubeBase names, and a measurement settings file is there.
        /// </summary>
        private void WriteOldConfiguration()
        {
            // These values must survive the update: the first test reads 2.5 and 7 back under the
            // key REFLECTIVE_BRIGHTFIELD, so the update carries this REFLECTIVE entry over to that
            // key.
            GD.Settings.mScanModeInspectionSettings.Add("REFLECTIVE", new nqScanModeInspectionSetting { PhysicalStripeHeight_mm = 2.5, GlobalStripeOffset = 7 });
            // Read back as 3 after the update, which shows the waste configuration still loads
            // once its type name is changed.
            GD.SystemSettings.WasteConfiguration.ActivationCount = 3;
            GD.SaveAllSettings(Config, nqDirectory.noJob_subdir);
            // A measurement settings file that the first test expects the update to delete.
            File.WriteAllText(Path.Combine(Config, nqFile.DefinitionMeasurementFileName), "<MeasurementSettings />");

            Edit(nqFile.DefinitionUserSettingsFileName, root =>
            {
                // Both version attributes are set to 4.10, so CompatibilityInfo reports that
                // version as current and the state as Incompatible.
                root.SetAttributeValue("assemblyVersion", "4.10.0.0");
                root.SetAttributeValue("softwareVersion", "4.10.0.0");
                root.Element("TypeCache").Add(new XElement("Type", new XAttribute("id", 90),
                    new XAttribute("name", "System.Collections.Generic.List`1[[TubeBase.nqShape, TubeBase, Version=4.10.0.0, Culture=neutral, PublicKeyToken=null]], mscorlib")));
                // Old top-level mirror and encoder flags: after the update they are expected as
                // MirrorLeftRight and InvertEncoderDirection of the NORMAL web viewing setting,
                // and the old element name must be gone from the file.
                root.Add(new XElement("bLeftRightMirror", new XAttribute("value", "true")), new XElement("bInvertEncoderDirection", new XAttribute("value", "true")));
            });
            Edit(nqFile.DefinitionSystemSettingsFileName, root =>
            {
                root.Element("TypeCache").Add(new XElement("Type", new XAttribute("id", 91), new XAttribute("name", "TubeBase.nqSystemSettingWasteConfiguration, TubeBase")));
                // The saved waste configuration now refers through typeid 91 to the type name
                // added to the system settings type cache just above.
                root.Element("WasteConfiguration").SetAttributeValue("typeid", 91);
            });
            // Clears the settings in memory so later code sees only what is on disk.
            ResetGD();
        }

        private void Edit(string fileName, Action<XElement> edit)
        {
            // Loads the file with LINQ to XML, lets the caller change the root element and writes
            // the whole document back to the same path.
            string path = Path.Combine(Config, fileName);
            XDocument document = XDocument.Load(path);
            edit(document.Root);
            document.Save(path);
        }

        [Fact]
        public void OldConfigurationIsIncompatibleAndTheUpdateRewritesItAndItsBackup()
        {
            WriteOldConfiguration();

            // CompatibilityInfo reads the versions stored in the folder and decides the state from
            // them.
            var info = new CompatibilityInfo(Config, nqDirectory.noJob_subdir);
            Assert.Equal(SettingsCompatibilityState.Incompatible, info.State);
            Assert.Equal(new Version(4, 10, 0, 0), info.VersionCurrent);

            // ApplyUpdates changes info in place: its state, current version and backup path are
            // read from it afterwards.
            UpdatePool.ApplyUpdates(info);

            Assert.Equal(SettingsCompatibilityState.Compatible, info.State);
            Assert.Equal(nqTubeScanVersion.TubeScanAssemblyVersion, info.VersionCurrent);
            // VersionInitially keeps the version found before the update, while VersionCurrent now
            // holds the running assembly version.
            Assert.Equal(new Version(4, 10, 0, 0), info.VersionInitially);
            Assert.Null(CustomXmlDeserializer.typeMap);
            Assert.False(File.Exists(Path.Combine(Config, nqFile.DefinitionMeasurementFileName)));
            // The user settings in the backup folder also carry the new version, so the backup is
            // rewritten and not left at 4.10.
            Assert.Equal(nqTubeScanVersion.TubeScanAssemblyVersion, CustomXmlDeserializer.GetObjectVersion(info.DirectoryBackupPath, nqFile.DefinitionUserSettingsFileName).TypeAssemblyVersion);

            // A later start reads the rewritten files without any mapping of old names.
            ResetGD();
            // Reloads from disk with the type map cleared, so the checks below see only what the
            // update wrote.
            GD.ReInitFromDirectory(Config, nqDirectory.noJob_subdir, true, false, 1024, false);
            Assert.IsType<nqUserSettings>(GD.Settings);
            Assert.Equal(3, GD.SystemSettings.WasteConfiguration.ActivationCount);
            nqWebViewingSetting normal = GD.Settings.mWebViewingSettings["NORMAL"];
            Assert.True(normal.MirrorLeftRight && normal.InvertEncoderDirection);
            Assert.False(normal.MirrorUpDown || normal.RotateLiveImage);
            // The scan mode set up as REFLECTIVE is found under REFLECTIVE_BRIGHTFIELD, with the
            // angled backing bar flag set and the old values kept.
            nqScanModeInspectionSetting bright = GD.Settings.mScanModeInspectionSettings["REFLECTIVE_BRIGHTFIELD"];
            Assert.True(bright.BackingBarIsAngled);
            Assert.Equal(2.5, bright.PhysicalStripeHeight_mm);
            Assert.Equal(7, bright.GlobalStripeOffset);
            Assert.Equal("GLANZ (HELL)", bright.Localization["de"]);
            Assert.DoesNotContain("bLeftRightMirror", File.ReadAllText(Path.Combine(Config, nqFile.DefinitionUserSettingsFileName)));
        }

        [Fact]
        public void CurrentSettingsNeedNoUpdateAndThoseBelowVersionFourAreIgnored()
        {
            GD.SaveAllSettings(Config, nqDirectory.noJob_subdir);
            Assert.Equal(UpdateIntention.NotRequired, CompatibilityUpdate.Check(Config, nqDirectory.noJob_subdir));

            // Only the user settings file is lowered to 3.9; a version below 4 gives Ignore, and
            // Check then reports that no update is needed.
            Edit(nqFile.DefinitionUserSettingsFileName, root => root.SetAttributeValue("assemblyVersion", "3.9.0.0"));
            Assert.Equal(SettingsCompatibilityState.Ignore, new CompatibilityInfo(Config, nqDirectory.noJob_subdir).State);
            Assert.Equal(UpdateIntention.NotRequired, CompatibilityUpdate.Check(Config, nqDirectory.noJob_subdir));
        }

        [Fact]
        public void ANewFolderNeedsNoCheckButUnreadableSettingsAreUnknown()
        {
            // Before anything is saved the folder holds no settings, which gives Ignore.
            Assert.Equal(SettingsCompatibilityState.Ignore, new CompatibilityInfo(Config, nqDirectory.noJob_subdir).State);

            GD.SaveAllSettings(Config, nqDirectory.noJob_subdir);
            // A user settings file that is not XML gives Unknown, not Incompatible and not an
            // exception.
            File.WriteAllText(Path.Combine(Config, nqFile.DefinitionUserSettingsFileName), "not xml");
            Assert.Equal(SettingsCompatibilityState.Unknown, new CompatibilityInfo(Config, nqDirectory.noJob_subdir).State);
        }

        [Fact]
        public void SavingTheMachineSettingsStampsTheTimeTheStartsClockCheckReads()
        {
            // Taken before the save, so the stamped SaveTicks must lie between this value and the
            // time after loading.
            long before = DateTime.UtcNow.Ticks;
            GD.SaveAllSettings(Config, nqDirectory.noJob_subdir);
            ResetGD();

            GD.ReInitFromDirectory(Config, nqDirectory.noJob_subdir, true, false, 0, false);

            Assert.InRange(GD.SystemSettings.SaveTicks, before, DateTime.UtcNow.Ticks);
        }

        [Fact]
        public void TheDialogsLoadTheirResourcesAndLayOut()
        {
            // The old configuration is written but not updated, so both dialogs are built from an
            // Incompatible state.
            WriteOldConfiguration();
            var info = new CompatibilityInfo(Config, nqDirectory.noJob_subdir);

            using (var incompatible = new IncompatibleForm(info))
            using (var stateInfo = new UpdateStateInfoForm(info))
            {
                foreach (Form form in new Form[] { incompatible, stateInfo })
                {
                    // Reading Handle creates the native window, so a form whose resources or
                    // controls fail to build throws here.
                    Assert.NotEqual(IntPtr.Zero, form.Handle);
                    form.PerformLayout();
                }

                // The title names the version found in the files and the running version.
                Assert.Equal($"TubeScan Update from Version 4.10.0.0 to Version {nqTubeScanVersion.TubeScanVersion}", incompatible.Text);
                Assert.Equal(UserMessages.SETTINGS_CURRENT_INCOMPATIBLE, incompatible.Controls["labelIncompatibility"].Text);
                // The upgrade button closes the dialog with OK.
                Assert.Equal(DialogResult.OK, ((Button)incompatible.Controls["buttonUpgrade"]).DialogResult);
                // Still incompatible: the state dialog reports a failed update.
                Assert.Equal(string.Format(UserMessages.SETTINGS_UPDATE_FAILED, "4.10.0.0", nqTubeScanVersion.TubeScanVersion), stateInfo.Controls["labelInfo"].Text);
            }
        }

        [Fact]
        public void LanguageSavedInTheSystemSettingsIsReadByTheProgramsXPathAndSet()
        {
            GD.SystemSettings.CurrentLanguage = Language.nqFrench;
            GD.SaveAllSettings(Config, nqDirectory.noJob_subdir);

            // Reads the raw attribute with an XPath query before any settings object is loaded;
            // Single fails if the attribute is missing or repeated, and the value is parsed as an
            // enum name.
            string raw = new EntryReader(Path.Combine(Config, nqFile.DefinitionSystemSettingsFileName)).Read("/SystemSettings/CurrentLanguage/@value").Single();
            var language = (Language)Enum.Parse(typeof(Language), raw);
            Assert.Equal(Language.nqFrench, language);

            // Both thread cultures are saved so the finally block can restore them, because
            // InitLanguage changes the thread and the process-wide defaults.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture, uiCulture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Assert.Equal(Language.nqFrench, TubeScanLanguages.InitLanguage(language));
                Assert.Equal("fr", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
                Assert.Equal("fr", CultureInfo.DefaultThreadCurrentUICulture.TwoLetterISOLanguageName);
            }
            finally
            {
                // Setting the defaults back to null makes new threads take the system culture
                // again.
                CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = null;
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = uiCulture;
            }
        }
    }
}
