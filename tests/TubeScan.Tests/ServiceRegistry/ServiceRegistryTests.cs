/*
 * Tests the registry behind ServiceExtensions.Services. Services register when constructed, keys
 * with several enum names resolve to one entry, a second service under a taken key is refused, and
 * only initialized services are returned. Initialize runs passes until each dependency is ready,
 * returns false while any service cannot start, and retries it on the next call. Once the registry
 * is initialized, a new service must start at registration, and settings register only through an
 * existing settings service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeScan.Tests.Helpers;
using Xunit;

namespace TubeScan.Tests.ServiceRegistry
{
    /// <summary>
    /// The registry is one per test thread while xunit runs; each test starts from an empty one.
    /// </summary>
    public class ServiceRegistryTests : IDisposable
    {
        public ServiceRegistryTests() => ServiceExtensions.Services.Uninitialize();
        public void Dispose() => ServiceExtensions.Services.Uninitialize();

        class InitializableService : IInitializableService
        {
            private readonly Func<bool> m_CanInitialize;
            /// <summary>
            /// Constructing one is enough to register it; in an initialized registry this also
            /// starts it and may throw.
            /// </summary>
            public InitializableService(ServiceType type, Func<bool> canInitialize) { ServiceType = type; m_CanInitialize = canInitialize; this.Register(); }
            public ServiceType ServiceType { get; }
            public bool Initialized { get; private set; }
            public int Calls { get; private set; }
            /// <summary>
            /// Initialized takes whatever the delegate returns at this call, so a service that
            /// fails can succeed on a later pass.
            /// </summary>
            public void Initialize() { Calls++; Initialized = m_CanInitialize(); }
        }

        class Settings : ISettings
        {
            public Settings(params SettingsType[] type) { Type = type; }
            public SettingsType[] Type { get; }
            public Settingsgroup Settingsgroup => Settingsgroup.Common;
            public string Name => "Test";
            public void Assign(object other) { }
        }

        [Fact]
        public void TryGetFindsOnlyAnInitializedService()
        {
            var ready = false;
            var service = new InitializableService(ServiceType.QLinkRewinder, () => ready);

            // This is QLinkRewinder's key under another name; registered but not initialized, the
            // service is not found and found is null.
            Assert.False(ServiceExtensions.Services.TryGet(ServiceType.QLINK_COMMUNICATION_SERVICE, out IService found));
            Assert.Null(found);
            ready = true;
            ServiceExtensions.Services.Initialize();
            Assert.True(ServiceExtensions.Services.TryGet(ServiceType.QLINK_COMMUNICATION_SERVICE, out found));
            Assert.Same(service, found);
            Assert.False(ServiceExtensions.Services.TryGet(ServiceType.CermService, out found));
        }

        [Fact]
        public void ServiceRegistersInItsConstructorAndIsFoundByEachNameOfItsKey()
        {
            var queue = new KeyService(ServiceType.Queue);

            // The indexer finds a service under every enum name that shares its key's value.
            Assert.Same(queue, ServiceExtensions.Services[ServiceType.SignalQueue]);
            Assert.Same(queue, ServiceExtensions.Services[ServiceType.STYPE_SignalQueueService]);
            Assert.Null(ServiceExtensions.Services[ServiceType.SignalOutput]);
        }

        [Fact]
        public void KeysRegisteredUnderOneNameAndLookedUpUnderAnotherAreOne()
        {
            // Each pair has one value, so code may register under one name and look up under the
            // other.
            Assert.Equal(ServiceType.Distortion, ServiceType.HorizontalDistortionService);
            Assert.Equal(ServiceType.DistortionUI, ServiceType.HorizontalDistortion);
            Assert.Equal(ServiceType.ReferenceValidation, ServiceType.PdfValidationService);
            Assert.Equal(ServiceType.DeviceLoaderService, ServiceType.CameraControl);
            Assert.Equal(ServiceType.CameraInfo, ServiceType.CameraLogicService);
            Assert.Equal(ServiceType.CameraInfo, ServiceType.CameraService);
            Assert.Equal(ServiceType.IOControl, ServiceType.IOController);
            Assert.Equal(ServiceType.SignalOutput, ServiceType.SignalOutputContext);
            Assert.Equal(ServiceType.RollCounter, ServiceType.RollCounterReadService);
            Assert.Equal(ServiceType.StatusMessage, ServiceType.StatusMessages);
            Assert.Equal(ServiceType.MVVM, ServiceType.MVVMService);
            Assert.Equal(SettingsType.SignalQueue, SettingsType.SignalOutput);
            Assert.Equal(SettingsType.QLinkArchiver, SettingsType.SoftwareOptions);
            Assert.Equal(SettingsType.QLinkArchiver, SettingsType.Archive);
        }

        [Fact]
        public void SecondServiceUnderTheSameKeyIsRefusedAndTheFirstStays()
        {
            var first = new KeyService(ServiceType.License);
            var second = new KeyService(ServiceType.LicenseService);

            // Registering the second again is refused, and the first stays, found here under a
            // third name.
            Assert.False(second.Register());
            Assert.Same(first, ServiceExtensions.Services[ServiceType.Licences]);
            Assert.True(first.Unregister());
            Assert.Null(ServiceExtensions.Services[ServiceType.License]);
        }

        [Fact]
        public void InitializeRunsPassesUntilEveryDependencyIsReady()
        {
            // The archiver needs the settings service, which is registered after it.
            InitializableService settings = null;
            // The indexer returns only initialized services, so the archiver can start only after
            // settings has.
            var archiver = new InitializableService(ServiceType.TicketArchiver, () => ServiceExtensions.Services[ServiceType.Settings] != null);
            settings = new InitializableService(ServiceType.Settings, () => true);

            Assert.Null(ServiceExtensions.Services[ServiceType.TicketArchiver]);
            Assert.True(ServiceExtensions.Services.Initialize());
            Assert.Same(archiver, ServiceExtensions.Services[ServiceType.TicketArchiver]);
            // Settings started in the first pass and was not called again while the archiver was
            // retried.
            Assert.Equal(1, settings.Calls);
        }

        [Fact]
        public void InitializeReportsAServiceThatCannotStartAndRetriesItLater()
        {
            bool ready = false;
            var archiver = new InitializableService(ServiceType.TicketArchiver, () => ready);

            Assert.False(ServiceExtensions.Services.Initialize());
            Assert.Null(ServiceExtensions.Services[ServiceType.TicketArchiver]);

            ready = true;
            Assert.True(ServiceExtensions.Services.Initialize());
            Assert.Same(archiver, ServiceExtensions.Services[ServiceType.TicketArchiver]);
        }

        [Fact]
        public void LateServiceInAnInitializedRegistryMustStartAtOnce()
        {
            Assert.True(ServiceExtensions.Services.Initialize());

            // A late service starts at once and is found right away; one that fails to start
            // throws and is not left registered.
            var late = new InitializableService(ServiceType.DefectFile, () => true);
            Assert.Same(late, ServiceExtensions.Services[ServiceType.DefectFile]);
            Assert.Throws<InvalidOperationException>(() => new InitializableService(ServiceType.TicketArchiver, () => false));
            Assert.Null(ServiceExtensions.Services[ServiceType.TicketArchiver]);
        }

        [Fact]
        public void SettingsRegisterThroughTheSettingsServiceAndComeBackByType()
        {
            var service = new MemorySettingsService();
            var placement = new Settings(SettingsType.Placement);

            placement.Register();
            // The settings service registered itself when constructed.
            Assert.Same(service, ServiceExtensions.Settings);
            Assert.Same(placement, ServiceExtensions.Settings[SettingsType.Placement]);

            placement.DisposeEx();
            Assert.False(ServiceExtensions.Settings.HasSetting(SettingsType.Placement));
        }

        [Fact]
        public void SettingsCannotRegisterWithoutTheSettingsService()
        {
            Assert.Null(ServiceExtensions.Settings);
            Assert.Throws<NullReferenceException>(() => new Settings(SettingsType.Placement).Register());
        }
    }
}
