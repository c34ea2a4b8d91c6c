using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Brilato.Pdf;
using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeContracts.Hardware;
using TubeContracts.Inspection.RollCounter;
using TubeContracts.PdfReport;
using TubePDFHistory;
using TubeResources;
using TubeSystem;

namespace JalbeNix.PdfReport.Service
{
    /// <summary>
    /// The report of one roll, with what it shows taken when it is made: the header of the
    /// settings, the setup, and the roll counter up to the repeat counted then.
    /// </summary>
    internal class RollReport
    {
        /// <summary>
        /// Highest number of lanes the roll counter keeps (one bit per lane).
        /// </summary>
        private const int MaxLanes = 32;

        private const double Margin = 50;
        private const double FooterHeight = 40;
        private const double LineHeight = 15;
        private const double TextSize = 10;
        private const double HeadingSize = 12;
        private const double ValueColumn = 270;

        private readonly IPdfReportSetup m_Setup;
        private readonly IRollCounterRead m_Counter;
        private readonly int m_RepeatCount;
        private readonly bool m_NotInspectedAsDefect;
        private readonly DateTime m_Time;

        private readonly string m_CompanyName;
        private readonly string[] m_Address;
        private readonly bool m_GroupByJobName;
        private readonly LaneDefectSize m_DefectSize;
        private readonly string m_MachineNumber;
        private readonly string m_Operator;

        public RollReport(string jobName, IPdfReportSetup setup, IPdfReportSettings settings, IRollCounterRead counter, bool notInspectedAsDefect, DateTime time)
        {
            JobName = jobName ?? string.Empty;
            RollNumber = setup.RollNumber;
            m_Setup = setup;
            m_Counter = counter ?? throw new InvalidOperationException("The roll counter holds no roll.");
            m_RepeatCount = counter.GetRepeatCount();
            m_NotInspectedAsDefect = notInspectedAsDefect;
            m_Time = time;

            m_CompanyName = settings.CompanyName;
            m_Address = new[] { settings.AddressLine1, settings.AddressLine2, settings.AddressLine3 };
            m_GroupByJobName = settings.GroupByJobName;
            m_DefectSize = settings.InspectionDefectSizeToPdfReport;
            // The setup names the machine and operator of the roll; the settings' machine number
            // and latest operator stand in when it leaves them empty.
            m_MachineNumber = string.IsNullOrEmpty(setup.MachineName) ? settings.MachineNumber : setup.MachineName;
            m_Operator = string.IsNullOrEmpty(setup.Operator) ? settings.RecentOperators?.FirstOrDefault() : setup.Operator;
        }

        public string JobName { get; }

        public int RollNumber { get; }

        /// <summary>
        /// Writes the report into the reports folder of the setup (else Reports below
        /// nqDirectory.BasePath), in a folder of the job when the settings group by job name, as
        /// "job_roll_yyyyMMdd_HHmmss.pdf". Returns the file's path.
        /// </summary>
        public string Write()
        {
            string folder = string.IsNullOrEmpty(m_Setup.ReportsPath) ? nqDirectory.pathReports : m_Setup.ReportsPath;
            if (m_GroupByJobName)
            {
                folder = Path.Combine(folder, SafeFileName(JobName));
            }
            Directory.CreateDirectory(folder);

            string baseName = string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2:yyyyMMdd_HHmmss}", SafeFileName(JobName), RollNumber, m_Time);
            string fileName = Path.Combine(folder, baseName + ".pdf");
            for (int copy = 2; File.Exists(fileName); copy++)
            {
                fileName = Path.Combine(folder, baseName + "_" + copy + ".pdf");
            }

            using (var document = CreateDocument())
            {
                document.SaveToFile(fileName);
            }
            return fileName;
        }

        internal PdfDocument CreateDocument()
        {
            var document = new PdfDocument { Title = PDFReportTranslations.ROLL_REPORT + " " + JobName };
            var writer = new PageWriter(document);
            int lanes = CountLanes(m_Counter, m_RepeatCount);

            WriteHeader(writer);
            WriteCounters(writer, lanes);
            WriteInspectionSettings(writer);
            WriteReferenceImage(writer);
            WriteDefectHistory(document, lanes);
            WriteFooters(document);
            return document;
        }

