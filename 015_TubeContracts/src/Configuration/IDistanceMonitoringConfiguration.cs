using System.Drawing;
using TubeContracts.Enums;

namespace TubeContracts.Configuration
{
    /// <summary>
    /// Provides access to the distance monitoring parameters of the TubeContracts configuration.
    /// </summary>
    public interface IDistanceMonitoringConfiguration
    {
        /// <summary>
        /// The maximum number of zones allowed.
        /// <para>Loaded from the TubeContracts configuration.</para>
        /// </summary>
        int MaximumNumberOfZonesAllowed { get; }

        /// <summary>
        /// Each zone consists of pixels. Each zone can have only a maximum number of pixels per processing line.
        /// <para>Loaded from the TubeContracts configuration.</para>
        /// </summary>
        int MaximumNumberOfPixelsPerProcessingLine { get; }

        /// <summary>
        /// The default/starting value for how many pixels should be in a processing line, initialized upon starting the application.
        /// <para>Loaded from the TubeContracts configuration.</para>
        /// </summary>
        int InitialNumberOfPixelsPerProcessingLine { get; }

        /// <summary>
        /// There can only be a certain number of processing lines per measurement.
        /// <para>Loaded from the TubeContracts configuration.</para>
        /// </summary>
        int MaximumNumberOfProcessingLinesPerMeasurement { get; }

        /// <summary>
        /// The default/starting value for how many processing lines per measurement are used when starting the application up.
        /// <para>Loaded from the TubeContracts configuration.</para>
        /// </summary>
        int InitialNumberOfProcessingLinesPerMeasurement { get; }

        /// <summary>
        /// The threshold a pixel value must pass to be considered when determining edges.
        /// <para>Loaded from the TubeContracts configuration.</para>
        /// </summary>
        int EdgeThreshold { get; }

        /// <summary>
        /// The minimum gradient per edge pixel used when determining edges.
        /// <para>Loaded from the TubeContracts configuration.</para>
        /// </summary>
        int MinimumGradientPerEdgePixel { get; }

        /// <summary>
        /// The color type/channel on which the edge checks are to be performed.
        /// <para>Loaded from the TubeContracts configuration.</para>
        /// </summary>
        GrayValueProfileChannelIndex ColorChannel { get; }

        /// <summary>
        /// The type of filtering to be done on the gray value profile.
        /// <para>Loaded from the TubeContracts configuration.</para>
        /// </summary>
        GrayValueProfileFilterType FilterType { get; }

        /// <summary>
        /// The precise edge detection method to be used.
        /// <para>Loaded from the TubeContracts configuration.</para>
        /// </summary>
        GrayValueProfilePreciseEdgeDetectionMethod EdgeDetectionMethod { get; }

        /// <summary>
        /// The color to be used when rendering the visual aid for which part of the image will be used in the edge determining process.
        /// <para>Loaded from the TubeContracts configuration.</para>
        /// </summary>
        Color ProcessingAreaColor { get; }

        /// <summary>
        /// The alpha to be used when rendering the visual aid for which part of the image will be used in the edge determining process.
        /// <para>Loaded from the TubeContracts configuration.</para>
        /// </summary>
        byte ProcessingAreaAlpha { get; }
    }
}
