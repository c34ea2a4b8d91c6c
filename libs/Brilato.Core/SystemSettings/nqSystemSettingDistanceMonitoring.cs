/*
 * Holds the system-wide distance-monitoring configuration: how the processing areas are drawn, the
 * limits on measurements and the parameters for detecting edges in gray value profiles. Each value
 * has a default that applies until it is assigned. The colour and alpha of the areas are not
 * stored; they are worked out on every read from ProcessingAreaColorName and
 * ProcessingAreaTransparency. Assign copies every stored property from another instance, so a
 * property added here must also be added there, or it is lost when settings are copied.
 */
using System;
using System.Drawing;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using TubeContracts.Enums;

namespace Brilato.Core.SystemSettings
{
    /// <summary>
    /// Distance monitoring: measuring distances between edges found in gray value profiles of
    /// processing areas in the image, kept with the system.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class nqSystemSettingDistanceMonitoring : ISettings, IDistanceMonitoringSettings
    {
        /// <summary>
        /// Each read returns a new one-element array, so two reads never give the same array
        /// reference.
        /// </summary>
        public SettingsType[] Type => new[] { SettingsType.DistanceMonitoring };

        public Settingsgroup Settingsgroup => Settingsgroup.DistanceMonitoring;

        public string Name => "DistanceMonitoring";

        public bool Enabled { get; set; }

        public int InitialProcessingAreaWidth { get; set; } = 100;

        public int InitialProcessingAreaHeight { get; set; } = 20;

        /// <summary>
        /// Name of a known colour (e.g. "Blue") the processing areas are drawn in.
        /// </summary>
        public string ProcessingAreaColorName { get; set; } = "Blue";

        /// <summary>
        /// Color.FromName does not throw on a name that is not a known colour; it returns a colour
        /// whose ARGB components are all zero. A null name is replaced by an empty string before
        /// the lookup.
        /// </summary>
        public Color ProcessingAreaColor => Color.FromName(ProcessingAreaColorName ?? string.Empty);

        /// <summary>
        /// Transparency of the processing areas in percent, 0 (opaque) to 100 (invisible).
        /// </summary>
        public int ProcessingAreaTransparency { get; set; } = 50;

        /// <summary>
        /// Example: 50 percent transparency gives alpha 128 (of 255).
        /// </summary>
        public byte ProcessingAreaAlpha => (byte)Math.Round(255 * (100 - Math.Max(0, Math.Min(100, ProcessingAreaTransparency))) / 100.0);

        /// <summary>
        /// Measurements skipped between two measurements.
        /// </summary>
        public int SkipMeasurements { get; set; }

        /// <summary>
        /// By default only defects produce protocol entries.
        /// </summary>
        public DistanceMonitoringProtocolEntryFrequency ProtocolEntryFrequency { get; set; } = DistanceMonitoringProtocolEntryFrequency.DefectsOnly;

        public int IconBasedUpSamplingScaleX { get; set; } = 1;

        public int IconBasedUpSamplingScaleY { get; set; } = 1;

        public bool DebugDisableInspection { get; set; }

        public bool DebugHideResults { get; set; }

        public bool DebugShowGrayValueProfileInEditor { get; set; }

        public bool DebugDisableMeasurement { get; set; }

        public GrayValueProfileEvaluationMode EvaluationMode { get; set; } = GrayValueProfileEvaluationMode.CenterOnly;

        /// <summary>
        /// Pairs with MinimumNumberOfPixelsPerProcessingLine. The defaults are 10 and 200. Neither
        /// setter clamps its value, so any range check is left to the code that reads these
        /// settings.
        /// </summary>
        public int MaximumNumberOfPixelsPerProcessingLine { get; set; } = 200;

        public int MinimumNumberOfPixelsPerProcessingLine { get; set; } = 10;

        public int MaximumNumberOfProcessingLinesPerMeasurement { get; set; } = 20;

        /// <summary>
        /// Measurement zones a job may hold; each repeat keeps one result per zone.
        /// </summary>
        public int MaximumNumberOfZonesAllowed { get; set; } = 10;

        public GrayValueProfileChannelIndex ColorChannel { get; set; } = GrayValueProfileChannelIndex.Gray;

        public GrayValueProfilePreciseEdgeDetectionMethod EdgeDetectionMethod { get; set; } = GrayValueProfilePreciseEdgeDetectionMethod.Centroid;

        public GrayValueProfileFilterType FilterType { get; set; } = GrayValueProfileFilterType.None;

        public int MinimumGradientPerEdgePixel { get; set; } = 10;

        /// <summary>
        /// Copies the values of another nqSystemSettingDistanceMonitoring; anything else is
        /// ignored.
        /// </summary>
        public void Assign(object other)
        {
            // A null argument or an object of another type fails the pattern match, and every
            // value stays unchanged. An instance of a subclass does match and is copied.
            if (other is nqSystemSettingDistanceMonitoring source)
            {
                // Only stored properties are copied. ProcessingAreaColor and ProcessingAreaAlpha
                // follow from the copied name and transparency, and Type, Settingsgroup and Name
                // are fixed.
                Enabled = source.Enabled;
                InitialProcessingAreaWidth = source.InitialProcessingAreaWidth;
                InitialProcessingAreaHeight = source.InitialProcessingAreaHeight;
                ProcessingAreaColorName = source.ProcessingAreaColorName;
                // The transparency is copied as stored, even when it lies outside 0 to 100;
                // clamping happens only when ProcessingAreaAlpha is read. For example, 150 reads
                // as alpha 0 and -20 reads as alpha 255.
                ProcessingAreaTransparency = source.ProcessingAreaTransparency;
                SkipMeasurements = source.SkipMeasurements;
                ProtocolEntryFrequency = source.ProtocolEntryFrequency;
                IconBasedUpSamplingScaleX = source.IconBasedUpSamplingScaleX;
                IconBasedUpSamplingScaleY = source.IconBasedUpSamplingScaleY;
                DebugDisableInspection = source.DebugDisableInspection;
                DebugHideResults = source.DebugHideResults;
                DebugShowGrayValueProfileInEditor = source.DebugShowGrayValueProfileInEditor;
                DebugDisableMeasurement = source.DebugDisableMeasurement;
                EvaluationMode = source.EvaluationMode;
                MaximumNumberOfPixelsPerProcessingLine = source.MaximumNumberOfPixelsPerProcessingLine;
                MinimumNumberOfPixelsPerProcessingLine = source.MinimumNumberOfPixelsPerProcessingLine;
                MaximumNumberOfProcessingLinesPerMeasurement = source.MaximumNumberOfProcessingLinesPerMeasurement;
                MaximumNumberOfZonesAllowed = source.MaximumNumberOfZonesAllowed;
                ColorChannel = source.ColorChannel;
                EdgeDetectionMethod = source.EdgeDetectionMethod;
                FilterType = source.FilterType;
                MinimumGradientPerEdgePixel = source.MinimumGradientPerEdgePixel;
            }
        }
    }
}
