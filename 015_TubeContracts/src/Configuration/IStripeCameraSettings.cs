namespace TubeContracts.Configuration
{
    /// <summary>
    /// The stripe cameras (SettingsType.StripeCamera): sensor size, the camera AOI's margin around
    /// the stripe and the white balance targets.
    /// </summary>
    public interface IStripeCameraSettings
    {
        int StripeCameraSensorWidthPX { get; }
        int StripeCameraSensorHeightPX { get; }

        /// <summary>
        /// Lines the camera AOI starts above the stripe, and lines it is higher than the stripe.
        /// </summary>
        int AoiStartOffset { get; }
        int AoiExpansionSize { get; }

        /// <summary>
        /// Grey values (0 to 255) a white reference has after the white balance.
        /// </summary>
        int WhiteBalRedAverage { get; }
        int WhiteBalGreenAverage { get; }
        int WhiteBalBlueAverage { get; }
    }
}
