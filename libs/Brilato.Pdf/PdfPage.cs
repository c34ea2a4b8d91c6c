using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using PdfSharp.Drawing;

namespace Brilato.Pdf
{
    /// <summary>
    /// One page of a PdfDocument. Positions and sizes are in points (1/72 inch), measured from the
    /// top left corner of the page.
    /// </summary>
    public class PdfPage
    {
        /// <summary>
        /// Family asked for in all text; the font resolver gives Arial or the sans serif font of
        /// the machine.
        /// </summary>
        internal const string FontFamily = "Arial";

        private readonly PdfSharp.Pdf.PdfPage m_Page;
        private XGraphics m_Graphics;
        /// <summary>
        /// Elements (charts) drawn when the document is saved, in the order they were added.
        /// </summary>
        private readonly List<Action> m_PendingElements = new List<Action>();

        internal PdfPage(PdfSharp.Pdf.PdfPage page)
        {
            m_Page = page;
        }

        public double Width => m_Page.Width.Point;

        public double Height => m_Page.Height.Point;

        /// <summary>
        /// Writes one line of text with its top left corner at (x, y).
        /// </summary>
        public void DrawString(string text, double x, double y, double fontSize, bool bold, Color color)
        {
            Graphics.DrawString(text ?? string.Empty, CreateFont(fontSize, bold), new XSolidBrush(ToXColor(color)), new XPoint(x, y), XStringFormats.TopLeft);
        }

        /// <summary>
        /// Width of one line of text in points.
        /// </summary>
        public double MeasureString(string text, double fontSize, bool bold)
        {
            return Graphics.MeasureString(text ?? string.Empty, CreateFont(fontSize, bold)).Width;
        }

        public void DrawLine(Color color, double width, double x1, double y1, double x2, double y2)
        {
            Graphics.DrawLine(new XPen(ToXColor(color), width), x1, y1, x2, y2);
        }

        /// <summary>
        /// Draws the image stretched into the given rectangle; it is embedded as PNG.
        /// </summary>
        public void DrawImage(Image image, double x, double y, double width, double height)
        {
            var stream = new MemoryStream();
            image.Save(stream, ImageFormat.Png);
            stream.Position = 0;
            Graphics.DrawImage(XImage.FromStream(stream), x, y, width, height);
        }

        /// <summary>
        /// The drawing surface of the page, opened on first use and closed when the document is
        /// saved (drawing after that appends to the page).
        /// </summary>
        internal XGraphics Graphics
        {
            get
            {
                if (m_Graphics == null)
                {
                    m_Graphics = XGraphics.FromPdfPage(m_Page, XGraphicsPdfPageOptions.Append);
                }
                return m_Graphics;
            }
        }

        internal static XFont CreateFont(double fontSize, bool bold)
        {
            return new XFont(FontFamily, fontSize, bold ? XFontStyleEx.Bold : XFontStyleEx.Regular);
        }

        internal static XColor ToXColor(Color color)
        {
            return XColor.FromArgb(color.A, color.R, color.G, color.B);
        }

        internal void AddPendingElement(Action draw)
        {
            m_PendingElements.Add(draw);
        }

        /// <summary>
        /// Draws each pending element once.
        /// </summary>
        internal void DrawPendingElements()
        {
            var elements = m_PendingElements.ToArray();
            m_PendingElements.Clear();
            foreach (var draw in elements)
            {
                draw();
            }
        }

        internal void CloseGraphics()
        {
            m_Graphics?.Dispose();
            m_Graphics = null;
        }
    }
}
