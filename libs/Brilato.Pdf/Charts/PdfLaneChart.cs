using System;
using System.Drawing;
using System.Globalization;
using PdfSharp.Drawing;

namespace Brilato.Pdf.Charts
{
    /// <summary>
    /// A chart of lanes (columns) by entries (rows) inside a rectangle of a page: a header band with
    /// the lane numbers on top, below it the grid, lane i in the column from PageOffset.X + i *
    /// laneSpace, entry n in the row from PageOffset.Y + n * EntryHeight. The chart is drawn when
    /// its document is saved: first the grid, then what DrawPageContent adds.
    /// </summary>
    public abstract class PdfLaneChart
    {
        /// <summary>
        /// Height of the band with the lane numbers; a chart lower than three bands has none.
        /// </summary>
        private const float LaneHeaderHeight = 12;

        protected int lanesCount;
        protected int entriesCount;
        /// <summary>
        /// Width of one lane column.
        /// </summary>
        protected float laneSpace;

        /// <summary>
        /// Area of the grid on the page, below the lane header.
        /// </summary>
        private readonly RectangleF m_GridArea;
        /// <summary>
        /// Band of the lane numbers above the grid; zero high when there is none.
        /// </summary>
        private readonly RectangleF m_HeaderArea;

        /// <summary>
        /// lanesCount and entriesCount below 1 are taken as 1 for the layout.
        /// </summary>
        protected PdfLaneChart(PdfPage page, double posX, double posY, double width, double height, int lanesCount, int entriesCount)
        {
            this.lanesCount = lanesCount;
            this.entriesCount = entriesCount;
            float header = height >= 3 * LaneHeaderHeight ? LaneHeaderHeight : 0;
            m_HeaderArea = new RectangleF((float)posX, (float)posY, (float)width, header);
            m_GridArea = new RectangleF((float)posX, (float)posY + header, (float)width, (float)height - header);
            laneSpace = m_GridArea.Width / Math.Max(1, lanesCount);
            EntryHeight = m_GridArea.Height / Math.Max(1, entriesCount);
            PageOffset = m_GridArea.Location;
            page.AddPendingElement(() => Draw(page));
        }

        /// <summary>
        /// Height of one entry row: the grid height shared by all entries.
        /// </summary>
        protected float EntryHeight { get; }

        /// <summary>
        /// Top left corner of the grid (entry 0 of lane 0) on the page.
        /// </summary>
        protected PointF PageOffset { get; }

        /// <summary>
        /// Draws the entries into the grid.
        /// </summary>
        protected abstract void DrawPageContent(PdfPage pdfPage);

        /// <summary>
        /// A circle of the given diameter in the middle of the cell of the lane and entry.
        /// </summary>
        protected void AddSymbol(PdfPage pdfPage, int laneId, int entry, double diameter, double borderWidth, Color color, bool filled)
        {
            double centerX = PageOffset.X + (laneId + 0.5) * laneSpace;
            double centerY = PageOffset.Y + (entry + 0.5) * EntryHeight;
            var pen = new XPen(PdfPage.ToXColor(color), borderWidth);
            var brush = filled ? new XSolidBrush(PdfPage.ToXColor(color)) : null;
            pdfPage.Graphics.DrawEllipse(pen, brush, centerX - diameter / 2, centerY - diameter / 2, diameter, diameter);
        }

        /// <summary>
        /// A rectangle with a border, crossed by diagonal lines stepWidth apart in both directions;
        /// the part outside the grid is left out.
        /// </summary>
        protected void AddLinePatternFilledRectangle(PdfPage pdfPage, RectangleF rectangle, Color color, double borderWidth, int stepWidth)
        {
            var area = RectangleF.Intersect(rectangle, m_GridArea);
            if (area.Width <= 0 || area.Height <= 0)
            {
                return;
            }

            var graphics = pdfPage.Graphics;
            var pen = new XPen(PdfPage.ToXColor(color), borderWidth);
            graphics.DrawRectangle(pen, area.X, area.Y, area.Width, area.Height);

            var state = graphics.Save();
            graphics.IntersectClip(new XRect(area.X, area.Y, area.Width, area.Height));
            // Lines x - y = c (falling) and x + y = c (rising), c running over the whole rectangle.
            int step = Math.Max(1, stepWidth);
            double span = area.Width + area.Height;
            for (double offset = 0; offset <= span; offset += step)
            {
                graphics.DrawLine(pen, area.Left + offset - area.Height, area.Top, area.Left + offset, area.Bottom);
                graphics.DrawLine(pen, area.Left + offset - area.Height, area.Bottom, area.Left + offset, area.Top);
            }
            graphics.Restore(state);
        }

        private void Draw(PdfPage pdfPage)
        {
            DrawGrid(pdfPage);
            DrawPageContent(pdfPage);
        }

        /// <summary>
        /// The frame of the grid, the lines between the lanes and the lane numbers (from 1) above.
        /// </summary>
        private void DrawGrid(PdfPage pdfPage)
        {
            var graphics = pdfPage.Graphics;
            var framePen = new XPen(XColors.Black, 0.5);
            var lanePen = new XPen(XColors.Gray, 0.25);
            graphics.DrawRectangle(framePen, m_GridArea.X, m_GridArea.Y, m_GridArea.Width, m_GridArea.Height);
            for (int lane = 1; lane < lanesCount; lane++)
            {
                float x = PageOffset.X + lane * laneSpace;
                graphics.DrawLine(lanePen, x, m_GridArea.Top, x, m_GridArea.Bottom);
            }

            if (m_HeaderArea.Height > 0 && lanesCount > 0)
            {
                double fontSize = Math.Min(8, laneSpace * 0.6);
                if (fontSize >= 2)
                {
                    var font = PdfPage.CreateFont(fontSize, false);
                    for (int lane = 0; lane < lanesCount; lane++)
                    {
                        var cell = new XRect(PageOffset.X + lane * laneSpace, m_HeaderArea.Top, laneSpace, m_HeaderArea.Height);
                        graphics.DrawString((lane + 1).ToString(CultureInfo.InvariantCulture), font, XBrushes.Black, cell, XStringFormats.Center);
                    }
                }
            }
        }
    }
}
