/*
 * Channel a profile reads: gray or one of three colors.
 */
namespace TubeContracts.Enums
{
    public enum GrayValueProfileChannelIndex
    {
        Gray,
        Red,
        Green,
        Blue,
    }
}
