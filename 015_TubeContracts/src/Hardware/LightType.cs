/*
 * The four lights, matching the light groups of IIlluminationSettings.
 */
namespace TubeContracts.Hardware
{
    public enum LightType
    {
        FrontLight,
        UVLight,
        BackLight1,
        BackLight2,
    }
}
