namespace TubeContracts.Configuration.EagleView
{
    /// <summary>
    /// How the traversing camera's images are held still along the web: by the machine's
    /// hardware signal or its sensor, and how much of a vertical registration offset is
    /// corrected at once (0 to 1).
    /// </summary>
    public interface IImageStabilization
    {
        bool UseHardwareSignal { get; set; }
        bool UseSensor { get; set; }
        double VerticalRegistrationOffsetProportionalPart { get; set; }
    }
}
