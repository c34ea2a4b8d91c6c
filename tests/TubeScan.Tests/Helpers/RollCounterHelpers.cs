/*
 * In-memory settings and a fixed measurement result, used as test doubles. Each settings class
 * passes its own SettingsType to the shared base. The base supplies the single-entry Type array,
 * the runtime class name as Name, and a PropertyChanged event that tests raise by hand. Properties
 * are plain auto-properties, so a test reads back exactly what it set. FixedMeasurementResult
 * takes its failure state from MeasurementError alone.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeContracts.Inspection;

namespace TubeScan.Tests.Helpers
{
    /// <summary>
    /// Settings that tell of a change only when asked to, as the settings window does after a
    /// value is set.
    /// </summary>
    abstract class NotifyingSettings : ISettings, INotifyPropertyChanged
    {
        /// <summary>
        /// Type always holds exactly one entry, the value passed by the derived class, for example
        /// SettingsType.Roll for MemoryRollSettings.
        /// </summary>
        protected NotifyingSettings(SettingsType type) { Type = new[] { type }; }
        /// <summary>
        /// Because the event starts with an empty handler, RaisePropertyChanged can invoke it
        /// without a null check even when nothing has subscribed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (s, e) => { };
        public SettingsType[] Type { get; }
        public Settingsgroup Settingsgroup => Settingsgroup.Common;
        /// <summary>
        /// Name is the runtime class name, so MemoryRollCounterSettings reports
        /// "MemoryRollCounterSettings", not "NotifyingSettings".
        /// </summary>
        public string Name => GetType().Name;
        /// <summary>
        /// Assign copies nothing, so values change only through the property setters.
        /// </summary>
        public void Assign(object other) { }
        /// <summary>
        /// Setting a property never raises this event, so a test must call this after a set to
        /// announce the change.
        /// </summary>
        public void RaisePropertyChanged(string property) => PropertyChanged(this, new PropertyChangedEventArgs(property));
    }

    class MemoryRollSettings : NotifyingSettings, IRollSettings
    {
        public MemoryRollSettings() : base(SettingsType.Roll) { }
        /// <summary>
        /// This uses the same empty-handler pattern as PropertyChanged, so
        /// RaiseLanePositionsChangedEvent works with no subscribers.
        /// </summary>
        public event Action LanePositionsChanged = () => { };
        /// <summary>
        /// The defaults give one lane with one image, which lies within the maxima below of 4
        /// images per lane and 8 lanes.
        /// </summary>
        public int ImagesPerLane { get; set; } = 1;
        public int NumberOfLanes { get; set; } = 1;
        public int MaxDefectStorageEntriesPerRoll { get; set; } = 1000;
        public int MaxRepeatsPerRoll { get; set; } = 100;
        public int MaxImagesPerLane { get; set; } = 4;
        public int MaxNumberOfLanes { get; set; } = 8;
        public void RaiseLanePositionsChangedEvent() => LanePositionsChanged();
    }

    class MemoryRollCounterSettings : NotifyingSettings, IRollCounterSettings
    {
        public MemoryRollCounterSettings() : base(SettingsType.RollCounter) { }
        public bool ShowImages { get; set; }
        public bool ShowLength { get; set; }
        public bool CountGood { get; set; }
        public bool CountNotInspectedAsDefect { get; set; }
        public bool CountMeasurmentAsDefect { get; set; }
        /// <summary>
        /// Only the counter filter starts with a non-default value; every flag starts false and
        /// TotalRepeatCountStop starts at zero.
        /// </summary>
        public LaneDefectSize TubeScanCounterFilter { get; set; } = LaneDefectSize.Small;
        public bool TotalRepeatCountStopEnabled { get; set; }
        public bool GoodCountStopEnabled { get; set; }
        public int TotalRepeatCountStop { get; set; }
    }

    class MemoryDistanceMonitoringSettings : NotifyingSettings, IDistanceMonitoringSettings
    {
        public MemoryDistanceMonitoringSettings() : base(SettingsType.DistanceMonitoring) { }
        /// <summary>
        /// Monitoring starts enabled with two zones allowed. Every other member keeps its type
        /// default: zero, false, an empty colour or a null name.
        /// </summary>
        public bool Enabled { get; set; } = true;
        public int InitialProcessingAreaWidth { get; set; }
        public int InitialProcessingAreaHeight { get; set; }
        public Color ProcessingAreaColor { get; set; }
        public byte ProcessingAreaAlpha { get; set; }
        public int SkipMeasurements { get; set; }
        public DistanceMonitoringProtocolEntryFrequency ProtocolEntryFrequency { get; set; }
        public int IconBasedUpSamplingScaleX { get; set; }
        public int IconBasedUpSamplingScaleY { get; set; }
        public bool DebugDisableInspection { get; set; }
        public bool DebugHideResults { get; set; }
        public bool DebugShowGrayValueProfileInEditor { get; set; }
        public bool DebugDisableMeasurement { get; set; }
        public int ProcessingAreaTransparency { get; set; }
        public string ProcessingAreaColorName { get; set; }
        public GrayValueProfileEvaluationMode EvaluationMode { get; set; }
        public int MaximumNumberOfPixelsPerProcessingLine { get; set; }
        public int MaximumNumberOfProcessingLinesPerMeasurement { get; set; }
        public int MaximumNumberOfZonesAllowed { get; set; } = 2;
        public int MinimumNumberOfPixelsPerProcessingLine { get; set; }
        public GrayValueProfileChannelIndex ColorChannel { get; set; }
        public GrayValueProfilePreciseEdgeDetectionMethod EdgeDetectionMethod { get; set; }
        public GrayValueProfileFilterType FilterType { get; set; }
        public int MinimumGradientPerEdgePixel { get; set; }
    }

    class FixedMeasurementResult : IMeasurementResult
    {
        public string CsvString { get; set; }
        public double DifferenceInMillimeter { get; set; }
        /// <summary>
        /// Failed and Succeeded are both computed from MeasurementError, so setting it to anything
        /// other than Success flips both at once.
        /// </summary>
        public bool Failed => MeasurementError != MeasurementFailure.Success;
        public IIconBasedMeasurementResult IconBasedMeasurementResult { get; set; }
        public IIconBasedMeasurementResult IconBasedMeasurementResultOfPartner { get; set; }
        public double MeasuredDistance { get; set; }
        public MeasurementFailure MeasurementError { get; set; }
        public bool Succeeded => !Failed;
        /// <summary>
        /// The processing time is ignored. Zone 3 with a difference of 0.25 gives "3;0.25", with
        /// the number formatted by the current culture.
        /// </summary>
        public void CreateCsvString(int zoneId, double processingTimeInMilliseconds) => CsvString = zoneId + ";" + DifferenceInMillimeter;
        public void SetDifferenceInMillimeter(double differenceInMillimeter) => DifferenceInMillimeter = differenceInMillimeter;
        /// <summary>
        /// Only the difference is shown, using the same current-culture formatting as the CSV
        /// string.
        /// </summary>
        public string ToDisplayString() => DifferenceInMillimeter.ToString();
    }
}
