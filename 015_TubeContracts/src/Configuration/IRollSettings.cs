/*
 * Lane and repeat counts with their read-only maxima; besides PropertyChanged, it exposes the
 * Action event LanePositionsChanged and a public method named to raise it.
 */
using System;
using System.ComponentModel;

namespace TubeContracts.Configuration
{
    public interface IRollSettings : INotifyPropertyChanged
    {
        event Action LanePositionsChanged;
        int ImagesPerLane { get; set; }
        int NumberOfLanes { get; set; }
        int MaxDefectStorageEntriesPerRoll { get; }
        int MaxRepeatsPerRoll { get; set; }
        int MaxImagesPerLane { get; }
        int MaxNumberOfLanes { get; }

        void RaiseLanePositionsChangedEvent();
    }
}
