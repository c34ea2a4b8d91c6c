/*
 * Distance monitoring settings that extend the gray value profile and edge detection contracts
 * with processing area size, color, transparency, sampling scales and debug switches.
 */
using System.Drawing;
using TubeContracts.Enums;

namespace TubeContracts.Configuration
{
    /// <summary>
    /// IGrayValueProfileSettings already extends IEdgeDetectionSettings, so listing both still
    /// gives one set of edge detection members.
    /// </summary>
    public interface IDistanceMonitoringSettings : IGrayValueProfileSettings, IEdgeDetectionSettings
    {
        bool Enabled { get; }
        int InitialProcessingAreaWidth { get; set; }
        int InitialProcessingAreaHeight { get; set; }
        Color ProcessingAreaColor { get; }
        byte ProcessingAreaAlpha { get; }
        int SkipMeasurements { get; set; }
        /// <summary>
        /// Takes one of the DistanceMonitoringProtocolEntryFrequency values, from all measurements
        /// down to disabled.
        /// </summary>
        DistanceMonitoringProtocolEntryFrequency ProtocolEntryFrequency { get; set; }
        int IconBasedUpSamplingScaleX { get; set; }
        int IconBasedUpSamplingScaleY { get; set; }
        bool DebugDisableInspection { get; set; }
        bool DebugHideResults { get; set; }
        bool DebugShowGrayValueProfileInEditor { get; set; }
        bool DebugDisableMeasurement { get; set; }
        int ProcessingAreaTransparency { get; set; }
        string ProcessingAreaColorName { get; set; }
    }
}
