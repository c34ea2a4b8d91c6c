using System.Linq;
using TubeContracts.Enums;
using TubeContracts.Inspection.RollCounter;

namespace JalbeNix.PdfReport.Service
{
    /// <summary>
    /// The counts of a roll that the report shows, read from the roll counter up to repeatCount;
    /// defects count from the given size on.
    /// </summary>
    internal class RollFigures
    {
        public RollFigures(IRollCounterRead counter, int repeatCount, int lanes, LaneDefectSize defectSize, bool notInspectedAsDefect)
        {
            Labels = counter.GetLabelCount(repeatCount);
            DefectiveLabels = counter.GetDefectiveLabelCount(notInspectedAsDefect, defectSize, repeatCount);
            var defects = counter.GetDefects(defectSize, repeatCount);
            Defects = defects.Length;
            LabelsOfLane = new int[lanes];
            DefectsOfLane = new int[lanes];
            for (int lane = 0; lane < lanes; lane++)
            {
                LabelsOfLane[lane] = counter.GetLabelCountOfLane(lane, repeatCount);
                DefectsOfLane[lane] = defects.Count(defect => defect.lane == lane);
            }
        }

        public int Labels { get; }

        /// <summary>
        /// Labels with at least one defect (and, by the roll counter's rule, not inspected ones).
        /// </summary>
        public int DefectiveLabels { get; }

        /// <summary>
        /// Defective images: a label with two defective images counts twice.
        /// </summary>
        public int Defects { get; }

        public int[] LabelsOfLane { get; }

        public int[] DefectsOfLane { get; }

        /// <summary>
        /// Share of defective labels in all labels; 0 for a roll without labels.
        /// </summary>
        public double DefectiveLabelsPercent => Labels > 0 ? 100.0 * DefectiveLabels / Labels : 0;
    }
}
