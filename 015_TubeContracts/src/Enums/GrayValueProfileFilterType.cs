/*
 * Filter applied to a profile: none, Gauss or average.
 */
namespace TubeContracts.Enums
{
    public enum GrayValueProfileFilterType
    {
        None,
        Gauss,
        Average
    }
}
