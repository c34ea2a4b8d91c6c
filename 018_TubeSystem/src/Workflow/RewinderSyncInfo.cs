/*
 * Stores the repeat index and camera line count captured at a sync point alongside
 * QLinkRepeatIndex, and derives the repeat at which a defect reaches its target. The
 * TubeScanRepeatIndex setter keeps the previous value in LastTubeScanRepeatIndex. CaptureSyncData
 * records all inputs before recomputing SyncDefectTargetRepeat, and RepeatOffset is the gap
 * between the two repeat indexes, e.g. 11 - 10.5 = 0.5.
 */
namespace TubeSystem.Workflow
{
    public class RewinderSyncInfo
    {
        double tubeScanRepeatIndex = 0;
        double lastTubeScanRepeatIndex = 0;
        public double TubeScanRepeatIndex
        {
            get
            {
                return tubeScanRepeatIndex;
            }
            set
            {
                lastTubeScanRepeatIndex = tubeScanRepeatIndex;
                tubeScanRepeatIndex = value;
            }
        }
        public double LastTubeScanRepeatIndex
        {
            get
            {
                return lastTubeScanRepeatIndex;
            }
        }
        public long TubeScanCamereLineNumber;

        public double QLinkRepeatIndex;

        public double RepeatOffset
        {
            get { return TubeScanRepeatIndex - QLinkRepeatIndex; }
        }

        public double SyncDefectTargetRepeat
        {
            get;
            private set;
        }
        public void CaptureSyncData(long camLines, long camToTarget_lines, long camToDefect_lines, int tubeScanRepeatIndex, double syncPositon,double repeatHeight_lines)
        {
            TubeScanCamereLineNumber = camLines;
            TubeScanRepeatIndex = tubeScanRepeatIndex;
            QLinkRepeatIndex = syncPositon;
            ReCalculateDefectThreshold(tubeScanRepeatIndex, camToTarget_lines, camToDefect_lines, repeatHeight_lines);
        }

        public void ReCalculateDefectThreshold(int currentRepeatIndex, long camToTarget, long camToDefect, double repeatHeight_lines)
        {
            // The long difference is divided by a double, so the result is fractional; e.g. index
            // 10, target 3000 lines, defect 1000 lines and repeat height 2000 lines give 10 +
            // 2000/2000 = 11. A height of 0 gives infinity or NaN rather than an exception.
            SyncDefectTargetRepeat = currentRepeatIndex + (camToTarget - camToDefect) / repeatHeight_lines;
        }
    }
}
