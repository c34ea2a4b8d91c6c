/*
 * Part of the main form that drives the strobe-window image display, switches inspection on and
 * off, runs automatic matrix detection, generates inspection templates and discards reference
 * images. All image display paths funnel into ShowImageInStrobeWindow, and each caller records
 * which source it showed in lastStrobeWindowImageSource. Template generation runs in the two
 * Thread_* methods, which write into shadow buffers and return a result.
 * StoreGenerateMinMaxImagesAndInspectionZonesThreadResult keeps that result in
 * m_minMaxGenerationResult, and GenerateMinMaxImagesAndInspectionZonesThreadStop later toggles the
 * shadow buffers into use and clears the field. While the field is non-null, a second generator
 * run returns null at once. Auto matrix detection results are always handled on the UI thread,
 * where they can move the repeat top, renew lanes and request a new reference.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AuxiliaryFunctions;
using AuxiliaryFunctions.Extensions;
using Native;
using Brilato.Core;
using Brilato.Core.DistanceMonitoring;
using static Brilato.Core.GD;
using static Brilato.Core.GD.Production;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Inspection;
using TubeContracts.Inspection.RollCounter;
using TubeContracts.Structs;
using TubeScan.Properties;
using TubeHardware;
using TubeSystem;
using TubeSystem.Objects;
using TubeSystem.Objects.Orders;
using TubeUtilities;
using TubeWpfControls;
using NLog;
using TubeForms;
using TubeContracts;
using TubeContracts.Configuration;
using TubeContracts.Hardware;
using TubeLog;
// ReSharper disable LocalizableElement
// ReSharper disable CompareOfFloatsByEqualityOperator
// ReSharper disable UnusedParameter.Local
// ReSharper disable CoVariantArrayConversion
// ReSharper disable InconsistentNaming
// ReSharper disable RedundantCast
// ReSharper disable CharImplicitlyConvertedToNumeric
// ReSharper disable ArrangeRedundantParentheses

namespace TubeScan
{
    public partial class TubeScanMain : Form, nqIHardwareInfo
    {

        #region Public Methods

        #region Check reference histogram for Rewinder - SCANQ-1331

        // SCANQ-1331 Check reference image histogram for Rewinder
        private void CheckReferenceHistogramForRewinder()
        {
            // The warning only appears when all three conditions hold: a Rewinder license, a
            // negative waste offset and a reference that is not bright enough. It only shows a
            // popup and does not change any inspection state.
            if (s_licenseService.IsQLinkRewinder() && m_placementSettings.WasteOffset < 0 && !m_WasteRemovalService.IsReferenceBrightEnough)
            {
                m_statusMessageService.PopupMessage(TubeResources.UserMessages.REGISTRATION_NOT_BRIGHT_ENOUGH, null, null, null);
            }
        }

        #endregion End of 'Check reference histogram for Rewinder'

        #endregion End of 'Public Methods'.


        #region Private Methods

        /// <summary>
        /// Drives the INSPECTION_ON output. Nothing happens before the eye thread object exists.
        /// With the active control enabled, the pin follows inspectionEnabled. Otherwise it is
        /// reset, unless the settings mark the pin as occupied, in which case it is left untouched.
        /// </summary>
        private void HandleInspectionOnOff(bool inspectionEnabled)
        {
            if (mEyeThreadClassObject == null)
                return;

            // The IO control settings are fetched from the settings service on every call, so a
            // change to them takes effect at the next toggle.
            var ioControlSettings = (JalbeNix.ServiceRegistry.ServiceExtensions.Services[JalbeNix.ServiceRegistry.ServiceType.SettingsService] as ISettingsService)[SettingsType.IOControlSettings] as IIOControlSettings;

            if (ioControlSettings.InspectionActiveControlEnabled)
            {
                IOController.SetIO(IOPins.INSPECTION_ON, inspectionEnabled);
            }
            else
            {
                if (!ioControlSettings.InspectionActiveOccupied)
                {
                    IOController.ResetIO(IOPins.INSPECTION_ON);
                }
            }
        }

        /// <summary>
        /// Replays the last default live view snapshot with its stored first line and height.
        /// Passing isRestored as true lets the image through even when SuppressLiveImageView is
        /// set. Nothing happens if the strobe window or the snapshot is missing.
        /// </summary>
        private void RestoreFromLiveImage()
        {
            if (strobeWindowWPF == null) return;
            if (lastDefaultView_stripedBitmapRingBufferSnapshot == null) return;
            strobeWindowWPF.StopAfterGlowStopwatch();
            ShowLiveImage(lastDefaultView_stripedBitmapRingBufferSnapshot, null, false, (int)lastDefaultView_firstLineToShow, (int)lastDefaultView_heightToShow, true);
        }

        private void ShowDefectQueueImage(bool isDefect, int aRegX)
        {
            if (queueDefectImageSnapshot == null) return;

            // Example: with full-height display the whole snapshot is shown from row 0. Otherwise,
            // with 20 extra lines and a corrected repeat height of 1000, rows 20 to 1019 are
            // shown, hiding the 20-line margins above and below the repeat.
            int newTopLine;
            int newShowHeight;
            if (GD.Production.ShowLiveImagesInFullHeightDuringSpecialProcessBuffer)
            {
                // SCANQ-1182
                newTopLine = 0;
                newShowHeight = queueDefectImageSnapshot.RowsInUse;
            }
            else
            {
                newTopLine = GD.Production.NumberOfVisibleExtraLinesBeforeAndAfterRepeat;
                newShowHeight = GD.Settings.CameraRepeatHeightCorrected_lines;
            }
            // The defect overlay is shown only when fine inspection is running and this repeat was
            // reported as a defect.
            bool newShowDefectBuffer = GD.Production.RunFineInspection && isDefect;

            // SCANQ-1333
            if (GD.Production.ShowInspectionForegroundMapInsteadOfDefectImageInLiveView)
                ShowDefectQueueImage(queueDefectImageSnapshot, GD.Memory.FeatureMapByte, true, aRegX, newTopLine, GD.Production.NumberOfVisibleExtraLinesBeforeAndAfterRepeat, newShowHeight);
            else
                ShowDefectQueueImage(queueDefectImageSnapshot, GD.Memory.mDefectResult.R, newShowDefectBuffer, aRegX, newTopLine, newTopLine, newShowHeight);
        }

        /// <summary>
        /// Shows a queued defect image with no waste overlay and with the live-image flag false,
        /// then records the defect queue as the current source.
        /// </summary>
        private void ShowDefectQueueImage(ExclusiveNativeBuffer liveBuffer, ExclusiveNativeBuffer defectBuffer, bool showDefectBuffer, int registrationX, int top, int defectTop, int heightToShow)
        {
            ShowImageInStrobeWindow(liveBuffer, defectBuffer, showDefectBuffer, registrationX, top, defectTop, heightToShow, false, null);
            lastStrobeWindowImageSource = StrobeWindowImageSource.DefectQueue;
        }

        private void ShowRollmapDefectImage(ShowDefectImageTask task)
        {
            if (task == null) return;

            // The setting is a percentage, so 80 becomes 0.8. A task with a registration quality
            // of 0.75 then shows its reference image instead of the defect image, while the defect
            // mask overlay is still drawn.
            var regQThreshold = m_RollMapSettings.MinimumRegistrationQualityForLivePixelsShow / 100.0;
            var imgToShow = task.RegQuality < regQThreshold ? task.DefectImages.ReferenceImage : task.DefectImages.DefectImage;

            var wasteInfo = new WasteInfo
            {
                WasteMask = task.WasteMask,
                RepeatConfig = task.RollTicket.RepeatConfig
            };

            // Roll map images are always shown from row 0 at their full height, with registration
            // X 0, and carry the task's waste mask and repeat configuration for the overlay.
            ShowImageInStrobeWindow(imgToShow, task.DefectImages.DefectMaskImage, true, 0, 0, 0, imgToShow.RowsInUse, false, wasteInfo);

            // The task is kept together with the source so the content currently in the strobe
            // window can be identified afterwards.
            lastRollMapFreezeTask = task;
            lastStrobeWindowImageSource = StrobeWindowImageSource.RollmapDefect;
        }

        private void ShowLiveImage(ExclusiveNativeBuffer liveBuffer, ExclusiveNativeBuffer defectBuffer, bool showDefectBuffer, int top, int heightToShow, bool isRestored)
        {
            // Live images are dropped while the live view is suppressed, unless this call replays
            // a stored snapshot.
            if (GD.Production.SuppressLiveImageView && !isRestored)
                return;
            // The defect overlay is turned off when the defect queue is configured to show defects
            // on the target. The defect buffer top is always the extra-line margin, and the
            // live-image flag is true.
            ShowImageInStrobeWindow(liveBuffer, defectBuffer, showDefectBuffer && !GD.SystemSettings.DefectQueueConfiguration.ShowDefectOnTarget, GD.Production.RegistrationXY.RegX, top, GD.Production.NumberOfVisibleExtraLinesBeforeAndAfterRepeat, heightToShow, true, null);
            lastStrobeWindowImageSource = StrobeWindowImageSource.LiveImage;
        }

        /// <summary>
        /// Single entry point for strobe window drawing. It always passes the full used stripe
        /// width and Bgr32, logs any exception instead of rethrowing it, and returns normally even
        /// when nothing was drawn.
        /// </summary>
        private void ShowImageInStrobeWindow(ExclusiveNativeBuffer liveBuffer, ExclusiveNativeBuffer defectBuffer, bool showDefectBuffer, int registrationX, int top, int defectTop, int showHeight, bool showLiveImage, WasteInfo wasteInfo)
        {
            try
            {
                _inv_ShowImageInStrobeWindow(liveBuffer, defectBuffer, showDefectBuffer, registrationX, 0, 0, GD.Settings.StripeWidthTotalNumberOfUsedPixels, top, defectTop, showHeight, System.Windows.Media.PixelFormats.Bgr32, showLiveImage, wasteInfo);
            }
            catch (ThreadAbortException ex)
            {
                log.Info(ex, "Show Image was aborted.");
            }
            catch (Exception ex)
            {
                log.Warn(ex, "Image could not be shown in strobe window");
            }

            // Raised after both success and failure, so anything waiting for the update is always
            // notified.
            GD.SystemProvider.RaiseStrobeWindowUpdateCompletedEvent();
        }

        private void HandleAutoMatrixDetectionResult(nqZoneProcessing.AutoMatrixDetectionAsyncTaskResult result, bool handleShowNewReferenceFlag = false)
        {
            if (result == null) return;

            // Invoke is synchronous, so the worker thread waits here until the UI thread has
            // handled the result.
            if (InvokeRequired)
            {
                Invoke((Action)(() =>
                {
                    HandleAutoMatrixDetectionResult(result, handleShowNewReferenceFlag);
                }));
                return;
            }

            bool newReferenceRequested = false;

            // A null flag means that step produced no result and is skipped. On success the repeat
            // top moves to the detected label top and a new reference is flagged. It only counts
            // as requested when the machine is running.
            if (result.LabelTopCorrectionSucceeded != null)
            {
                if (result.LabelTopCorrectionSucceeded.Value)
                {
                    GD.Production.CameraRepeatY = result.LabelTopPosition;
                    pendingLabelTopShift = true;
                    GD.Production.TakeNewReference = true;
                    newReferenceRequested = !GD.Production.MachineStopped;
                }
                else
                {
                    // A failed label top detection is only logged, and the repeat position stays
                    // unchanged.
                    string strMsg = "Label top detection failed!";
                    log.Error(strMsg);
                }
            }

            if (result.LaneDetectionSucceeded != null)
            {
                if (result.LaneDetectionSucceeded.Value)
                {
                    // New lane divider positions replace the current lanes before the dividers are
                    // redrawn.
                    RenewLanes(result.LaneDividerPositions);
                    RefreshLaneDividers(true, true, true);
                }
            }

            if (handleShowNewReferenceFlag)
            {
                // When the label top has just shifted, a new reference will be taken anyway, so
                // the current one is not flagged for showing.
                showNewReference = !pendingLabelTopShift;
            }

            if (!newReferenceRequested)
            {
                // If a new reference was requested, the control panel stays disabled here and is
                // not re-enabled by this method.
                _inv_SetControlPanelEnabledState(true);
            }
        }

        /// <summary>
        /// Moves the repeat zone back to Y 0. Optionally it shifts the registration sample zone by
        /// the same amount so it stays on the same image content. Example: repeat Y 120 and sample
        /// zone Y 300 give a sample zone Y of 180 and a repeat Y of 0.
        /// </summary>
        private void ResetRepeatZoneLocation(bool doMoveRegistrationZone)
        {
            int currentY = GD.Production.CameraRepeatY;
            if (doMoveRegistrationZone)
                GD.Settings.RegistrationSampleZoneY -= currentY;
            GD.Production.CameraRepeatY = 0;
        }

        /// <summary>
        /// Returns true only when a new measurement produced results that were output. It returns
        /// false when monitoring is disabled, during the start-up skip, or when nothing failed.
        /// </summary>
        private bool DistanceMeasurement(ExclusiveNativeSnapshootBuffer liveImage, int repeatCount, long topLinePrev, int registrationXPrev, int registrationX, int registrationY, bool rotate, bool doRemeasure, long aPosIndex, double aRegQuality, bool isInspectionDefect, bool isSkippable)
        {
           if (!DistanceMonitoring.Instance.Enabled)
               return false;

           // Example: with ResumeAfterStart_repeats set to 3, repeats 0 to 2 after a machine start
           // are not measured and repeat 3 is. A negative counter bypasses this skip, and so does
           // a remeasure.
           if (GD.Production.NumberOfRepeatsSinceLastMachineStart >= 0 && GD.Production.NumberOfRepeatsSinceLastMachineStart < GD.Settings.ResumeAfterStart_repeats && !doRemeasure)
               return false;

           // A remeasure needs a valid previous top line. It rebuilds that earlier region from the
           // ring buffer with the live image's row count. If the previous top line is negative,
           // the request falls through to a normal measurement.
           if (doRemeasure && topLinePrev >= 0)
           {
               var circularBuffer = GD.Memory.StripedBitmapRingBuffer.CreateCircularSnapShot((int)topLinePrev, liveImage.RowsInUse);
               return DistanceMonitoring.Instance.ReMeasure(circularBuffer, liveImage, registrationXPrev, registrationX, registrationY);
           }
           else
           {
               // SCANQ-1600
               // We should not hide defects in the measurement window ever if it is visible and has at least 5 lines. Not that it needs to be visible or have big enough window to do measuring and calculating results.
               measurementResultsWindow.HideDefects = false;

               IMeasurementResult[] results = DistanceMonitoring.Instance.DoMeasure(liveImage, repeatCount, registrationX, registrationY, rotate);
               // A null result means no zone failed (or nothing was measured); only the defect count
               // is refreshed and false is returned, so the repeat is no measurement defect.
               if (results != null)
               {
                   // Results are reported with the accumulated line count, the live image position
                   // and the registration values, so each failure can be placed on the roll.
                   OutputMeasurementResult(results, liveImage.Height, GD.Statistic.AccumulatedLines0, liveImage.TopLine, registrationX, registrationY, aRegQuality, aPosIndex, isInspectionDefect, repeatCount, isSkippable);
                   return true;
               }
               else
               {
                   measurementResultsWindow.MeasurementDefectCount = m_RollCounter.MeasurementDefectCount;
                   return false;
               }
           }
       }

        internal void StoreGenerateMinMaxImagesAndInspectionZonesThreadResult(int aThreadId, nqTemplateGeneratorResult aThreadResult)
        {
            // Null results come from a duplicate generator run that bailed out, and they never
            // overwrite a stored result.
            if (aThreadResult != null)
            {
                m_minMaxGenerationResult = aThreadResult;
            }
        }

        /// <summary>
        /// Consumes the stored generator result exactly once, because the finally block always
        /// clears it. That lets the next generator run start. If an exception occurs, the method
        /// returns without re-enabling the controls.
        /// </summary>
        private void GenerateMinMaxImagesAndInspectionZonesThreadStop()
        {
            try
            {
                if (m_minMaxGenerationResult == null)
                {
                    return;
                }

                minMaxZoneCreationRunning = false;

                bool testValue = m_minMaxGenerationResult.Failed;

                if (m_minMaxGenerationResult.NewInspectionZonesReady)
                {
                    // SCANQ-1815
                    var inspectionZones = GD.Memory.InspectionZonesShadow;
                    // The empty-zone check runs on the shadow buffer before it is toggled into
                    // use, and only when that buffer has a non-zero size.
                    if (inspectionZones.ColumnsInUse > 0 && inspectionZones.RowsInUse > 0 && CheckIfNothingToInspect(inspectionZones))
                    {
                        _inv_ShowNothingToInspectDialogBox();
                    }

                    // Toggling makes the newly generated zones the active set, which is why the
                    // feature map size is read from InspectionZones afterwards.
                    GD.Memory.ToggleInspectionZonesBuffer();
                    // The inspection's feature map takes the size of the zones now in use.
                    GD.Memory.FeatureMapByte.ColumnsInUse = GD.Memory.InspectionZones.ColumnsInUse;
                    GD.Memory.FeatureMapByte.RowsInUse = GD.Memory.InspectionZones.RowsInUse;
                    NewInspectionZonesReady = true;
                    // The lanes used to build these zones are handed on so the lane structure is
                    // renewed together with the zones.
                    NewInspectionZonesLanes = m_minMaxGenerationResult.NewInspectionZonesLanes; // SCANQ-2481 Lane structure should be renewed with the inspection zones
                }
                if (m_minMaxGenerationResult.NewMinMaxReady)
                {
                    // The min/max buffers and the reference repeat are toggled together so that
                    // the active templates and the reference they came from stay paired.
                    GD.Memory.ToggleMinMaxBuffer();
                    GD.Production.ReferenceRepeat.Toggle();
                    DebugOutput.DebugShadowEvent(GD.Memory.UseShadowBufferMinMax);
                }

                EnableControls();
                return;
            }
            catch
            {
                return;
            }
            finally
            {
                m_minMaxGenerationResult = null;
            }
        }

        /// <summary>
        /// Runs synchronously on the UI thread and ignores any exception from Invoke. The
        /// inspection button follows CurrentInspectionEnabledStatus instead of being simply
        /// re-enabled.
        /// </summary>
        internal void EnableControls()
        {
            try
            {
                Invoke((Action)(() =>
                {
                    _inv_SetControlPanelEnabledState(true);
                    button_Inspection.Enabled = CurrentInspectionEnabledStatus;
                }));
            }
            catch
            {
            }
        }

        /// <summary>
        /// The inspection button is always disabled here. The control panel is disabled only when
        /// auto matrix detection is enabled.
        /// </summary>
        internal void DisableControls()
        {
            try
            {
                Invoke((Action)(() =>
                {
                    button_Inspection.Enabled = false;
                    if (GD.Production.ZoneProcessing.AutoMatrixDetectionEnabled)
                    {
                        _inv_SetControlPanelEnabledState(false);
                    }
                }));
            }
            catch
            {
            }
        }

        /// <summary>
        /// The order matters: registration Y and best-match X come from the current reference
        /// before the histogram and the registration template are built, and distance monitoring
        /// zones are created last.
        /// </summary>
        private void CreateNewReferenceTemplateImages()
        {
            // Calculate new dynamic registration spot
            GD.Production.CreateDynRegistrationY(GD.Settings.CameraRepeatHeightCorrected_lines);
            // Calculate new dynamic best match position
            GD.Production.CreateDynBestMatchX();
            // Create the reference histogram
            nqCalc.CalculateHistogramOnReference(GD.Memory.mReference, GD.Settings.HistogramX, GD.Settings.HistogramW, GD.Settings.CameraRepeatHeightCorrected_lines, 255, GD.Production.HistogramRefXData, GD.Production.HistogramRefYData, GD.Production.NumberOfVisibleExtraLinesBeforeAndAfterRepeat);
            // Set the new calibration template image
            fastNcc64x64.SetupTemplateImage(GD.Memory.mReference, GD.Settings.RegistrationSampleZoneX, GD.Settings.RegistrationSampleZoneY);
            CreateDistanceMonitoringZones();
        }

        /// <summary>
        /// Runs detection synchronously and logs how long it took. Its result goes through the same
        /// handler as StartAutoMatrixDetection, but without the show-new-reference flag.
        /// </summary>
        private void RunCompleteAutoMatrixDetection()
        {
            var zoneProcessing = GD.Production.ZoneProcessing;
            if (!zoneProcessing.Enabled) return;

            // Example: an 800-pixel-wide reference picture box over 4000 used stripe pixels gives
            // a scale of 0.2.
            GD.Settings.UserControlWindowScaleWidth = (float)pictureBox_ReferenceImage.Width / (float)GD.Settings.StripeWidthTotalNumberOfUsedPixels;

            var stopWatch = new Stopwatch();
            _inv_SetControlPanelEnabledState(false);
            stopWatch.Start();
            var argsMatrixDetection = new nqZoneProcessing.AutoMatrixDetectionAsyncTaskArguments
            {
                DoLabelTopCorrection = DoLabelTopCorrection,
                DoLaneDetection = DoLaneDetection
            };

            // The detection arguments were captured above, before the request flags and
            // pendingLabelTopShift are cleared.
            labelTopCorrectionRequested = false;
            laneDetectionRequested = false;
            pendingLabelTopShift = false;
            HandleAutoMatrixDetectionResult(zoneProcessing.RunAutoMatrixDetection(argsMatrixDetection));
            InternalTrace.WriteLine("Zone processing required {0} ms", stopWatch.Elapsed.TotalMilliseconds);
        }

        private void StartAutoMatrixDetection()
        {
            var zoneProcessing = GD.Production.ZoneProcessing;
            if (!zoneProcessing.Enabled) return;

            // A label top correction is requested for each new reference unless a shift is already
            // pending. After a successful correction, pendingLabelTopShift is true until this
            // method runs again, so the reference that follows the shift does not trigger another
            // correction.
            if (GD.SystemSettings.ZoneProcessingConfiguration.AutoMatrixDetectionSettings.LabelTopCorrectionOnEachUnchangedNewReferenceImage && !pendingLabelTopShift)
            {
                labelTopCorrectionRequested = true;
            }

            GD.Settings.UserControlWindowScaleWidth = (float)pictureBox_ReferenceImage.Width / (float)GD.Settings.StripeWidthTotalNumberOfUsedPixels;

            var argsMatrixDetection = new nqZoneProcessing.AutoMatrixDetectionAsyncTaskArguments
            {
                DoLabelTopCorrection = DoLabelTopCorrection,
                DoLaneDetection = DoLaneDetection
            };

            labelTopCorrectionRequested = false;
            laneDetectionRequested = false;
            pendingLabelTopShift = false;
            _inv_SetControlPanelEnabledState(false);
            var task = zoneProcessing.RunAutoMatrixDetection(argsMatrixDetection);

            HandleAutoMatrixDetectionResult(task, true);
        }

        /// <summary>
        /// Coarse template generator, run on a worker thread. It returns null when an unconsumed
        /// result is still stored, so runs cannot overlap. It writes only into shadow buffers and
        /// returns flags saying which parts are ready.
        /// </summary>
        private nqTemplateGeneratorResult Thread_CoarseMainGenerateMinMaxImagesAndInspectionZones(int aThreadId, object obj)
        {
            int threadID = aThreadId;
            log.Info("New GenerateMinMaxImagesAndInspectionZones for coarse inspection thread with sequency ID {0} is started.", threadID);

            nqTemplateGeneratorResult values = new nqTemplateGeneratorResult();

            try
            {
                if (m_minMaxGenerationResult != null)
                {
                    log.Warn("More than one execution thread of Thread_CoraseMainGenerateMinMaxImagesAndInspectionZones started. This instance is terminated gracefully.");
                    return null;
                }

                var arg = (nqTemplateGeneratorInput)obj;

                bool calculateMinMaxTemplates = arg.CalculateMinMaxTemplates;
                bool calculateInspectionZonesTemplates = arg.CalculateInspectionZonesTemplates;
                LANEstruc[] lanes = arg.Lanes;

                values.testValues = new int[] { 3, 4 };

                if (calculateMinMaxTemplates == true)
                {
                    var minRefGrRGB = GD.Memory.MinRefGrRGBShadow;
                    var maxRefGrRGB = GD.Memory.MaxRefGrRGBShadow;
                    // Per-channel minimum and maximum images are computed from the reference clone
                    // on the inspection grid, widened by the light and color tolerances, and
                    // written into temporary buffers.
                    nqCalc.CalculateMinMaxOnCurrentBufferChannels(GD.Memory.mReferenceClone, GD.Memory.mMinRefGrRGBTmp, GD.Memory.mMaxRefGrRGBTmp,
                        GD.Settings.DefectInspectionSetting.GridX, GD.Settings.DefectInspectionSetting.GridY,
                        GD.Settings.LightInspectionSetting.LightToleranceRed, GD.Settings.LightInspectionSetting.LightToleranceGreen, GD.Settings.LightInspectionSetting.LightToleranceBlue,
                        true, GD.Settings.ColorInspectionSetting.ColorToleranceRed, GD.Settings.ColorInspectionSetting.ColorToleranceGreen, GD.Settings.ColorInspectionSetting.ColorToleranceBlue);

                    // Eroding the minimum and dilating the maximum lower and raise each value
                    // across its neighbourhood, so each pixel's accepted range also covers its
                    // neighbours' values.
                    nqMorph.ErodeRawRGBChannels(GD.Memory.mMinRefGrRGBTmp, minRefGrRGB);
                    nqMorph.DilateRawRGBChannels(GD.Memory.mMaxRefGrRGBTmp, maxRefGrRGB);

                    if (GD.Settings.GenerateDebugImages)
                    {
                        nqUtilities.SaveRGBBuffers(minRefGrRGB, nqDirectory.pathDebug, nqFile.MinRedFileName, nqFile.MinGreenFileName, nqFile.MinBlueFileName);
                        nqUtilities.SaveRGBBuffers(maxRefGrRGB, nqDirectory.pathDebug, nqFile.MaxRedFileName, nqFile.MaxGreenFileName, nqFile.MaxBlueFileName);
                    }

                    values.NewMinMaxReady = true;
                }

                if (calculateInspectionZonesTemplates == true)
                {
                    var zones = GD.Memory.InspectionZonesShadow;
                    var laneAreaValues = GD.Memory.LaneAreasShadow;

                    // We must use the expanded reference height to make sure that the background, whichs height depends on the repeat length,
                    // is visible in the inspection zones.
                    nqCalc.CalculateInspectionZones(zones, laneAreaValues, (GD.Memory.mMinRefGrRGBTmp).RowsInUse,
                        (GD.Memory.mMinRefGrRGBTmp).ColumnsInUse, m_RollSettings.ImagesPerLane, m_RollSettings.NumberOfLanes, GD.Settings.DefectInspectionSetting.GridX,
                        GD.Settings.UserControlWindowScaleWidth, lanes); //SCANQ-2481 Lane structure should be renewed with the inspection zones

                    // Zones are rotated to match a rotated live image.
                    if (GD.Settings.RotateLiveImage)
                        nqCalc.RotateInspectionZones(zones);

                    if (GD.Settings.GenerateDebugImages)
                    {
                        nqUtilities.SaveBuffer(zones, nqDirectory.pathDebug, nqFile.GetInspectionZonesFileName(GD.Production.RunCoarseInspection, GD.Production.RunFineInspection));
                    }

                    values.NewInspectionZonesReady = true;
                    // The lanes go back with the result so the lane structure is renewed together
                    // with the zones.
                    values.NewInspectionZonesLanes = lanes; //SCANQ-2481 Lane structure should be renewed with the inspection zones
                }

                return values;
            }
            catch (Exception e)
            {
                // On error the result is marked as failed but still returned. The exception
                // handling is posted to the current synchronization context together with the
                // thread name and ID.
                values.Failed = true;
                log.Error(e, "Thread_CoarseMainGenerateMinMaxImagesAndInspectionZones error");
                string threadName = Thread.CurrentThread.Name;
                SynchronizationContext.Current.Post((state) =>
                {
                    nqExceptionHandler.HandleExceptionWithID(threadName, e, threadID);
                }, null);
                return values;
            }
            finally
            {
                log.Info("New GenerateMinMaxImagesAndInspectionZones for coarse inspection thread with sequency ID {0} is finished.", threadID);
            }
        }

        /// <summary>
        /// Fine template generator, with the same duplicate guard and error path as the coarse one.
        /// The work is delegated to the fine inspection object, and the multiple-zone variant also
        /// takes the secondary and matrix inspection zones.
        /// </summary>
        private nqTemplateGeneratorResult Thread_FineMainGenerateMinMaxImagesAndInspectionZones(int aThreadId, object obj)
        {
            int threadID = aThreadId;
            log.Info("New GenerateMinMaxImagesAndInspectionZones for fine inspection thread with sequency ID {0} is started.", threadID);

            nqTemplateGeneratorResult values = new nqTemplateGeneratorResult();

            try
            {
                // Zones are never reinitialized from this path.
                bool reinitializeZones = false;

                if (m_minMaxGenerationResult != null)
                {
                    log.Warn("More than one execution thread of Thread_FineMainGenerateMinMaxImagesAndInspectionZones started. This instance is terminated gracefully.");
                    return null;
                }

                var arg = (nqTemplateGeneratorInput)obj;

                bool calculateMinMaxTemplates = arg.CalculateMinMaxTemplates;
                bool calculateInspectionZonesTemplates = arg.CalculateInspectionZonesTemplates;
                LANEstruc[] lanes = arg.Lanes;

                values.testValues = new int[] { 3, 4 };

                if (GD.SystemSettings.ZoneProcessingConfiguration.MultipleZoneProcessingEnabled)
                {
                    fineInspection.Signed_GenerateMinMaxImagesAndInspectionZonesMultipleZones(reinitializeZones, calculateMinMaxTemplates, calculateInspectionZonesTemplates,
                                GD.Settings.ExclusionRegions, GD.Settings.SecondaryInspectionZones, GD.Settings.MatrixInspectionZones, lanes, values);
                }
                else
                {
                    fineInspection.Signed_GenerateMinMaxImagesAndInspectionZones(reinitializeZones, calculateMinMaxTemplates, calculateInspectionZonesTemplates,
                                            GD.Settings.ExclusionRegions, lanes, values);
                }
                return values;
            }
            catch (Exception e)
            {
                values.Failed = true;
                log.Error(e, "Thread_FineMainGenerateMinMaxImagesAndInspectionZones error");
                string threadName = Thread.CurrentThread.Name;
                SynchronizationContext.Current.Post((state) =>
                {
                    nqExceptionHandler.HandleExceptionWithID(threadName, e, threadID);
                }, null);
                return values;
            }
            finally
            {
                log.Info("New GenerateMinMaxImagesAndInspectionZones for fine inspection thread with sequency ID {0} is finished.", threadID);
            }
        }

        /// <summary>
        /// Reads every pixel as a 32-bit value and returns true only if the low 24 bits of all
        /// pixels are zero, stopping at the first pixel that is not. Example: 0xFF000000 counts as
        /// empty, while 0x00000001 makes the result false. The buffer is locked for the scan.
        /// </summary>
        private unsafe bool CheckIfNothingToInspect(ExclusiveNativeBuffer inspectionZonesBuffer)
        {
            // SCANQ-1815 
            bool retVal = true;

            inspectionZonesBuffer.Lock();
            IntPtr pImage = inspectionZonesBuffer.MemoryPtr;
            uint* pPixelValues1 = (uint*)pImage.ToPointer();
            for (int y = 0; retVal && (y < inspectionZonesBuffer.Height); y++)
            {
                for (int x = 0; retVal && (x < inspectionZonesBuffer.Width); x++)
                {
                    retVal = ((*pPixelValues1) & 0x00FFFFFF) == 0; // SCANQ-1842 bugfix
                    pPixelValues1++;
                }
            }
            inspectionZonesBuffer.Unlock();
            return retVal;
        }

        private void DiscardReferenceImage(bool takeNewReference = false)
        {
            if (InvokeRequired)
            {
                Invoke((Action)(() =>
                {
                    DiscardReferenceImage(takeNewReference);
                }));
                return;
            }

            // A license check would still be necessary here, to avoid any default value problems, should it happen there is no license for
            // the pdf comparison feature. It could propably be avoided with some amount of refactoring as well.
            // SCANQ-3743 Avoid qmap deactivating when using wastemask win server
            if (((JalbeNix.ServiceRegistry.ServiceExtensions.Services[JalbeNix.ServiceRegistry.ServiceType.LicenseService] as JalbeNix.ServiceRegistry.ServiceContracts.ILicenseService).IsLicenseFeatureEnabled(Licenses.PdfComparison)))
            {
                if (PdfComparisonSettings.OpenComparisonAutomatically || !PdfComparisonSettings.InspectionWithoutComparison)
                {
                    DeactivateInspection(false, true);
                }
            }

            GD.Production.ReferenceImagePresent = false;
            GD.Production.ReferenceImageComparedAgainstPDF = false;

            GD.Production.ReplaceLiveViewByReferenceImage = false;
            // The reference flags and shadow buffers are cleared before any new reference is
            // taken, so no stale templates can be toggled in.
            GD.Memory.ResetShadowBuffers();

            // Sync correction is switched off only while inspection is not running.
            if (!GD.Production.InspectionEnabled)
                SetSyncCorrection(false);

            HandleBackgroundImage();

            nqShapeManager1.DeleteAllShapePanels();
            panel_HistogramZone.Visible = false;
            panel_RegistrationSampleZone.Visible = false;
            GD.SystemProvider.RaiseDiscardReferenceImageSequenceEvent();

            // Either requests a new reference immediately or resets both fine registration
            // precisions to -1.
            if (takeNewReference)
                RequestReferenceImage();
            else
            {
                GD.Production.LastFineRegistrationPrecision = -1;
                GD.Production.CurrentFineRegistrationPrecision = -1;
            }
        }

        private void DiscardReferenceImageSequence()
        {
            if (InvokeRequired)
            {
                Invoke((Action)(() =>
                {
                    DiscardReferenceImageSequence();
                }));
                return;
            }

            // Done under the sequence lock so that no reference image sequence is taken while its
            // counters and top lines are being reset.
            lock (takeNewReferenceImageSequenceLockObject)
            {
                IsLedCodeWithinLinesRecentlyFound = false;

                // The checkbox in Settings is determining whether a new reference image sequence must be taken during the first repeats continual
                GD.TCProduction.TakeNewReferenceImageSequence = GD.TCProduction.IsContinuousTakeNewReferenceImageSequence;

                // Then reset see if new sequence needs to be started
                GD.TCProduction.ResetReferenceImageSequenceLength();
                GD.TCProduction.ResetNumberOfReferenceImagesTakenSinceLastProgramReset();

                // Reset the sequence_StripedBitmapRingBufferSnapshot_TopLine to ensure
                // that the reference image will be taken continually from the live image if necessary
                sequence_StripedBitmapRingBufferSnapshot_TopLine_Repeat = 0;
                sequence_StripedBitmapRingBufferSnapshot_TopLine_LedCode = 0;
                sequence_RowsInUse = 0;
            }
        }

        private void OnMaskChanged()
        {
            // Only flags the zones for regeneration, and they are rebuilt later.
            generateInspectionZones = true;
        }

        /// <summary>
        /// Marks inspection as on and sets flags so the zones are regenerated and the defect
        /// buffers are cleared. The repeat, registration and lane controls are locked so the
        /// geometry cannot change during inspection.
        /// </summary>
        private void ActivateInspection(bool disableInspectionButton = false)
        {
            button_Inspection.Image = Resources.button_label_on;

            GD.Production.qDefects.SignalDurationTime_ms = GD.Settings.AlarmSignalDuration_ms;
            generateInspectionZones = true;

            GD.Production.InspectionEnabled = true;
            clearDefectBuffers = true;

            if (GD.Production.RunCoarseInspection)
            {
                _inv_WPFClearDefectImage();
                defectWindowWPF.Show();
            }

            panel_RepeatZone.Enabled = false;
            panel_RegistrationSampleZone.Enabled = false;
            LaneControlsSetEnabledState(false);

            // The dynamic roll map is restored unless the NoAutoHide command line argument is set.
            if (IsDynamicRollMap && dynamicRollMapWindow != null && !AuxiliaryFunctions.CommandLineParser.Arguments.Instance["NoAutoHide"].IsSet)
                dynamicRollMapWindow.VisualRestore();

            if (GD.Production.ShowGraphicalPlacementQueue && wpfDefectQueueWindow != null)
                wpfDefectQueueWindow.VisualRestore();

            // Distance monitoring starts with inspection, and its results window opens if any
            // measurement zones exist.
            DistanceMonitoring.Instance.Start();
            ShowMeasurementResults(drawMeasurementDataOnReferenceImage: true);
        }

        private void ShowMeasurementResults(bool drawMeasurementDataOnReferenceImage)
        {
            if (!DistanceMonitoring.Instance.Enabled)
                return;

            var measurementZones = GD.Settings.mMeasurementSettings.MeasurementZones;
            // The window opens only once, and only when at least one measurement zone is
            // configured.
            if (measurementResultsWindow.Visible || measurementZones == null || measurementZones.Count < 1) return;

            measurementResultsWindow.Enable(this);
            if (drawMeasurementDataOnReferenceImage)
                RefreshMeasurementData();
        }

        #endregion End of 'Private Methods'.
    }
}
