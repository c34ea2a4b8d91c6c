/*
 * Read side of the roll counter: label, image and repeat counts for the whole roll or for one
 * lane, split into good, defective and uninspected, plus the roll number.
 */
using TubeContracts.Enums;

namespace TubeContracts.Inspection.RollCounter
{
    /// <summary>
    /// Counts for the roll; most methods take repeatCount to limit the range of repeats counted
    /// (a negative one, the default where there is one, counts them all).
    /// </summary>
    public interface IRollCounterRead : IRollCounterObjectQueries
    {
        /// <summary>
        /// RollNumber is the only settable member. Every other member only reads.
        /// </summary>
        int RollNumber { get; set; }
        bool LastRepeatInspected { get; }
        int MeasurementDefectCount { get; }

        int GetLabelCount(int repeatCount);
        int GetLabelCountOfLane(int lane, int repeatCount);

        /// <summary>
        /// Only the defective and good repeat counts and the defective and good image counts, whole
        /// or per lane, default repeatCount to -1. Every other count needs it passed, for example
        /// -1 to count all repeats.
        /// </summary>
        int GetDefectiveRepeatCount(bool inspectionOffAsDefect, LaneDefectSize filter, int repeatCount = -1);
        int GetDefectiveLabelCount(bool defectForNotInspected, LaneDefectSize size, int repeatCount);
        int GetGoodRepeatCount(bool inspectionOffAsDefect, LaneDefectSize filter, int repeatCount = -1);

        int GetGoodImageCount(bool inspectionOffAsDefect, LaneDefectSize filter, int repeatCount = -1);
        int GetGoodImageCountOfLane(int lane, bool inspectionOffAsDefect, LaneDefectSize filter, int repeatCount = -1);
        int GetNotInspectedLabelCount(int repeatCount);
        int GetNotInspectedRepeatCount(int repeatCount);
        int GetNotInspectedImageCount(int repeatCount);
        int GetNotInspectedImageCountOfLane(int lane, int repeatCount);
        int GetRollNumber(bool currentRoll);

        int GetRepeatCount();
        int GetImageCountOfLane(int repeatCount);
        int GetImageCount(int repeatCount);
        int GetDefectiveImageCount(bool inspectionOffAsDefect, LaneDefectSize filter, int repeatCount = -1);
        /// <summary>
        /// The OfSize variants take a size but no inspection-off choice, unlike the filter
        /// variants.
        /// </summary>
        int GetDefectiveImageCountOfSize(LaneDefectSize size, int repeatCount);
        int GetDefectiveImageCountOfLane(int lane, bool inspectionOffAsDefect, LaneDefectSize filter, int repeatCount = -1);
        int GetDefectiveImageCountOfLaneOfSize(int lane, LaneDefectSize small, int repeatCount);
    }
}
