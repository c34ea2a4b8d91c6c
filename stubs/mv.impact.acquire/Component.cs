// Stand-in for Matrix Vision's mvIMPACT Acquire .NET API: base of the objects in a device's property tree.
using mvDeviceManager;

namespace mv.impact.acquire
{
    /// <summary>
    /// An object of a device's property tree; hObj is its handle in the driver.
    /// </summary>
    public class Component
    {
        internal readonly Feature feature;

        public Component(int hObj)
        {
            feature = ImpactAcquireException.Guard(() => DeviceDriver.GetFeature(hObj));
        }

        internal Component(Feature feature)
        {
            this.feature = feature;
        }

        public int hObj => feature.Handle;
    }
}
