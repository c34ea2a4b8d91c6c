/*
 * Four illumination devices numbered 0 to 3 from FrontLight, each with two aliases: a short name
 * and a DS index name of the same value.
 */
namespace TubeContracts.Enums
{
    public enum IlluminationDevice
    {
        FrontLight,
        UVLight,
        BackLight1,
        BackLight2,
        Front = FrontLight,
        UV = UVLight,
        BackLight = BackLight1,
        ContourLight = BackLight2,
        DS0 = FrontLight,
        DS1 = UVLight,
        DS2 = BackLight1,
        DS3 = BackLight2
    }
}
