/*
 * Three zone kinds. Mask, value 0, is what an unset field holds.
 */
namespace TubeContracts.Enums
{
    public enum ZoneType
    {
        Mask,
        Matrix,
        Secondary
    }
}
