/*
 * Read-only pair of switches for showing roll length and images.
 */
namespace TubeContracts.Configuration
{
    public interface IRollLengthVisualizingSettings
    {
        bool ShowLength { get; }
        bool ShowImages { get; }
    }
}
