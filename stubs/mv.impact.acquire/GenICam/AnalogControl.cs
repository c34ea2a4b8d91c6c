// Stand-in for Matrix Vision's mvIMPACT Acquire .NET API: the GenICam AnalogControl category.
namespace mv.impact.acquire.GenICam
{
    /// <summary>
    /// Gain, white balance ratios (per balanceRatioSelector: "Red", "Blue") and black level.
    /// </summary>
    public class AnalogControl
    {
        public AnalogControl(Device device)
        {
            gain = new PropertyF(device.Feature("AnalogControl/Gain"));
            balanceRatioSelector = new PropertyI64(device.Feature("AnalogControl/BalanceRatioSelector"));
            balanceRatio = new PropertyF(device.Feature("AnalogControl/BalanceRatio"));
            blackLevel = new PropertyF(device.Feature("AnalogControl/BlackLevel"));
            blackLevelAuto = new PropertyI64(device.Feature("AnalogControl/BlackLevelAuto"));
        }

        /// <summary>Gain in dB.</summary>
        public PropertyF gain { get; }
        public PropertyI64 balanceRatioSelector { get; }
        public PropertyF balanceRatio { get; }
        public PropertyF blackLevel { get; }
        /// <summary>"Off" or "Continuous".</summary>
        public PropertyI64 blackLevelAuto { get; }
    }
}
