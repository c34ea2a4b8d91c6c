/*
 * Defines the settings migrations and the pool that runs them. Each Update subclass passes its
 * target version to the base class. IsUpdateRequired ORs CheckRequired over every update in the
 * list. ApplyUpdates then works in order: it runs Prepare for each required update, which
 * registers type-name mappings in a fresh shared CustomXmlDeserializer.typeMap or deletes files.
 * Next it runs Apply for each required update, reloads GD from the directory, and clears the map.
 * Finally it saves all settings to the directory and its backup and re-checks the state. The type
 * map is static state, so it must exist before the reload and is set to null afterwards.
 */
using Brilato.Core;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Reflection.Emit;
using TubeContracts.Structs;
using TubeStorage.Xml;
using TubeSystem;
using Version = System.Version;

namespace TubeUpdate
{
    /// <summary>
    /// Moves the mirror, rotation and encoder-direction flags from the user settings into the
    /// "NORMAL" web viewing setting under new property names.
    /// </summary>
    internal class Update4_20_0 : Update
    {
        private Type newType;

        public Update4_20_0()
            : base(new Version(4, 20, 0))
        {
        }

        internal override void Prepare(CompatibilityInfo info)
        {
            // Builds a type derived from nqUserSettings that adds back the four old boolean
            // properties, so files that still contain them can be read.
            TypeBuilder tb = nqClassExtender.CreateTypeBilder("nqUserSettingsUp", typeof(nqUserSettings), "MyDynamicAssembly");
            nqClassExtender.AddProperty(tb, "bLeftRightMirror", typeof(bool));
            nqClassExtender.AddProperty(tb, "bUpDownMirror", typeof(bool));
            nqClassExtender.AddProperty(tb, "bRotateLiveImage", typeof(bool));
            nqClassExtender.AddProperty(tb, "bInvertEncoderDirection", typeof(bool));
            newType = tb.CreateType();
            // Dictionary.Add throws on a repeated key. PrepareAllSettings creates a new map before
            // calling Prepare, so within one run these keys are added once.
            CustomXmlDeserializer.typeMap.Add(typeof(nqUserSettings).FullName, newType);
            CustomXmlDeserializer.typeMap.Add("TubeBase.nqShape", typeof(nqShape));
            CustomXmlDeserializer.typeMap.Add("System.Collections.Generic.List`1[[TubeBase.nqShape]]", typeof(List<nqShape>));
        }

        internal override void Apply(CompatibilityInfo info)
        {
            // Loads the job while the Prepare type map is in effect. GD.Settings is then the
            // object that the copier reads the old flags from.
            GD.ReInitFromDirectory(info.DirectoryPath, info.JobName, loadArticle: true, bmvDataHandlingEnabled: false, 1024, bCalculateAndSetDimensionValues: false);
            // Lets the copier treat the source as the dynamic type, keyed by that type's name.
            Dictionary<string, Type> typeOverwrite = new Dictionary<string, Type>
            {
                {
                    newType.Name,
                    newType
                }
            };
            // Old property name on the left, target property on the web viewing setting on the
            // right.
            Dictionary<string, string> dictionary = new Dictionary<string, string>
            {
                {
                    "bLeftRightMirror",
                    "MirrorLeftRight"
                },
                {
                    "bUpDownMirror",
                    "MirrorUpDown"
                },
                {
                    "bRotateLiveImage",
                    "RotateLiveImage"
                },
                {
                    "bInvertEncoderDirection",
                    "InvertEncoderDirection"
                }
            };
            // The indexer throws KeyNotFoundException if the web viewing settings have no "NORMAL"
            // entry.
            nqClassExtender.PropertyCopier((object)GD.Settings, ((Dictionary<string, nqWebViewingSetting>)GD.Settings.mWebViewingSettings)["NORMAL"], dictionary, typeOverwrite).Invoke();
            // The file is written to the directory and then to the backup subfolder.
            // CreateDirectory does nothing if the backup folder already exists.
            CustomXmlSerializer.SerializeToFile(GD.Settings.mWebViewingSettings, Path.Combine(info.DirectoryPath, nqFile.DefinitionWebViewingFileName), 1, "WebViewingSettings", nqTubeScanVersion.TubeScanAssemblyVersion, FileOptions.WriteThrough);
            Directory.CreateDirectory(info.DirectoryBackupPath);
            CustomXmlSerializer.SerializeToFile(GD.Settings.mWebViewingSettings, Path.Combine(info.DirectoryBackupPath, nqFile.DefinitionWebViewingFileName), 1, "WebViewingSettings", nqTubeScanVersion.TubeScanAssemblyVersion, FileOptions.WriteThrough);
        }
    }

