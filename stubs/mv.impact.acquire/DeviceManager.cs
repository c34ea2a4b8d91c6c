// Stand-in for Matrix Vision's mvIMPACT Acquire .NET API: the list of attached devices.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using mvDeviceManager;

namespace mv.impact.acquire
{
    /// <summary>
    /// Lists the devices the driver finds; each device keeps one Device object.
    /// </summary>
    public static class DeviceManager
    {
        private static readonly object sync = new object();
        private static readonly Dictionary<SimulatedDevice, Device> devices = new Dictionary<SimulatedDevice, Device>();
        private static bool scanned;

        /// <summary>Looks for devices attached since the last scan.</summary>
        public static void updateDeviceList()
        {
            lock (sync)
            {
                DeviceDriver.Rescan();
                foreach (var simulated in DeviceDriver.Devices)
                {
                    if (!devices.ContainsKey(simulated))
                    {
                        devices.Add(simulated, new Device(simulated));
                    }
                }

                scanned = true;
            }
        }

        public static ReadOnlyCollection<Device> deviceList
        {
            get
            {
                lock (sync)
                {
                    if (!scanned) updateDeviceList();
                    return DeviceDriver.Devices.Select(d => devices[d]).ToList().AsReadOnly();
                }
            }
        }

        /// <summary>The device with this serial number, or null.</summary>
        public static Device getDeviceBySerial(string serial)
        {
            return deviceList.FirstOrDefault(d => d.Simulated.Serial == serial);
        }
    }
}
