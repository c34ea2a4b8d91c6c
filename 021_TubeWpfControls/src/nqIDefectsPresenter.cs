namespace TubeWpfControls
{
    /// <summary>
    /// Used by nqLaneWasteControl and nqDefectsControl to update their caller
    /// when the display changes.
    /// </summary>
    public interface nqIDefectsPresenter
    {
        /// <summary>
        /// Tell caller that something has changed regarding the state of the control, like the x axis range the control will
        /// display.
        /// </summary>
        void NotifyUpdate(TubeSystem.Objects.DefectsData aDefectsData, NotifyAction aNotifyAction);
    }
}
