namespace TubeContracts.Enums
{
    /// <summary>
    /// Order matches the light types in the illumination settings.
    /// </summary>
    public enum IlluminationDevice
    {
        FrontLight,
        UVLight,
        BackLight1,
        BackLight2
    }
}
