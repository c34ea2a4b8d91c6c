namespace TubeWpfControls
{
    /// <summary>
    /// What closing a roll map window does.
    /// </summary>
    public enum CloseAction
    {
        /// <summary>
        /// The window goes and its owner drops it.
        /// </summary>
        Close,

        /// <summary>
        /// The close is cancelled and the window hidden.
        /// </summary>
        Collapse,

        /// <summary>
        /// The close is cancelled; the window stays as it is.
        /// </summary>
        CloseToTaskkbar,

        /// <summary>
        /// The program ends: the window really closes.
        /// </summary>
        DoClose,

        /// <summary>
        /// The map shrinks into its icon rectangle instead of closing.
        /// </summary>
        DrawIconized
    }
}
