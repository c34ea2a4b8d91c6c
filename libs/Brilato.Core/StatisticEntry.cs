namespace Brilato.Core
{
    /// <summary>
    /// Shortest, average and longest of the times (ticks) measured for one step since the last
    /// reset.
    /// </summary>
    public class StatisticEntry
    {
        private long m_Sum;
        private long m_Count;

        public long MinTime { get; private set; }
        public long MaxTime { get; private set; }
        public double AvgTime => m_Count == 0 ? 0 : (double)m_Sum / m_Count;

        public void Add(long ticks)
        {
            if (m_Count == 0 || ticks < MinTime)
                MinTime = ticks;
            if (m_Count == 0 || ticks > MaxTime)
                MaxTime = ticks;
            m_Sum += ticks;
            m_Count++;
        }

        public StatisticEntry Clone()
        {
            return (StatisticEntry)MemberwiseClone();
        }

        public void Reset()
        {
            m_Sum = m_Count = MinTime = MaxTime = 0;
        }
    }
}
