/*
 * Part of the main TubeScan form that sets up blob filters and neighbour offsets for inspection,
 * checks whether processed image rows fall in a stripe correction window, and refreshes the screen
 * on each timer tick. GuiUpdateTimer_Tick is the centre: it reads the roll counter, its settings,
 * the workflow lane state, the speed statistic and the camera thread object, and writes their
 * values into labels, lane buttons and fill gauges. ShowOverloadLevel, ShowTemperature and
 * ShowFilmStatus are called from that tick. The tick also keeps state across calls: the last
 * inspection state, the last lane mask, and the speed strobe counters and timestamps.
 * DrawLanesOnGraphics paints lane boundary and divider lines from the current button positions.
 */
#region Using

using System;
using System.Timers;
using System.Linq;
using System.Drawing;
using System.Threading;
using System.Diagnostics;
using System.Xml.Serialization;

using Microsoft.Win32;

using NLog;

using Apitron.PDF.Kit;

using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;

using AuxiliaryFunctions;
using AuxiliaryFunctions.Extensions;



using Brilato.Core;
using Brilato.Core.SystemQueues;

using Native;

using TubeLog;
using TubeForms;
using TubeRecorder;


using TubeInterop;

using TubeSystem;
using TubeSystem.Objects;
using TubeSystem.Workflow.NetCounters;


using TubeUtilities;

using TubeSpeedAlgorithms;

using TubeControls;

using TubeHardware;


using TubeResources;



using TubeContracts.Inspection;
using TubeContracts.Inspection.RollCounter;



using TubeContracts.Configuration;

using TubeContracts.Enums;

#endregion


namespace TubeScan
{
    /// <summary>
    /// Main window of TubeScan Application. 
    /// </summary>
    public partial class TubeScanMain : System.Windows.Forms.Form, nqIHardwareInfo
    {
        #region Singleton Management

        /// <summary>
        /// Each registrar is DefectsData's shared one, the one the defect file service's data tells,
        /// taken on first access and reused after that, so every caller works with the same instance.
        /// </summary>
        public static nqDefectPresentersRegistrar  DefectPresentersRegistrarInstance { get { return mDefectPresentersRegistrarInstance ?? (mDefectPresentersRegistrarInstance = DefectsData.DefectPresentersRegistrarInstance); } }
        /// <summary>
        /// Bookmark presenter registrar, cached from DefectsData on first read in the same way as
        /// the defect presenter registrar above.
        /// </summary>
        protected static nqBookmarksPresentersRegistrar  BookmarksPresentersRegistrarInstance { get { return mBookmarksPresentersRegistrarInstance ?? (mBookmarksPresentersRegistrarInstance = DefectsData.BookmarksPresentersRegistrarInstance); } }
        #endregion

        #region premium properties

