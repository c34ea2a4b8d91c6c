/*
 * Traversing camera configuration: resolutions of both cameras, image and registration sizes,
 * repeat data, rotation, AOI zoom, axis swaps and stepper resolution.
 */
using System.Drawing;
using TubeContracts.Enums;

namespace TubeContracts.Configuration
{
    public interface ITraversingCameraConfiguration
    {
        double StripeCameraResolution { get; }
        double TraversingCameraResolution { get; }
        Size CylinderImageSize { get; }
        Rectangle TraversingCameraRegistrationArea { get; }
        /// <summary>
        /// Repeat height is offered both rounded to an int and as a double, so callers choose the
        /// precision they need.
        /// </summary>
        int StripeCameraRepeatHeightRounded { get; }
        double StripeCameraRepeatHeightDouble { get; }
        int TraversingCameraImageWidth { get; }
        int TraversingCameraImageHeight { get; }
        int NumberOfRepeats { get; }
        Rotation4 DefaultImageRotation { get; }
        int ImageRotationToggleIndex { get; set; }
        bool InverseRepeatCountLogic { get; }
        byte ProcessingAreaAlpha { get; }
        double ProcessingAreaOpacity { get; }
        bool IsLateralImageRotation { get; }
        /// <summary>
        /// The AOI zoom factor and its two offsets are the only settable members besides
        /// ImageRotationToggleIndex.
        /// </summary>
        double AoiZoomFactor { get; set; }
        double AoiZoomLeft { get; set; }
        double AoiZoomTop { get; set; }
        bool SwapXPosition { get; }
        bool SwapYPosition { get; }
        double StepperMotorResolution { get; }
        int ReferenceImageWidth { get; }
    }
}
