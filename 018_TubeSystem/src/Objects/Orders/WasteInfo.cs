/*
 * Holds a waste mask together with the repeat configuration as public fields.
 */
namespace TubeSystem.Objects.Orders
{
    public class WasteInfo
    {
        public uint WasteMask;
        public RepeatConfig RepeatConfig;
    }
}
