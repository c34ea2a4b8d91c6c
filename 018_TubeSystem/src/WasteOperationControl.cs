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
        }
    }
}
