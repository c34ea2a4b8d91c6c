/*
 * Read-only sync values of the rewinder; the suffixes _lines and _repeats name the unit of an
 * offset.
 */
using JalbeNix.ServiceRegistry.Exceptions;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public interface IQLinkRewinderSyncInfo
    {
        int DefectFoundRepeat { get; }
        int EnqueueRepeatNumber { get; }
        int RepeatOffset { get; }
        int SyncPosition { get; }
        int TubeScanRepeatIndex { get; }
        long WorkflowDefectOffset_lines { get; }
        long WorkflowWasteOffset_lines { get; }
        int WorkflowWasteOffset_repeats { get; }
    }
}
