/*
 * How a profile point is valued: center alone, with neighbors, or averaged.
 */
namespace TubeContracts.Enums
{
    public enum GrayValueProfileEvaluationMode
    {
        CenterOnly,
        CenterWithAverageOfNeighbors,
        CenterWithMedianOfNeighbors,
        AverageOfAll
    }
}
