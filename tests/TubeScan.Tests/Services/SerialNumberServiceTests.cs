/*
 * Checks that the serial number service merges the camera serial numbers from the hardware
 * settings with those the camera driver reports as attached, and that it picks up hardware
 * settings added after it started. It also checks that without a camera service the registry
 * refuses to initialize and the service's data cannot be read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Brilato.Core.Services.SerialNumbers;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.Vision.Contracts;
using JalbeNix.Vision.Data;
using JalbeNix.Vision.Enums;
using TubeScan.Tests.Helpers;
using Xunit;

namespace TubeScan.Tests.Services
{
    public class SerialNumberServiceTests : IDisposable
    {
        /// <summary>
        /// Camera drivers that find the given cameras attached.
        /// </summary>
        private class AttachedCameras : KeyService, IDeviceLoader
        {
            /// <summary>
            /// The devices handed in, returned unchanged by every GetAttachedDevices call.
            /// </summary>
            private readonly AttachedDeviceInfo[] m_Devices;
            /// <summary>
            /// The KeyService base registers this fake under ServiceType.Camera, the slot the
            /// serial number service needs.
            /// </summary>
            public AttachedCameras(params AttachedDeviceInfo[] devices) : base(ServiceType.Camera) { m_Devices = devices; }
            public string SettingsDirectory { get; set; }
            public IEnumerable<AttachedDeviceInfo> GetAttachedDevices(bool showAllDevices = false) => m_Devices;
            /// <summary>
            /// These tests only list devices and never open one.
            /// </summary>
            public IAcquisitionDevice LoadDevice(AttachedDeviceInfo deviceInfo, DeviceUsage deviceUsage, IOverloadHandlerSettings overloadHandlerSettings) => throw new NotSupportedException();
            public IEnumerable<FileVersionInfo> AvailableDrivers => new FileVersionInfo[0];
        }

        public SerialNumberServiceTests()
        {
            ServiceExtensions.Services.Uninitialize();
        }

        public void Dispose()
        {
            ServiceExtensions.Services.Uninitialize();
        }

        /// <summary>
        /// Two stripe cameras and a traversing camera configured, the second stripe camera and
        /// another camera attached; the hardware settings come after the services started.
        /// </summary>
        [Fact]
        public void CamerasComeFromTheHardwareSettingsAndTheDrivers()
        {
            new AttachedCameras(new AttachedDeviceInfo("S2", "mvBlueFOX3"), new AttachedDeviceInfo("X9", "mvBlueCOUGAR"));
            var settings = new MemorySettingsService();
            new SerialNumberService();
            Assert.True(ServiceExtensions.Services.Initialize());
            var serialNumbers = (ISerialNumberService)ServiceExtensions.Services[ServiceType.SerialNumberService];
            // Before any hardware settings exist, only the attached cameras are known and none
            // counts as a stripe camera.
            Assert.Equal(new[] { "S2", "X9" }, serialNumbers.CameraSerialNumbers);
            Assert.False(serialNumbers.IsStripeCamera("S2"));

            settings.Add(new HardwareSettings { CameraSerialNumbers = new[] { "S1", "S2" }, CameraSerialNumberOfTraversingCamera = "T1" });

            // Configured cameras come first, stripe cameras then the traversing camera, followed
            // by attached cameras that are not configured; S2 appears once although it is both
            // configured and attached.
            Assert.Equal(new[] { "S1", "S2", "T1", "X9" }, serialNumbers.CameraSerialNumbers);
            // The first configured stripe camera serves as the system ID.
            Assert.Equal("S1", serialNumbers.SystemID);
            Assert.True(serialNumbers.IsStripeCamera("S2"));
            Assert.False(serialNumbers.IsStripeCamera("T1"));
            Assert.Equal("mvBlueFOX3", serialNumbers.GetCameraModel("S2"));
            // Models come from the attached-device info, so S1, which is configured but not
            // attached, has none.
            Assert.Null(serialNumbers.GetCameraModel("S1"));
        }

        [Fact]
        public void DoesNotInitializeWithoutTheCameraService()
        {
            new MemorySettingsService();
            var serialNumbers = new SerialNumberService();
            // With no camera service registered, Initialize fails, and the uninitialized service
            // throws when read.
            Assert.False(ServiceExtensions.Services.Initialize());
            Assert.Throws<InvalidOperationException>(() => serialNumbers.CameraSerialNumbers);
        }
    }
}
