/*
 * Each test points the directory base path at a temporary folder of its own and makes sure a
 * camera object is set. It clears the registry first, and Dispose undoes all three. StartAsProgram
 * starts the services in the program's order: first the storage, settings and roll counter
 * services, then a failed initialization, then the 18 registrations and a successful second one.
 * The tests save and load through the job events and check which folder each file goes to. They
 * check that values come back with change notifications, that enums are stored by name, and that
 * newer or missing files leave the defaults. The last test uses Storage on its own with several
 * types under one name.
 */
using System;
using System.IO;
using System.Linq;
using Brilato.Core;
using Brilato.Core.Services;
using Brilato.Core.SystemSettings;
using Brilato.Core.SystemSettings.QLink;
using JalbeNix.PdfReport.Settings;
using JalbeNix.RollCounter;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeHardware;
using TubeScan.Tests.Helpers;
using TubeStorage.Xml;
using TubeSystem;
using Xunit;

namespace TubeScan.Tests.Settings
{
    /// <summary>
    /// The storage and settings services as the program starts them, on a configuration folder of
    /// their own.
    /// </summary>
    [Collection("nqDirectory")]
    public class SettingsServiceTests : IDisposable
    {
        /// <summary>
        /// A new temporary folder per test instance, disposed last, after the base path has been
        /// cleared.
        /// </summary>
        private readonly TempFolder m_Folder = new TempFolder();
        /// <summary>
        /// The camera object present before the test, restored in Dispose even if it is null.
        /// </summary>
        private readonly IuEyeThreadClass m_PreviousVision = GD.Vision;

        public SettingsServiceTests()
        {
            nqDirectory.BasePath = m_Folder.Path;
            // Created up front so the settings have a configuration folder to be written to.
            Directory.CreateDirectory(nqDirectory.pathRenlatixConfig);
            // An existing camera object is kept; only when none is set is an IdleCameraThread
            // assigned.
            GD.Vision = m_PreviousVision ?? new IdleCameraThread();
            ServiceExtensions.Services.Uninitialize();
        }

        public void Dispose()
        {
            ServiceExtensions.Services.Uninitialize();
            GD.Vision = m_PreviousVision;
            nqDirectory.BasePath = null;
            m_Folder.Dispose();
        }

        private static string Config => nqDirectory.pathRenlatixConfig;

        /// <summary>
        /// Program.InitializeServices: the first initialization fails because the roll counter
        /// finds no settings; the settings of RegisterSettings are registered and the second one
        /// succeeds.
        /// </summary>
        private static void StartAsProgram()
        {
            new StorageService();
            new SettingsService();
            new RollCounterService();
            Assert.False(ServiceExtensions.Services.Initialize());

            ((ISettings)new nqSystemSettingsDefectViewEnhancement()).Register();
            ((ISettings)new DistortionOffsetSettings()).Register();
            ((ISettings)new WasteRemovalDetectionSettings()).Register();
            ((ISettings)new IOControlSettings()).Register();
            ((ISettings)new AveragingSettings()).Register();
            ((ISettings)new RollMapSettings()).Register();
            ((ISettings)new PdfComparisonConfiguration()).Register();
            ((ISettings)new PdfReportSettings()).Register();
            ((ISettings)new PlacementSettings()).Register();
            ((ISettings)new ZoomConfig()).Register();
            ((ISettings)new LaneZoomToolConfiguration()).Register();
            ((ISettings)new RegistrationZoneZoomToolConfiguration()).Register();
            ((ISettings)new HardwareSettings()).Register();
            ((ISettings)new RollSettings()).Register();
            ((ISettings)new RollCounterSettings()).Register();
            ((ISettings)new nqSystemSettingDistanceMonitoring()).Register();
            ((ISettings)new QLinkConfiguration()).Register();
            ((ISettings)new InspectionSettings()).Register();

            Assert.True(ServiceExtensions.Services.Initialize());
        }

        /// <summary>
        /// Because of the as cast, a registered setting of another type gives null instead of
        /// throwing.
        /// </summary>
        private static T Setting<T>(SettingsType type) where T : class => ServiceExtensions.Settings[type] as T;

