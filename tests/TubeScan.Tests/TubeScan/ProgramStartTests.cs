/*
 * Exercises Program's start helpers on a base folder of their own: reading the language,
 * registering services and settings, creating and tidying directories, archiving the log and
 * reading an id from a log file. Private helpers are reached by name through ProgramStart.Call,
 * while RegisterServicesAndSettings is called directly. Several tests register and save, then
 * clear the registry and register again to act as the next start. Tests that replace
 * GD.SystemSettings put the previous object back in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using Brilato.Core;
using Brilato.Core.InspectionConfig;
using Brilato.Core.SystemSettings;
using JalbeNix.CameraLogic.I2c;
using JalbeNix.Controller.Timing;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using TubeContracts.Configuration.QLink;
using TubeContracts.Enums;
using TubeScan.Tests.Helpers;
using TubeSystem;
using Xunit;
using TS = global::TubeScan;

namespace TubeScan.Tests.TubeScan
{
    /// <summary>
    /// Program's start helpers as Main calls them, on a configuration folder of their own.
    /// </summary>
    [Collection("nqDirectory")]
    public class ProgramStartTests : BaseFolderTests
    {
        public override void Dispose()
        {
            // A job load in a test can set this name, so it is cleared before the base class
            // tidies up.
            GD.Production.CurrentlyLoadedJobName = null;
            base.Dispose();
        }

        [Theory]
        [InlineData("<SystemSettings><CurrentLanguage value=\"1\" /></SystemSettings>", Language.nqEnglish)]
        [InlineData("<SystemSettings><CurrentLanguage value=\"nqPolish\" /></SystemSettings>", Language.nqPolish)]
        [InlineData("<SystemSettings><CurrentLanguage value=\"Klingon\" /></SystemSettings>", Language.German)]
        [InlineData(null, Language.German)]
        public void TheLanguageIsReadAsNumberOrNameAndFallsBackToGerman(string systemSettings, Language expected)
        {
            if (systemSettings != null)
            {
                // Writes the system settings file under the Renlatix config folder, where
                // GetLanguage reads it.
                File.WriteAllText(Path.Combine(nqDirectory.pathRenlatixConfig, nqFile.DefinitionSystemSettingsFileName), systemSettings);
            }

            // "1" is read as a number and gives nqEnglish, while "nqPolish" is read as a name.
            // "Klingon" matches nothing and a missing file gives nothing, so both fall back to
            // German.
            Assert.Equal(expected, (Language)ProgramStart.Call("GetLanguage"));
        }

        [Fact]
        public void TheStartRegistersEachSettingUnderItsOwnTypes()
        {
            Assert.True(ProgramStart.RegisterServicesAndSettings());

            Assert.IsType<TS.CameraSettings>(ServiceExtensions.Settings[SettingsType.CameraSettings]);
            Assert.IsType<ClearLabelInspectionSettings>(ServiceExtensions.Settings[SettingsType.ClearLabelInspection]);
            Assert.IsType<FlashOffDetectionSettings>(ServiceExtensions.Settings[SettingsType.FlashOffDetection]);
            Assert.IsAssignableFrom<IUserIOSettings>(ServiceExtensions.Settings[SettingsType.UserIO]);
            Assert.IsType<TS.MachineSpeedLogger>(ServiceExtensions.Settings[SettingsType.MachineSpeedLogger]);
            // Distinct drops a type repeated within one setting, so only a type claimed by two
            // different settings counts as a clash.
            var clashes = ServiceExtensions.Settings.RegisteredSettings.SelectMany(s => s.Type.Distinct())
                .GroupBy(type => type).Where(g => g.Count() > 1).Select(g => g.Key);
            Assert.Empty(clashes);
        }

        /// <summary>
        /// The lights of both camera sides are the registered ones: the inspection settings
        /// window's flash panel opens on them, the camera init gets them from GD, and their
        /// flashes are saved and loaded with the job.
        /// </summary>
        [Fact]
        public void TheStartRegistersTheLightsOfBothSidesAndTheirFlashesStayWithTheJob()
        {
            new I2cIOControl(null);
            Assert.True(ProgramStart.RegisterServicesAndSettings());
            // Both lights are read from GD.Settings after the start, so the values set here are on
            // the registered objects.
            var stripe = (nqIlluminationSetting)GD.Settings.IlluminationSettingsDigitalStrobe;
            var traversing = (nqIlluminationSetting)GD.Settings.IlluminationSettingsEagleView;
            stripe.FrontLightFlashDuration = 52.0.FromMicrons();
            traversing.FrontLightFlashDuration = 19.2.FromMicrons();

            // The panel's view model is loaded by name from the forms assembly and built with a
            // null argument, without opening the window.
            Type panelType = typeof(global::TubeForms.nqInspectionSettingsWindow).Assembly.GetType("TubeForms.FlashDurationViewModel");
            object panel = Activator.CreateInstance(panelType, new object[] { null });
            string[] durations = (string[])panelType.GetProperty("FrontLightDSDurations").GetValue(panel);
            // The panel's selected index into its duration strings must point at "52", the value
            // of the stripe side.
            Assert.Equal("52", durations[(int)panelType.GetProperty("FrontLightDS").GetValue(panel)]);

            var storage = (IStorageService)ServiceExtensions.Services[ServiceType.Storage];
            storage.CurrentJobName = "A";
            // Job A is saved holding 52 and 19.2. Both values are then overwritten with 99.2, so
            // the load below must bring the saved ones back.
            storage.Save();
            stripe.FrontLightFlashDuration = traversing.FrontLightFlashDuration = 99.2.FromMicrons();
            GD.SystemProvider.RaiseLoadJobEvent(Path.Combine(nqDirectory.pathJobs, "A"), "A");

            // The load writes into the same light object instead of replacing it, so references
            // taken before the load stay current. Both values are compared to 6 decimal places.
            Assert.Same(stripe, GD.Settings.IlluminationSettingsDigitalStrobe);
            Assert.Equal(52.0, GD.Settings.IlluminationSettingsDigitalStrobe.FrontLightFlashDuration.ToMicrons(), 6);
            Assert.Equal(19.2, GD.Settings.IlluminationSettingsEagleView.FrontLightFlashDuration.ToMicrons(), 6);
        }
    
        /// <summary>
        /// The settings window (005 nqSettingsWindow) and the zone editor host WPF views and do
        /// not load under Mono; their look-ups are made here with the types they cast to.
        /// </summary>
        [Fact]
        public void AfterTheStartAndTheConfigurationsLoadTheSettingsWindowAndTheZoneEditorFindTheirSettings()
        {
            nqSystemSettings previous = GD.SystemSettings;
            // Saves the current settings into the no-job config folder first, so
            // ReInitFromDirectory has files to read.
            GD.SaveAllSettings(nqDirectory.pathNycamConfig, nqDirectory.noJob_subdir);
            try
            {
                Assert.True(ProgramStart.RegisterServicesAndSettings());
                // Reloads the configurations from that folder after the registrations, in the same
                // order as a start.
                GD.ReInitFromDirectory(nqDirectory.pathNycamConfig, nqDirectory.noJob_subdir, true, true, 0, false);

                Assert.IsType<ZoneProcessingSettings>(ServiceExtensions.Settings[SettingsType.ZoneAndMatrixSettings]);
                Assert.IsType<AutoMatrixDetectionSettings>(ServiceExtensions.Settings[SettingsType.AutoMatrixDetection]);
                // After the reload, the QLink net counter settings must have their Slitter set.
                Assert.NotNull((ServiceExtensions.Settings[SettingsType.QLinkNetCounter] as IQLinkNetCounterSettings).Slitter);
                var autoWaste = (IAutoWasteSettings)ServiceExtensions.Settings[SettingsType.AutoWaste];
                // Values written through the registered auto waste settings land in
                // GD.SystemSettings.WasteConfiguration, where the mode EnabledOnStop shows as
                // AutoWasteMode true.
                autoWaste.AutoWasteMode = AutoWasteMode.EnabledOnStop;
                autoWaste.ActivationCount = 4;
                Assert.True(GD.SystemSettings.WasteConfiguration.AutoWasteMode);
                Assert.Equal(4, GD.SystemSettings.WasteConfiguration.ActivationCount);
            }
            finally
            {
                // Puts back the system settings object held before the test.
                GD.SystemSettings = previous;
            }
        }

        /// <summary>
        /// The settings window's return saves through the storage service: the auto waste page's
        /// values (the machine's system settings) are back at the next start, without and with a
        /// job loaded.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("A")]
        public void TheAutoWastePageIsBackAtTheNextStartAfterTheSettingsWindowsReturn(string job)
        {
            nqSystemSettings previous = GD.SystemSettings;
            try
            {
                Assert.True(ProgramStart.RegisterServicesAndSettings());
                var storage = (IStorageService)ServiceExtensions.Services[ServiceType.Storage];
                // A null job runs the test with no job loaded and "A" runs it with a job. The
                // saved values must come back in both cases.
                storage.CurrentJobName = job;
                var autoWaste = (IAutoWasteSettings)ServiceExtensions.Settings[SettingsType.AutoWaste];
                autoWaste.AutoWasteMode = AutoWasteMode.EnabledOnStopFalseDefect;
                autoWaste.ActivationCount = 4;
                autoWaste.SampleDistance = 7;
                // Saves through the storage service, as the settings window's return does.
                storage.Save();

                // Clears the registry and the system settings to act as a new start, then
                // registers and reloads from the no-job folder.
                ServiceExtensions.Services.Uninitialize();
                GD.SystemSettings = new nqSystemSettings();
                Assert.True(ProgramStart.RegisterServicesAndSettings());
                GD.ReInitFromDirectory(nqDirectory.pathNycamConfig, nqDirectory.noJob_subdir, true, true, 0, false);

                // Looked up again, because the registry now holds new objects.
                autoWaste = (IAutoWasteSettings)ServiceExtensions.Settings[SettingsType.AutoWaste];
                Assert.Equal(AutoWasteMode.EnabledOnStopFalseDefect, autoWaste.AutoWasteMode);
                Assert.Equal(4, autoWaste.ActivationCount);
                Assert.Equal(7, autoWaste.SampleDistance);
            }
            finally
            {
                GD.SystemSettings = previous;
            }
        }

        [Fact]
        public void TheStartMovesTheOldNoJobFolderIntoPlaceAndEmptiesTheTempFolder()
        {
            string oldNoJob = Directory.CreateDirectory(Path.Combine(nqDirectory.pathJobs, "NO_JOB")).FullName;
            File.WriteAllText(Path.Combine(oldNoJob, "Roll.xml"), "x");
            Directory.CreateDirectory(nqDirectory.PathTemp);
            File.WriteAllText(Path.Combine(nqDirectory.PathTemp, "left.tmp"), "x");

            ProgramStart.Call("CreateDirectories");

            // The file now sits under pathNoJobInJobs and the old folder is gone. The temp folder
            // still exists but is empty, and the debug defect areas folder has been created.
            Assert.True(File.Exists(Path.Combine(nqDirectory.pathNoJobInJobs, "Roll.xml")));
            Assert.False(Directory.Exists(oldNoJob));
            Assert.Empty(Directory.GetFileSystemEntries(nqDirectory.PathTemp));
            Assert.True(Directory.Exists(nqDirectory.PathDebugDefectAreas));
        }

        /// <summary>
        /// /createsim records into the simulation folder of a new base folder.
        /// </summary>
        [Fact]
        public void OnANewBaseFolderTheSimulationRecordingStarts()
        {
            // On a fresh base folder, CreateDirectories must create the simulation output folder
            // that the writer records into.
            ProgramStart.Call("CreateDirectories");
            var writer = new global::TubeSystem.CameraLiveStream.CameraStreamWriter();

            Assert.True(writer.Start(8, 1, nqDirectory.pathOutputSim, null, null));
            writer.Stop();
        }

        /// <summary>
        /// A run of a program in the build's folder (a domain of its own): NLog loads the shipped
        /// NLog.config beside it, the run's log goes into Log, and the archive (the next start's
        /// first step) moves it aside.
        /// </summary>
        [Fact]
        public void TheArchiveMovesAsideTheLogTheShippedConfigurationWrites()
        {
            // The build folder holds the test assembly with the shipped NLog.config beside it.
            string folder = Path.GetDirectoryName(typeof(ProgramStartTests).Assembly.Location);
            string log = Path.Combine(folder, "Log");
            // Removes the Log folder of earlier runs, so the counts below see only this run.
            if (Directory.Exists(log))
                Directory.Delete(log, true);

            // The domain's application base is the build folder, so NLog configures itself from
            // the NLog.config found there rather than from the test host's setup.
            var domain = AppDomain.CreateDomain("TubeScan", null, new AppDomainSetup { ApplicationBase = folder });
            domain.DoCallBack(() => NLog.LogManager.GetLogger("Program").Info("Started."));
            // The archive runs in the same domain that wrote the entry, as it would at the next
            // start.
            domain.DoCallBack(AuxiliaryFunctions.NLogArchiver.Archive);
            AppDomain.Unload(domain);

            // Log keeps no files, and Archive holds the one moved log.
            Assert.Empty(Directory.GetFiles(log));
            Assert.Single(Directory.GetFiles(Path.Combine(log, "Archive")));
        }

        [Theory]
        [InlineData("CMainWindow::ShouldShowDynamicPassword: id=0\nCMainWindow::ShouldShowDynamicPassword: id=412345678", "412345678")]
        [InlineData(null, "unknown")]
        public void TheTeamViewerIdIsTheFirstRealIdOfItsLog(string log, string expected)
        {
            string previous = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            // The log is looked up under XDG_CONFIG_HOME, pointed here at the base folder. The
            // finally block restores the previous value for other tests.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", BaseFolder);
            try
            {
                if (log != null)
                {
                    string folder = Directory.CreateDirectory(Path.Combine(BaseFolder, "TeamViewer")).FullName;
                    // The first id in the log is 0 and is skipped, so 412345678 is returned. With
                    // no log at all the result is "unknown".
                    File.WriteAllText(Path.Combine(folder, "TeamViewer12_Logfile.log"), log);
                }

                Assert.Equal(expected, ProgramStart.Call("GetTeamViewerId"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", previous);
            }
        }
    }
}
