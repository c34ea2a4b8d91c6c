using TubeContracts.Hardware;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    /// <summary>
    /// The registered IO controller (ServiceType.IOControl) with the flash timings it can give.
    /// </summary>
    public interface IIOControlService : IIOControl
    {
        IIlluminationTimingLimits TimingsCalculator { get; }
    }
}
