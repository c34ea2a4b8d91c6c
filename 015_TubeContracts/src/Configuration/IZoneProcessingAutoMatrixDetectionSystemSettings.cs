/*
 * Read-only settings for automatic matrix detection in zone processing: label extraction limits,
 * gray value thresholds, pixel sizes, tolerances and switches for lane and boundary detection.
 */
namespace TubeContracts.Configuration
{
    public interface IZoneProcessingAutoMatrixDetectionSystemSettings
    {
        bool LabelExtractionBlobExclusionCriterionWidthOrHeight { get; }
        int LabelExtractionBlobMinimumSize { get; }
        bool Enabled { get; }
        double ContinuousLineQualityPercentage { get; }
        byte ThresholdAsGrayValue { get; }
        int MinimumLabelWidthInPixel { get; }
        int LabelTopShiftInPixel { get; }
        int LabelTopCorrectionMinimumVerticalShiftInPixel { get; }
        bool LabelTopCorrectionEnabled { get; }
        bool LaneDetectionEnabled { get; }
        int ExpansionSizeInPixel { get; }
        int FillingHoleSizeInPixel { get; }
        int ContourNeighbourhoodDetectionMaximumDistanceInPixel { get; }
        /// <summary>
        /// Both detection thresholds are bytes, so each lies between 0 and 255 gray values.
        /// </summary>
        byte MinimumMatrixDetectionThresholdInGrayValues { get; }
        byte MaximumMatrixDetectionThresholdInGrayValues { get; }
        double EquidistanceLaneTolerance { get; }
        bool BoundaryDetectionEnabled { get; }
    }
}
