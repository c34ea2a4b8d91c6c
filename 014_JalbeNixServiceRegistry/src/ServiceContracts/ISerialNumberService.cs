/*
 * Reports the system ID and camera serial numbers, and for each camera its model and whether it is
 * a stripe camera.
 */
using JalbeNix.ServiceRegistry.Exceptions;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public interface ISerialNumberService : IInitializableService
    {
        string SystemID { get; }
        string[] CameraSerialNumbers { get; }

        string GetCameraModel(string serialNumber);
        bool IsStripeCamera(string serialNumber);
    }
}
