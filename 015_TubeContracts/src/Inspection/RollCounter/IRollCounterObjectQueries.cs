/*
 * Queries for roll objects: uninspected intervals for the roll or for one lane, defects as image,
 * lane and size tuples, and the measurement defects of a repeat. sizeFilter may be null.
 */
using TubeContracts.Enums;

namespace TubeContracts.Inspection.RollCounter
{
    public interface IRollCounterObjectQueries
    {
        IInterval[] GetNotInspectedIntervals(int repeatCount);
        IInterval[] GetNotInspectedLaneIntervals(int lane, int repeatCount);
        (int imageID, int lane, LaneDefectSize size)[] GetDefects(LaneDefectSize? sizeFilter, int repeatCount);
        (double measuredDistance, int reticleId)[] GetMeasurementDefects(int repeat);
    }
}
