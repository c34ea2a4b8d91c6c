/*
 * Per-repeat counts of images, labels and measurement defects, with queries that filter defects by
 * LaneDefectSize and let the caller choose whether uninspected images or lanes count as defective.
 */
using TubeContracts.Enums;

namespace TubeContracts.Inspection.RollCounter
{
    /// <summary>
    /// Defines characteristics of a repeat which are relevant for a roll map
    /// </summary>
    public interface IRepeat
    {
        bool HasMeasurementDefect { get; }
        int ImageCount { get; }
        int ImageCountPerLane { get; }
        bool Inspected { get; }
        int LabelCount { get; }
        int MeasurementDefectCount { get; }
        (double measuredDistance, int reticleId)[] MeasurementDefects { get; }

        /// <summary>
        /// Without arguments, size is Small and defectForNotInspected is false. The per-lane count
        /// and IsDefective have no defaults, so callers must pass every choice.
        /// </summary>
        int GetDefectiveImageCount(LaneDefectSize size = LaneDefectSize.Small, bool defectForNotInspected = false);
        int GetDefectiveLabelCount(LaneDefectSize size = LaneDefectSize.Small, bool defectForNotInspected = false);
        int GetDefectiveImageCountPerLane(int laneID, bool inspectionOffAsDefect, LaneDefectSize sizeFilter);
        (int imageID, int lane, LaneDefectSize size)[] GetDefects(LaneDefectSize? sizeFilter);
        int GetNotInspectedImageCount();
        int GetNotInspectedLabelCount();
        bool IsDefective(LaneDefectSize size, bool defectForNotInspected, bool measurementAsDefect);
        bool LaneInspected(int lane);
    }
}
