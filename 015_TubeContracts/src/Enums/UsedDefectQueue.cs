namespace TubeContracts.Enums
{
    /// <summary>
    /// Which defect queue window the program shows: the standard list or the graphical queue.
    /// </summary>
    public enum UsedDefectQueue
    {
        Standard,
        Graphical,

        // Other names the callers use for the graphical queue.
        GraphicalQueue = Graphical,
        VisualQueue = Graphical
    }
}
