using System;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;

namespace Brilato.Core.SystemSettings
{
    /// <summary>
    /// The lanes of the web and the limits of a roll, kept with the job.
    /// </summary>
    [StoreIn(StoreIn.Job)]
    public class RollSettings : ObservableSettings, ISettings, IRollSettings
    {
        private int m_ImagesPerLane = 1;
        private int m_NumberOfLanes = 1;
        private int m_MaxRepeatsPerRoll = 100000;

        /// <summary>
        /// Raised by RaiseLanePositionsChangedEvent when the lanes were moved.
        /// </summary>
        public event Action LanePositionsChanged = () => { };

        public SettingsType[] Type => new[] { SettingsType.Roll };

        public Settingsgroup Settingsgroup => Settingsgroup.Rollmap;

        public string Name => "Roll";

        /// <summary>
        /// Labels one after the other in a lane of a repeat, at most MaxImagesPerLane.
        /// </summary>
        public int ImagesPerLane
        {
            get { return m_ImagesPerLane; }
            set { SetValue(ref m_ImagesPerLane, value); }
        }

        /// <summary>
        /// Lanes across the web, at most MaxNumberOfLanes.
        /// </summary>
        public int NumberOfLanes
        {
            get { return m_NumberOfLanes; }
            set { SetValue(ref m_NumberOfLanes, value); }
        }

        /// <summary>
        /// Repeats of a roll that are counted and kept.
        /// </summary>
        public int MaxRepeatsPerRoll
        {
            get { return m_MaxRepeatsPerRoll; }
            set { SetValue(ref m_MaxRepeatsPerRoll, value); }
        }

        /// <summary>
        /// Entries the defect file of a roll holds.
        /// </summary>
        public int MaxDefectStorageEntriesPerRoll => 100000;

        /// <summary>
        /// A label of the roll counter holds the defect sizes of at most four images.
        /// </summary>
        public int MaxImagesPerLane => 4;

        /// <summary>
        /// One bit per lane in the 32 bit lane masks.
        /// </summary>
        public int MaxNumberOfLanes => 32;

        public void RaiseLanePositionsChangedEvent()
        {
            LanePositionsChanged();
        }

        /// <summary>
        /// Copies the values of another RollSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is RollSettings source)
            {
                ImagesPerLane = source.ImagesPerLane;
                NumberOfLanes = source.NumberOfLanes;
                MaxRepeatsPerRoll = source.MaxRepeatsPerRoll;
            }
        }
    }
}
