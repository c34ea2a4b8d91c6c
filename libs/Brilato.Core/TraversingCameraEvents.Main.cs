using System;
using System.Drawing;
using Native;
using TubeHardware;

namespace Brilato.Core
{
    /// <summary>
    /// The traversing camera's events that the main window and the camera thread follow: the
    /// images of a reference image sequence, the calibration of the sync LEDs, the registration
    /// area of the image stabilisation, and the requests to the camera's controller.
    /// </summary>
    public partial class TraversingCameraEvents
    {
        /// <summary>
        /// An image of the reference image sequence is in the striped ring buffer: the sequence
        /// buffer, the images taken and wanted, whether it is the last, and where the image lies
        /// in the ring buffer (top line of the repeat and of the LED code, rows in use) with the
        /// used stripe width.
        /// </summary>
        public event Action<ExclusiveNativeBuffer, int, int, bool, ExclusiveNativeBuffer, int, int, int, int> ImageSequenceReady;

        public event Action ForceTakeNewReferenceImage;
        public event Action SyncLedsCalibrationCompleteEvent;
        public event Action<Rectangle> RegistrationAreaChanged;

        /// <summary>
        /// The cylinder (labels, distance between images) changed; the distance between images
        /// is to be sent to the controller; the trigger offset is to move by a delta (mm) with
        /// the distance between images (mm), the full resolution mode and the encoder
        /// resolution (mm).
        /// </summary>
        public event Action CylinderSettingsChangedEvent;
        public event Action<ResetTriggerOffsetControl> SendDistanceBetweenImages;
        public event Action<double, double, bool, double> ChangeTriggerOffsetInMm;

        public void RaiseImageSequenceReadyEvent(ExclusiveNativeBuffer sequence, int imagesTaken, int imagesWanted, bool isLastImage,
            ExclusiveNativeBuffer ringBuffer, int topLineRepeat, int topLineLedCode, int rowsInUse, int stripeWidth)
        {
            ImageSequenceReady?.Invoke(sequence, imagesTaken, imagesWanted, isLastImage, ringBuffer, topLineRepeat, topLineLedCode, rowsInUse, stripeWidth);
        }

        public void RaiseSyncLedsCalibrationCompleteEvent()
        {
            SyncLedsCalibrationCompleteEvent?.Invoke();
        }

        public void RaiseRegistrationAreaChangedEvent(Rectangle registrationArea)
        {
            RegistrationAreaChanged?.Invoke(registrationArea);
        }
    }
}
