using System.Drawing;

// ReSharper disable once CheckNamespace
namespace JalbeNix.ServiceRegistry.ServiceContracts
{

    /// <summary>
    /// Converts between camera pixels and web millimetres using the calibration.
    /// </summary>
    public interface IDistortionService : IInitializableService
    {
        bool Calibrated { get; }
        void Load();
        double ResolutionInMillimeterPerPixel { get; }
        double Dpi { get; }

        Bitmap Distort(Bitmap bmp, bool rotated, bool pixelsAveraged = true);

        Bitmap Undistort(Bitmap bmp, bool rotated, bool pixelsAveraged = true);

        /// <summary>
        /// Inside and Outside give two frames of reference; rotated selects the image orientation.
        /// </summary>
        double GetAbsolutePositionInsideMM(int posPX, bool rotated);

        double GetAbsolutePositionInsidePX(double posMM, bool rotated);

        double GetAbsolutePositionOutsideMM(int posPX, bool rotated);

        double GetAbsolutePositionOutsidePX(double posMM, bool rotated);

        bool LeftToRight { get; }

        /// <summary>
        /// Explains why Calibrated is false.
        /// </summary>
        string NotCalibratedReasons { get; }

        /// <summary>
        /// A new bitmap with what is drawn in the mask repeated into every web lane, at the same
        /// distance in millimetres from the lane's left border.
        /// </summary>
        Bitmap MultiplyMask(Bitmap mask, IWebLane[] webLanes);
    }
}
