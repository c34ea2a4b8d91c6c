/*
 * Holds the PDF path and mask colour mode stored with each job, with Version selecting the stored
 * format.
 */
using System;

namespace JalbeNix.PdfValidation.Validation
{
    public class ValidationArticleSettings
    {
        public int Version => 1;

        public PdfMaskColorMode ColoredPdfMask { get; set; } = PdfMaskColorMode.Binary;

        //file path to pdf
        public string PdfPath { get; set; } = string.Empty;
    }
}
