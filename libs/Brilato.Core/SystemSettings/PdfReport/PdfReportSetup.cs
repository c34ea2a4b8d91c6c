/*
 * Gathers at one moment what the PDF report of a roll shows: the strobe lighting, the names and
 * tolerances of the selected light, colour and defect inspection settings, the reference image
 * marked with its exclusion regions, the logo location and the program version. Generate is the
 * entry point. It reads the live settings once and packs them into a new PdfReportSetup that holds
 * a private ReportInspectionInfo, so the names and tolerances copied there don't follow later
 * setting changes. ReferenceWithExclusionRegions draws the regions onto a bitmap, and that bitmap
 * goes into the setup.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using AuxiliaryFunctions.IO;
using TubeContracts.Hardware;
using TubeContracts.PdfReport;
using TubeSystem;

namespace Brilato.Core.SystemSettings.PdfReport
{
    /// <summary>
    /// What the roll report takes from the running program: the lights, the chosen inspection
    /// settings, the reference with its exclusion regions, the company logo and the version.
    /// Machine, operator and report folder are left empty, so the report takes them from its own
    /// settings.
    /// </summary>
    public class PdfReportSetup : IPdfReportSetup
    {
        public string CompanyLogoFileName { get; set; }
        public IIlluminationSettings IIlluminationSettings { get; set; }
        public IPdfReportInspectionInfo InspectionInfo { get; set; }
        public string LogoPath { get; set; }
        public string MachineName { get; set; }
        public string Operator { get; set; }
        public Bitmap ReferenceImageWithExclusionRegions { get; set; }
        public string ReportsPath { get; set; }
        public int RollNumber { get; set; }
        public string TubeScanVersion { get; set; }

        /// <summary>
        /// The setup of the report of the given roll, as the program stands now.
        /// </summary>
        public static PdfReportSetup Generate(int rollNumber)
        {
            // Each of the three inspection settings objects is read once here, so every name and
            // tolerance in the report comes from the same three objects.
            var light = GD.Settings.LightInspectionSetting;
            var color = GD.Settings.ColorInspectionSetting;
            var defect = GD.Settings.DefectInspectionSetting;
            // The logo file is checked once, and both logo properties follow that one result. Both
            // are set when the file exists in the configuration folder, and both are null
            // otherwise.
            bool logo = File.Exists(Path.Combine(Directories.PathConfig, Files.CompanyLogoFileName));
            // DefectSize is the product of the two minimum sizes: a 3 by 4 minimum gives 12.
            // FineInspection is always given a value here, although the report type allows null.
            // When no reference image is present, the image property is null.
            return new PdfReportSetup
            {
                RollNumber = rollNumber,
                IIlluminationSettings = GD.Settings.IlluminationSettingsDigitalStrobe,
                InspectionInfo = new ReportInspectionInfo
                {
                    LightInspectionSettingName = light.SelectedSettingsKey,
                    LightToleranceRed = light.LightToleranceRed,
                    LightToleranceGreen = light.LightToleranceGreen,
                    LightToleranceBlue = light.LightToleranceBlue,
                    ColorInspectionSettingName = color.SelectedSettingsKey,
                    ColorToleranceRed = color.ColorToleranceRed,
                    ColorToleranceGreen = color.ColorToleranceGreen,
                    ColorToleranceBlue = color.ColorToleranceBlue,
                    DefectInspectionSettingName = defect.SelectedSettingsKey,
                    DefectMinWidth = defect.MinWidth,
                    DefectMinHeight = defect.MinHeight,
                    DefectSize = defect.MinWidth * defect.MinHeight,
                    DefectsInRadius = defect.DefectsInRadius,
                    FineInspection = GD.Settings.UseFineInspection
                },
                ReferenceImageWithExclusionRegions = GD.Production.ReferenceImagePresent ? ReferenceWithExclusionRegions() : null,
                LogoPath = logo ? Directories.PathConfig : null,
                CompanyLogoFileName = logo ? Files.CompanyLogoFileName : null,
                TubeScanVersion = nqTubeScanVersion.TubeScanAssemblyVersion.ToString()
            };
        }

        /// <summary>
        /// The reference image with the exclusion regions filled in grey.
        /// </summary>
        private static Bitmap ReferenceWithExclusionRegions()
        {
            // The bitmap comes from GD.Memory.mReference and is returned without being disposed,
            // so whoever holds the setup is responsible for it.
            Bitmap image = GD.Memory.mReference.ToBitmap();
            // The Graphics object and the brush are disposed when the block ends. The hatch draws
            // grey backward diagonals over light grey at alpha 96 of 255, so the reference stays
            // visible through each region, and overlapping regions come out darker where they
            // meet.
            using (Graphics graphics = Graphics.FromImage(image))
            using (var brush = new HatchBrush(HatchStyle.BackwardDiagonal, Color.Gray, Color.FromArgb(96, Color.LightGray)))
            {
                // Regions are filled in list order; an empty list returns the reference unmarked.
                foreach (nqShape shape in GD.Settings.ExclusionRegions)
                {
                    var bounds = new Rectangle(shape.Location, shape.Size);
                    // An ellipse fills its bounding box. A polygon is filled as drawn only when it
                    // has at least three points. A polygon with two or fewer points, like any
                    // other shape type, falls back to the rectangle given by Location and Size.
                    if (shape.ShapeType == nqShapeType.Ellipse)
                        graphics.FillEllipse(brush, bounds);
                    else if (shape.ShapeType == nqShapeType.Polygon && shape.PolygonPoints.Count > 2)
                        graphics.FillPolygon(brush, shape.PolygonPoints.ToArray());
                    else
                        graphics.FillRectangle(brush, bounds);
                }
            }
            return image;
        }

        /// <summary>
        /// The inspection data handed to the report. It is private, so only Generate fills it.
        /// </summary>
        private class ReportInspectionInfo : IPdfReportInspectionInfo
        {
            public string ColorInspectionSettingName { get; set; }
            public double ColorToleranceBlue { get; set; }
            public double ColorToleranceGreen { get; set; }
            public double ColorToleranceRed { get; set; }
            public string DefectInspectionSettingName { get; set; }
            public int DefectMinHeight { get; set; }
            public int DefectMinWidth { get; set; }
            public int DefectsInRadius { get; set; }
            public int DefectSize { get; set; }
            public bool? FineInspection { get; set; }
            public string LightInspectionSettingName { get; set; }
            public double LightToleranceBlue { get; set; }
            public double LightToleranceGreen { get; set; }
            public double LightToleranceRed { get; set; }
        }
    }
}
