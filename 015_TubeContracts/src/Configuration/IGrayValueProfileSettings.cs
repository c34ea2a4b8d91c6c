/*
 * Gray value profile options on top of edge detection: an evaluation mode plus limits on pixels
 * per line, lines per measurement and zones.
 */
using TubeContracts.Enums;

namespace TubeContracts.Configuration
{
    public interface IGrayValueProfileSettings : IEdgeDetectionSettings
    {
        GrayValueProfileEvaluationMode EvaluationMode { get; }
        int MaximumNumberOfPixelsPerProcessingLine { get; set; }
        int MaximumNumberOfProcessingLinesPerMeasurement { get; set; }
        int MaximumNumberOfZonesAllowed { get; set; }
        int MinimumNumberOfPixelsPerProcessingLine { get; }
    }
}
