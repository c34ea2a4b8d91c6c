/*
 * Two ways to find a precise edge: centroid or inflection point.
 */
namespace TubeContracts.Enums
{
    public enum GrayValueProfilePreciseEdgeDetectionMethod
    {
        Centroid,
        InflectionPoint
    }
}
