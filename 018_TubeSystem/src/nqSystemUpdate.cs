/*
 * Decides whether stored settings predate the running software by reading the version recorded in
 * the user settings file. GetUpgradeState tries the config folder and then its backup, first for
 * the object version and, if that is still zero, for the software version. Every read failure is
 * swallowed, and the resulting version is checked against two thresholds.
 */
using System;
using TubeStorage.Xml;

namespace TubeSystem
{
    /// <summary>
    /// Flags let a result combine nusYes with one before_ marker, e.g. nusYes | before_5_5_0 is 10.
    /// </summary>
    [Flags]
    public enum SystemUpgradeState
    {
        nusUnknown = 0,
        nusNo = 1,
        nusYes = 2,
        before_4_20_0 = 4,
        before_5_5_0 = 8
    }

    public static class nqSystemUpdate
    {
        public static SystemUpgradeState GetUpgradeState()
        {
            string configPath = nqDirectory.pathRenlatixConfig;

            ObjectVersion actualObjectVersion = ObjectVersion.Zero;

            try
            {
                actualObjectVersion = CustomXmlDeserializer.GetObjectVersion(configPath,
                    nqFile.DefinitionUserSettingsFileName);
            }
            catch
            {
                try
                {
                    actualObjectVersion = CustomXmlDeserializer.GetObjectVersion(nqDirectory.pathBackupRenlatixConfig,
                        nqFile.DefinitionUserSettingsFileName);
                }
                catch { }
            }

            // Only a Zero result falls through to here; the backup is consulted only when reading
            // the primary file throws.
            if (actualObjectVersion == ObjectVersion.Zero)
            {
                try
                {
                    actualObjectVersion = CustomXmlDeserializer.GetSoftwareVersion(configPath,
                        nqFile.DefinitionUserSettingsFileName);
                }
                catch
                {
                    try
                    {
                        actualObjectVersion = CustomXmlDeserializer.GetSoftwareVersion(
                            nqDirectory.pathBackupRenlatixConfig, nqFile.DefinitionUserSettingsFileName);
                    }
                    catch { }
                }
            }

            if (actualObjectVersion == ObjectVersion.Zero)
            {
                return SystemUpgradeState.nusUnknown;
            }

            var back_compatibility_4_20_0 = new Version(4, 20, 0);
            // Checked in ascending order, so a version such as 4.19 reports before_4_20_0 only,
            // while 5.0 reaches the next check and reports before_5_5_0; 5.5.0 and later give
            // nusNo.
            if (actualObjectVersion.TypeAssemblyVersion < back_compatibility_4_20_0)
                return SystemUpgradeState.nusYes | SystemUpgradeState.before_4_20_0;

            var back_compatibility_5_5_0 = new Version(5, 5, 0);
            if (actualObjectVersion.TypeAssemblyVersion < back_compatibility_5_5_0)
                return SystemUpgradeState.nusYes | SystemUpgradeState.before_5_5_0;

            return SystemUpgradeState.nusNo;
        }
    }
}
