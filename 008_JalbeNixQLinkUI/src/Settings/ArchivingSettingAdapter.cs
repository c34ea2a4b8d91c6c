using TubeSystem.Objects.Orders;
using TubeSystem.Workflow.Archiving;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace JalbeNix.QLink.UI.Settings
{
    /// <summary>
    /// Adaptor to easily support constraints of the UI/Binding system and allow <see cref="ArchivingSettings"/>
    /// to remain logically structured.
    /// </summary>
    public class ArchivingSettingAdapter : INotifyPropertyChanged
    {
        #region Member Variables
        /// <summary>
        /// This object is shared with every adapter created by GetList, and edits write straight
        /// into it.
        /// </summary>
        private ArchivingSettings m_settings;
        private readonly RollState m_rollState;
        private TimeMultiplierResult m_multiplier;
        #endregion

        #region Public Event Declarations        
        /// <summary>
        /// Event that fires <see cref="ArchivingSettingAdapter"/> properties chang.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (d, e) => { };
        #endregion

        /// <summary>
        /// Creates a list of <see cref="ArchivingSettingAdapter"/> objects for all given <see cref="RollState"/>s.
        /// </summary>
        /// <param name="settings">Manager of all state archiving information.</param>
        /// <param name="states">Collection of RollStates</param>
        /// <returns>A collection adaptors of settings.</returns>
        public static ObservableCollection<ArchivingSettingAdapter> GetList(ArchivingSettings settings, IEnumerable<RollState> states)
        {
            // Creates one adapter per state, in order. A repeated state gives two adapters editing
            // the same entry.
            var ret = new ObservableCollection<ArchivingSettingAdapter>();

            foreach (RollState rs in states)
            {
                ret.Add(new ArchivingSettingAdapter(rs, settings));
            }

            return ret;
        }

        /// <summary>
        /// Gets the <see cref="RollState"/> for which the adaptor applies.
        /// </summary>
        public RollState RollState
        {
            get { return m_rollState; }
        }

        /// <summary>
        /// Gets or sets the <see cref="ArchivingMode"/> for the <see cref="RollState"/> specified.
        /// </summary>
        public ArchivingMode Mode
        {
            get { return m_settings[m_rollState].Mode; }
            set
            {
                // Assigning a member of the indexer result compiles only for a reference type, so
                // the change reaches the shared settings.
                m_settings[m_rollState].Mode = value;
                FirePropertyChanged();
            }
        }


        /// <summary>
        /// Gets or sets the directory to move completed files.
        /// </summary>
        public string DestinationFolder
        {
            get { return m_settings[m_rollState].DestinationFolder; }
            set
            {
                m_settings[m_rollState].DestinationFolder = value;
                FirePropertyChanged();
            }
        }
        
        /// <summary>
        /// Gets or sets the length of the time lapse after job completion that Q-Link will wait
        /// until an archive process is handled for files of the specified <see cref="RollState"/> state.
        /// </summary>
        public uint? ArchiveTime
        {
            // Both 0 and uint.MaxValue are shown as an empty field.
            get { return (m_multiplier.Value == uint.MaxValue || m_multiplier.Value == 0) ? (uint?)null : m_multiplier.Value; }
            set
            {
                // A null value, as from a cleared field, leaves the stored time unchanged.
                if (value.HasValue)
                {
                    // Zero with a non-zero multiplier is raised to 1. For example, entering 0
                    // while a multiplier is selected stores 1.
                    if (value == 0 && (uint)m_multiplier.Multiplier != 0)
                    {
                        value = (uint?)0x1;
                    }

                    m_multiplier.Value = (uint)value;
                    // Seconds are recomputed from value and multiplier and then written back.
                    m_settings[m_rollState].ArchiveAfterSeconds = m_multiplier.Seconds;
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the multiplier by which the length of the time lapse that Q-Link will wait until an archive process is 
        /// handled for files of the specified <see cref="RollState"/> state.
        /// </summary>
        public Multipliers ArchiveMultiplier
        {
            get { return m_multiplier.Multiplier; }
            set
            {
                m_multiplier.Multiplier = value;
                m_settings[m_rollState].ArchiveAfterSeconds = m_multiplier.Seconds;
                FirePropertyChanged();
                // ArchiveTime reads the same m_multiplier, so its binding is notified as well.
                PropertyChanged(this, new PropertyChangedEventArgs("ArchiveTime"));
            }
        }

        private ArchivingSettingAdapter(RollState state, ArchivingSettings settings)
        {
            m_settings = settings;
            m_rollState = state;
            // Value and multiplier are derived once from the stored seconds. Later changes made
            // directly to the settings are not picked up.
            m_multiplier = TimeMultiplierResult.Create(m_settings[m_rollState].ArchiveAfterSeconds);
        }

        private void FirePropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
