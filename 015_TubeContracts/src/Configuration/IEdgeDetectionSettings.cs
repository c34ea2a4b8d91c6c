/*
 * Edge detection options: channel and detection method are read-only, while filter type and
 * minimum gradient per edge pixel can be set.
 */
using TubeContracts.Enums;

namespace TubeContracts.Configuration
{
    public interface IEdgeDetectionSettings
    {
        GrayValueProfileChannelIndex ColorChannel { get; }
        GrayValueProfilePreciseEdgeDetectionMethod EdgeDetectionMethod { get; }
        GrayValueProfileFilterType FilterType { get; set; }
        int MinimumGradientPerEdgePixel { get; set; }
    }
}
