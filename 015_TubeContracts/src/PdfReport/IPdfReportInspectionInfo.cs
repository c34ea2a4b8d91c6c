/*
 * Inspection settings printed in a PDF report: the names of the color, light and defect settings,
 * per-channel tolerances for color and light, defect size limits, and FineInspection, which may be
 * null.
 */
namespace TubeContracts.PdfReport
{
    public interface IPdfReportInspectionInfo
    {
        string ColorInspectionSettingName { get; set; }
        double ColorToleranceBlue { get; set; }
        double ColorToleranceGreen { get; set; }
        double ColorToleranceRed { get; set; }
        string DefectInspectionSettingName { get; set; }
        int DefectMinHeight { get; set; }
        int DefectMinWidth { get; set; }
        int DefectsInRadius { get; set; }
        int DefectSize { get; set; }
        bool? FineInspection { get; set; }
        string LightInspectionSettingName { get; set; }
        double LightToleranceBlue { get; set; }
        double LightToleranceGreen { get; set; }
        double LightToleranceRed { get; set; }
    }
}
