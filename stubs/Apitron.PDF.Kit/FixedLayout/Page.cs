// Part of the stand-in for Apitron PDF Kit: a page of a FixedDocument and its label (the page
// number a viewer shows, from the document's /PageLabels).
using System;
using System.Text;
using PdfSharp.Pdf;

namespace Apitron.PDF.Kit.FixedLayout
{
    public class Page
    {
        internal Page(PdfPage page, int index)
        {
            PdfPage = page;
            Index = index;
        }

        /// <summary>The page as PDFsharp reads it.</summary>
        internal PdfPage PdfPage { get; }

        /// <summary>0-based position in the document.</summary>
        internal int Index { get; }

        /// <summary>
        /// The page's label in document: the label range of /PageLabels that holds the page gives
        /// prefix, numbering style (decimal, roman or letters, upper or lower case) and first
        /// number; without a range the label is the 1-based page number.
        /// </summary>
        public string GetLabel(FixedDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }
            PdfDictionary range = document.LabelRange(Index, out int rangeStart);
            if (range == null)
            {
                return (Index + 1).ToString();
            }
            string prefix = PdfItems.Text(range, "/P") ?? string.Empty;
            int number = (int)(PdfItems.Number(range, "/St") ?? 1) + Index - rangeStart;
            switch (PdfItems.Name(range, "/S"))
            {
                case "D":
                    return prefix + number;
                case "R":
                    return prefix + Roman(number);
                case "r":
                    return prefix + Roman(number).ToLowerInvariant();
                case "A":
                    return prefix + Letters(number);
                case "a":
                    return prefix + Letters(number).ToLowerInvariant();
                default:
                    // A range without style labels its pages with the prefix alone.
                    return prefix;
            }
        }

        private static string Roman(int number)
        {
            int[] values = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
            string[] digits = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
            var text = new StringBuilder();
            for (int i = 0; i < values.Length && number > 0; i++)
            {
                for (; number >= values[i]; number -= values[i])
                {
                    text.Append(digits[i]);
                }
            }
            return text.ToString();
        }

        /// <summary>A to Z, then AA to ZZ, AAA to ZZZ, and so on.</summary>
        private static string Letters(int number)
        {
            if (number < 1)
            {
                return string.Empty;
            }
            return new string((char)('A' + (number - 1) % 26), (number - 1) / 26 + 1);
        }
    }
}
