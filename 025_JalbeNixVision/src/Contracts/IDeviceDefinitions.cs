/*
 * Per-device lookup tables for Bayer and shutter-mode hardware constants.
 */
using JalbeNix.Vision.Data;

namespace JalbeNix.Vision.Contracts
{
    public interface IDeviceDefinitions
    {
        HardwareDefinitions BayerDefinitions { get; }
        HardwareDefinitions ShutterModeDefinitions { get; }
    }
}
