using System;
using TubeHardware;

namespace Brilato.Core
{
    public partial class TraversingCameraEvents
    {
        /// <summary>
        /// Raised when the operator starts the position calibration of the traversing camera.
        /// </summary>
        public event Action CameraPositionCalibrationActivated;

        public void RaiseCameraPositionCalibrationActivatedEvent()
        {
            CameraPositionCalibrationActivated?.Invoke();
        }

        /// <summary>
        /// Raised when the operator sends a distance between images (full encoder pulses) to the
        /// traversing camera's controller from the debug page, with what becomes of the trigger
        /// offset.
        /// </summary>
        public event Action<int, ResetTriggerOffsetControl> DebugSendDistanceBetweenImages;

        public void RaiseDebugSendDistanceBetweenImagesEvent(int distanceBetweenImages_FullEncoderPulses, ResetTriggerOffsetControl resetTriggerOffset)
        {
            DebugSendDistanceBetweenImages?.Invoke(distanceBetweenImages_FullEncoderPulses, resetTriggerOffset);
        }

        /// <summary>
        /// Raised when the operator sets the trigger offset in millimetres from the debug page:
        /// the offset, the distance between images (mm), whether the camera runs in hardware full
        /// resolution mode (GD.Settings), the traversing camera's encoder resolution (mm) and the
        /// static stripe correction factor.
        /// </summary>
        public event Action<double, double, bool, double, double> SetTriggerOffsetInMm;

        public void RaiseSetTriggerOffsetInMmEvent(double triggerOffset_mm, double distanceBetweenImages_mm, double encoderResolution_mm, double staticStripeCorrectionFactor)
        {
            SetTriggerOffsetInMm?.Invoke(triggerOffset_mm, distanceBetweenImages_mm, GD.Settings.TraversingCamera_IsHardwareFullResolutionMode, encoderResolution_mm, staticStripeCorrectionFactor);
        }
    }
}
