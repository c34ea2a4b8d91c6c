namespace TubeSystem.Objects
{
    /// <summary>
    /// Waste the rewinder cuts out of the roll. The cut is detected offsetRepeats ahead of the live
    /// position; it becomes a cut-out user waste zone, and the live position jumps over it.
    /// </summary>
    public class WasteRewinderCutting
    {
        private readonly DefectWorkflowData m_Workflow;
        private nqUserWasteZone m_Cut;
        private int m_OffsetRepeats;

        public WasteRewinderCutting(DefectWorkflowData workflow)
        {
            m_Workflow = workflow;
        }

        /// <summary>
        /// The cut begins offsetRepeats after position.
        /// </summary>
        public void Start(int offsetRepeats, double position)
        {
            m_OffsetRepeats = offsetRepeats;
            var start = position + offsetRepeats;
            m_Cut = m_Workflow.AddUserWasteZone(start, start);
            m_Cut.CutOut = true;
        }

        /// <summary>
        /// Lets the open cut grow with the live position.
        /// </summary>
        public void Rewind(double position)
        {
            if (m_Cut != null && position + m_OffsetRepeats > m_Cut.Stop)
            {
                m_Cut.Stop = position + m_OffsetRepeats;
            }
        }

        /// <summary>
        /// Ends the cut and returns the jump: when the live position reaches from, it continues at
        /// to. Without an open cut both are double.MinValue.
        /// </summary>
        public (double from, double to) Stop(double position)
        {
            if (m_Cut == null)
            {
                return (double.MinValue, double.MinValue);
            }
            Rewind(position);
            var jump = (m_Cut.Start, m_Cut.Stop);
            m_Cut = null;
            return jump;
        }
    }
}
