using TubeContracts.Hardware;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    /// <summary>
    /// The registered IO controller (ServiceType.IOControl) with the flash timings it can give.
    /// </summary>
    public interface IIOControlService : IIOControl
    {
        IIlluminationTimingLimits TimingsCalculator { get; }

        /// <summary>
        /// Triggers the cameras at framesPerSecond instead of the encoder (0: the encoder
        /// triggers again); returns the rate set.
        /// </summary>
        double SetSoftwareTrigger(double framesPerSecond);

        /// <summary>
        /// Sets the stripe height in encoder pulses; returns the height the controller uses.
        /// </summary>
        int SetStripeHeight(int stripeHeightInEncoderPulses);

        /// <summary>
        /// forward false inverts the encoder direction.
        /// </summary>
        void SetEncoderDirection(bool forward);
    }
}