        [Fact]
        public void SettingsOfTheProgramStartAreSavedWithTheJobAndLoadedBack()
        {
            StartAsProgram();
            Assert.True(((IInitializableService)ServiceExtensions.Services[ServiceType.RollCounter]).Initialized);
            // 18 is the number of Register calls in StartAsProgram.
            Assert.Equal(18, ServiceExtensions.Settings.RegisteredSettings.Count());

            var placement = Setting<PlacementSettings>(SettingsType.Placement);
            var counter = Setting<RollCounterSettings>(SettingsType.RepeatCounterSettings);
            var averaging = Setting<AveragingSettings>(SettingsType.Averaging);
            var roll = Setting<RollSettings>(SettingsType.RollManager);
            // A number, a flag, a colour and a lane count, each set away from its default so the
            // round trip can be seen.
            placement.CameraToDefect = 750;
            counter.CountGood = true;
            averaging.MaxOverlayColor = System.Drawing.Color.Orange;
            roll.NumberOfLanes = 6;

            // Without a job the configuration folder holds both the system and the job settings.
            GD.SystemProvider.RaiseSaveJobEvent(Config, nqDirectory.noJob_subdir);
            // Every registered setting has written Name.xml into the configuration folder.
            foreach (ISettings setting in ServiceExtensions.Settings.RegisteredSettings)
            {
                Assert.True(File.Exists(Path.Combine(Config, setting.Name + ".xml")), setting.Name);
            }

            // The values are overwritten before loading, so only the load can bring the saved ones
            // back.
            placement.CameraToDefect = 1;
            counter.CountGood = false;
            averaging.MaxOverlayColor = System.Drawing.Color.Red;
            roll.NumberOfLanes = 1;
            string changed = null;
            // changed keeps the last property name raised; the load must raise CountGood.
            counter.PropertyChanged += (s, e) => changed = e.PropertyName;
            GD.SystemProvider.RaiseLoadJobEvent(Config, nqDirectory.noJob_subdir);

            Assert.Equal(750, placement.CameraToDefect);
            Assert.True(counter.CountGood);
            Assert.Equal(nameof(IRollCounterSettings.CountGood), changed);
            // Compared by ARGB, since a colour read back need not equal the named Color.Orange
            // under Color's own equality.
            Assert.Equal(System.Drawing.Color.Orange.ToArgb(), averaging.MaxOverlayColor.ToArgb());
            Assert.Equal(6, roll.NumberOfLanes);
        }

        [Fact]
        public void JobSettingsStayWithTheirJobAndSystemSettingsWithTheConfiguration()
        {
            StartAsProgram();
            var placement = Setting<PlacementSettings>(SettingsType.Placement);
            var roll = Setting<RollSettings>(SettingsType.Roll);
            string jobA = Path.Combine(nqDirectory.pathJobs, "A");
            string jobB = Path.Combine(nqDirectory.pathJobs, "B");

            placement.CameraToDefect = 400;
            roll.NumberOfLanes = 4;
            // Job A is saved with 4 lanes and job B with 8.
            GD.SystemProvider.RaiseSaveJobEvent(jobA, "A");
            roll.NumberOfLanes = 8;
            GD.SystemProvider.RaiseSaveJobEvent(jobB, "B");

            // Roll.xml is written into the job folder only, and Placement.xml into the
            // configuration folder only.
            Assert.True(File.Exists(Path.Combine(jobA, "Roll.xml")));
            Assert.False(File.Exists(Path.Combine(jobA, "Placement.xml")));
            Assert.True(File.Exists(Path.Combine(Config, "Placement.xml")));
            Assert.False(File.Exists(Path.Combine(Config, "Roll.xml")));

            // Loading a job reads the job settings only; the system settings stay as they are.
            placement.CameraToDefect = 10;
            // Loading A brings the lanes back from 8 to 4, while placement keeps the 10 set just
            // before.
            GD.SystemProvider.RaiseLoadJobEvent(jobA, "A");
            Assert.Equal(4, roll.NumberOfLanes);
            Assert.Equal(10, placement.CameraToDefect);

            // A setting registered later is read from the job loaded last.
            ServiceExtensions.Settings.Remove(roll);
            // After the old object is removed, the new one gets 4 lanes from job A, the job loaded
            // last, not the 8 of job B, saved last.
            var lateRoll = new RollSettings();
            ((ISettings)lateRoll).Register();
            Assert.Equal(4, lateRoll.NumberOfLanes);
        }

