/*
 * Contract each camera driver plug-in implements; DynamicLoader keeps only installed instances,
 * and CameraService forwards its calls to them.
 */
using System.Collections.Generic;
using System.Diagnostics;
using JalbeNix.Vision.Contracts;
using JalbeNix.Vision.Data;
using JalbeNix.Vision.Enums;

namespace JalbeNix.Vision.DriverContracts
{
    public interface IDriverDeviceLoader
    {
        string SettingsDirectory { get; set; }
        IEnumerable<AttachedDeviceInfo> GetAttachedDevices(bool showAllDevices = false);
        IAcquisitionDevice LoadDevice(AttachedDeviceInfo deviceInfo, DeviceUsage deviceUsage, IOverloadHandlerSettings overloadHandlerSettings);

        FileVersionInfo InstalledDriverVersion { get; }
        /// <summary>
        /// DynamicLoader drops loaders that report false here.
        /// </summary>
        bool IsInstalled { get;  }
    }
}
