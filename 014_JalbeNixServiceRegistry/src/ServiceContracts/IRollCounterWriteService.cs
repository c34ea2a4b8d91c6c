/*
 * Adds inspected or not inspected repeats, with per-lane states, to the counters.
 */
using JalbeNix.ServiceRegistry.Exceptions;
using TubeContracts.Enums;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public interface IRollCounterWriteService : IRollCounterReadService
    {
        /// <summary>
        /// laneDefectMask is passed by ref, so the call can change the caller's value.
        /// </summary>
        bool AddInspectedRepeat(int[,] inspectionResults, bool[] laneStates, ref uint laneDefectMask, bool[] imageLineDefectDetected, LaneDefectSize[] defectSizes);
        void AddNotInspectedRepeat(bool[] laneStates);
        void Swap();
    }
}