        /// <summary>
        /// The settings window's distance monitoring page edits enums (protocol entry frequency,
        /// evaluation mode, filter); the system settings file carries them back by name.
        /// </summary>
        [Fact]
        public void DistanceMonitoringEnumsComeBackFromTheConfiguration()
        {
            StartAsProgram();
            var monitoring = Setting<nqSystemSettingDistanceMonitoring>(SettingsType.DistanceMonitoringSettings);
            // Each enum is set away from its default; "TenthOfGoods" appears in the file as text,
            // so enums are stored by name.
            monitoring.ProtocolEntryFrequency = DistanceMonitoringProtocolEntryFrequency.TenthOfGoods;
            monitoring.EvaluationMode = GrayValueProfileEvaluationMode.AverageOfAll;
            monitoring.FilterType = GrayValueProfileFilterType.Gauss;
            GD.SystemProvider.RaiseSaveJobEvent(Config, nqDirectory.noJob_subdir);
            Assert.Contains("TenthOfGoods", File.ReadAllText(Path.Combine(Config, monitoring.Name + ".xml")));

            monitoring.ProtocolEntryFrequency = DistanceMonitoringProtocolEntryFrequency.Disabled;
            monitoring.EvaluationMode = GrayValueProfileEvaluationMode.CenterOnly;
            monitoring.FilterType = GrayValueProfileFilterType.None;
            // The values are reset before loading, so the assertions see only what the file
            // brought back.
            GD.SystemProvider.RaiseLoadJobEvent(Config, nqDirectory.noJob_subdir);

            Assert.Equal(DistanceMonitoringProtocolEntryFrequency.TenthOfGoods, monitoring.ProtocolEntryFrequency);
            Assert.Equal(GrayValueProfileEvaluationMode.AverageOfAll, monitoring.EvaluationMode);
            Assert.Equal(GrayValueProfileFilterType.Gauss, monitoring.FilterType);
        }

        [Fact]
        public void MissingOrNewerFilesLeaveTheDefaults()
        {
            // Placement written by a newer software (object version 2), nothing for the counter.
            CustomXmlSerializer.SerializeToFile(new PlacementSettings { CameraToDefect = 999 }, Path.Combine(Config, "Placement.xml"), SettingsService.SettingsVersion + 1, "PlacementSettings", null, FileOptions.None);
            // No roll counter is created here, so Initialize succeeds before any settings are
            // registered.
            new StorageService();
            new SettingsService();
            Assert.True(ServiceExtensions.Services.Initialize());

            var placement = new PlacementSettings();
            var counter = new RollCounterSettings();
            ((ISettings)placement).Register();
            ((ISettings)counter).Register();

            // The newer Placement file is not taken: CameraToDefect stays 0, not 999. The counter,
            // with no file at all, keeps ShowLength true.
            Assert.Equal(0, placement.CameraToDefect);
            Assert.True(counter.ShowLength);
        }

        [Fact]
        public void StorageKeepsObjectsOfSeveralTypesUnderOneName()
        {
            // Storage used directly on the temporary folder, without the services.
            var storage = new Storage(new StorageEventArgs(m_Folder.Path));
            // One name, "ReferenceValidation", saved twice, with the numbers 1 and 2 and two
            // different types.
            storage.Save("ReferenceValidation", 1, new LaneZoomToolConfiguration { WindowSize = 640 });
            storage.Save("ReferenceValidation", 2, new InspectionSettings { StripedBitmapRingBufferLines = 5000 });

            // Each load by type and number gets back its own object. The wrong type for number 1,
            // or a type never saved, gives null.
            Assert.Equal(640, storage.Load<LaneZoomToolConfiguration>("ReferenceValidation", 1).WindowSize);
            Assert.Equal(5000, storage.Load<InspectionSettings>("ReferenceValidation", 2).StripedBitmapRingBufferLines);
            Assert.Null(storage.Load<InspectionSettings>("ReferenceValidation", 1));
            Assert.Null(storage.Load<RollSettings>("ReferenceValidation", 1));
        }
    }
}
