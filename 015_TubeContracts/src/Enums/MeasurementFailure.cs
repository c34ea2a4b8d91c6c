/*
 * Tells why a distance measurement failed. Success, value 0, is also the default.
 */
namespace TubeContracts.Enums
{
    public enum MeasurementFailure
    {
        Success,
        OutOfTolerance,
        PatnerEdgesNotFound,
        EdgesNotFound,
        Incomplete,
        IconBasedRegistrationFailed,
        IconBasedRegistrationQualityTooBad
    }
}
