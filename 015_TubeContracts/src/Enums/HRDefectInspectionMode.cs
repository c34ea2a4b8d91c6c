/*
 * Three HR defect inspection modes: primary, secondary and matrix.
 */
namespace TubeContracts.Enums
{
    public enum HRDefectInspectionMode
    {
        Primary,
        Secondary,
        Matrix
    }
}
