using System.Collections;
using System.Collections.Generic;

namespace Brilato.Pdf
{
    /// <summary>
    /// The pages of a document in their order; new pages are added at the end.
    /// </summary>
    public class PdfPageCollection : IEnumerable<PdfPage>
    {
        private readonly PdfSharp.Pdf.PdfDocument m_Document;
        private readonly List<PdfPage> m_Pages = new List<PdfPage>();

        internal PdfPageCollection(PdfSharp.Pdf.PdfDocument document)
        {
            m_Document = document;
        }

        public int Count => m_Pages.Count;

        public PdfPage this[int index] => m_Pages[index];

        /// <summary>
        /// Adds an A4 portrait page at the end.
        /// </summary>
        public PdfPage Add()
        {
            var pdfPage = m_Document.AddPage();
            pdfPage.Size = PdfSharp.PageSize.A4;
            var page = new PdfPage(pdfPage);
            m_Pages.Add(page);
            return page;
        }

        public IEnumerator<PdfPage> GetEnumerator() => m_Pages.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
