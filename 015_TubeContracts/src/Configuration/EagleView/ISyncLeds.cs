namespace TubeContracts.Configuration.EagleView
{
    /// <summary>
    /// The sync LEDs the traversing (EagleView) camera follows (SettingsType.EagleViewSyncLeds):
    /// where the four LEDs stand in the master camera's stripe, in sensor pixels (column and line,
    /// the first LED at index 0).
    /// </summary>
    public interface ISyncLeds
    {
        int[] LedX { get; }
        int[] LedY { get; }

        /// <summary>
        /// Per LED the brightness it has at most when off and at least when on, and the
        /// threshold between them its state is told by (weighted by MaxOffVsMinOnBrightnessWeight,
        /// 0 at the off and 1 at the on brightness). The arrays are the stored ones.
        /// </summary>
        byte[] LedMaxOffBrightness { get; }
        byte[] LedMinOnBrightness { get; }
        double MaxOffVsMinOnBrightnessWeight { get; set; }
        byte[] BrightnessThreshold { get; }

        /// <summary>
        /// Brightness from which the LEDs are searched for.
        /// </summary>
        byte LedsSearchBrightnessThreshold { get; set; }

        /// <summary>
        /// Where the LEDs are searched, across the web from the left of the stripe image: in
        /// millimetres, and the same in pixels of the stripe image.
        /// </summary>
        double SearchStart_mm { get; set; }
        double SearchWidth_mm { get; set; }
        int SearchStart { get; }
        int SearchEnd { get; }

        /// <summary>
        /// Left of the stripe image shown in the settings window, in screen pixels.
        /// </summary>
        int StripeShowLeftPosition { get; set; }

        event System.Action SearchStart_mm_Changed;
        event System.Action SearchWidth_mm_Changed;
        event System.Action LedsLocationsChanged;
        event System.Action BrightnessThresholdChanged;
    }
}
