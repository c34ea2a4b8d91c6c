/*
 * Contract for driving output pins from a signal and its progress.
 */
using JalbeNix.Signaling.Interface;

namespace JalbeNix.Signaling.IO
{
    public interface IIOStrategy
    {
        void Set(double percentDone, ISignal signal);

        void Reset();
    }
}
