/*
 * Inputs for a PDF report: paths, logo, machine, operator, roll number, version, the reference
 * image with exclusion regions, illumination settings and inspection info.
 */
using System.Drawing;

using TubeContracts.Hardware;

namespace TubeContracts.PdfReport
{
    public interface IPdfReportSetup
    {
        string CompanyLogoFileName { get; set; }
        IIlluminationSettings IIlluminationSettings { get; set; }
        IPdfReportInspectionInfo InspectionInfo { get; set; }
        string LogoPath { get; set; }
        string MachineName { get; set; }
        string Operator { get; set; }
        Bitmap ReferenceImageWithExclusionRegions { get; set; }
        string ReportsPath { get; set; }
        int RollNumber { get; set; }
        string TubeScanVersion { get; set; }
    }
}
