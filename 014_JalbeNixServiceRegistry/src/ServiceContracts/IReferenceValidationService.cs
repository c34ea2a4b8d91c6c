/*
 * Validates a reference image of a given height in millimetres, builds a zone mask coloured per
 * ZoneType, and exposes the camera, PDF, mask and validated images along with the PDF and die-cut
 * files.
 */
using System.Collections.Generic;
using System.Drawing;
using JalbeNix.ServiceRegistry.Exceptions;
using TubeContracts.Enums;
using TubeContracts.Imaging;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public interface IReferenceValidationService : IInitializableService
    {
        bool ValidateImage(Bitmap image, double imageHeightMM, bool rotated);

        void ReviewValidatedView();

        bool CreateMask(Bitmap reference, bool rotated, 
            ZoneType currentZoneType, Dictionary<ZoneType, Color> zoneToColorMapping);

        IImage ValidatedView { get; }
        IImage CameraReference { get; }
        IImage PdfReference { get; }
        IImage Mask { get; }
        string[] PdfFiles { get; set; }
        string DieCut { get; set; }
        /// <summary>
        /// Read-only, unlike PdfFiles, which callers set.
        /// </summary>
        string[] BrokenPdfFiles { get; }
        void Clear();
        bool FileOpenButtonVisible { get; set; }
    }

    
}
