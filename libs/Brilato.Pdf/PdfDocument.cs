using System;
using System.IO;
using NLog;

namespace Brilato.Pdf
{
    /// <summary>
    /// A PDF document being written: its pages are added through Pages and drawn on, then it is
    /// saved to a stream or a file. The PDF work is done by PDFsharp.
    /// </summary>
    public class PdfDocument : IDisposable
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        private readonly PdfSharp.Pdf.PdfDocument m_Document;

        public PdfDocument()
        {
            PdfFontResolver.Install();
            m_Document = new PdfSharp.Pdf.PdfDocument();
            Pages = new PdfPageCollection(m_Document);
        }

        public PdfPageCollection Pages { get; }

        /// <summary>
        /// Title in the document properties.
        /// </summary>
        public string Title
        {
            get { return m_Document.Info.Title; }
            set { m_Document.Info.Title = value ?? string.Empty; }
        }

        /// <summary>
        /// Draws what the pages still hold back (charts) and writes the document; a document
        /// without pages gets one blank page first, since a PDF needs a page to be opened.
        /// The stream is left open.
        /// </summary>
        public void SaveToStream(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            PrepareForSave();
            m_Document.Save(stream, false);
        }

        /// <summary>
        /// Same as SaveToStream, into a new file (an existing one is overwritten).
        /// </summary>
        public void SaveToFile(string fileName)
        {
            using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                SaveToStream(stream);
            }
            log.Debug("PDF document with {0} pages written to {1}", Pages.Count, fileName);
        }

        public void Dispose()
        {
            foreach (var page in Pages)
            {
                page.CloseGraphics();
            }
            m_Document.Dispose();
        }

        private void PrepareForSave()
        {
            if (Pages.Count == 0)
            {
                Pages.Add();
            }
            foreach (var page in Pages)
            {
                page.DrawPendingElements();
                page.CloseGraphics();
            }
        }
    }
}
