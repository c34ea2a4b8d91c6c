namespace TubeContracts.Enums
{
    /// <summary>
    /// Operating mode of the QLink component.
    /// </summary>
    public enum QLinkOperationMode
    {
        Editor,
        Rewinder,
        Viewer,

        // Other names the callers use: the workflow editor opens roll management Online when it
        // may edit (rework) and Offline when it only views.
        ViewOnly = Viewer,
        Online = Editor,
        Offline = Viewer
    }
}
