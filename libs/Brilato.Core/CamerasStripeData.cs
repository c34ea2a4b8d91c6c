namespace Brilato.Core
{
    /// <summary>
    /// One entry of the camera thread's stripe ring buffer: what the stripe cameras delivered for
    /// one trigger.
    /// </summary>
    public struct CamerasStripeData
    {
    }
}
