/*
 * Pen classes for defect sizes; Normal is an alias of Accepted.
 */
namespace TubeContracts.Configuration
{
    public enum PenType
    {
        Small,
        Medium,
        Large,
        Accepted,
        Normal = Accepted
    }
}
