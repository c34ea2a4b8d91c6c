using System.Collections.Generic;
using System.Linq;

namespace Brilato.Core
{
    /// <summary>
    /// A measured value averaged over its last measurements, e.g. the repeat height in camera
    /// lines as the registration finds it from repeat to repeat. Usable from any thread.
    /// </summary>
    public class nqAveragedValue
    {
        private readonly object m_Lock = new object();
        private readonly Queue<double> m_Values = new Queue<double>();
        private readonly int m_Window;

        /// <param name="window">Number of the latest measurements the average is taken over.</param>
        public nqAveragedValue(int window)
        {
            m_Window = window;
        }

        /// <summary>
        /// Mean of the latest measurements; 0 before the first.
        /// </summary>
        public double AverageValue
        {
            get
            {
                lock (m_Lock)
                {
                    return m_Values.Count == 0 ? 0.0 : m_Values.Average();
                }
            }
        }

        /// <summary>
        /// Adds a measurement to the average; the oldest one leaves it when the window is full.
        /// </summary>
        public void PushOnly(double value)
        {
            lock (m_Lock)
            {
                m_Values.Enqueue(value);
                m_LastAcceptedValue = value;
                while (m_Values.Count > m_Window)
                    m_Values.Dequeue();
            }
        }

        private double m_LastAcceptedValue;

        /// <summary>
        /// The latest measurement taken into the average; 0 before the first.
        /// </summary>
        public double LastAcceptedValue
        {
            get
            {
                lock (m_Lock)
                {
                    return m_LastAcceptedValue;
                }
            }
        }
    }
}