        /// <summary>
        /// Not cached, so each read returns the current setting value.
        /// </summary>
        public static bool VISION
        {
            get
            {
                return GD.SystemSettings.UseVision;
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Builds every (x, y) offset in a rectangle around a centre point. Row 0 of the result
        /// holds the x values and row 1 the y values, listed row by row from top to bottom. For
        /// example, xDistance 1 and yDistance 1 give 9 columns: (-1,-1), (0,-1), (1,-1), (-1,0) …
        /// (1,1). The centre (0,0) is included.
        /// </summary>
        private static int[,] FillOffsets(int xDistance, int yDistance)
        {
            // Column count is the rectangle's width times its height, e.g. 3 × 3 = 9 for distances
            // of 1.
            int[,] offsets = new int[2, (xDistance * 2 + 1) * (yDistance * 2 + 1)];
            int index = 0;
            for (int y = -yDistance; y <= yDistance; ++y)
            {
                for (int x = -xDistance; x <= xDistance; ++x)
                {
                    offsets[0, index] = x;
                    offsets[1, index] = y;
                    ++index;
                }
            }

            return offsets;
        }

        /// <summary>
        /// Expects at least three filters, which it fills in order: index 0 gets the primary zone
        /// settings, 1 the secondary and 2 the matrix settings. All three take coupled filtering
        /// from the primary defect setting.
        /// </summary>
        private static void FillAllBlobFilters(nqBlobFilter[] blobFilters)
        {
            nqBlobFilter defectFilter = blobFilters[0];
            nqBlobFilter secondaryDefectFilter = blobFilters[1];
            nqBlobFilter matrixDefectFilter = blobFilters[2];
            FillBlobFilterData(defectFilter, GD.Settings.HRDefectInspectionSetting, GD.Settings.HRDefectInspectionSetting);
            FillBlobFilterData(secondaryDefectFilter, GD.Settings.HRSecondaryDefectInspectionSetting, GD.Settings.HRDefectInspectionSetting);
            FillBlobFilterData(matrixDefectFilter, GD.Settings.HRMatrixDefectInspectionSetting, GD.Settings.HRDefectInspectionSetting);
        }

        /// <summary>
        /// Zone settings give the sizes; commonSettings supplies only the coupled filtering flag.
        /// </summary>
        private static void FillBlobFilterData(nqBlobFilter blobFilter, IHRDefectInspectionRecipe zoneSettings, HRDefectInspectionSettings commonSettings)
        {
            int minResultingWidth = zoneSettings.MinWidth;
            int minResultingHeight = zoneSettings.MinHeight;
            blobFilter.MinBlobWidth = minResultingWidth;
            blobFilter.MinBlobHeight = minResultingHeight;

            blobFilter.CoupledSizeFiltering = commonSettings.CoupledFiltering;
            // The area sub-filter is switched on unconditionally and uses the same minimum width
            // and height as the blob size filter.
            blobFilter.AreaSubFilterEnabled = true;
            blobFilter.MinAreaWidth = minResultingWidth;
            blobFilter.MinAreaHeight = minResultingHeight;
            blobFilter.MinAreaDensityInPercent = zoneSettings.MinDensityInPercent;
            // Exclusion size is fixed at 2 × 2 and does not come from any setting.
            blobFilter.MinBlobExclusionWidth = 2;
            blobFilter.MinBlobExclusionHeight = 2;

            // Splash width comes from SplashLengthX and splash height from SplashLength.
            blobFilter.MinBlobSplashWidth = zoneSettings.SplashLengthX;
            blobFilter.MinBlobSplashHeight = zoneSettings.SplashLength;
        }

        /// <summary>
        /// Returns true only when a correction window is set (start &gt; 0) and the rows now held
        /// in the snapshot, processedLines to processedLines + RowsInUse, overlap that window after
        /// shifting it by aRegY. Example: processed 1000, 200 rows in use, window 1100–1500, aRegY
        /// 0. 1200 &lt; 1100 is false and 1000 &gt; 1500 is false, so the result is true. A start
        /// of zero or less gives false.
        /// </summary>
        private bool IsInStripeCorrectionArea(long processedLines, ExclusiveNativeSnapshootBuffer stripedBitmapRingBufferSnapshot, long aStripeCorrectionAreaStart, long aStripeCorrectionAreaEnd, int aRegY)
        {
            long lRowsInUse = stripedBitmapRingBufferSnapshot.RowsInUse;
            bool bAreaToBeCorrected = true;
            if (aStripeCorrectionAreaStart > 0)
            {
                // The shift changes only the local parameter copies, not the caller's values.
                aStripeCorrectionAreaStart += aRegY;
                aStripeCorrectionAreaEnd += aRegY;
                bAreaToBeCorrected = processedLines + lRowsInUse < aStripeCorrectionAreaStart
                    ||
                    processedLines > aStripeCorrectionAreaEnd;
            }
            return !bAreaToBeCorrected;
        }

        #endregion

        #region GUI Updates cyclic

        /// <summary>
        /// Refreshes all cyclic displays from shared counters and statistics. The speed strobe
        /// block keeps its counters and timestamps in fields between ticks.
        /// </summary>
        private void GuiUpdateTimer_Tick(object sender, EventArgs e)
        {
            var license = s_licenseService;
            {
                bool isQLinkEditor = license.IsQLinkRewinder();
                bool isWebUser = license.IsLicenseFeatureEnabled(Licenses.WebUser);

                bool countGoodSheets = m_RollCounterSettings.CountGood;

                LaneDefectSize countFilter = m_RollCounterSettings.TubeScanCounterFilter;
                int repeatCount = m_RollCounter.RepeatCount;

                bool countNotInspectedAsDefect = m_RollCounterSettings.CountNotInspectedAsDefect;
                int laneCount = m_RollSettings.NumberOfLanes;


                // The settings window is told only on the tick where the inspection state changes;
                // the stored copy stops repeat notifications.
                if (GD.Production.InspectionEnabled != this.inspectionActive)
                {
                    this.settingsWindow.ChangeControlsAfterInspectionStateChanged();
                    this.inspectionActive = GD.Production.InspectionEnabled;
                }

                // Rewinder control takes precedence over defect control. If neither is enabled,
                // the queue label keeps its old text.
                if (this.IOControlSettings.RewinderControlEnabled)
                {
                    this.lblDefectsInQueue.Text = GD.Production.qFinalStop.Count().ToString();

                }
                else if (this.IOControlSettings.DefectControlEnabled)
                {
                    this.lblDefectsInQueue.Text = GD.Production.qDefects.Count().ToString();
                }

                // Bit 0 is lane 0. The mask shifts left once per lane, so lane 3 tests 0x8.
                uint laneMask = 0x00000001;

                WebNetCountersSupport webNetCounterSupport = WebNetCountersSupport.CommunicationInstance;
                this.currentActiveLanesState = webNetCounterSupport.ActiveLanesState;
                this.workflowHasLaneInformations = webNetCounterSupport.HasLaneInformations;

                for (int laneIndex = 0; laneIndex < laneCount; laneIndex++)
                {
                    bool laneIsActive;
                    // Without lane information from the workflow, every lane is treated as active.
                    if (this.workflowHasLaneInformations)
                    {
                        laneIsActive = (this.currentActiveLanesState & laneMask) != 0;
                    }
                    else
                    {
                        laneIsActive = true;
                    }

                    int p_iRepeatCount = m_RollCounter.GetImageCountOfLane(-1);
                    int p_iGoodRepeatCount;
                    // The lane buttons show good counts or defective counts, depending on
                    // CountGood. Both respect the not-inspected and size filter options.
                    if (countGoodSheets)
                    {
                        p_iGoodRepeatCount = m_RollCounter.GetGoodImageCountOfLane(laneIndex, countNotInspectedAsDefect, countFilter);
                    }
                    else
                    {
                        p_iGoodRepeatCount = m_RollCounter.GetDefectiveImageCountOfLane(laneIndex, countNotInspectedAsDefect, countFilter);
                    }

                    this.defectCountButtons[laneIndex].Value = p_iGoodRepeatCount;
                    laneMask <<= 1;

                }
                this.lastActiveLanesState = this.currentActiveLanesState;

                // Workflow Web client
                if (isWebUser && !isQLinkEditor && GD.Production.State.IsInProduction)
                {
                    GD.Production.OrderManagement.Current.UpdateRollCounters(laneCount, countNotInspectedAsDefect);
                    this.SetWorkflowCounterText();
                }


                // Image counts are shown only when length display is off and image display is on.
                // Otherwise repeat counts are formatted as text.
                if (!m_RollCounterSettings.ShowLength && m_RollCounterSettings.ShowImages == true)
                {
                    this.button_TotalRepeats.Text = m_RollCounter.ImageCount.ToString();
                    this.button_DefectiveRepeats.Text = (countGoodSheets ? m_RollCounter.GetGoodImageCount(countNotInspectedAsDefect, countFilter) : m_RollCounter.GetDefectiveImageCount(countNotInspectedAsDefect, countFilter)).ToString();
                }
                else
                {
                    this.button_TotalRepeats.Text = GD.RepeatCounterToText(repeatCount);
                    this.button_DefectiveRepeats.Text = GD.RepeatCounterToText((countGoodSheets ? m_RollCounter.GetGoodRepeatCount(countNotInspectedAsDefect, countFilter) : m_RollCounter.GetDefectiveRepeatCount(countNotInspectedAsDefect, countFilter)));
                }

                // Converts m/s to m/min, e.g. 2.5 m/s becomes 150.0 m/min. The value is converted
                // to feet when the metric setting is off.
                double dSpeedInMInMinutes = GD.Statistic.AverageMachineSpeed_m_per_sec * 60;
                double dSpeedAsShown = GD.SystemSettings.bMetric ? dSpeedInMInMinutes : AuxiliaryFunctions.Convert.Length.From_m_To_ft(dSpeedInMInMinutes);

                this.lblSpeedValue.Text = dSpeedAsShown.ToString("0.0");

                IStatusMessageService msgService = ServiceExtensions.Services[ServiceType.UIMessage] as IStatusMessageService;
                msgService.Reset(false);

                if (ReallyMonitorSpeedStrobeOption)
                {
                    // check speed and strobe
                    double speedInMeterPerMinute = dSpeedInMInMinutes;

                    // Counting happens only while the machine moves above the zero speed
                    // threshold. Dropping below it clears the snapshot, so idle time is not added
                    // to the interval.
                    if (speedInMeterPerMinute > speedAboveZeroSpeedThreshold)
                    {

                        long nowTicks = Stopwatch.GetTimestamp();

                        // The first moving tick only records a timestamp. Counting starts on the
                        // next tick.
                        if (this.lastLongSpeedMesurementSnapshotTicks > 0)
                        {
                            if (speedInMeterPerMinute > speedBelowSpeedStrobeThreshold)
                            {
                                ++measurementsAboveSpeedStrobeThreshold;
                            }
                            else
                            {
                                ++measurementsBelowSpeedStrobeThreshold;
                            }

                            long elaspedTicks = nowTicks - this.lastLongSpeedMesurementSnapshotTicks;
                            this.accumulatedSpeedMesurementIntervalInTicks += elaspedTicks;

                            // Once the accumulated time passes the long interval, the share of
                            // above-threshold ticks is compared with the allowed fraction.
                            // Example: 30 above and 10 below gives 0.75, which warns if the
                            // allowed fraction is 0.5. measurements is at least 1 here, because
                            // this tick was counted just before.
                            if (accumulatedSpeedMesurementIntervalInTicks > longSpeedMesurementIntervalInTicks)
                            {
                                double measurements = measurementsAboveSpeedStrobeThreshold + measurementsBelowSpeedStrobeThreshold;
                                double fractionAboveThreshold = (double)measurementsAboveSpeedStrobeThreshold / measurements;
                                bool warningRequired = fractionMeasurementsAboveSpeedStrobeThreshold < fractionAboveThreshold;

                                // Statistics are reset before the warning is posted, so the next
                                // interval starts fresh.
                                ResetSpeedStrobeStatistic();

                                if (warningRequired && !isInShowShowSpeedStrobeRequired)
                                {
                                    // Post queues the dialog to run after this tick returns, not
                                    // during it. The isInShow flag keeps a second warning from
                                    // being queued while one is showing.
                                    SynchronizationContext.Current.Post(msg => { ShowSpeedStrobeRequired(); }, null);
                                }
                            }

                        }

                        this.lastLongSpeedMesurementSnapshotTicks = nowTicks;
                    }
                    else
                    {
                        this.lastLongSpeedMesurementSnapshotTicks = 0;
                    }
                }

                if (mEyeThreadClassObject != null)
                {
                    this.label_TriggersSinceLastMachineStopCounter.Text = mEyeThreadClassObject.TriggersSinceLastMachineStopCounter.ToString();
                    // The trigger counter is visible only while five or fewer triggers have
                    // occurred since the last machine stop.
                    this.label_TriggersSinceLastMachineStopCounter.Visible = mEyeThreadClassObject.TriggersSinceLastMachineStopCounter <= 5;
                    this.label_AllStripeBuffersLocked.Visible = mEyeThreadClassObject.AllStripeBuffersLocked;
                    this.label_AllTraversingBuffersLocked.Visible = mEyeThreadClassObject.AllTraversingBuffersLocked;

                    string sSCLabel;

                    bool iseInError;
                    if (mEyeThreadClassObject.MasterCamera != null)
                    {
                        iseInError = mEyeThreadClassObject.MasterCamera.I2CErrors.Errors > 0;
                        // Fields are USB transfer failures / device timeouts / other capture
                        // errors / I2C errors. The I2C field shows "-" when there is no master
                        // camera.
                        sSCLabel = String.Format(
                            "SC: {0} / {1} / {2} / {3}"
                            , mEyeThreadClassObject.CameraErrors.StripeCameras.IS_CAP_STATUS_Errors.IS_CAP_STATUS_USB_TRANSFER_FAILED_Errors
                            , mEyeThreadClassObject.CameraErrors.StripeCameras.IS_CAP_STATUS_Errors.IS_CAP_STATUS_DEV_TIMEOUT_Errors
                            , mEyeThreadClassObject.CameraErrors.StripeCameras.OtherErrors
                            , mEyeThreadClassObject.MasterCamera.I2CErrors.Errors
                        );
                    }
                    else
                    {
                        iseInError = false;
                        sSCLabel = String.Format(
                            "SC: {0} / {1} / {2} / -"
                            , mEyeThreadClassObject.CameraErrors.StripeCameras.IS_CAP_STATUS_Errors.IS_CAP_STATUS_USB_TRANSFER_FAILED_Errors
                            , mEyeThreadClassObject.CameraErrors.StripeCameras.IS_CAP_STATUS_Errors.IS_CAP_STATUS_DEV_TIMEOUT_Errors
                            , mEyeThreadClassObject.CameraErrors.StripeCameras.OtherErrors
                        );
                    }

                    this.label_StripeCamerasErrors.Text = sSCLabel;
                    // Red is set on error, but nothing in this method sets the colour back.
                    if (mEyeThreadClassObject.CameraErrors.StripeCameras.ErrorOccured || iseInError)
                    {
                        this.label_StripeCamerasErrors.ForeColor = Color.Red;
                    }
                    // The traversing camera label uses the same four fields as the stripe camera
                    // label, with I2C errors from the traversing camera itself.
                    if (mEyeThreadClassObject.TraversingCamera != null)
                    {
                        iseInError = mEyeThreadClassObject.TraversingCamera.I2CErrors.Errors > 0;
                        this.label_TraversingCameraErrors.Text = String.Format(
                            "TC: {0} / {1} / {2} / {3}"
                            , mEyeThreadClassObject.CameraErrors.TraversingCamera.IS_CAP_STATUS_Errors.IS_CAP_STATUS_USB_TRANSFER_FAILED_Errors
                            , mEyeThreadClassObject.CameraErrors.TraversingCamera.IS_CAP_STATUS_Errors.IS_CAP_STATUS_DEV_TIMEOUT_Errors
                            , mEyeThreadClassObject.CameraErrors.TraversingCamera.OtherErrors
                            , mEyeThreadClassObject.TraversingCamera.I2CErrors.Errors
                        );
                    }
                    else
                    {
                        iseInError = false;
                        this.label_TraversingCameraErrors.Text = String.Format(
                            "TC: {0} / {1} / {2} / -"
                            , mEyeThreadClassObject.CameraErrors.TraversingCamera.IS_CAP_STATUS_Errors.IS_CAP_STATUS_USB_TRANSFER_FAILED_Errors
                            , mEyeThreadClassObject.CameraErrors.TraversingCamera.IS_CAP_STATUS_Errors.IS_CAP_STATUS_DEV_TIMEOUT_Errors
                            , mEyeThreadClassObject.CameraErrors.TraversingCamera.OtherErrors
                        );
                    }
                    if (mEyeThreadClassObject.CameraErrors.TraversingCamera.ErrorOccured || iseInError)
                    {
                        this.label_TraversingCameraErrors.ForeColor = Color.Red;
                    }
                }

                // Fill level is line lag over ring buffer size, capped at 1, e.g. 500 lagging
                // lines in a 2000-line buffer gives 0.25.
                double stripedRingBufferLag = Math.Min(1, (double)GD.Statistic.LineLag / m_InspectionSettings.StripedBitmapRingBufferLines);
                this.gfl_StripedRingBuffer.FillLevel = stripedRingBufferLag;

                this.label_CpuUsage.Text = this.performanceCounterCpuUsage.NextValue().ToString("0");

                {
                    // Both temperature labels are hidden unless the display option is on and the
                    // vision call reports success. ShowTemperature hides each label on its own if
                    // its value is null.
                    bool temperatureUpdated = GD.Production.ShowCameraTemperature;
                    if (temperatureUpdated)
                    {
                        double? cameraSensorTemperature;
                        double? cameraBoardTemperature;
                        temperatureUpdated = MyVision.GetCameraTemperatures(out cameraSensorTemperature, out cameraBoardTemperature);
                        if (temperatureUpdated)
                        {
                            ShowTemperature(this.label_TemperatureCameraBoard, cameraBoardTemperature);
                            ShowTemperature(this.label_TemperatureCameraSensor, cameraSensorTemperature);
                        }
                    }

                    if (!temperatureUpdated)
                    {
                        this.label_TemperatureCameraBoard.Visible = false;
                        this.label_TemperatureCameraSensor.Visible = false;
                    }
                }

                ShowOverloadLevel();

                // show film status
                ShowFilmStatus();
            }
        }

        private void ShowFilmStatus()
        {
            label_FilmRecordingActive.Visible = Brilato.Core.Film.FilmMaker.Instance.IsRecording;
        }

        /// <summary>
        /// The gauge is hidden first, so it stays hidden when the vision object has no overload
        /// handler or returns no statistics.
        /// </summary>
        private void ShowOverloadLevel()
        {
            if (MyVision == null || this.gfl_OverloadState == null)
            {
                return;
            }

            this.gfl_OverloadState.Visible = false;

            if (!MyVision.OverloadHandlerAvailable())
            {
                return;
            }

            double threshold, level;
            if (MyVision.GetOverloadHandlerStatistics(out threshold, out level))
            {
                this.gfl_OverloadState.Visible = true;
                // Fill is level as a fraction of threshold, e.g. level 30 with threshold 60 gives
                // 0.5.
                this.gfl_OverloadState.FillLevel = level / threshold;
            }
        }

        void ShowTemperature(System.Windows.Forms.Label label, double? temp)
        {
            label.Visible = temp.HasValue;
            if (!temp.HasValue)
            {
                return;
            }
            // Rounds to whole degrees, e.g. 41.6 is shown as "42°".
            label.Text = String.Format("{0}°", (int)Math.Round(temp.Value));

        }

        /// <summary>
        /// Lines are twice the lane button panel's height. They are red in divider move mode and
        /// turquoise otherwise.
        /// </summary>
        private void DrawLanesOnGraphics(Graphics eGraphics)
        {
            int lineHeight = 2 * this.panel_LaneButtonsExtended.Height;
            Pen lanePen = this.ReInitLaneDividersMoveMode ? Pens.Red : Pens.Turquoise;

            eGraphics.DrawLine(lanePen, this.butLeftLaneBoundary.Left, 0, this.butLeftLaneBoundary.Left, lineHeight);

            // The right boundary line is clamped so its x never exceeds 1023.
            int rightBoundaryX = Math.Min(1023, this.butRightLaneBoundary.Right);
            eGraphics.DrawLine(lanePen, rightBoundaryX, 0, rightBoundaryX, lineHeight);

            // For N lanes this draws N − 1 dividers, each at the horizontal centre of
            // laneButtons[0] to laneButtons[N − 2].
            for (int laneIndex = 1; laneIndex < m_RollSettings.NumberOfLanes; laneIndex++)
            {
                System.Windows.Forms.Button laneButton = this.laneButtons[laneIndex - 1];
                int laneCenterX = laneButton.Left + laneButton.Width / 2;
                eGraphics.DrawLine(lanePen, laneCenterX, 0, laneCenterX, lineHeight);
            }
        }

        #endregion
    }
}
