namespace Brilato.Core.SystemSettings
{
    /// <summary>
    /// Automatic waste marking of the machine (GD.SystemSettings.WasteConfiguration). The
    /// inspection hands the three values to the waste state processing of each repeat while
    /// AutoWasteMode is on.
    /// </summary>
    public class WasteConfiguration
    {
        /// <summary>
        /// True when waste is marked automatically.
        /// </summary>
        public bool AutoWasteMode { get; set; }

        public int ActivationCount { get; set; }

        public int SampleDistance { get; set; }

        public bool StoreSamples { get; set; }
    }
}