        private void WriteHeader(PageWriter writer)
        {
            var page = writer.Page;
            string logo = string.IsNullOrEmpty(m_Setup.LogoPath) || string.IsNullOrEmpty(m_Setup.CompanyLogoFileName) ? null : Path.Combine(m_Setup.LogoPath, m_Setup.CompanyLogoFileName);
            if (logo != null && File.Exists(logo))
            {
                using (var image = Image.FromFile(logo))
                {
                    // At most 150 x 60 points in the top right corner, in proportion.
                    double scale = Math.Min(150.0 / image.Width, 60.0 / image.Height);
                    double width = image.Width * scale;
                    page.DrawImage(image, page.Width - Margin - width, Margin - 10, width, image.Height * scale);
                }
            }

            if (!string.IsNullOrEmpty(m_CompanyName))
            {
                writer.Text(m_CompanyName, HeadingSize, true);
            }
            foreach (var line in m_Address.Where(line => !string.IsNullOrEmpty(line)))
            {
                writer.Text(line, TextSize - 1, false);
            }

            writer.Skip(Math.Max(writer.Y, Margin + 60) - writer.Y + 10);
            writer.Text(PDFReportTranslations.ROLL_REPORT, 18, true);
            writer.Skip(8);
            writer.Row(PDFReportTranslations.JOB, JobName);
            writer.Row(PDFReportTranslations.ROLL_NUMBER, RollNumber.ToString(CultureInfo.CurrentCulture));
            writer.Row(PDFReportTranslations.MACHINE_NUMBER, m_MachineNumber);
            writer.Row(PDFReportTranslations.OPERATOR, m_Operator);
            writer.Row(PDFReportTranslations.TIME, m_Time.ToString("G", CultureInfo.CurrentCulture));
            writer.Rule();
        }

        private void WriteCounters(PageWriter writer, int lanes)
        {
            var figures = new RollFigures(m_Counter, m_RepeatCount, lanes, m_DefectSize, m_NotInspectedAsDefect);

            writer.Heading(PDFReportTranslations.TOTAL);
            writer.Row(PDFReportTranslations.NUMBER_OF_LABELS_TOTAL, Number(figures.Labels));
            writer.Row(PDFReportTranslations.NUMBER_OF_DEFECT_LABELS_TOTAL, Number(figures.DefectiveLabels));
            writer.Row(PDFReportTranslations.NUMBER_OF_DEFECTS_ABSOLUTE, Number(figures.Defects));
            writer.Row(PDFReportTranslations.NUMBER_OF_DEFECTS_PERCENT, figures.DefectiveLabelsPercent.ToString("0.00", CultureInfo.CurrentCulture) + " %");

            writer.Heading(PDFReportTranslations.NUMBER_OF_LABELS_PER_LANE);
            var columns = new[] { Margin, Margin + 110, Margin + 300 };
            writer.Columns(columns, true, PDFReportTranslations.LANE_ID, PDFReportTranslations.NUMBER_OF_LABELS_PER_LANE, PDFReportTranslations.NUMBER_OF_DEFECTS_ABSOLUTE);
            for (int lane = 0; lane < lanes; lane++)
            {
                writer.Columns(columns, false, Number(lane + 1), Number(figures.LabelsOfLane[lane]), Number(figures.DefectsOfLane[lane]));
            }
            writer.Columns(columns, true, PDFReportTranslations.TOTAL, Number(figures.LabelsOfLane.Sum()), Number(figures.Defects));
            writer.Rule();
        }

        private void WriteInspectionSettings(PageWriter writer)
        {
            writer.Heading(PDFReportTranslations.INSPECTION_SETTINGS);

            var lights = m_Setup.IIlluminationSettings;
            if (lights != null)
            {
                writer.Row(PDFReportTranslations.FRONT_LIGHT, Light(lights, LightType.FrontLight));
                writer.Row(PDFReportTranslations.UV, Light(lights, LightType.UVLight));
                writer.Row(PDFReportTranslations.BACK_LIGHT + " 1", Light(lights, LightType.BackLight1));
                writer.Row(PDFReportTranslations.BACK_LIGHT + " 2", Light(lights, LightType.BackLight2));
                writer.Skip(6);
            }

            var info = m_Setup.InspectionInfo;
            if (info != null)
            {
                var columns = new[] { Margin, Margin + 150, Margin + 300 };
                writer.Columns(columns, true, PDFReportTranslations.INSPECTION_TYPE, string.Empty, string.Empty);
                writer.Columns(columns, false, PDFReportTranslations.BRIGHTNESS, SettingName(info.LightInspectionSettingName),
                    Tolerances(info.LightInspectionSettingName, info.LightToleranceRed, info.LightToleranceGreen, info.LightToleranceBlue));
                writer.Columns(columns, false, PDFReportTranslations.COLOR_SENSITIVITY, SettingName(info.ColorInspectionSettingName),
                    Tolerances(info.ColorInspectionSettingName, info.ColorToleranceRed, info.ColorToleranceGreen, info.ColorToleranceBlue));
                string defectSize = string.IsNullOrEmpty(info.DefectInspectionSettingName) ? string.Empty
                    : string.Format(CultureInfo.CurrentCulture, "{0} ({1} x {2}), {3}", info.DefectSize, info.DefectMinWidth, info.DefectMinHeight, info.DefectsInRadius);
                writer.Columns(columns, false, PDFReportTranslations.DEFECT_SIZE, SettingName(info.DefectInspectionSettingName), defectSize);
            }
            writer.Rule();
        }

