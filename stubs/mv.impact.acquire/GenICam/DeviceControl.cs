// Stand-in for Matrix Vision's mvIMPACT Acquire .NET API: the GenICam DeviceControl category (temperatures).
namespace mv.impact.acquire.GenICam
{
    /// <summary>
    /// Device temperatures; deviceTemperature reads the sensor ("Sensor") or the main board
    /// ("Mainboard") as deviceTemperatureSelector says.
    /// </summary>
    public class DeviceControl
    {
        public DeviceControl(Device device)
        {
            deviceTemperatureSelector = new PropertyI64(device.Feature("DeviceControl/DeviceTemperatureSelector"));
            deviceTemperature = new PropertyF(device.Feature("DeviceControl/DeviceTemperature"));
        }

        public PropertyI64 deviceTemperatureSelector { get; }
        /// <summary>Degrees Celsius.</summary>
        public PropertyF deviceTemperature { get; }
    }
}
