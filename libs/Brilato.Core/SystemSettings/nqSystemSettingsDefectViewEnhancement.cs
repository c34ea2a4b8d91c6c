using System.Drawing;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;

namespace Brilato.Core.SystemSettings
{
    /// <summary>
    /// Zooming in on defects in the live view and outlining small blobs, kept with the system. A
    /// blob no larger than MaximumBlobSizeForDefectViewEnhancementInPixel in either direction is
    /// drawn as a rectangle enlarged by EnhancedBlobRectangleEnlargementInPixel on every side.
    /// The options of the live view (DefectViewSettings) are kept with them.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class nqSystemSettingsDefectViewEnhancement : DefectViewSettings, ISettings, IDefectViewEnhancementSettings
    {
        private bool m_AutoDefectZoomEnabled;
        private int m_DefectZoomWidth = 200;
        private int m_EnhancedBlobRectangleEnlargementInPixel = 10;
        private int m_EnhancedRectangleThicknessInPixel = 2;
        private int m_MaximumBlobSizeForDefectViewEnhancementInPixel = 10;
        private int m_NumberOfBlobsToEnhancePerBlobFilter = 5;
        private bool m_SuppressEnhancementInCaseOfBiggerDefects;
        private bool m_VisualDefectViewEnhancementEnabled;
        private bool m_GenerateDebugDefectAreaImages;
        private bool m_StoreDefectAreas;

        public SettingsType[] Type => new[] { SettingsType.DefectViewEnhancement };

        public Settingsgroup Settingsgroup => Settingsgroup.UserInterface;

        public string Name => "DefectViewEnhancement";

        /// <summary>
        /// The live view zooms to a defect shown from the defect queue.
        /// </summary>
        public bool AutoDefectZoomEnabled
        {
            get { return m_AutoDefectZoomEnabled; }
            set { SetValue(ref m_AutoDefectZoomEnabled, value); }
        }

        public int DefectZoomWidth
        {
            get { return m_DefectZoomWidth; }
            set { SetValue(ref m_DefectZoomWidth, value); }
        }

        /// <summary>
        /// The defect zoom is square.
        /// </summary>
        public int DefectZoomHeight => DefectZoomWidth;

        public int EnhancedBlobRectangleEnlargementInPixel
        {
            get { return m_EnhancedBlobRectangleEnlargementInPixel; }
            set { SetValue(ref m_EnhancedBlobRectangleEnlargementInPixel, value); }
        }

        public int EnhancedRectangleThicknessInPixel
        {
            get { return m_EnhancedRectangleThicknessInPixel; }
            set { SetValue(ref m_EnhancedRectangleThicknessInPixel, value); }
        }

        public int MaximumBlobSizeForDefectViewEnhancementInPixel
        {
            get { return m_MaximumBlobSizeForDefectViewEnhancementInPixel; }
            set { SetValue(ref m_MaximumBlobSizeForDefectViewEnhancementInPixel, value); }
        }

        public int NumberOfBlobsToEnhancePerBlobFilter
        {
            get { return m_NumberOfBlobsToEnhancePerBlobFilter; }
            set { SetValue(ref m_NumberOfBlobsToEnhancePerBlobFilter, value); }
        }

        /// <summary>
        /// A repeat that also holds a larger defect (or too many small ones) gets no outlines.
        /// </summary>
        public bool SuppressEnhancementInCaseOfBiggerDefects
        {
            get { return m_SuppressEnhancementInCaseOfBiggerDefects; }
            set { SetValue(ref m_SuppressEnhancementInCaseOfBiggerDefects, value); }
        }

        public bool VisualDefectViewEnhancementEnabled
        {
            get { return m_VisualDefectViewEnhancementEnabled; }
            set { SetValue(ref m_VisualDefectViewEnhancementEnabled, value); }
        }

        /// <summary>
        /// Writes each stored defect area as an image into the debug folder.
        /// </summary>
        public bool GenerateDebugDefectAreaImages
        {
            get { return m_GenerateDebugDefectAreaImages; }
            set { SetValue(ref m_GenerateDebugDefectAreaImages, value); }
        }

        /// <summary>
        /// The defect areas are kept with the defect data (settings window, "defect areas").
        /// </summary>
        public bool StoreDefectAreas
        {
            get { return m_StoreDefectAreas; }
            set { SetValue(ref m_StoreDefectAreas, value); }
        }

        /// <summary>
        /// Example: with maximum 10 and enlargement 5, a blob of 4 x 6 at (20, 30) becomes 14 x 16
        /// at (15, 25) and true is returned; a blob 12 wide is left as it is and false returned.
        /// </summary>
        public bool GetEnhancedRect(ref Rectangle defectBlobBoundingRect)
        {
            if (defectBlobBoundingRect.Width > MaximumBlobSizeForDefectViewEnhancementInPixel ||
                defectBlobBoundingRect.Height > MaximumBlobSizeForDefectViewEnhancementInPixel)
            {
                return false;
            }

            defectBlobBoundingRect.Inflate(EnhancedBlobRectangleEnlargementInPixel, EnhancedBlobRectangleEnlargementInPixel);
            return true;
        }

        /// <summary>
        /// Copies the values of another nqSystemSettingsDefectViewEnhancement; anything else is
        /// ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is nqSystemSettingsDefectViewEnhancement source)
            {
                AssignDefectView(source);
                AutoDefectZoomEnabled = source.AutoDefectZoomEnabled;
                DefectZoomWidth = source.DefectZoomWidth;
                EnhancedBlobRectangleEnlargementInPixel = source.EnhancedBlobRectangleEnlargementInPixel;
                EnhancedRectangleThicknessInPixel = source.EnhancedRectangleThicknessInPixel;
                MaximumBlobSizeForDefectViewEnhancementInPixel = source.MaximumBlobSizeForDefectViewEnhancementInPixel;
                NumberOfBlobsToEnhancePerBlobFilter = source.NumberOfBlobsToEnhancePerBlobFilter;
                SuppressEnhancementInCaseOfBiggerDefects = source.SuppressEnhancementInCaseOfBiggerDefects;
                VisualDefectViewEnhancementEnabled = source.VisualDefectViewEnhancementEnabled;
                GenerateDebugDefectAreaImages = source.GenerateDebugDefectAreaImages;
                StoreDefectAreas = source.StoreDefectAreas;
            }
        }
    }
}
