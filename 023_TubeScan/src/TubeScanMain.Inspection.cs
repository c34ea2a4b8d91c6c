using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Brilato.Core;
using Native;
using TubeHardware;
using TubeRecorder.DefectFile;
using TubeSpeedAlgorithms;

namespace TubeScan
{
    /// <summary>
    /// The inspection of a repeat: the fine registration by normalised cross correlation and the
    /// coarse and fine min/max inspection with their results for the roll counter and the signals.
    /// </summary>
    public partial class TubeScanMain : Form, nqIHardwareInfo
    {
        /// <summary>
        /// The constructor's part: the inspection tools and the result arrays, sized for the most
        /// lanes and images per lane.
        /// </summary>
        private void InitializeInspection()
        {
            fastNcc64x64 = new nqFastNcc64x64();
            // The templates are made from the copy of the reference into the shadow buffers, which
            // GenerateMinMaxImagesAndInspectionZonesThreadStop puts in use.
            fineInspection = new nqFineInspection(() => GD.Memory.mReferenceClone, () => GD.Memory.MinRefGrRGBShadow.Gray, () => GD.Memory.MaxRefGrRGBShadow.Gray,
                () => GD.Memory.InspectionZonesShadow);
            profileMM = new nqFineInspection.TimeProfileCreateMinMax();
            profileDD = new nqFineInspection.TimeProfileDefectDetect();
            mInspectionResults = new int[m_RollSettings.MaxImagesPerLane, m_RollSettings.MaxNumberOfLanes + 1];
            mImageLineDefectDetected = new bool[m_RollSettings.MaxImagesPerLane];
        }

        /// <summary>
        /// Searches the reference's 64 x 64 registration template in the live image round its place
        /// moved by registrationX, up to the registration zone's border in X and Y (a disabled
        /// direction is not searched). Gives the best shift and returns its correlation, the
        /// precision of the fine registration.
        /// </summary>
        private double fastNCCRegistration(ExclusiveNativeSnapshootBuffer image, bool disableX, bool disableY, int registrationX, out int deltaX, out int deltaY)
        {
            if (mNCCoffsetsXY == null)
            {
                mNCCoffsetsXY = FillOffsets(GD.Settings.RegistrationSampleZoneBorderWidth, GD.Settings.RegistrationSampleZoneBorderHeight);
            }

            double best = -1;
            deltaX = 0;
            deltaY = 0;
            for (int i = 0; i < mNCCoffsetsXY.GetLength(1); i++)
            {
                int x = mNCCoffsetsXY[0, i];
                int y = mNCCoffsetsXY[1, i];
                if ((disableX && x != 0) || (disableY && y != 0))
                {
                    continue;
                }
                double correlation = fastNcc64x64.Correlate(image, fastNcc64x64.TemplateX + registrationX + x, fastNcc64x64.TemplateY + y);
                if (correlation > best)
                {
                    best = correlation;
                    deltaX = x;
                    deltaY = y;
                }
            }
            return best;
        }

        /// <summary>
        /// Compares the repeat with the coarse min/max images in the inspection zones; every pixel
        /// outside its band is a defect. With defectQueueImage (a defect queue image inspected
        /// again for display) only the defect buffers are filled; otherwise the results go to the
        /// roll counter and the signal queues. Returns whether a defect was found.
        /// </summary>
        private bool CoarseInspection(int repeatCounterTotal, long processedLines, ExclusiveNativeSnapshootBuffer image, int indexOfCurrentRepeatInLiveView, int regX, int regY,
            double regQuality, bool defectQueueImage, bool isSkippable, LaneDefectSizeClassification sizes)
        {
            bool defectFound = nqFineInspection.DetectDefectsInChannels(image, regX, GD.Memory.MinRefGrRGB, GD.Memory.MaxRefGrRGB, GD.Memory.InspectionZones,
                GD.Memory.FeatureMapByte, GD.Memory.mDefectResult.R, NewInspectionZonesLanes, m_RollSettings.ImagesPerLane, mInspectionResults) > 0;
            if (!defectQueueImage)
            {
                OutputInspectionResults(defectFound, image.RowsInUse, GD.Statistic.AccumulatedLines0, image.TopLine, regX, regY, regQuality, processedLines, repeatCounterTotal, isSkippable, sizes);
            }
            return defectFound;
        }

