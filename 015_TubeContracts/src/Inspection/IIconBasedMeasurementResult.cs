/*
 * Result of registering an icon inside Roi: quality and offsets in millimetres, with pass flags
 * for offset and quality, plus direction (IsVertical, shown as StringDirection) and an InUse flag.
 */
using System.Drawing;

namespace TubeContracts.Inspection
{
    public interface IIconBasedMeasurementResult
    {
        double RegistrationQuality { get; set; }
        double RegistrationOffsetInMillimeter { get; set; }
        double UpsamplingOffsetInMillimeter { get; set; }
        double TotalOffsetInMillimeter { get; set; }
        bool RegistrationOffsetOK { get; set; }
        bool RegistrationQualityOK { get; set; }
        Rectangle Roi { get; set; }
        bool InUse { get; set; }
        string StringDirection { get; }
        bool IsVertical { get; set; }
        string ToString();
    }
}
