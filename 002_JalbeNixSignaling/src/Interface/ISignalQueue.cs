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
    }
}
