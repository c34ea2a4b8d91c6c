namespace TubeWpfControls.Zoom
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
        AutoWasteScale
    }
}
