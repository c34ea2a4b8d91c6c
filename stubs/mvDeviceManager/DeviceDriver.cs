// Stand-in for Matrix Vision's native mvDeviceManager driver: device enumeration and object handles.
using System.Collections.Generic;

namespace mvDeviceManager
{
    /// <summary>
    /// Entry point of the simulated driver: the list of attached devices (one simulated
    /// mvBlueFOX3) and the table that turns object handles back into features.
    /// </summary>
    public static class DeviceDriver
    {
        private static readonly object sync = new object();
        private static readonly Dictionary<int, Feature> handles = new Dictionary<int, Feature>();
        private static readonly List<SimulatedDevice> devices = new List<SimulatedDevice>();

        /// <summary>
        /// Looks for attached devices. The simulated bus always holds the same single camera, so a
        /// rescan keeps the device objects (and the state of an opened device).
        /// </summary>
        public static void Rescan()
        {
            lock (sync)
            {
                if (devices.Count == 0)
                {
                    devices.Add(new SimulatedDevice("FF001921", "mvBlueFOX3-2024C", "mvBlueFOX3", 0, 1936, 1216, true));
                }
            }
        }

        public static IReadOnlyList<SimulatedDevice> Devices
        {
            get
            {
                lock (sync) return devices.ToArray();
            }
        }

        internal static void RegisterHandle(Feature feature)
        {
            lock (sync) handles[feature.Handle] = feature;
        }

        /// <summary>
        /// The feature an object handle (hObj) stands for.
        /// </summary>
        public static Feature GetFeature(int handle)
        {
            lock (sync)
            {
                Feature feature;
                if (!handles.TryGetValue(handle, out feature))
                {
                    throw new DriverException(ErrorCodes.ComponentNotFound, $"No object with handle 0x{handle:X}.");
                }

                return feature;
            }
        }
    }
}
