/*
 * Public entry point for finding and opening cameras; CameraService implements it by fanning out
 * to every loaded driver loader.
 */
using System.Collections.Generic;
using System.Diagnostics;
using JalbeNix.Vision.Data;
using JalbeNix.Vision.Enums;

namespace JalbeNix.Vision.Contracts
{
    public interface IDeviceLoader
    {
        string SettingsDirectory { get; set; }

        IEnumerable<AttachedDeviceInfo> GetAttachedDevices(bool showAllDevices = false);

        IAcquisitionDevice LoadDevice(AttachedDeviceInfo deviceInfo, DeviceUsage deviceUsage, IOverloadHandlerSettings overloadHandlerSettings);

        IEnumerable<FileVersionInfo> AvailableDrivers { get; }
    }
}
