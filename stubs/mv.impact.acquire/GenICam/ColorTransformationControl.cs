// Stand-in for Matrix Vision's mvIMPACT Acquire .NET API: the GenICam ColorTransformationControl category.
namespace mv.impact.acquire.GenICam
{
    /// <summary>
    /// The colour matrix applied on the device; colorTransformationValue is the factor
    /// colorTransformationValueSelector ("Gain00".."Gain22") points at.
    /// </summary>
    public class ColorTransformationControl
    {
        public ColorTransformationControl(Device device)
        {
            colorTransformationEnable = new PropertyIBoolean(device.Feature("ColorTransformationControl/ColorTransformationEnable"));
            colorTransformationValueSelector = new PropertyI64(device.Feature("ColorTransformationControl/ColorTransformationValueSelector"));
            colorTransformationValue = new PropertyF(device.Feature("ColorTransformationControl/ColorTransformationValue"));
        }

        public PropertyIBoolean colorTransformationEnable { get; }
        public PropertyI64 colorTransformationValueSelector { get; }
        public PropertyF colorTransformationValue { get; }
    }
}
