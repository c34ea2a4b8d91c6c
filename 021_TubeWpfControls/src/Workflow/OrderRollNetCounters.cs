using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TubeWpfControls.Workflow
{
    /// <summary>
    /// The counters of one roll of an order: inspected repeats and labels, and the net ones (good
    /// ones) among them. Stored per job as XML by <see cref="WPFOrderNetCountersControl"/>.
    /// </summary>
    public class OrderRollNetCounters : INotifyPropertyChanged
    {
        private int m_RollNumber;
        private string m_RollID = string.Empty;
        private int m_Repeats;
        private int m_NettoRepeats;
        private long m_Labels;
        private long m_NettoLabels;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Number of the roll within the order; it identifies the roll.
        /// </summary>
        public int RollNumber
        {
            get { return m_RollNumber; }
            set { Set(ref m_RollNumber, value); }
        }

        public string RollID
        {
            get { return m_RollID; }
            set { Set(ref m_RollID, value ?? string.Empty); }
        }

        /// <summary>
        /// Inspected repeats.
        /// </summary>
        public int Repeats
        {
            get { return m_Repeats; }
            set { Set(ref m_Repeats, value); }
        }

        /// <summary>
        /// Inspected repeats without a defect.
        /// </summary>
        public int NettoRepeats
        {
            get { return m_NettoRepeats; }
            set { Set(ref m_NettoRepeats, value); }
        }

        /// <summary>
        /// Inspected labels (repeats times lanes and images).
        /// </summary>
        public long Labels
        {
            get { return m_Labels; }
            set { Set(ref m_Labels, value); }
        }

        /// <summary>
        /// Inspected labels without a defect.
        /// </summary>
        public long NettoLabels
        {
            get { return m_NettoLabels; }
            set { Set(ref m_NettoLabels, value); }
        }

        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value))
                return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
