// Stand-in for Apitron PDF Rasterizer's Document: a PDF whose pages are rendered to bitmaps by the
// installed Ghostscript program; PDFsharp reads its pages and their sizes, PdfPig their words.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Apitron.PDF.Rasterizer.Configuration;
using Apitron.PDF.Rasterizer.Destinations;
using PdfSharp.Pdf.IO;

[assembly: InternalsVisibleTo("Apitron.PDF.Controls")]

namespace Apitron.PDF.Rasterizer
{
    public class Document : IDisposable
    {
        private Stream m_Stream;
        private readonly byte[] m_Bytes;
        private UglyToad.PdfPig.PdfDocument m_Words;
        private bool m_Disposed;
        private string m_File;

        /// <summary>
        /// Reads the PDF from stream (from its current position to its end). The document keeps the
        /// stream and closes it when it is disposed. settings names the Ghostscript program; null
        /// takes the one installed (a missing one throws when a page is rendered).
        /// </summary>
        public Document(Stream stream, EngineSettings settings)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }
            m_Stream = stream;
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                m_Bytes = copy.ToArray();
            }
            GhostscriptPath = settings?.GhostscriptPath;
            using (PdfSharp.Pdf.PdfDocument pdf = PdfReader.Open(new MemoryStream(m_Bytes), PdfDocumentOpenMode.Import))
            {
                Pages = new ReadOnlyCollection<Page>(Enumerable.Range(0, pdf.PageCount).Select(index => new Page(this, index + 1, pdf.Pages[index])).ToList());
            }
            Navigator = new DocumentNavigator(Pages.Count);
        }

        public IList<Page> Pages { get; }

        /// <summary>The page a viewer shows, and moving to the next or the previous one.</summary>
        public DocumentNavigator Navigator { get; }

        private string GhostscriptPath { get; }

        /// <summary>The PDF as PdfPig reads it (for its words), opened on first use.</summary>
        internal UglyToad.PdfPig.PdfDocument Words
        {
            get
            {
                if (m_Disposed)
                {
                    throw new ObjectDisposedException(nameof(Document));
                }
                return m_Words ?? (m_Words = UglyToad.PdfPig.PdfDocument.Open(m_Bytes));
            }
        }

        /// <summary>The Ghostscript program and a copy of the PDF in a file for it (written on first use).</summary>
        internal string PrepareRendering(out string program)
        {
            if (m_Disposed)
            {
                throw new ObjectDisposedException(nameof(Document));
            }
            program = Ghostscript.Find(GhostscriptPath);
            if (m_File == null)
            {
                string file = Path.Combine(Path.GetTempPath(), "apitron-" + Guid.NewGuid().ToString("N") + ".pdf");
                File.WriteAllBytes(file, m_Bytes);
                m_File = file;
            }
            return m_File;
        }

        /// <summary>Closes the stream and removes the copy of the PDF.</summary>
        public void Dispose()
        {
            m_Disposed = true;
            m_Words?.Dispose();
            m_Words = null;
            m_Stream?.Dispose();
            m_Stream = null;
            if (m_File != null && File.Exists(m_File))
            {
                File.Delete(m_File);
            }
            m_File = null;
        }
    }
}