    /// <summary>
    /// Makes sure a "REFLECTIVE_BRIGHTFIELD" scan mode exists with BackingBarIsAngled set to true,
    /// creating it from the "REFLECTIVE" entry if needed.
    /// </summary>
    internal class Update5_5_0 : Update
    {
        public Update5_5_0()
            : base(new Version(5, 5, 0))
        {
        }

        internal override void Prepare(CompatibilityInfo info)
        {
        }

        internal override void Apply(CompatibilityInfo info)
        {
            // Reads only the main directory's copy, not the backup.
            nqScanModeInspectionSettings nqScanModeInspectionSettings = nqSafeSerializationWrapper.DeserializeFromFile<nqScanModeInspectionSettings>(info.DirectoryPath, nqFile.DefinitionScanModeInspectionFileName, 1, Array.Empty<object>());
            bool flag = false;
            // A new entry takes the stripe height, height compensation, stripe offset and encoder
            // correction from "REFLECTIVE". That indexer throws if "REFLECTIVE" is absent.
            if (!((Dictionary<string, nqScanModeInspectionSetting>)(object)nqScanModeInspectionSettings).ContainsKey("REFLECTIVE_BRIGHTFIELD"))
            {
                nqScanModeInspectionSetting nqScanModeInspectionSetting = new nqScanModeInspectionSetting();
                nqScanModeInspectionSetting nqScanModeInspectionSetting2 = ((Dictionary<string, nqScanModeInspectionSetting>)(object)nqScanModeInspectionSettings)["REFLECTIVE"];
                nqScanModeInspectionSetting.PhysicalStripeHeight_mm = nqScanModeInspectionSetting2.PhysicalStripeHeight_mm;
                nqScanModeInspectionSetting.HeightCompensationFactor = nqScanModeInspectionSetting2.HeightCompensationFactor;
                nqScanModeInspectionSetting.GlobalStripeOffset = nqScanModeInspectionSetting2.GlobalStripeOffset;
                nqScanModeInspectionSetting.EncoderStripeCorrection = nqScanModeInspectionSetting2.EncoderStripeCorrection;
                nqScanModeInspectionSetting.BackingBarIsAngled = true;
                ((nqBaseInspectionSetting)nqScanModeInspectionSetting).Localizable = true;
                ((nqBaseInspectionSetting)nqScanModeInspectionSetting).Localization = new nqLocalization();
                ((StringDictionary)((nqBaseInspectionSetting)nqScanModeInspectionSetting).Localization).Add("nl", "glans (helder)");
                ((StringDictionary)((nqBaseInspectionSetting)nqScanModeInspectionSetting).Localization).Add("es", "BRILLANTE (CLARO)");
                ((StringDictionary)((nqBaseInspectionSetting)nqScanModeInspectionSetting).Localization).Add("it", "METALLIZZATO (LUMINOSO)");
                ((StringDictionary)((nqBaseInspectionSetting)nqScanModeInspectionSetting).Localization).Add("fr", "BRILLANT(CLAIR)");
                ((StringDictionary)((nqBaseInspectionSetting)nqScanModeInspectionSetting).Localization).Add("ja", "反射(明るい)");
                ((StringDictionary)((nqBaseInspectionSetting)nqScanModeInspectionSetting).Localization).Add("en", "REFLECTIVE (BRIGHT)");
                ((StringDictionary)((nqBaseInspectionSetting)nqScanModeInspectionSetting).Localization).Add("de", "GLANZ (HELL)");
                ((StringDictionary)((nqBaseInspectionSetting)nqScanModeInspectionSetting).Localization).Add("zh", "反光 (较亮)");
                ((nqBaseInspectionSettings<nqScanModeInspectionSetting>)(object)nqScanModeInspectionSettings).Add("REFLECTIVE_BRIGHTFIELD", nqScanModeInspectionSetting);
                // Both branches set the flag, so the file is always rewritten.
                flag = true;
            }
            else
            {
                nqScanModeInspectionSetting nqScanModeInspectionSetting3 = ((Dictionary<string, nqScanModeInspectionSetting>)(object)nqScanModeInspectionSettings)["REFLECTIVE_BRIGHTFIELD"];
                nqScanModeInspectionSetting3.BackingBarIsAngled = true;
                flag = true;
            }

            if (flag)
            {
                // Saved to the main directory and then to the backup subfolder, using the same
                // file name, root name and version stamp.
                CustomXmlSerializer.SerializeToFile(nqScanModeInspectionSettings, Path.Combine(info.DirectoryPath, nqFile.DefinitionScanModeInspectionFileName), 1, "ScanModeInspectionSettings", nqTubeScanVersion.TubeScanAssemblyVersion, FileOptions.WriteThrough);
                Directory.CreateDirectory(info.DirectoryBackupPath);
                CustomXmlSerializer.SerializeToFile(nqScanModeInspectionSettings, Path.Combine(info.DirectoryBackupPath, nqFile.DefinitionScanModeInspectionFileName), 1, "ScanModeInspectionSettings", nqTubeScanVersion.TubeScanAssemblyVersion, FileOptions.WriteThrough);
            }
        }
    }

