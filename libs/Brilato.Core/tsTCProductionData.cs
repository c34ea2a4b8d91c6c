namespace Brilato.Core
{
    /// <summary>
    /// The running production's state of the traversing camera that windows show and set.
    /// </summary>
    public class tsTCProductionData
    {
        public static tsTCProductionData Instance { get; } = new tsTCProductionData();

        private int m_CameraSyncLedsState;
        private int m_ImageStabilizationRegistrationY;
        private double m_ImageStabilizationRegistrationQuality;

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
        public int CameraSyncLedsState
        {
            get { return m_CameraSyncLedsState; }
            set
            {
                m_CameraSyncLedsState = value;
                SystemProvider.Instance.TraversingCamera.RaiseSyncLedsStateChanged(value);
            }
        }

        /// <summary>
        /// True: the LED code is read on the left side of the web.
        /// </summary>
        public bool IsLedCodeOnLeftSide { get; set; } = true;

        /// <summary>
        /// Where the image stabilisation last registered the image along the web (lines) and
        /// how well (0 to 1).
        /// </summary>
        public int ImageStabilizationRegistrationY
        {
            get { return m_ImageStabilizationRegistrationY; }
            set
            {
                m_ImageStabilizationRegistrationY = value;
                SystemProvider.Instance.TraversingCamera.RaiseImageStabilizationRegistrationYChanged();
            }
        }

        public double ImageStabilizationRegistrationQuality
        {
            get { return m_ImageStabilizationRegistrationQuality; }
            set
            {
                m_ImageStabilizationRegistrationQuality = value;
                SystemProvider.Instance.TraversingCamera.RaiseImageStabilizationRegistrationQualityChanged();
            }
        }

        /// <summary>
        /// The sounds of the traversing camera are played in their playful variant.
        /// </summary>
        public bool SoundJokeModeOn { get; set; }
    }
}
