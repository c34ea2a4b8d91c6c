// Stand-in for Matrix Vision's mvIMPACT Acquire .NET API: the GenICam LUTControl category.
namespace mv.impact.acquire.GenICam
{
    /// <summary>
    /// The lookup tables ("Red", "Green", "Blue"): LUTValue is the entry at LUTIndex of the table
    /// LUTSelector points at.
    /// </summary>
    public class LUTControl
    {
        public LUTControl(Device device)
        {
            LUTSelector = new PropertyI64(device.Feature("LUTControl/LUTSelector"));
            LUTEnable = new PropertyIBoolean(device.Feature("LUTControl/LUTEnable"));
            LUTIndex = new PropertyI64(device.Feature("LUTControl/LUTIndex"));
            LUTValue = new PropertyI64(device.Feature("LUTControl/LUTValue"));
        }

        public PropertyI64 LUTSelector { get; }
        public PropertyIBoolean LUTEnable { get; }
        public PropertyI64 LUTIndex { get; }
        public PropertyI64 LUTValue { get; }
    }
}
