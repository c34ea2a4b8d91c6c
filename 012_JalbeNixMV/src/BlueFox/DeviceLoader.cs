/*
 * Finds cameras attached through the acquisition driver and opens one as a Camera, loading a
 * settings file chosen by product family, usage and serial number. A single shared instance is
 * used, and SettingsDirectory must be set on it before LoadDevice, since the file paths are built
 * from it. Listing refreshes the driver's device list and reports only devices in the present
 * state, by default further limited to serials starting with FF.
 */
namespace JalbeNix.MV.BlueFox
{
    using mv.impact.acquire;
    using NLog;
    using JalbeNix.Vision.Contracts;
    using JalbeNix.Vision.Data;
    using JalbeNix.Vision.DriverContracts;
    using JalbeNix.Vision.Enums;
    using JalbeNix.Vision.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;

    public class DeviceLoader : IDriverDeviceLoader
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        private static DeviceLoader instance; // Singleton for a consistent list
        public static DeviceLoader Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DeviceLoader();
                }
                return instance;
            }
        }

        public string SettingsDirectory { get; set; }

        /// <summary>
        /// Read from the driver DLL in the system directory; LoadDevice passes this version to each
        /// new Camera, so it needs IsInstalled to be true.
        /// </summary>
        public FileVersionInfo InstalledDriverVersion => FileVersionInfo.GetVersionInfo(DriverPath);

        public bool IsInstalled => File.Exists(DriverPath);

        private string DriverPath => Path.Combine(Environment.SystemDirectory, "mvDeviceManager.dll");

        public IEnumerable<AttachedDeviceInfo> GetAttachedDevices(bool showAllDevices = false)
        {
            // The result is lazy: the driver list is refreshed each time the sequence is
            // enumerated, not when this method is called.
            return showAllDevices
                ? GetAttachedDeviceList()
                : GetAttachedDeviceList().Where(x => x.SerialNumber.StartsWith("FF"));
        }

        private IEnumerable<AttachedDeviceInfo> GetAttachedDeviceList()
        {
            DeviceManager.updateDeviceList();
            foreach (Device dev in DeviceManager.deviceList)
            {
                var serial = dev.serial.readS();
                // The device is looked up again by serial to read its state, and only those
                // reporting present are yielded.
                var deviceNr = DeviceManager.getDeviceBySerial(serial);
                var state = deviceNr.state.read();
                if(state.Equals(TDeviceState.dsPresent))
                {
                    yield return new AttachedDeviceInfo(serial, dev.product.readS());
                }
            }
        }

        public IAcquisitionDevice LoadDevice(AttachedDeviceInfo deviceInfo, DeviceUsage deviceUsage, IOverloadHandlerSettings overloadHandlerSettings)
        {
            var cam = new Camera(deviceInfo.SerialNumber, InstalledDriverVersion.ToVersion(), overloadHandlerSettings);
            // The per-device name combines product family, usage and serial, and the fallback
            // below drops the serial, so one family file can seed every device of that family and
            // usage.
            var filename = Path.Combine(this.SettingsDirectory, $"bluefox_{deviceInfo.ProductFamily}_{deviceUsage}_{deviceInfo.SerialNumber}.xml");
            if (!File.Exists(filename))
            {
                // Backup option: check for a settings file.
                var deviceFamilyFilename = Path.Combine(this.SettingsDirectory, $"bluefox_{deviceInfo.ProductFamily}_{deviceUsage}.xml");
                log.Warn($"No camera settings file found {filename}. Trying with default file {deviceFamilyFilename}!");

                if (!File.Exists(deviceFamilyFilename))
                {
                    log.Warn($"No default camera settings file found {deviceFamilyFilename}. Returning unconfigured camera!");
                    return cam; // camera is the same as initialized on plugin loading
                }

                // The family default is loaded and then saved under the per-device name, so later
                // starts find the device file directly; the settings are then those of that file,
                // so their saves write it.
                cam.Settings.Load(deviceFamilyFilename);
                cam.Settings.Save(filename);
                cam.Settings.Load(filename);
            }
            else
            {
                cam.Settings.Load(filename);
            }

            return cam;
        }
    }
}