        private void WriteReferenceImage(PageWriter writer)
        {
            var image = m_Setup.ReferenceImageWithExclusionRegions;
            if (image == null || image.Width == 0 || image.Height == 0)
                return;

            // Fills the width, or the rest of the page when that is lower; on a new page when it
            // does not fit and less than a third of a page is left.
            double width = writer.Page.Width - 2 * Margin;
            double left = writer.Bottom - writer.Y;
            if (image.Height * width / image.Width > left && left < (writer.Bottom - Margin) / 3)
            {
                writer.NewPage();
            }
            double scale = Math.Min(width / image.Width, (writer.Bottom - writer.Y) / image.Height);
            writer.Page.DrawImage(image, Margin, writer.Y, image.Width * scale, image.Height * scale);
            writer.Skip(image.Height * scale);
        }

        /// <summary>
        /// A page of its own with the chart of the roll: label lines downwards, lanes across.
        /// </summary>
        private void WriteDefectHistory(PdfDocument document, int lanes)
        {
            var history = CreateDefectHistory(m_Counter, m_RepeatCount, lanes, m_DefectSize);
            var page = document.Pages.Add();
            page.DrawString(PDFReportTranslations.ROLL_REPORT + " - " + PDFReportTranslations.ROLL_NUMBER + " " + RollNumber.ToString(CultureInfo.CurrentCulture), Margin, Margin, HeadingSize, true, Color.Black);
            page.DrawString(PDFReportTranslations.LANE_ID, Margin, Margin + 22, TextSize - 1, false, Color.Black);
            double top = Margin + 36;
            new PdfRollDefectHistoryChart(page, Margin, top, page.Width - 2 * Margin, page.Height - FooterHeight - 10 - top, lanes, history);
        }

        /// <summary>
        /// "Page m of n" on every page, with the program's version on the left.
        /// </summary>
        private void WriteFooters(PdfDocument document)
        {
            int count = document.Pages.Count;
            for (int index = 0; index < count; index++)
            {
                var page = document.Pages[index];
                double y = page.Height - FooterHeight;
                page.DrawLine(Color.Gray, 0.5, Margin, y - 4, page.Width - Margin, y - 4);
                if (!string.IsNullOrEmpty(m_Setup.TubeScanVersion))
                {
                    page.DrawString("TubeScan " + m_Setup.TubeScanVersion, Margin, y, TextSize - 2, false, Color.Gray);
                }
                string pageText = string.Format(CultureInfo.CurrentCulture, PDFReportTranslations.PAGE_M_OF_N, index + 1, count);
                page.DrawString(pageText, page.Width - Margin - page.MeasureString(pageText, TextSize - 2, false), y, TextSize - 2, false, Color.Gray);
            }
        }

        /// <summary>
        /// The roll as the chart shows it: one label line per image of a lane, disabled where the
        /// roll counter has repeats or lanes that were not inspected, Defect where it has a defect
        /// of at least defectSize, NoDefect elsewhere. The roll goes in as one block; the chart
        /// reads only the cells and the label line count.
        /// </summary>
        internal static PdfRollDefectHistory CreateDefectHistory(IRollCounterRead counter, int repeatCount, int lanes, LaneDefectSize defectSize)
        {
            int lines = counter.GetImageCountOfLane(repeatCount);
            var history = new PdfRollDefectHistory(lines, lanes);
            // First label line of repeat r: the images of a lane in the repeats before it.
            var firstLines = new Dictionary<int, int>();
            int FirstLine(int repeat)
            {
                if (!firstLines.TryGetValue(repeat, out int line))
                {
                    line = counter.GetImageCountOfLane(repeat);
                    firstLines.Add(repeat, line);
                }
                return line;
            }

            // Later states overwrite earlier ones; each defect cell is set once, so the history
            // counts it once.
            for (int line = 0; line < lines; line++)
                for (int lane = 0; lane < lanes; lane++)
                    history.Set(line, lane, PdfRollDefectHistory.RollDefectTypes.NoDefect);

            for (int lane = 0; lane < lanes; lane++)
            {
                foreach (var interval in counter.GetNotInspectedLaneIntervals(lane, repeatCount))
                {
                    for (int line = FirstLine(interval.Start); line < FirstLine(interval.Stop + 1); line++)
                        history.Set(line, lane, PdfRollDefectHistory.RollDefectTypes.LaneDisabled);
                }
            }
            foreach (var interval in counter.GetNotInspectedIntervals(repeatCount))
            {
                for (int line = FirstLine(interval.Start); line < FirstLine(interval.Stop + 1); line++)
                    for (int lane = 0; lane < lanes; lane++)
                        history.Set(line, lane, PdfRollDefectHistory.RollDefectTypes.InspectionDisabled);
            }
            foreach (var defect in counter.GetDefects(defectSize, repeatCount))
            {
                if (defect.lane < lanes)
                    history.Set(defect.imageID, defect.lane, PdfRollDefectHistory.RollDefectTypes.Defect);
            }

            history.IncrementRepeatAndLabelCounters(lines, Enumerable.Range(0, lanes).ToArray(), false);
            return history;
        }

