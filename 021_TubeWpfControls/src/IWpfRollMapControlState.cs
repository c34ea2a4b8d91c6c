namespace TubeWpfControls
{
    /// <summary>
    /// What bookmark data may ask of the roll map that shows it.
    /// </summary>
    public interface IWpfRollMapControlState
    {
        bool IsFrozen { get; }
    }
}
