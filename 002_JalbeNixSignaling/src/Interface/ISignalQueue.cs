using TubeContracts.Enums;

namespace JalbeNix.Signaling.Interface
{
    public interface ISignalQueue
    {
        int Count { get; }

        void Add(ISignal signal);

        void Remove(SignalTypes types);

        void RemoveAll();

        /// <summary>
        /// Returns signals of the given repeat; count defaults to one.
        /// </summary>
        ISignal[] GetSignals(int repeat, int count = 1);

        ISignal CreateSignal(int repeat, int image, SignalTypes types);

        /// <summary>
        /// A signal due at once, before any repeat (e.g. a system reset).
        /// </summary>
        ISignal CreateImmediateSignal(SignalTypes types);
    }
}
