/*
 * Four roles a device can be loaded for, passed to LoadDevice.
 */
namespace JalbeNix.Vision.Enums
{
    public enum DeviceUsage
    {
        Stripe,
        Traversing,
        Primary,
        Standard
    }
}
