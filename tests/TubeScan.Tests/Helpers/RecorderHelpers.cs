/*
 * A fixed in-memory settings object that answers for the roll, roll map, inspection and defect
 * view enhancement settings at once. It gives the defect file service set values in tests without
 * a settings store. Assigning from another object and raising the lane event both do nothing, so
 * the values change only through the setters.
 */
using System.ComponentModel;
using System.Drawing;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;

namespace TubeScan.Tests.Helpers
{
    /// <summary>
    /// The roll, roll map, inspection and defect view settings the defect file service reads.
    /// </summary>
    class RecorderSettings : ISettings, IRollSettings, IRollMapBaseSettings, IInspectionSettings, IDefectViewEnhancementSettings, INotifyPropertyChanged
    {
        /// <summary>
        /// Lists all four settings types, so one instance can be registered under each of them.
        /// </summary>
        public SettingsType[] Type => new[] { SettingsType.Roll, SettingsType.RollMapBase, SettingsType.Inspection, SettingsType.DefectViewEnhancement };
        public Settingsgroup Settingsgroup => Settingsgroup.Rollmap;
        public string Name => "Recorder";
        /// <summary>
        /// Does nothing, so copying settings into this object leaves every value as it is.
        /// </summary>
        public void Assign(object other) { }
        /// <summary>
        /// The empty delegate means raising the event never meets a null handler list.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        /// <summary>
        /// Two images per lane within the maximum of 4, and four lanes within the maximum of 32.
        /// </summary>
        public int ImagesPerLane { get; set; } = 2;
        public int NumberOfLanes { get; set; } = 4;
        public int MaxDefectStorageEntriesPerRoll => 100;
        public int MaxRepeatsPerRoll { get; set; } = 1000;
        public int MaxImagesPerLane => 4;
        public int MaxNumberOfLanes => 32;
        /// <summary>
        /// Does nothing, and `LanePositionsChanged` is never raised by this class.
        /// </summary>
        public void RaiseLanePositionsChangedEvent() { }
        public event System.Action LanePositionsChanged = delegate { };

        public string RollmapDirection { get; set; }
        public bool AutoFullScaleEnabledOnStartUp { get; set; }
        public int AutoFullScaleMaximumNumberOfDefects { get; set; }
        public double UserPreferredRepeatWidthInScreenPixel { get; set; }
        public int FlushIntervalSeconds { get; set; }
        public bool ShowCameraErrors { get; set; }

        /// <summary>
        /// The ring buffer length, along with the debug and storage switches below, is fixed and
        /// read-only. Defect areas are always stored and debug images never made.
        /// </summary>
        public int StripedBitmapRingBufferLines => 100;
        public bool UseFineInspection { get; set; } = true;
        public bool UseCoarseInspection { get; set; }
        public bool EdgeTolerantMode { get; set; }
        public bool GenerateDebugImages => false;
        public bool GenerateDebugInspectionFeatureImages { get; set; }
        public bool Use24V8Erosion { get; set; }
        public int NumberOfBlobFilterThreads { get; set; }
        public int NumberOfParallelFeedsInAlgorithms { get; set; }

        public bool AutoDefectZoomEnabled { get; set; }
        public int DefectZoomWidth { get; set; }
        public int DefectZoomHeight => 0;
        public int EnhancedBlobRectangleEnlargementInPixel { get; set; }
        public int EnhancedRectangleThicknessInPixel { get; set; }
        public int MaximumBlobSizeForDefectViewEnhancementInPixel { get; set; }
        public int NumberOfBlobsToEnhancePerBlobFilter { get; set; } = 5;
        public bool SuppressEnhancementInCaseOfBiggerDefects { get; set; }
        public bool VisualDefectViewEnhancementEnabled => true;
        public bool GenerateDebugDefectAreaImages => false;
        public bool StoreDefectAreas => true;
        /// <summary>
        /// Grows the blob rectangle by 2 pixels on each side and always reports success. For
        /// example, a 10×10 rectangle at (5, 5) becomes 14×14 at (3, 3).
        /// </summary>
        public bool GetEnhancedRect(ref Rectangle defectBlobBoundingRect) { defectBlobBoundingRect.Inflate(2, 2); return true; }
    }
}
