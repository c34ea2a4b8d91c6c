using System;
using TubeContracts.MVVM;
using TubeContracts.Pattern;
using TubeSystem.Objects.Orders;
using TubeWpfControls.Commands;

namespace JalbeNix.QLink.UI.Settings.MVVM
{
    /// <summary>
    /// Lets the operator sync the rewinder's roll map at a repeat he enters: SyncCommand reports
    /// the repeat through ManuallySynced and closes the view. The repeat must lie on the roll.
    /// </summary>
    public class ManualSyncPositionViewModel : NotifyPropertyChanged, IViewModelBase
    {
        private bool m_Synced;
        private RollTicket m_CurrentRollTicket = RollTicket.Empty;
        private int m_Repeat;

        public ManualSyncPositionViewModel()
        {
            SyncCommand = new ActionCommand(p => Sync(), p => IsOnRoll(m_Repeat));
        }

        public string Title => "Manual sync position";

        public event Action CloseRequested;

        /// <summary>
        /// Raised with the repeat to sync the roll map at.
        /// </summary>
        public event Action<int> ManuallySynced;

        public ActionCommand SyncCommand { get; }

        /// <summary>
        /// The roll map is synced already; a new sync replaces that one.
        /// </summary>
        public bool Synced
        {
            get { return m_Synced; }
            set
            {
                if (value != m_Synced)
                {
                    m_Synced = value;
                    NotifyPropertyChange();
                }
            }
        }

        /// <summary>
        /// The roll whose map is synced.
        /// </summary>
        public RollTicket CurrentRollTicket
        {
            get { return m_CurrentRollTicket; }
            set
            {
                value = value ?? RollTicket.Empty;
                if (value != m_CurrentRollTicket)
                {
                    m_CurrentRollTicket = value;
                    NotifyPropertyChange();
                }
            }
        }

        /// <summary>
        /// Repeat (from 0) of the roll map that is at the rewinder now.
        /// </summary>
        public int Repeat
        {
            get { return m_Repeat; }
            set
            {
                if (value != m_Repeat)
                {
                    m_Repeat = value;
                    NotifyPropertyChange();
                }
            }
        }

        private bool IsOnRoll(int repeat)
        {
            return !m_CurrentRollTicket.IsEmpty && repeat >= 0 && repeat < m_CurrentRollTicket.RepeatCounter;
        }

        private void Sync()
        {
            ManuallySynced?.Invoke(m_Repeat);
            CloseRequested?.Invoke();
        }
    }
}
