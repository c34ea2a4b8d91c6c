using System;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;

namespace Brilato.Core.Converter
{
    /// <summary>
    /// A length in pixels of the corrected (undistorted) camera image in millimetres, by the
    /// resolution of the registered distortion service.
    /// </summary>
    public class DistortionPixelToMillimeterConverter : Converter<DistortionPixelToMillimeterConverter, int, double>
    {
        private static IDistortionService Distortion =>
            ServiceExtensions.Services[ServiceType.Distortion] as IDistortionService
            ?? throw new InvalidOperationException("No distortion service registered");

        public override double Convert(int pixels)
        {
            return pixels * Distortion.ResolutionInMillimeterPerPixel;
        }

        public override int ConvertBack(double millimeters)
        {
            return (int)Math.Round(millimeters / Distortion.ResolutionInMillimeterPerPixel);
        }
    }
}
