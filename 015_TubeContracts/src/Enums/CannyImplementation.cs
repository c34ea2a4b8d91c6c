/*
 * Three Canny implementation choices, named in lower case.
 */
namespace TubeContracts.Enums
{
    public enum CannyImplementation
    {
        original,
        optimized,
        fastest,
    }
}
