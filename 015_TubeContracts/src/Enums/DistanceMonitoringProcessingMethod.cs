/*
 * Two methods, each with a second alias of the same value.
 */
namespace TubeContracts.Enums
{
    public enum DistanceMonitoringProcessingMethod
    {
        EdgeBased,
        IconBased,
        EdgeDetection = EdgeBased,
        IconBasedRegistration = IconBased
    }
}