        /// <summary>
        /// Compares the repeat with the fine min/max images in the inspection zones. The defect
        /// pixels of each zone kind go to its blob filter (lane area, secondary zone, matrix zone);
        /// only the blobs the filters keep are defects. The profiles (null when not wanted) take
        /// the times of the steps. defectQueueImage as in CoarseInspection.
        /// </summary>
        private bool FineInspection(int repeatCounterTotal, long processedLines, ExclusiveNativeSnapshootBuffer image, int regX, int regY, double regQuality,
            nqBlobFilter[] blobFilters, bool defectQueueImage, nqFineInspection.TimeProfileCreateMinMax timeProfileMM, nqFineInspection.TimeProfileDefectDetect timeProfileDD,
            bool isSkippable, LaneDefectSizeClassification sizes)
        {
            long t0 = Stopwatch.GetTimestamp();
            nqFineInspection.DetectDefects(image, regX, GD.Memory.MinRefGrRGB.Gray, GD.Memory.MaxRefGrRGB.Gray, GD.Memory.InspectionZones,
                GD.Memory.FeatureMapByte, GD.Memory.mDefectResult.R, NewInspectionZonesLanes, m_RollSettings.ImagesPerLane, mInspectionResults);
            long t1 = Stopwatch.GetTimestamp();
            for (int i = 0; i < blobFilters.Length && i < 3; i++)
            {
                blobFilters[i].Process(GD.Memory.FeatureMapByte, 0xFFu << (8 * i));
            }
            long t2 = Stopwatch.GetTimestamp();
            bool defectFound = nqFineInspection.AssignBlobs(blobFilters, NewInspectionZonesLanes, m_RollSettings.ImagesPerLane, GD.Memory.InspectionZones.ColumnsInUse, GD.Memory.InspectionZones.RowsInUse, mInspectionResults) > 0;
            long t3 = Stopwatch.GetTimestamp();

            if (timeProfileMM != null)
            {
                timeProfileMM.TicksMinMax = t1 - t0;
                timeProfileMM.TicksSum = t1 - t0;
            }
            if (timeProfileDD != null)
            {
                timeProfileDD.TicksBlobFilter = t2 - t1;
                timeProfileDD.TicksErrorAssign = t3 - t2;
                timeProfileDD.TicksSum = t3 - t1;
            }

            if (!defectQueueImage)
            {
                OutputInspectionResults(defectFound, image.RowsInUse, GD.Statistic.AccumulatedLines0, image.TopLine, regX, regY, regQuality, processedLines, repeatCounterTotal, isSkippable, sizes, blobFilters);
            }
            return defectFound;
        }

        /// <summary>
        /// The scope of loading a new lane detection template: the lanes and the label top found
        /// with the old one no longer hold. Start (on the UI thread) locks the control panel and
        /// puts the repeat offset and the registration zone's Y to the given values (0, 0: the
        /// top of the reference); the previous ones come back in the out values. Dispose asks
        /// for label top correction and lane detection, which run on the reference with the new
        /// template when one is present.
        /// </summary>
        private LaneDetectionTemplateResetScope NewLaneDetectionTemplateResetScope(out int previousCameraRepeatY, out int previousRegistrationSampleZoneY, int cameraRepeatY, int registrationSampleZoneY)
        {
            previousCameraRepeatY = GD.Production.CameraRepeatY;
            previousRegistrationSampleZoneY = GD.Settings.RegistrationSampleZoneY;
            return new LaneDetectionTemplateResetScope(this, cameraRepeatY, registrationSampleZoneY);
        }

        private sealed class LaneDetectionTemplateResetScope : IDisposable
        {
            private readonly TubeScanMain m_Main;
            private readonly int m_CameraRepeatY;
            private readonly int m_RegistrationSampleZoneY;

            public LaneDetectionTemplateResetScope(TubeScanMain main, int cameraRepeatY, int registrationSampleZoneY)
            {
                m_Main = main;
                m_CameraRepeatY = cameraRepeatY;
                m_RegistrationSampleZoneY = registrationSampleZoneY;
            }

            public void Start()
            {
                m_Main._inv_SetControlPanelEnabledState(false);
                m_Main.pendingLabelTopShift = false;
                GD.Production.CameraRepeatY = m_CameraRepeatY;
                GD.Settings.RegistrationSampleZoneY = m_RegistrationSampleZoneY;
            }

            public void Dispose()
            {
                m_Main.Invoke((Action)(() =>
                {
                    m_Main.laneDetectionRequested = true;
                    m_Main.labelTopCorrectionRequested = true;
                    if (GD.Production.ReferenceImagePresent && GD.Production.ZoneProcessing.Enabled)
                    {
                        m_Main.StartAutoMatrixDetection();
                    }
                    else
                    {
                        m_Main._inv_SetControlPanelEnabledState(true);
                    }
                }));
            }
        }
    }
}
