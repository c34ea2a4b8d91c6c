using System;
using JalbeNix.ServiceRegistry.ServiceContracts;

namespace TubeSystem.Workflow
{
    /// <summary>
    /// How the rewinder's roll map lines up with the inspection machine at the moment of a sync:
    /// the roll map repeat at the rewinder (SyncPosition) is the repeat the roll counter of the
    /// inspection machine is at (TubeScanRepeatIndex), shifted by the synchronisation offset.
    /// The line distances are turned into repeats with the repeat height in camera lines.
    /// </summary>
    public class QLinkRewinderSyncInfo : IQLinkRewinderSyncInfo
    {
        /// <param name="repeatHeight_lines">Height of a repeat in camera lines.</param>
        /// <param name="tubeScanRepeatIndex">Repeat the inspection machine's roll counter is at.</param>
        /// <param name="workflowDefectOffset_lines">Distance from the camera to where a defect signal acts.</param>
        /// <param name="workflowWasteOffset_lines">Distance from the workflow position to the waste rewinder.</param>
        /// <param name="syncPosition">Roll map repeat at the rewinder.</param>
        /// <param name="synchronizationOffset_lines">Distance of the sync point from the rewinder's position marker.</param>
        /// <param name="decelerationDistance_lines">Distance the machine runs on while it stops from full speed.</param>
        /// <param name="slowDownDistance_lines">Distance the machine runs on from its slow-down speed.</param>
        /// <param name="additionalSignalEnqueuingOffset">Repeats a signal is queued earlier than braking needs.</param>
        public QLinkRewinderSyncInfo(double repeatHeight_lines, int tubeScanRepeatIndex, long workflowDefectOffset_lines, long workflowWasteOffset_lines,
            int syncPosition, long synchronizationOffset_lines, long decelerationDistance_lines, long slowDownDistance_lines, double additionalSignalEnqueuingOffset)
        {
            if (repeatHeight_lines <= 0)
                throw new ArgumentOutOfRangeException(nameof(repeatHeight_lines), "The repeat height must be known to sync.");

            TubeScanRepeatIndex = tubeScanRepeatIndex;
            SyncPosition = syncPosition;
            WorkflowDefectOffset_lines = workflowDefectOffset_lines;
            WorkflowWasteOffset_lines = workflowWasteOffset_lines;
            WorkflowWasteOffset_repeats = (int)Math.Round(workflowWasteOffset_lines / repeatHeight_lines);
            RepeatOffset = tubeScanRepeatIndex - syncPosition + (int)Math.Round(synchronizationOffset_lines / repeatHeight_lines);
            DefectFoundRepeat = (int)Math.Round(workflowDefectOffset_lines / repeatHeight_lines);
            EnqueueRepeatNumber = (int)Math.Ceiling((decelerationDistance_lines + slowDownDistance_lines) / repeatHeight_lines + additionalSignalEnqueuingOffset);
        }

        /// <summary>
        /// Repeats from the camera to where a defect signal acts.
        /// </summary>
        public int DefectFoundRepeat { get; }

        /// <summary>
        /// Repeats before its repeat a signal is queued, so the machine can brake in time.
        /// </summary>
        public int EnqueueRepeatNumber { get; }

        /// <summary>
        /// Added to a roll map repeat, gives the inspection machine's repeat of the same web.
        /// </summary>
        public int RepeatOffset { get; }

        public int SyncPosition { get; }

        public int TubeScanRepeatIndex { get; }

        public long WorkflowDefectOffset_lines { get; }

        public long WorkflowWasteOffset_lines { get; }

        public int WorkflowWasteOffset_repeats { get; }
    }
}
