namespace TubeContracts.Hardware
{
    /// <summary>
    /// Black level offset is settable, while the automatic mode is read only.
    /// </summary>
    public interface ICameraSettings
    {
        int BlackLevelOffset { get; set; }

        bool BlackLevelModeAuto { get; }
    }
}
