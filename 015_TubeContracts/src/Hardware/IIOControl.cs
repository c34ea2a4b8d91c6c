/*
 * Switches IOPins outputs by mask, so one call can change several pins. The three-argument SetIO
 * sets or clears them according to high.
 */
namespace TubeContracts.Hardware
{
    public interface IIOControl
    {
        void Refresh(bool force = false);
        void SetIO(IOPins mask, bool sendIfChanged = false);
        void SetIO(IOPins mask, bool high, bool sendIfChanged);
        void ResetIO(IOPins mask, bool sendIfChanged = false);
        void SetPhysicalStripeHeight(int stripeHeightInEncoderPulses);
        void ClearController();
    }
}
