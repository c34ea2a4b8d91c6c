namespace JalbeNix.PdfValidation
{
    /// <summary>
    /// How the mask is made from the PDF, in the order of the mode list of the validation window.
    /// </summary>
    public enum PdfMaskColorMode
    {
        /// <summary>
        /// The PDF's colours are reduced to the zone colours and white, so areas drawn in a zone's
        /// colour become that zone.
        /// </summary>
        ZoneType,

        /// <summary>
        /// Dark areas of the PDF become the current zone, light ones stay free.
        /// </summary>
        Binary,

        /// <summary>
        /// Every printed area of the PDF, light or dark, becomes the current zone; blank ones stay free.
        /// </summary>
        Grey
    }
}