    /// <summary>
    /// Needs only Prepare: it maps old TubeBase type names to their current types and removes the
    /// measurement definition file from the directory and the backup.
    /// </summary>
    internal class Update6_0_0 : Update
    {
        public Update6_0_0()
            : base(new Version(6, 0, 0))
        {
        }

        internal override void Prepare(CompatibilityInfo info)
        {
            CustomXmlDeserializer.typeMap.Add("TubeBase.nqSystemSettingWasteConfiguration", typeof(Brilato.Core.SystemSettings.WasteConfiguration));
            CustomXmlDeserializer.typeMap.Add("TubeBase.LANEstruc[]", typeof(LANEstruc[]));
            CustomXmlDeserializer.typeMap.Add("TubeBase.LANEstruc", typeof(LANEstruc));

            // File.Delete does not throw for a missing file but does throw for a missing folder,
            // hence the Directory.Exists checks.
            if (Directory.Exists(info.DirectoryPath))
            {
                File.Delete(Path.Combine(info.DirectoryPath, nqFile.DefinitionMeasurementFileName));
            }

            if (Directory.Exists(info.DirectoryBackupPath))
            {
                File.Delete(Path.Combine(info.DirectoryBackupPath, nqFile.DefinitionMeasurementFileName));
            }
        }

        internal override void Apply(CompatibilityInfo info)
        {
        }
    }

    /// <summary>
    /// Holds the update list and runs the four steps of an update in a fixed order.
    /// </summary>
    public static class UpdatePool
    {
        /// <summary>
        /// Prepare and Apply each walk this list in order, so an older migration runs before a
        /// newer one.
        /// </summary>
        private static List<Update> updates = new List<Update>
        {
            new Update4_20_0(),
            new Update5_5_0(),
            new Update6_0_0(),
            new Update6_3_0()
        };

        internal static bool IsUpdateRequired(Version version)
        {
            bool flag = false;
            foreach (Update update in updates)
            {
                // |= does not short-circuit, so CheckRequired runs for every update even after one
                // has returned true.
                flag |= update.CheckRequired(version);
            }

            return flag;
        }

        internal static void ApplyUpdates(CompatibilityInfo info)
        {
            // The order matters: mappings are registered, migrations applied, the job reloaded,
            // all settings saved, and the state re-read from the saved files.
            PrepareAllSettings(info);
            ApplyAllSettings(info);
            SaveAllChanges(info);
            info.CheckSettingsState();
        }

        private static void PrepareAllSettings(CompatibilityInfo info)
        {
            // Replaces any earlier map so that Prepare's Add calls start from an empty dictionary.
            CustomXmlDeserializer.typeMap = new Dictionary<string, Type>();
            foreach (Update update in updates)
            {
                if (update.IsRequired)
                {
                    update.Prepare(info);
                }
            }
        }

        private static void ApplyAllSettings(CompatibilityInfo info)
        {
            foreach (Update update in updates)
            {
                if (update.IsRequired)
                {
                    update.Apply(info);
                }
            }

            // Reloads after all Apply calls so GD holds the migrated settings before the map is
            // cleared and everything is saved.
            GD.ReInitFromDirectory(info.DirectoryPath, info.JobName, !info.LoadingArticle, bmvDataHandlingEnabled: false, 1024, bCalculateAndSetDimensionValues: false);
            // From here on, deserialization runs without any mapping from this update run.
            CustomXmlDeserializer.typeMap = null;
        }

        private static void SaveAllChanges(CompatibilityInfo info)
        {
            // The backup folder receives the same settings right after the main directory.
            GD.SaveAllSettings(info.DirectoryPath, info.JobName);
            GD.SaveAllSettings(info.DirectoryBackupPath, info.JobName);
        }
    }
}
