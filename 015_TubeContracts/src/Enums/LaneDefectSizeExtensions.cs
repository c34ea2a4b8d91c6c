/*
 * Small, Medium and Large in order, leaving out None and the negative values.
 */
namespace TubeContracts.Enums
{
    public static class LaneDefectSizeExtensions
    {
        public static readonly LaneDefectSize[] SizesWithoutNone = new LaneDefectSize[] { LaneDefectSize.Small, LaneDefectSize.Medium, LaneDefectSize.Large };
    }
}
