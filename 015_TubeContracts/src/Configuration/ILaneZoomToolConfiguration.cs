/*
 * Read-only lane zoom tool values: initial zoom size in pixels, window size and separator opacity.
 */
namespace TubeContracts.Configuration
{
    public interface ILaneZoomToolConfiguration
    {
        int InitialZoomSizeInPixel { get; }
        int WindowSize { get; }
        double LaneSeparatorOpacity { get; }
    }
}
