namespace TubeContracts.Configuration
{
    /// <summary>
    /// The roll map settings the counting window switches.
    /// </summary>
    public interface IRollMapSettings
    {
        /// <summary>
        /// Draw the roll map while the web passes (licence DynamicRollMap).
        /// </summary>
        bool UseDynamicRollMap { get; set; }
    }
}
