/*
 * One queued signal with its ID, position, repeat and stop position. Lane mask, event mask, skip
 * flag and types stay writable after creation.
 */
using TubeContracts.Enums;

namespace JalbeNix.Signaling.Interface
{
    public interface ISignal
    {
        int ID { get; }

        uint LaneMask { get; set; }

        uint EventMask { get; set; }

        double SignalPosition { get; }

        int Repeat { get; }

        bool Skipped { get; set; }

        double StopPosition { get; }

        SignalTypes Types { get; set; }
    }
}
