/*
 * Exposes a calibration window as a registered service. The service registers itself on
 * construction, and in Initialize it resolves the distortion and conversion services. Only when
 * both are found does it create the window and mark itself initialized. Visible and
 * ValidateCalibration need that successful Initialize. Image requests from the window are passed
 * on through NewCalibrationImageRequested.
 */
using JalbeNix.PdfValidation.UI.Windows;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using System;
using System.Drawing;

namespace JalbeNix.PdfValidation.HorizontalDistortion
{
    public class DistortionUIService : IDistortionUIService
    {
        public DistortionUIService()
        {
            this.Register();
        }
        /// <summary>
        /// Starts with an empty handler, so raising the event works with no subscribers.
        /// </summary>
        public event Action NewCalibrationImageRequested = () => { };

        private IDistortionService distortionService;
        private IUserIOConversionService conversionService;

        public void Initialize()
        {
            distortionService = (IDistortionService)this.GetRegistry()[ServiceType.DistortionService];
            conversionService = (IUserIOConversionService)this.GetRegistry()[ServiceType.UserIOConversionService];
            // If either service is missing, the method returns without creating the window, and
            // Initialized stays false.
            if (distortionService is null || conversionService is null)
                return;

            // since we need this window in shared calibration mode, we simply leave it open.
            calibrationWindow = new ValidationWindow();
            calibrationWindow.CalibrationImageRequested += OnCalibrationImageRequested;
            calibrationWindow.ValidationMode = ValidationMode.Calibration;

            Initialized = true;  
        }

        private void OnCalibrationImageRequested()
        {
            NewCalibrationImageRequested();
        }
        public bool Initialized { get; private set; }
        public ServiceType ServiceType => ServiceType.DistortionUIService;
        ValidationWindow calibrationWindow = null;

        public bool Visible
        {
            get
            {
                // Before initialization there is no window, which reads as hidden instead of
                // throwing.
                if (calibrationWindow is null)
                    return false;
                return calibrationWindow.IsVisible;
            }
            set
            {
                if (!Initialized)
                    throw new InvalidOperationException("DistortionUIService not initialized");

                if (value)
                    calibrationWindow.Show();
                else
                    calibrationWindow.Hide();
            }
        }

        public void ValidateCalibration(Bitmap bitmap, bool rotated)
        {
            if (!Initialized)
                throw new InvalidOperationException("DistortionUIService not initialized");

            calibrationWindow.ValidateCalibration(bitmap, rotated);
        }
    }
}
