/*
 * Keeps a running defect count per lane and, on each ProcessLaneStates call, derives each active
 * lane's waste state from that count and the lane's previous state. Counts and states persist
 * between calls until Reset.
 */
using System;
using TubeStorage;

namespace TubeSystem
{
    public class nqWasteOperationControl
    {
        /// <summary>
        /// Fixed at 20 lanes, so aNumberOfActiveLanes must not exceed 20.
        /// </summary>
        readonly UInt32[] laneAccumulatedDefects = new UInt32[20];
        public readonly nqLaneWasteState[] WasteStates = new nqLaneWasteState[20];

        /// <summary>
        /// Sets every count to zero and every state to the enum's zero value.
        /// </summary>
        public void Reset()
        {
            Array.Clear(this.laneAccumulatedDefects, 0, this.laneAccumulatedDefects.Length);
            Array.Clear(this.WasteStates, 0, this.WasteStates.Length);
        }

        public void ProcessLaneStates(int aActivationCount, int aSampleDistance, UInt32[] aLaneResults, UInt32[] aLaneResultMasks, int aNumberOfActiveLanes)
        {
            for (int ln = 0; ln < aNumberOfActiveLanes; ln++)
            {
                var previousWasteState = WasteStates[ln];
                // waste state control (start a sequence)
                this.laneAccumulatedDefects[ln] = (this.laneAccumulatedDefects[ln] + aLaneResults[ln]) & aLaneResultMasks[ln];
                if (this.laneAccumulatedDefects[ln] >= aActivationCount)
                {
                    if (previousWasteState.HasFlag(nqLaneWasteState.lwsWaste))
                    {
                        // Start and Sample are cleared on every call while in waste, so each lasts
                        // for a single call.
                        WasteStates[ln] &= ~(nqLaneWasteState.lwsStart | nqLaneWasteState.lwsSample);

                        // check sample
                        if (((this.laneAccumulatedDefects[ln] - aActivationCount) % aSampleDistance) == 0)
                        {
                            WasteStates[ln] |= nqLaneWasteState.lwsSample;
                        }
                    }
                    else
                    {
                        // waste state assert: lws_waste and lws_start [name both flags then ComboBox will show Waste...]
                        WasteStates[ln] = nqLaneWasteState.lwsWaste | nqLaneWasteState.lwsStart;
                    }
                }
                // waste state control (error state)
                else if (this.laneAccumulatedDefects[ln] > 0)
                {
                    // A nonzero count below activation gives Error even when the lane was in
                    // waste, so that path does not produce Stop.
                    WasteStates[ln] = nqLaneWasteState.lwsError;
                }
                else
                {
                    // Stop is set only when the count falls to zero directly from a waste state.
                    if (previousWasteState.HasFlag(nqLaneWasteState.lwsWaste))
                    {
                        // waste state de-assert (end a sequence)
                        WasteStates[ln] = nqLaneWasteState.lwsStop;
                    }
                    else
                    {
                        WasteStates[ln] = nqLaneWasteState.lwsNone;
                    }
                }
            }
        }
    }
}
