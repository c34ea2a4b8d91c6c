/*
 * Checks that a CameraService built with no camera plug-in found registers itself under both of
 * its service keys, lists no devices or drivers, and throws when asked to load a device. The
 * registry is cleared before and after so no other test sees this service.
 */
using JalbeNix.ServiceRegistry;
using JalbeNix.Vision.Contracts;
using JalbeNix.Vision.Data;
using JalbeNix.Vision.Enums;
using JalbeNix.Vision.Exceptions;
using JalbeNix.Vision.Services;
using Xunit;

namespace TubeScan.Tests.Vision
{
    public class CameraServiceTests
    {
        [Fact]
        public void WithoutCameraPluginTheServiceListsNoDeviceAndRefusesToOpenOne()
        {
            ServiceExtensions.Services.Uninitialize();
            var service = new CameraService();

            // The program and the camera logic look the service up under other names of its key.
            var loader = ServiceExtensions.Services[ServiceType.CameraControl] as IDeviceLoader;
            Assert.Same(service, loader);
            Assert.Same(service, ServiceExtensions.Services[ServiceType.camera]);
            Assert.Empty(loader.GetAttachedDevices(true));
            Assert.Empty(loader.AvailableDrivers);
            // Loading any device must fail with DeviceLoadFailedException, and its message names
            // the serial number that was asked for.
            var error = Assert.Throws<DeviceLoadFailedException>(() => loader.LoadDevice(new AttachedDeviceInfo("FF001921", "mvBlueFOX3"), DeviceUsage.Primary, null));
            Assert.Contains("FF001921", error.Message);
            ServiceExtensions.Services.Uninitialize();
        }
    }
}
