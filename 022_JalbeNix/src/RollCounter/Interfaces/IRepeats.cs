/*
 * Collection contract for repeats that combines roll counter writes, reads and object queries. It
 * creates entries in two ways: one carrying lane defect results, and one carrying only counts and
 * a not-inspected lane mask.
 */
using JalbeNix.RollCounter.Objects;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Enums;
using TubeContracts.Inspection;
using TubeContracts.Inspection.RollCounter;

namespace RollCounter.Interfaces
{
    internal interface IRepeats : IRollCounterWrite, IRollCounterRead, IRollCounterObjectQueries
    {
        int Count { get; }

        IRepeat AddInspectedRepeat(
            LaneDefectSize[] laneDefects,
            int imageCount,
            int laneCount,
            ref uint laneDefectMask,
            int[,] inspectionResults, 
            bool[] laneStates,
            bool[] imageLineDefectDetected);
        IRepeat AddNotInspectedRepeat(int imageCount, int laneCount, uint laneNotInspectedMask);
    }
}
