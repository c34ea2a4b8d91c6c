/*
 * Direction a roll runs. LeftToRight, value 0, is the default.
 */
namespace TubeContracts.Enums
{
    public enum RollDirections
    {
        LeftToRight,
        RightToLeft,
    }
}
