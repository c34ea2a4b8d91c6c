namespace TubeContracts.Configuration.EagleView
{
    /// <summary>
    /// The sync LEDs the traversing (EagleView) camera follows (SettingsType.EagleViewSyncLeds):
    /// where the four LEDs stand in the master camera's stripe, in sensor pixels (column and line,
    /// the first LED at index 0).
    /// </summary>
    public interface ISyncLeds
    {
        int[] LedX { get; }
        int[] LedY { get; }
    }
}
