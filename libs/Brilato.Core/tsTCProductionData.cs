using System;
using System.Collections.Generic;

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

        /// <summary>
        /// A reference image sequence (one image per label on the cylinder) is being taken;
        /// continuous: a new sequence follows each full one (the settings' choice).
        /// </summary>
        public bool TakeNewReferenceImageSequence { get; set; }
        public bool IsContinuousTakeNewReferenceImageSequence { get; set; }

        /// <summary>
        /// Images of the reference image sequence taken so far.
        /// </summary>
        public int CurrentReferenceImageSequenceLength { get; private set; }

        public void IncrementReferenceImageSequenceLength()
        {
            CurrentReferenceImageSequenceLength++;
        }

        public void ResetReferenceImageSequenceLength()
        {
            CurrentReferenceImageSequenceLength = 0;
        }

        /// <summary>
        /// The sync LEDs are read from the stripe images while the camera thread has a traversing
        /// camera.
        /// </summary>
        public bool ReadSyncLedsState => GD.Vision?.TraversingCamera != null;

        /// <summary>
        /// The absolute stripe camera lines (with their ring buffer top lines) at which the sync
        /// LEDs showed the traversing camera's trigger, oldest first.
        /// </summary>
        public Queue<AbsLine_TopLine> TriggerAbsolutePositions_lines { get; } = new Queue<AbsLine_TopLine>();

        /// <summary>
        /// Where the traversing camera's last image was taken: the absolute line and the line
        /// within the repeat.
        /// </summary>
        public long CurrentTriggerAbsolutePosition_lines { get; set; }
        public int TriggerPosition_lines { get; set; }

        /// <summary>
        /// The repeat counter at which the current LED sequence started; the label an image shows
        /// is counted from it.
        /// </summary>
        public int RepeatCounterTotalOfSequenceStart { get; set; }

        /// <summary>
        /// The repeat counter starts again at a new roll: the sequence start moves back by the
        /// repeats the old roll counted, so the labels keep their count.
        /// </summary>
        public void RevertRepeatCounterRelativeOfSequenceStart(int processedRepeats)
        {
            RepeatCounterTotalOfSequenceStart -= processedRepeats;
        }

        /// <summary>
        /// The next traversing camera image becomes its reference image; the stabilisation
        /// registers the images against it (on unless switched off).
        /// </summary>
        public bool TakeReferenceImage { get; set; }
        public bool ImageStabilizationEnabled { get; set; } = true;

        public int NumberOfReferenceImagesTakenSinceLastProgramReset { get; set; }

        public void ResetNumberOfReferenceImagesTakenSinceLastProgramReset()
        {
            NumberOfReferenceImagesTakenSinceLastProgramReset = 0;
        }

        /// <summary>
        /// Traversing camera images since the last reference image.
        /// </summary>
        public long NumberOfImages { get; private set; }

        public void IncrementNumberOfImages()
        {
            NumberOfImages++;
        }

        public void ResetImageStatistic()
        {
            NumberOfImages = 0;
        }

        /// <summary>
        /// Partial line averages of the reference and the live image (native int arrays the
        /// traversing camera code allocates, with their lengths); fields, as it sets them by
        /// reference.
        /// </summary>
        public IntPtr ReferenceImagePartialLineAverage;
        public int ReferenceImagePartialLineAverage_Length;
        public IntPtr LiveImagePartialLineAverage;
        public int LiveImagePartialLineAverage_Length;
    }
}
