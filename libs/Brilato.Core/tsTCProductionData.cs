namespace Brilato.Core
{
    /// <summary>
    /// The running production's state of the traversing camera that windows show and set.
    /// </summary>
    public class tsTCProductionData
    {
        public static tsTCProductionData Instance { get; } = new tsTCProductionData();

        private tsTCProductionData()
        {
        }

        /// <summary>
        /// The traversing camera is triggered by the software instead of the encoder.
        /// </summary>
        public bool SoftwareTriggerEnabled { get; set; }

        /// <summary>
        /// The code the sync LEDs last showed (0: none found).
        /// </summary>
        public int CameraSyncLedsState { get; set; }

        /// <summary>
        /// True: the LED code is read on the left side of the web.
        /// </summary>
        public bool IsLedCodeOnLeftSide { get; set; } = true;

        /// <summary>
        /// Where the image stabilisation last registered the image along the web (lines) and
        /// how well (0 to 1).
        /// </summary>
        public int ImageStabilizationRegistrationY { get; set; }
        public double ImageStabilizationRegistrationQuality { get; set; }

        /// <summary>
        /// The sounds of the traversing camera are played in their playful variant.
        /// </summary>
        public bool SoundJokeModeOn { get; set; }
    }
}
