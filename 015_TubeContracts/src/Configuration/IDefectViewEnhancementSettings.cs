/*
 * Contract for defect view enhancement: pixel sizes and counts for blob rectangles, plus zoom,
 * debug image and stored area switches.
 */
using System.Drawing;

namespace TubeContracts.Configuration
{
    public interface IDefectViewEnhancementSettings
    {
        bool AutoDefectZoomEnabled { get; set; }
        int DefectZoomWidth { get; set; }
        int DefectZoomHeight { get; }
        int EnhancedBlobRectangleEnlargementInPixel { get; set; }
        int EnhancedRectangleThicknessInPixel { get; set; }
        int MaximumBlobSizeForDefectViewEnhancementInPixel { get; set; }
        int NumberOfBlobsToEnhancePerBlobFilter { get; set; }
        bool SuppressEnhancementInCaseOfBiggerDefects { get; set; }
        bool VisualDefectViewEnhancementEnabled { get; }
        bool GenerateDebugDefectAreaImages { get; }
        bool StoreDefectAreas { get; }

        /// <summary>
        /// The rectangle is passed by ref so an implementation can change it in place; the bool
        /// result is the call's only outcome flag.
        /// </summary>
        bool GetEnhancedRect(ref Rectangle defectBlobBoundingRect);
    }
}
