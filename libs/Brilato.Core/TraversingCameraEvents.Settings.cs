using System;
using TubeHardware;

namespace Brilato.Core
{
    /// <summary>
    /// The traversing camera's events that the settings window follows: the sync LED code and the
    /// image stabilisation read from the frames (raised as tsTCProductionData takes them), the
    /// trigger updates the camera thread reports (the main window passes them on), and the
    /// stepper motor's drive and calibration.
    /// </summary>
    public partial class TraversingCameraEvents
    {
        public event Action<int> SyncLedsStateChanged;
        public event Action ImageStabilizationRegistrationYChanged;
        public event Action ImageStabilizationRegistrationQualityChanged;

        public event NotifyUpdateDistanceBetweenImagesHandler NotifyUpdateDistanceBetweenImages;
        public event NotifyUpdateTriggerOffsetHandler NotifyUpdateTriggerOffset;
        public event NotifyUpdateSpecialModesHandler NotifyUpdateSpecialModes;

        /// <summary>
        /// The motor started towards a target, stopped at a position, and the calibration drive
        /// ended at a position (all in mm).
        /// </summary>
        public event Action<double> StepperMotorStarted;
        public event Action<double> StepperMotorStopped;
        public event Action<double> CalibrationReady;

        public void RaiseSyncLedsStateChanged(int syncLedsCode)
        {
            SyncLedsStateChanged?.Invoke(syncLedsCode);
        }

        public void RaiseImageStabilizationRegistrationYChanged()
        {
            ImageStabilizationRegistrationYChanged?.Invoke();
        }

        public void RaiseImageStabilizationRegistrationQualityChanged()
        {
            ImageStabilizationRegistrationQualityChanged?.Invoke();
        }

        public void RaiseNotifyUpdateDistanceBetweenImagesEvent(bool fullResolution, int encoderPulses, ResetTriggerOffsetControl resetTriggerOffsetControl)
        {
            NotifyUpdateDistanceBetweenImages?.Invoke(fullResolution, encoderPulses, resetTriggerOffsetControl);
        }

        public void RaiseNotifyUpdateTriggerOffsetEvent(bool fullResolution, int encoderPulses)
        {
            NotifyUpdateTriggerOffset?.Invoke(fullResolution, encoderPulses);
        }

        public void RaiseNotifyUpdateSpecialModesEvent(bool fullResolution, ushort currentDistanceBetweenImages_EncoderPulses)
        {
            NotifyUpdateSpecialModes?.Invoke(fullResolution, currentDistanceBetweenImages_EncoderPulses);
        }

        public void RaiseStepperMotorStartedEvent(double targetPositionInMm)
        {
            StepperMotorStarted?.Invoke(targetPositionInMm);
        }

        public void RaiseStepperMotorStoppedEvent(double currentPositionInMm)
        {
            StepperMotorStopped?.Invoke(currentPositionInMm);
        }

        public void RaiseCalibrationReadyEvent(double positionInMm)
        {
            CalibrationReady?.Invoke(positionInMm);
        }
    }
}
