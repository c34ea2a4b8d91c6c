namespace JalbeNix.PdfValidation.UI.Windows
{
    /// <summary>
    /// What the validation window is opened for; the first three show the PDF over the camera
    /// reference, the mask mode makes a mask from it.
    /// </summary>
    public enum ValidationMode
    {
        Calibration,
        Validation,
        Review,
        Mask
    }
}
