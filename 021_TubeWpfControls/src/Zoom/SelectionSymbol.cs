namespace TubeWpfControls
{
    /// <summary>
    /// The look of a <see cref="SelectionRectangle"/>.
    /// </summary>
    public enum SelectionSymbol
    {
        /// <summary>
        /// A lane that the automatic waste marks as discarded: a semi-transparent red area with a
        /// red border.
        /// </summary>
        AutoWasteScale,

        /// <summary>
        /// A lane flagged as waste in the live view: a red border with an exclamation mark in
        /// the middle, so the image stays visible.
        /// </summary>
        Exclamationmark
    }
}
