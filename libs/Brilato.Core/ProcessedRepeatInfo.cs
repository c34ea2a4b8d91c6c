namespace Brilato.Core
{
    /// <summary>
    /// The repeat the inspection works on and its sublot, set by the inspection thread and read
    /// by others; both values are always read together.
    /// </summary>
    public class ProcessedRepeatInfo
    {
        private readonly object m_Lock = new object();
        private int m_RepeatToInspect;
        private long m_CurrentSublot;

        public (int repeatToInspect, long currentSublot) Get()
        {
            lock (m_Lock)
            {
                return (m_RepeatToInspect, m_CurrentSublot);
            }
        }

        public void Set(int repeatToInspect, long currentSublot)
        {
            lock (m_Lock)
            {
                m_RepeatToInspect = repeatToInspect;
                m_CurrentSublot = currentSublot;
            }
        }
    }
}
