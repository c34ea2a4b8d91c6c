using TubeContracts.Enums;

namespace Brilato.Core.SystemQueues
{
    /// <summary>
    /// One output signal waiting in a signal queue: where on the web (in camera lines) it is due,
    /// which lanes it concerns, of which kind it is and for which repeat it was raised.
    /// </summary>
    public struct nqSignalEntry : nqISignalQueueEntry
    {
        /// <summary>
        /// Camera line at which the signal is due.
        /// </summary>
        public long SignalPosition;

        /// <summary>
        /// One bit per lane the signal is for.
        /// </summary>
        public uint LaneMask;

        /// <summary>
        /// Repeat the signal was raised for.
        /// </summary>
        public int RepeatID;

        public SignalTypes SignalType;

        /// <summary>
        /// The operator may skip the signal.
        /// </summary>
        public bool IsSkipable;

        /// <summary>
        /// The signal was moved by the waste mode (a waste rewinder is running).
        /// </summary>
        public bool WasteModeShift;

        long nqISignalQueueEntry.Position => SignalPosition;
        int nqISignalQueueEntry.RepeatID => RepeatID;
        uint nqISignalQueueEntry.LaneMask { get => LaneMask; set => LaneMask = value; }
        bool nqISignalQueueEntry.IsSkipable => IsSkipable;
    }
}
