using System;

namespace TubeSystem
{
    /// <summary>
    /// Waste state of every lane and of the whole web during production.
    /// </summary>
    public class WasteOperationControl
    {
        private readonly WasteState[] m_LaneStates = new WasteState[32];

        public WasteState this[int lane]
        {
            get { return m_LaneStates[lane]; }
            set { m_LaneStates[lane] = value; }
        }

        public WasteState WebWasteState { get; set; }

        public void Reset()
        {
            Array.Clear(m_LaneStates, 0, m_LaneStates.Length);
            WebWasteState = WasteState.None;
            Array.Clear(m_LaneDefectsInRow, 0, m_LaneDefectsInRow.Length);
        }

        private readonly int[] m_LaneDefectsInRow = new int[32];

        /// <summary>
        /// Takes the defective lanes of one repeat (laneMask) into the lanes' waste states, as
        /// nqWasteOperationControl.ProcessLaneStates does: aActivationCount defective repeats in
        /// a row put a lane into waste (WasteEnabled with Start on the first repeat; with
        /// aStoreSamples, Sample every aSampleDistance repeats after that); a clean repeat ends it
        /// (Stop with ManualAuto once, which the defect file's writer passes on for a clean lane,
        /// then None). The web is in waste while a lane is. Gives RequestApply when
        /// a lane went into waste and RequestRemove when one left it.
        /// </summary>
        public WasteState ProcessStates(int aActivationCount, int aSampleDistance, bool aStoreSamples, LaneMask laneMask, int aNumberOfLanes)
        {
            WasteState result = WasteState.None;
            bool webWaste = false;
            for (int ln = 0; ln < aNumberOfLanes && ln < m_LaneStates.Length; ln++)
            {
                bool wasWaste = m_LaneStates[ln].HasFlag(WasteState.WasteEnabled);
                m_LaneDefectsInRow[ln] = LaneMask.HasLaneDefect(laneMask.Value, ln) ? m_LaneDefectsInRow[ln] + 1 : 0;
                if (m_LaneDefectsInRow[ln] >= aActivationCount)
                {
                    if (wasWaste)
                    {
                        bool sample = aStoreSamples && aSampleDistance > 0 && (m_LaneDefectsInRow[ln] - aActivationCount) % aSampleDistance == 0;
                        m_LaneStates[ln] = WasteState.WasteEnabled | (sample ? WasteState.Sample : WasteState.None);
                    }
                    else
                    {
                        m_LaneStates[ln] = WasteState.WasteEnabled | WasteState.Start;
                        result |= WasteState.RequestApply;
                    }
                    webWaste = true;
                }
                else if (wasWaste)
                {
                    m_LaneStates[ln] = WasteState.Stop | WasteState.ManualAuto;
                    result |= WasteState.RequestRemove;
                }
                else
                {
                    m_LaneStates[ln] = WasteState.None;
                }
            }

            bool webWasWaste = WebWasteState.HasFlag(WasteState.WasteEnabled);
            WebWasteState = webWaste ? WasteState.WasteEnabled | (webWasWaste ? WasteState.None : WasteState.Start)
                                     : (webWasWaste ? WasteState.Stop : WasteState.None);
            return result;
        }
    }
}