        /// <summary>
        /// Lanes up to the highest one any repeat of the roll has; at least one.
        /// </summary>
        internal static int CountLanes(IRollCounterRead counter, int repeatCount)
        {
            for (int lane = MaxLanes - 1; lane > 0; lane--)
            {
                if (counter.GetLabelCountOfLane(lane, repeatCount) > 0)
                    return lane + 1;
            }
            return 1;
        }

        /// <summary>
        /// The name with every character Windows or this system refuses in a file name replaced by
        /// '_'; "Report" for an empty name.
        /// </summary>
        internal static string SafeFileName(string name)
        {
            string safe = nqFile.MakeSafeFileName((name ?? string.Empty).Trim(), null, '_').TrimEnd('.', ' ');
            return safe.Length == 0 ? "Report" : safe;
        }

        private static string Number(int value) => value.ToString(CultureInfo.CurrentCulture);

        private static string SettingName(string name) => string.IsNullOrEmpty(name) ? PDFReportTranslations.NO_INSPECTION : name;

        private static string Tolerances(string settingName, double red, double green, double blue)
        {
            if (string.IsNullOrEmpty(settingName))
                return string.Empty;
            return string.Format(CultureInfo.CurrentCulture, "R {0:0.##} / G {1:0.##} / B {2:0.##}", red, green, blue);
        }

        /// <summary>
        /// Flash duration of an enabled light in microseconds, else Off.
        /// </summary>
        private static string Light(IIlluminationSettings lights, LightType type)
        {
            var (enabled, duration) = lights.GetSettings(type);
            if (!enabled)
                return PDFReportTranslations.OFF;
            return string.Format(CultureInfo.CurrentCulture, "{0:0.#} {1}", duration.Ticks / 10.0, PDFReportTranslations.MICROSECONDS);
        }

        /// <summary>
        /// Writes lines of text down the pages of a document, starting a new page where the footer
        /// begins.
        /// </summary>
        private class PageWriter
        {
            private readonly PdfDocument m_Document;

            public PageWriter(PdfDocument document)
            {
                m_Document = document;
                NewPage();
            }

            public PdfPage Page { get; private set; }

            /// <summary>
            /// Top of the next line.
            /// </summary>
            public double Y { get; private set; }

            public double Bottom => Page.Height - FooterHeight - 10;

            public void NewPage()
            {
                Page = m_Document.Pages.Add();
                Y = Margin;
            }

            public void Skip(double height)
            {
                Y += height;
            }

            public void Text(string text, double size, bool bold)
            {
                Reserve(size * 1.5);
                Page.DrawString(text, Margin, Y, size, bold, Color.Black);
                Y += size * 1.5;
            }

            public void Heading(string text)
            {
                Reserve(HeadingSize * 1.5 + 2 * LineHeight);
                Y += 4;
                Text(text, HeadingSize, true);
            }

            public void Row(string label, string value)
            {
                Reserve(LineHeight);
                Page.DrawString(label, Margin, Y, TextSize, false, Color.Black);
                // A label longer than the column pushes its value to the right.
                double x = Math.Max(ValueColumn, Margin + Page.MeasureString(label, TextSize, false) + 10);
                Page.DrawString(value ?? string.Empty, x, Y, TextSize, true, Color.Black);
                Y += LineHeight;
            }

            public void Columns(double[] positions, bool bold, params string[] texts)
            {
                Reserve(LineHeight);
                for (int i = 0; i < texts.Length; i++)
                {
                    Page.DrawString(texts[i] ?? string.Empty, positions[i], Y, TextSize - 1, bold, Color.Black);
                }
                Y += LineHeight;
            }

            public void Rule()
            {
                Reserve(12);
                Page.DrawLine(Color.Gray, 0.5, Margin, Y + 4, Page.Width - Margin, Y + 4);
                Y += 12;
            }

            private void Reserve(double height)
            {
                if (Y + height > Bottom)
                {
                    NewPage();
                }
            }
        }
    }
}
