/*
 * UI for the distortion calibration: shows or hides itself, checks an image, and asks for new
 * calibration images by event.
 */
using System;
using System.Drawing;
using JalbeNix.ServiceRegistry.Exceptions;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public interface IDistortionUIService : IInitializableService
    {
        bool Visible { get; set; }
        void ValidateCalibration(Bitmap bitmap, bool rotated);
        event Action NewCalibrationImageRequested;
    }
}
