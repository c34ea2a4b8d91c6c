using TubeContracts.Enums;
using System;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;

namespace Brilato.Core
{
    /// <summary>
    /// The automatic matrix detection, kept with the job: the labels are the areas of the
    /// reference at least ThresholdAsGrayValue bright, no smaller than
    /// LabelExtractionBlobMinimumSize pixels (and, when LabelExtractionBlobExclusionCriterionWidthOrHeight,
    /// at least MinimumLabelWidthInPixel wide or high), with holes up to FillingHoleSizeInPixel
    /// closed and grown by ExpansionSizeInPixel; the rest of the repeat is the matrix. The
    /// threshold stays within its minimum and maximum.
    /// </summary>
    [StoreIn(StoreIn.Job)]
    public class AutoMatrixDetectionSettings : ObservableSettings, ISettings, IZoneProcessingAutoMatrixDetectionSystemSettings
    {
        private bool m_Enabled;
        private byte m_ThresholdAsGrayValue = 128;
        private byte m_MinimumMatrixDetectionThresholdInGrayValues = 10;
        private byte m_MaximumMatrixDetectionThresholdInGrayValues = 245;

        public SettingsType[] Type => new[] { SettingsType.AutoMatrix };

        public Settingsgroup Settingsgroup => Settingsgroup.Inspection;

        public string Name => "AutoMatrix";

        public bool Enabled
        {
            get { return m_Enabled; }
            set { SetValue(ref m_Enabled, value); }
        }

        /// <summary>
        /// Grey value from which a pixel belongs to a label, within the minimum and maximum.
        /// </summary>
        public byte ThresholdAsGrayValue
        {
            get { return m_ThresholdAsGrayValue; }
            set { SetValue(ref m_ThresholdAsGrayValue, Math.Max(m_MinimumMatrixDetectionThresholdInGrayValues, Math.Min(m_MaximumMatrixDetectionThresholdInGrayValues, value))); }
        }

        public byte MinimumMatrixDetectionThresholdInGrayValues
        {
            get { return m_MinimumMatrixDetectionThresholdInGrayValues; }
            set
            {
                SetValue(ref m_MinimumMatrixDetectionThresholdInGrayValues, value);
                MaximumMatrixDetectionThresholdInGrayValues = Math.Max(m_MaximumMatrixDetectionThresholdInGrayValues, value);
            }
        }

        public byte MaximumMatrixDetectionThresholdInGrayValues
        {
            get { return m_MaximumMatrixDetectionThresholdInGrayValues; }
            set
            {
                SetValue(ref m_MaximumMatrixDetectionThresholdInGrayValues, Math.Max(m_MinimumMatrixDetectionThresholdInGrayValues, value));
                ThresholdAsGrayValue = m_ThresholdAsGrayValue;
            }
        }

        public bool LabelExtractionBlobExclusionCriterionWidthOrHeight { get; set; } = true;

        public int LabelExtractionBlobMinimumSize { get; set; } = 100;

        public double ContinuousLineQualityPercentage { get; set; } = 90.0;

        public int MinimumLabelWidthInPixel { get; set; } = 10;

        public int LabelTopShiftInPixel { get; set; }

        public int LabelTopCorrectionMinimumVerticalShiftInPixel { get; set; } = 2;

        public bool LabelTopCorrectionEnabled { get; set; }

        public bool LaneDetectionEnabled { get; set; }

        public int ExpansionSizeInPixel { get; set; } = 1;

        public int FillingHoleSizeInPixel { get; set; } = 5;

        /// <summary>
        /// How near (pixels) the end of a drawn contour must come to the end of another to be
        /// joined to it.
        /// </summary>
        public int ContourNeighbourhoodDetectionMaximumDistanceInPixel { get; set; } = 10;

        public double EquidistanceLaneTolerance { get; set; } = 0.05;

        public bool BoundaryDetectionEnabled { get; set; }

        /// <summary>
        /// True: the matrix is found by its contours; false: by the threshold.
        /// </summary>
        public bool ContourProcessing { get; set; }

        /// <summary>
        /// The kind of zone the detected matrix becomes.
        /// </summary>
        public ZoneType ZoneType { get; set; } = ZoneType.Matrix;

        /// <summary>
        /// Copies the values of another AutoMatrixDetectionSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is AutoMatrixDetectionSettings source)
            {
                Enabled = source.Enabled;
                MinimumMatrixDetectionThresholdInGrayValues = source.MinimumMatrixDetectionThresholdInGrayValues;
                MaximumMatrixDetectionThresholdInGrayValues = source.MaximumMatrixDetectionThresholdInGrayValues;
                ThresholdAsGrayValue = source.ThresholdAsGrayValue;
                LabelExtractionBlobExclusionCriterionWidthOrHeight = source.LabelExtractionBlobExclusionCriterionWidthOrHeight;
                LabelExtractionBlobMinimumSize = source.LabelExtractionBlobMinimumSize;
                ContinuousLineQualityPercentage = source.ContinuousLineQualityPercentage;
                MinimumLabelWidthInPixel = source.MinimumLabelWidthInPixel;
                LabelTopShiftInPixel = source.LabelTopShiftInPixel;
                LabelTopCorrectionMinimumVerticalShiftInPixel = source.LabelTopCorrectionMinimumVerticalShiftInPixel;
                LabelTopCorrectionEnabled = source.LabelTopCorrectionEnabled;
                LaneDetectionEnabled = source.LaneDetectionEnabled;
                ExpansionSizeInPixel = source.ExpansionSizeInPixel;
                FillingHoleSizeInPixel = source.FillingHoleSizeInPixel;
                ContourNeighbourhoodDetectionMaximumDistanceInPixel = source.ContourNeighbourhoodDetectionMaximumDistanceInPixel;
                EquidistanceLaneTolerance = source.EquidistanceLaneTolerance;
                BoundaryDetectionEnabled = source.BoundaryDetectionEnabled;
                ContourProcessing = source.ContourProcessing;
                ZoneType = source.ZoneType;
                DisableLabelTopCorrectionAfterLaneBoundaryChanged = source.DisableLabelTopCorrectionAfterLaneBoundaryChanged;
                LabelTopCorrectionOnEachUnchangedNewReferenceImage = source.LabelTopCorrectionOnEachUnchangedNewReferenceImage;
            }
        }

        /// <summary>
        /// True: moving a lane boundary asks for no label top correction.
        /// </summary>
        public bool DisableLabelTopCorrectionAfterLaneBoundaryChanged { get; set; }

        /// <summary>
        /// True: the label top is corrected on every new reference image, also when nothing else
        /// changed.
        /// </summary>
        public bool LabelTopCorrectionOnEachUnchangedNewReferenceImage { get; set; }
    }
}
