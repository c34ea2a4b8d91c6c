/*
 * Collects the document's distinct colour definitions as PdfSeparation objects once, at
 * construction. Name lookups and page queries return these same instances, so turning one off is
 * seen everywhere. Document-wide lists and the name arrays are sorted by name.
 */
using Apitron.PDF.Kit;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalbeNix.PdfValidation.PdfHandling
{
    class PdfSeparations : IPdfSeparations
    {

        FixedDocument document;
        List<PdfSeparation> separations = new List<PdfSeparation>();

        public PdfSeparations(FixedDocument document)
        {
            this.document = document;

            foreach (var i in document.GetColorDefinitions())
            {
                PdfSeparation newSep = new PdfSeparation(i);

                // The check uses name equality, so a name the document reports twice gives one
                // separation.
                if (!separations.Contains(newSep))
                {
                    separations.Add(newSep);
                }
            }
        }

        public PdfSeparation[] GetDocumentSeparations()
        {
            // Sorting uses the default string comparer.
            return separations.OrderBy(x => x.Name).ToArray();
        }

        public PdfSeparation[] GetPageSeparations(int page)
        {
            List<PdfSeparation> result = new List<PdfSeparation>();

            // The page keeps the document's order and is not sorted. A name missing from the
            // construction-time set would appear as a null element, because the indexer returns
            // null when nothing matches.
            foreach (var i in document.GetColorDefinitions(page))
            {
                result.Add(this[i]);
            }

            return result.ToArray();
        }

        public PdfSeparation this[string name] { get { return separations.Find(x => x.Name == name); } }

        public string[] EnabledSeparationNames
        {
            get
            {
                return separations.Where(x => x.Enabled).OrderBy(x => x.Name).Select(x => x.Name).ToArray();
            }
        }

        public string[] DisabledSeparationNames
        {
            get
            {
                return separations.Where(x => !x.Enabled).OrderBy(x => x.Name).Select(x => x.Name).ToArray();
            }
        }
    }
}
