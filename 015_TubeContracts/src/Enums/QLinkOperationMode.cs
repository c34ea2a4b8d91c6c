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
        Online,
        Offline,
        ViewOnly = Viewer
    }
}
