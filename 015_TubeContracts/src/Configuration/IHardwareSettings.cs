namespace TubeContracts.Configuration
{
    /// <summary>
    /// The hardware of the machine: the lights on the main (stripe camera) side, the traversing
    /// camera and the stripe cameras' resolution.
    /// </summary>
    public interface IHardwareSettings
    {
        bool HasMainFrontLight { get; set; }
        bool HasMainUVLight { get; set; }
        bool HasMainBackLight { get; set; }

        /// <summary>
        /// The second back light, used as the contour light.
        /// </summary>
        bool HasMainBackLight2 { get; set; }

        bool TraversingCameraExpected { get; set; }

        /// <summary>
        /// Millimetres on the web per pixel of a stripe camera.
        /// </summary>
        double StripeCameraResolutionMM { get; set; }
    }
}
