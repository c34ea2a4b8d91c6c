// Stand-in for Matrix Vision's mvIMPACT Acquire .NET API: a device as listed by the DeviceManager.
using mvDeviceManager;

namespace mv.impact.acquire
{
    /// <summary>
    /// One attached device; its information properties can be read before it is opened.
    /// </summary>
    public class Device
    {
        internal Device(SimulatedDevice simulated)
        {
            Simulated = simulated;
            serial = new PropertyS(simulated["Info/Serial"]);
            product = new PropertyS(simulated["Info/Product"]);
            state = new EnumPropertyI<TDeviceState>(simulated["Info/State"]);
            deviceID = new PropertyI(simulated["Info/DeviceID"]);
        }

        internal SimulatedDevice Simulated { get; }

        public PropertyS serial { get; }
        public PropertyS product { get; }
        public EnumPropertyI<TDeviceState> state { get; }
        public PropertyI deviceID { get; }

        /// <summary>The firmware version, e.g. "2.50.0.0"; major and minor in the upper bytes.</summary>
        public string firmwareVersion
        {
            get
            {
                long v = Simulated["Info/FirmwareVersion"].ReadInteger();
                return $"{(v >> 24) & 0xFF}.{(v >> 16) & 0xFF}.{(v >> 8) & 0xFF}.{v & 0xFF}";
            }
        }

        internal bool isOpen => Simulated.IsOpen;

        /// <summary>Opens the device with its power-up settings; an open device stays as it is.</summary>
        public void open() => ImpactAcquireException.Guard(() => Simulated.Open());

        public void close() => ImpactAcquireException.Guard(() => Simulated.Close());

        internal Feature Feature(string name) => ImpactAcquireException.Guard(() => Simulated[name]);
    }
}
