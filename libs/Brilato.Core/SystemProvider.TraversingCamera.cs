using System;

namespace Brilato.Core
{
    public partial class SystemProvider
    {
        /// <summary>
        /// Events of the traversing (EagleView) camera.
        /// </summary>
        public TraversingCameraEvents TraversingCamera { get; } = new TraversingCameraEvents();
    }

    /// <summary>
    /// Events of the traversing (EagleView) camera that the windows follow.
    /// </summary>
    public partial class TraversingCameraEvents
    {
        /// <summary>
        /// Raised when the traversing camera has read the code of its sync LEDs: the absolute
        /// camera line, the line within the LED sequence, and the repeat counter at the start of
        /// the sequence and now.
        /// </summary>
        public event Action<long, int, int, int> NewLedCode;

        public void RaiseNewLedCode(long lineAbsolutePosition, int lineInSequence, int repeatCounterTotalOfSequenceStart, int repeatCounterTotalCurrent)
        {
            NewLedCode?.Invoke(lineAbsolutePosition, lineInSequence, repeatCounterTotalOfSequenceStart, repeatCounterTotalCurrent);
        }
    }
}
