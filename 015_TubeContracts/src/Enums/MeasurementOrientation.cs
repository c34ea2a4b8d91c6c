/*
 * Orientation of a distance measurement. Vertical, value 0, is the default.
 */
namespace TubeContracts.Enums
{
    public enum MeasurementOrientation
    {
        Vertical,
        Horizontal
    }
}
