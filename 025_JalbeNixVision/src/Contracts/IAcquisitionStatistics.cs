/*
 * Read-only runtime figures of a device; PropertyIsSupported tells which of them a concrete
 * implementation supports.
 */
namespace JalbeNix.Vision.Contracts
{
    public interface IAcquisitionStatistics
    {
        double FramesPerSecond { get; }
        double SensorTemperature { get; }
        double BoardTemperature { get; }
        bool OverloadHandlerActive { get; }
        double OverloadHandlerThreshold { get; }
        double OverloadHandlerCameraBufferFillState { get; }
    }
}
