namespace TubeWpfControls
{
    /// <summary>
    /// What the decorated roll map does when its window is closed.
    /// </summary>
    public enum CloseAction
    {
        /// <summary>
        /// Shrinks the map into its icon rectangle instead of closing.
        /// </summary>
        DrawIconized
    }
}
