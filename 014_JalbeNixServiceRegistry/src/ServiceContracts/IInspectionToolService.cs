namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    /// <summary>
    /// An inspection tool with an editor of its own (Delta E colour measurement, barcode,
    /// number recognition), registered under its ServiceType.
    /// </summary>
    public interface IInspectionToolService
    {
        /// <summary>
        /// True when the tool can be used on this system.
        /// </summary>
        bool Enabled { get; }
    }
}
