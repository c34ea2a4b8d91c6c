/*
 * Processes one repeat snapshot taken from the striped bitmap ring buffer and reports whether it
 * showed an inspection defect, a measurement defect, both or neither. The snapshot is registered
 * in X and Y, first by histogram and then optionally by fast NCC fine registration; when the
 * repeat falls in a stripe correction area, all of that shifting is undone. With the registered
 * snapshot the method may take a new reference image, collect a traversing camera reference
 * sequence, start a background template generation thread, feed reference averaging, run coarse or
 * fine inspection plus distance measurement, and refresh the live view at the end of each live
 * view group. Form fields such as emergencyErrorCounter, generateMinMaxImages, showNewReference
 * and minMaxZoneCreationRunning carry state from one call to the next. Because of that, repeats
 * are expected to arrive one call at a time and in order.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JalbeNix.ServiceRegistry.ServiceContracts;
using Brilato.Core;
using Brilato.Core.Services.QLinkConnect;
using AuxiliaryFunctions;
using System.Drawing;
using AuxiliaryFunctions;
using TubeSpeedAlgorithms;
using TubeHardware;
using Brilato.Core.Film;
using System.Diagnostics;
using TubeSystem.Objects.Bookmarks;
using TubeUtilities;
using System.Windows.Forms;
using TubeSystem.Objects.Orders;
using TubeSystem;
using System.Windows.Threading;
using Native;

namespace TubeScan
{
    public partial class TubeScanMain : Form, nqIHardwareInfo
    {
        /// <summary>
        /// Bit flags, so one repeat can report both kinds of defect: InspectionDefect |
        /// MeasurementDefect is 3, the same value as AllDefects.
        /// </summary>
        [Flags]
        enum InspectionDefectType
        {
            NoDefect          = 0,
            InspectionDefect  = 1,
            MeasurementDefect = 2,
            AllDefects        = InspectionDefect | MeasurementDefect
        }

        /// <summary>
        /// Shifts stripedBitmapRingBufferSnapshot in place, and later steps read it in that shifted
        /// position. aIsInStripeCorrectionArea reports whether either of the two correction ranges
        /// (indices 0 and 1 of the start and end arrays) covers this repeat. The returned flags
        /// combine the coarse or fine inspection result with the distance measurement result.
        /// </summary>
        InspectionDefectType ProcessStripedBitmapRingBufferSnapshot(int repeatCounterTotal, long processedLines, ExclusiveNativeSnapshootBuffer stripedBitmapRingBufferSnapshot, int indexOfCurrentRepeatInLiveView, int numberOfRepeatsToShowInLiveView, nqBlobFilter[] blobFilters, long[] aStripeCorrectionAreaStart, long[] aStripeCorrectionAreaEnd, out bool aIsInStripeCorrectionArea, bool isSkippable, TubeRecorder.DefectFile.LaneDefectSizeClassification sizes)
        {
            GenerateMinMaxImagesAndInspectionZonesThreadStop();
            // Read once here and used only in the registration condition below.
            var autoMatrixDetectionEnabled = GD.Production.ZoneProcessing.AutoMatrixDetectionEnabled;
            // Frame time is the tick difference between two consecutive calls. On the very first
            // call lastGuiFrameTime is still 0, so only the timestamp is stored.
            long t4 = Stopwatch.GetTimestamp();
            if(lastGuiFrameTime > 0)
            {
                GD.Statistic.RegisterGuiFrameTime(t4 - lastGuiFrameTime);
            }
            lastGuiFrameTime = t4;
            GD.Production.MachineStopped = false;

            // Pending inspection zones are consumed once: the flag is cleared before the bookmarks
            // are written, so later calls don't repeat them.
            if (NewInspectionZonesReady)
            {
                // Lanes fall back to the current settings when none were handed over with the new
                // zones.
                if (NewInspectionZonesLanes == null)
                    NewInspectionZonesLanes = GD.Settings.Lanes;

                NewInspectionZonesReady = false;

                if (NewInspectionZonesLanes != null)
                {
                    // Bookmarks use 1-based lane ids, so lane index 0 becomes lane 1.
                    // NewInspectionZonesLanes needs at least m_RollSettings.NumberOfLanes entries.
                    for (var laneID = 0; laneID < m_RollSettings.NumberOfLanes; laneID++)
                    {
                        var newLaneId  = laneID + 1;

                        m_DefectFileService.AddLaneInspectionBookmark(newLaneId, NewInspectionZonesLanes[laneID].enabled);
                    }
                }
            }

            // A template request also schedules min/max and inspection zone regeneration. That
            // generation starts further down only if inspection runs and inspectionZoneIsSafe
            // holds.
            if (createNewReferenceTemplateImages)
            {
                createNewReferenceTemplateImages = false;
                CreateNewReferenceTemplateImages();
                generateMinMaxImages = true;
                generateInspectionZones = true;
            }

            // Stays false when the Winter/White check below already places the repeat in a
            // correction area, because registration and the Yellow check are then skipped.
            bool isInStripeCorrectionArea_Yellow = false;
        //=== Winter/White detection ===
            bool isInStripeCorrectionArea_WinterWhite = IsInStripeCorrectionArea(processedLines, stripedBitmapRingBufferSnapshot, aStripeCorrectionAreaStart[0], aStripeCorrectionAreaEnd[0], GD.Production.RegistrationXY.RegY)
                                                     || IsInStripeCorrectionArea(processedLines, stripedBitmapRingBufferSnapshot, aStripeCorrectionAreaStart[1], aStripeCorrectionAreaEnd[1], GD.Production.RegistrationXY.RegY)
                                                        ;
        //==============================
            sRegistration lSyncAlgoRegChange = sRegistration.Zero;

            // The registration from before this call is kept so it can be restored when the repeat
            // turns out to lie in a stripe correction area.
            int origX = GD.Production.RegistrationXY.RegX;
            int origY = GD.Production.RegistrationXY.RegY;

            // Sums every Shift applied to the snapshot during this call. Shifting by its negative
            // returns the snapshot to where it started.
            int stripInternalOrigY = 0;

            // Registration runs when sync correction is enabled. It also runs when a new reference
            // is pending after the very first reference was taken, provided auto matrix detection
            // is off or a label top shift is pending. In every other case RegistrationXY is reset
            // to zero.
            if (!isInStripeCorrectionArea_WinterWhite)
            {
        //=== Yellow/White detection and Automatic Registration ===
                if (GD.Production.SyncCorrectionEnabled
                    || (veryFirstReferenceImageHasBeenTaken && GD.Production.TakeNewReference && (!autoMatrixDetectionEnabled || pendingLabelTopShift)))
                {
                    t4 = Stopwatch.GetTimestamp();
                    // A precision above 0.85 from the last fine registration marks the histogram
                    // result as possibly wrong. Without fine tuning, true is always passed to the
                    // histogram method instead.
                    bool mayBeWrong = (GD.Production.LastFineRegistrationPrecision > 0.85);
                    // Also fills the actual, reference and second-difference histogram arrays in
                    // GD.Production. HistogramActXData is later handed to waste detection.
                    var regChange = nqCalc.CalculateHistogramForSnapshootLong4(GD.Settings.EnableRegistrationFineTuning ? mayBeWrong : true, stripedBitmapRingBufferSnapshot, GD.Settings.HistogramX, GD.Settings.HistogramW, GD.Settings.HistogramUseSquaresForX, GD.Settings.HistogramUseSquaresForY,
                        GD.Settings.CameraRepeatHeightCorrected_lines, 255, GD.Settings.WebMovementXMax, speedAboveZeroSpeedThreshold, GD.Production.HistogramActXData, GD.Production.HistogramRefXData, GD.Production.HistogramActYData, GD.Production.HistogramRefYData, GD.Production.HistogramDif2XData, GD.Production.HistogramDif2YData,
                        GD.Production.NumberOfVisibleExtraLinesBeforeAndAfterRepeat);

                    // A disabled axis zeroes its component, so no shift happens on that axis.
                    if (GD.Settings.DisableXSynchronisation)
                        regChange.RegX = 0;
                    if (GD.Settings.DisableYSynchronisation)
                        regChange.RegY = 0;

                    long t5 = Stopwatch.GetTimestamp();
                    GD.Statistic.RegisterRegistrationHistogramMethodTime(t5 - t4);

                    // The histogram result replaces the registration outright; it is not added to
                    // the previous value.
                    GD.Production.RegistrationXY = regChange;

                    var repeatHeight = GD.Production.DynRepeatHeight.LastAcceptedValue;

                    // Rejects Y jumps larger than 90 % of the last accepted repeat height.
                    // Example: repeat height 1000 and RegY 950 exceeds 900, so RegY becomes 0 and
                    // the shift below moves nothing.
                    if (mayBeWrong && Math.Abs(regChange.RegY) > 0.9 * repeatHeight)
                    {
                        GD.Production.RegistrationXY.RegY = 0;
                    }
                    stripedBitmapRingBufferSnapshot.Shift(GD.Production.RegistrationXY.RegY);
                    stripInternalOrigY += GD.Production.RegistrationXY.RegY;

            //=== Fast fine registration ===
                    if (GD.Settings.EnableRegistrationFineTuning)
                    {
                        long t7 = Stopwatch.GetTimestamp();

                        // Returns the fine precision and writes the extra X/Y change, measured
                        // relative to the histogram RegX, into lSyncAlgoRegChange.
                        GD.Production.CurrentFineRegistrationPrecision = fastNCCRegistration(stripedBitmapRingBufferSnapshot, GD.Settings.DisableXSynchronisation, GD.Settings.DisableYSynchronisation, GD.Production.RegistrationXY.RegX, out lSyncAlgoRegChange.RegX, out lSyncAlgoRegChange.RegY);
                        long t9 = Stopwatch.GetTimestamp();
                        GD.Statistic.RegisterRegistrationNCCMethodTime(t9 - t7);
                        // The X refinement is added before the precision check. The low-precision
                        // branch then overwrites RegX with LastGoodRegistration.RegX.
                        GD.Production.RegistrationXY.RegX += lSyncAlgoRegChange.RegX;
                        // Only fine precision above 0.85 accepts the Y refinement. Otherwise the
                        // histogram Y shift is reversed, leaving stripInternalOrigY back at 0, and
                        // Y registration is cleared.
                        if (GD.Production.CurrentFineRegistrationPrecision > 0.85)
                        {
                            stripedBitmapRingBufferSnapshot.Shift(lSyncAlgoRegChange.RegY);

                            stripInternalOrigY += lSyncAlgoRegChange.RegY;

                            GD.Production.RegistrationXY.RegY += lSyncAlgoRegChange.RegY;
                        }
                        else
                        {
                            stripedBitmapRingBufferSnapshot.Shift(-GD.Production.RegistrationXY.RegY);
                            stripInternalOrigY -= GD.Production.RegistrationXY.RegY;

                            GD.Production.RegistrationXY.RegY = 0;

                            GD.Production.RegistrationXY.RegX = GD.Production.LastGoodRegistration.RegX;
                        }

                        // Waste detection gets the fine precision as its quality value and a
                        // histogram span of two corrected repeat heights.
                        wasteRemovalService.DetectWaste(processedLines, GD.Production.CurrentFineRegistrationPrecision, GD.Production.HistogramActXData, 2 * GD.Settings.CameraRepeatHeightCorrected_lines);
                    }
            //==============================
                    else
                    {
                        // Without fine tuning the quality passed is binary: 0 when the histogram
                        // result may be wrong, 1 otherwise.
                        wasteRemovalService.DetectWaste(processedLines, GD.Production.RegistrationXY.MayBeWrong ? 0 : 1, GD.Production.HistogramActXData, 2 * GD.Settings.CameraRepeatHeightCorrected_lines);
                    }
                } //if GD.Production.SyncCorrectionEnabled
                else
                {
                    // Without registration this repeat uses zero offsets, not the previous ones.
                    GD.Production.RegistrationXY = sRegistration.Zero;
                }
        //==============================
                isInStripeCorrectionArea_Yellow = IsInStripeCorrectionArea(processedLines, stripedBitmapRingBufferSnapshot, aStripeCorrectionAreaStart[0], aStripeCorrectionAreaEnd[0], GD.Production.RegistrationXY.RegY) ||
                    IsInStripeCorrectionArea(processedLines, stripedBitmapRingBufferSnapshot, aStripeCorrectionAreaStart[1], aStripeCorrectionAreaEnd[1], GD.Production.RegistrationXY.RegY)
                    ;
        //==============================
            }
        //==============================
            aIsInStripeCorrectionArea = (isInStripeCorrectionArea_WinterWhite || isInStripeCorrectionArea_Yellow);

            // Entering a correction area after an emergency error sets the counter to 3. Outside
            // the areas it drops by one per repeat. With the rule below, the first repeat after
            // the area (counter 2) is excluded. The second (counter 1) is inspected only if Y sync
            // isn't flagged MayBeWrong, and the third (counter 0) is inspected.
            if(aIsInStripeCorrectionArea && emergencyErrorDuringStripeCorrection)
                // Early Trigger for Error-Handling
                emergencyErrorCounter = 3;
            else if(!aIsInStripeCorrectionArea && emergencyErrorCounter>0)
            {
                    emergencyErrorCounter--;
            }

            // Inside a correction area the repeat keeps the registration it had on entry, and the
            // snapshot returns to its unshifted position. The fine Y change is zeroed so the
            // registration text does not show it.
            if (aIsInStripeCorrectionArea)
            {
                GD.Production.RegistrationXY.RegX = origX;
                GD.Production.RegistrationXY.RegY = origY;
                stripedBitmapRingBufferSnapshot.Shift(-stripInternalOrigY);
                lSyncAlgoRegChange.RegY = 0;
            }

            if (GD.Production.RegistrationXY.MayBeWrong)
            {
                log.Trace("MAY BE WRONG Y-SYNC.");
            }


            // Inspection zones are used only outside correction areas and with
            // emergencyErrorCounter 0, or with 1 when Y sync is not MayBeWrong.
            bool inspectionZoneIsSafe = !aIsInStripeCorrectionArea && (emergencyErrorCounter < 2 && (emergencyErrorCounter != 1 || !GD.Production.RegistrationXY.MayBeWrong));

            // Make sure, that once a stripe gets proccessed via this "Good Path", everything is well with its Y-sync
            if (inspectionZoneIsSafe)
            {
                // The emergency handler is stopped with the current repeat number each time a
                // repeat passes this check.
                m_EmergencyErrorHandler.Stop(repeatCounterTotal);
            }

            if (GD.Production.MakeFilm)
            {
                var filmMaker = FilmMaker.Instance;
                // Recording continues only while Record keeps returning true; once it returns
                // false, MakeFilm is off and the next call stops the recorder.
                GD.Production.MakeFilm = filmMaker.Record(GD.Memory.StripedBitmapRingBuffer, stripedBitmapRingBufferSnapshot);
            }
            else
            {
                FilmMaker.Instance.Stop();
            }

            bool newReferenceHasBeenTaken = false;
            // A new reference is taken only when requested, when inspectionZoneIsSafe holds, and
            // while no template generation thread is running, so the thread's source data is not
            // replaced underneath it.
            if (GD.Production.TakeNewReference & inspectionZoneIsSafe && !minMaxZoneCreationRunning)
            {
                try
                {
                    // Averaging restarts from the new reference.
                    mAveragingMinMaxCreator.Reset(true);
                    GD.Production.TakeNewReference = false;

                    newReferenceHasBeenTaken = true;

                    // The repeat number of the previous reference is kept before Update replaces
                    // it, but only once a first reference exists.
                    if (veryFirstReferenceImageHasBeenTaken)
                    {
                        lastRepeatNumberOfReferenceImageSinceLastProgramReset = GD.Production.ReferenceRepeat.ReferenceRepeatNumbers.RepeatNumberOfReferenceImageSinceLastProgramReset;
                    }

                    GD.Production.ReferenceRepeat.Update();

                    // The reference is filled from the registered snapshot at CameraRepeatY, using
                    // RepeatsInReferenceImage repeats, the invisible extra lines and the used
                    // stripe width.
                    TubeSystem.nqUtilities.CopyBufferNTimesLength(stripedBitmapRingBufferSnapshot, GD.Memory.mReference, GD.SystemSettings.RepeatsInReferenceImage, GD.Production.CameraRepeatY, GD.Production.NumberOfInvisibleExtraLinesBeforeAndAfterRepeat, GD.Settings.StripeWidthTotalNumberOfUsedPixels);

                    stripedBitmapRingBufferSnapshot.Shift(GD.Production.CameraRepeatY);

                    // The debug image spans from the invisible extra lines before the repeat to
                    // RepeatsInReferenceImage times the used rows plus those extra lines.
                    if (GD.Settings.GenerateDebugImages)
                        TubeSystem.nqUtilities.SaveBuffer(GD.Memory.mReference, nqDirectory.pathDebug, nqFile.ReferenceFileName, -GD.Production.NumberOfInvisibleExtraLinesBeforeAndAfterRepeat, GD.SystemSettings.RepeatsInReferenceImage * GD.Memory.mReference.RowsInUse + GD.Production.NumberOfInvisibleExtraLinesBeforeAndAfterRepeat);

                    // The repeat zone location is reset unless a label top shift is pending.
                    ResetRepeatZoneLocation(!pendingLabelTopShift);




                    // Keeps the sample zone inside the image: X at most 64 pixels before the right
                    // edge of the used width, Y at most 21 lines before the corrected repeat
                    // height. Example: with 4096 used pixels, X is limited to 0..4032.
                    GD.Settings.RegistrationSampleZoneX = AuxiliaryFunctions.AuxMath.LimitValue(GD.Settings.RegistrationSampleZoneX, 0, GD.Settings.StripeWidthTotalNumberOfUsedPixels - 64);
                    GD.Settings.RegistrationSampleZoneY = AuxiliaryFunctions.AuxMath.LimitValue(GD.Settings.RegistrationSampleZoneY, 0, GD.Settings.CameraRepeatHeightCorrected_lines - 21);

                    // The new reference is taken at the current position, so Y registration
                    // restarts from 0.
                    GD.Production.RegistrationXY.RegY = 0;

                    CalculateReferenceImageScaling();

                    CreateNewReferenceTemplateImages();

                    // camera is only allowed to be visible in the image after a new reference image was taken.
                    veryFirstReferenceImageHasBeenTaken = true;

                    // |= keeps an earlier lane detection request alive even when the license check
                    // returns false.
                    laneDetectionRequested |= s_licenseService.IsLicenseFeatureEnabled(Licenses.LaneDetection);
                    StartAutoMatrixDetection();

                    // Both template flags trigger regeneration further down, and showNewReference
                    // pushes the new reference to the UI unless matrix detection is still pending.
                    showNewReference = true;
                    GD.Production.ReferenceImagePresent = true;
                    GD.Production.SimulationXOffset = 0;
                    referenceImageExceptionCounter = 0;
                    generateMinMaxImages = true;
                    generateInspectionZones = true;

                    m_DefectFileService.AddBookmark(CustomizableBookmarkFactory.Create(CustomizableBookmarkType.ChangedTake, repeatCounterTotal));

                    CheckReferenceHistogramForRewinder();
                }
                catch (Exception exception)
                {
                    // Failures are retried by re-requesting the reference on a later repeat.
                    // Attempts 1 to 3 are logged, and the fourth consecutive failure rethrows. A
                    // successful take resets the counter to 0.
                    referenceImageExceptionCounter++;
                    if (referenceImageExceptionCounter > 3)
                    {
                        throw;
                    }

                    log.Warn(exception, "Error while taking reference image");

                    newReferenceHasBeenTaken = false;
                    GD.Production.TakeNewReference = true;
                }
            }

            // Filled by IsLedCodeWithinLines. Stored below as the LED code top line of the first
            // sequence image.
            int latestIndex = -1;

            // detect led codes within sequence if not yet found in the last repeat and still in the same sequence
            if (!IsLedCodeWithinLinesRecentlyFound && GD.TCProduction.TakeNewReferenceImageSequence && !newReferenceHasBeenTaken)
            {
                // The search window starts at the processed line count plus the repeat offset and
                // Y registration, and spans one rounded repeat height.
                long startLine = GD.Statistic.ProcessedLines + GD.Production.CameraRepeatY + GD.Production.RegistrationXY.RegY;
                var range = (int)Math.Round(GD.Production.DynRepeatHeight.LastAcceptedValue);
                
                IsLedCodeWithinLinesRecentlyFound = TubeTraverse.nqTraversingCameraCode.Instance.IsLedCodeWithinLines(GD.TCProduction.TriggerAbsolutePositions_lines, startLine, range, GD.Settings.CameraStripeHeight_lines, ref latestIndex);
            }

            // Collects one image per label for the traversing camera. Example with 4 labels:
            // lengths 0 to 3 are added, and length 3 is the last image. The last image skips the
            // rounded corrected distance between images; every other image skips one corrected
            // repeat height.
            if (GD.TCProduction.TakeNewReferenceImageSequence && !newReferenceHasBeenTaken && IsLedCodeWithinLinesRecentlyFound)
            {
                // First image in sequence - save TopLine positions
                if (GD.TCProduction.CurrentReferenceImageSequenceLength == 0)
                {
                    sequence_StripedBitmapRingBufferSnapshot_TopLine_Repeat = ((ExclusiveNativeBuffer)stripedBitmapRingBufferSnapshot).TopLine;
                    sequence_StripedBitmapRingBufferSnapshot_TopLine_LedCode = latestIndex;
                }

                bool addedAsFirstImage = (GD.TCProduction.CurrentReferenceImageSequenceLength == 0);
                bool addedAsLastImage = (GD.TCProduction.CurrentReferenceImageSequenceLength >= (int)GD.Settings.TraversingCamera_NumberOfLabelsOnCylinder - 1);
                int numberOfLinesToSkip = addedAsLastImage ? GD.Settings.TraversingCamera_CorrectedDistanceBetweenImages_StripeCameraLinesRounded : GD.Settings.CameraRepeatHeightCorrected_lines;
                TubeSystem.nqUtilities.AppendBufferContinuousSkip(addedAsFirstImage, addedAsLastImage, numberOfLinesToSkip, ref sequence_RowsInUse);

                // After the increment, reaching the label count completes the sequence. The ready
                // event then carries true, and the length is reset for the next sequence.
                GD.TCProduction.IncrementReferenceImageSequenceLength();
                if (GD.TCProduction.CurrentReferenceImageSequenceLength >= (int)GD.Settings.TraversingCamera_NumberOfLabelsOnCylinder)
                {
                    // In continuous mode the trigger positions and the sequence request are kept,
                    // so a new sequence starts right away.
                    if (!GD.TCProduction.IsContinuousTakeNewReferenceImageSequence)
                    {
                        GD.TCProduction.TriggerAbsolutePositions_lines.Clear();
                    }
                    // Forces a fresh LED code search before the next image is added.
                    IsLedCodeWithinLinesRecentlyFound = false;
                    GD.SystemProvider.TraversingCamera.RaiseImageSequenceReadyEvent(GD.Memory.mReferenceImageSequence, GD.TCProduction.CurrentReferenceImageSequenceLength, (int)GD.Settings.TraversingCamera_NumberOfLabelsOnCylinder, true,
                                                                                GD.Memory.StripedBitmapRingBuffer, (int)sequence_StripedBitmapRingBufferSnapshot_TopLine_Repeat, sequence_StripedBitmapRingBufferSnapshot_TopLine_LedCode, sequence_RowsInUse,
                                                                                GD.Settings.StripeWidthTotalNumberOfUsedPixels
                                                                                );
                    if (!GD.TCProduction.IsContinuousTakeNewReferenceImageSequence)
                    {
                        GD.TCProduction.TakeNewReferenceImageSequence = false;
                    }
                    GD.TCProduction.ResetReferenceImageSequenceLength();
                }
                else
                {
                    GD.SystemProvider.TraversingCamera.RaiseImageSequenceReadyEvent(GD.Memory.mReferenceImageSequence, GD.TCProduction.CurrentReferenceImageSequenceLength, (int)GD.Settings.TraversingCamera_NumberOfLabelsOnCylinder, false,
                                                                                GD.Memory.StripedBitmapRingBuffer, (int)sequence_StripedBitmapRingBufferSnapshot_TopLine_Repeat, sequence_StripedBitmapRingBufferSnapshot_TopLine_LedCode, sequence_RowsInUse,
                                                                                GD.Settings.StripeWidthTotalNumberOfUsedPixels
                                                                                );
                }
            }

            nqZoneProcessing.AutoMatrixDetectionAsyncTaskResult asyncResult = default(nqZoneProcessing.AutoMatrixDetectionAsyncTaskResult);
            // While auto matrix detection is still pending, the new reference is not shown. The
            // finished result is handled as soon as the check reports nothing pending.
            if (GD.Production.ZoneProcessing.CheckIfAutoMatrixDetectionIsPending(ref asyncResult))
            {
                // Prevent newly baked Templates from being passed to UI, before the Async Task is done.
                showNewReference = false;
            }
            else
            {
                HandleAutoMatrixDetectionResult(asyncResult, true);
            }

            if (showNewReference)
            {
                // The flag is cleared even when a label top shift suppresses the display, so the
                // reference is not shown later.
                showNewReference = false;
                if (!pendingLabelTopShift)
                {
                    _inv_ShowNewReference();
                }
            }

            _inv_UpdateRegistrationText(GD.Production.RegistrationXY, lSyncAlgoRegChange, GD.Production.CurrentFineRegistrationPrecision);

            // All defect result planes and the zoom buffer are cleared together on request.
            if (clearDefectBuffers)
            {
                GD.Memory.mDefectResult.R.Clear();
                GD.Memory.mDefectResult.G.Clear();
                GD.Memory.mDefectResult.B.Clear();

                GD.Memory.mDefectResult.Gray.Clear();
                GD.Memory.mDefectResult.Green.Clear();
                GD.Memory.mDefectResult.mGray.Clear();

                GD.Memory.mDefectResultZoom.Clear();
                clearDefectBuffers = false;
            }

            // Template generation starts only when inspection runs and inspectionZoneIsSafe holds.
            // Clearing the request flags and setting minMaxZoneCreationRunning ensures only one
            // thread is started and blocks new references meanwhile.
            if ((GD.Production.RunCoarseInspection || GD.Production.RunFineInspection) & inspectionZoneIsSafe)
            {
                if (generateMinMaxImages || generateInspectionZones)
                {
                    var input = new nqTemplateGeneratorInput
                    {
                        CalculateMinMaxTemplates = generateMinMaxImages,
                        CalculateInspectionZonesTemplates = generateInspectionZones,
                        Lanes = GD.Settings.GetDeepLanesCopy()
                    };

                    generateMinMaxImages = false;
                    generateInspectionZones = false;
                    minMaxZoneCreationRunning = true;

                    // Controls are disabled while the generation thread works.
                    DisableControls();

                    // Protect mReference, which is currently used by automatic matrix detection
                    ExclusiveNativeBuffer.CloneData(GD.Memory.mReference, GD.Memory.mReferenceClone);

                    nqBaseThread thread;
                    // Coarse inspection takes precedence: the fine thread is created only when
                    // coarse inspection is off. Both threads report through
                    // StoreGenerateMinMaxImagesAndInspectionZonesThreadResult.
                    if (GD.Production.RunCoarseInspection)
                    {
                        // CoarseInspection
                        thread = nqCoarseInspectionGenerateMinMaxImagesAndInspectionZonesThreadFactory.Instance.CreateThread<nqTemplateGeneratorResult>(
                                                                                                Thread_CoarseMainGenerateMinMaxImagesAndInspectionZones,
                                                                                                input,
                                                                                                StoreGenerateMinMaxImagesAndInspectionZonesThreadResult);
                    }
                    else
                    {
                        thread = nqFineInspectionGenerateMinMaxImagesAndInspectionZonesThreadFactory.Instance.CreateThread<nqTemplateGeneratorResult>(
                                                                                                Thread_FineMainGenerateMinMaxImagesAndInspectionZones,
                                                                                                input,
                                                                                                StoreGenerateMinMaxImagesAndInspectionZonesThreadResult);
                    }

                    thread.Start();
                }
            }

            var defectType = InspectionDefectType.NoDefect;

            // && binds tighter than ||, so emergencyErrorCounter > 0 forces a reset even when
            // AutoDiscardReferenceRepeat is off. Otherwise a reset needs
            // AutoDiscardReferenceRepeat plus either a speed below 1/60 m/s (1 m/min) or low fine
            // precision. Low fine precision means at or below the averaging threshold, with Y sync
            // and fine tuning on.
            var doResetAveraging = mAveragingSettings.AutoDiscardReferenceRepeat &&
                                    (GD.Statistic.AverageMachineSpeed_m_per_sec < 1.0 / 60.0 ||
                                     !GD.Settings.DisableYSynchronisation && GD.Settings.EnableRegistrationFineTuning && mAveragingSettings.RegistrationPrecision > 0 &&
                                     GD.Production.CurrentFineRegistrationPrecision <= mAveragingSettings.RegistrationPrecision)
                                    || emergencyErrorCounter > 0;

            // Averaging is discarded on any excluded repeat, right after a reference was taken, or
            // when the reset rule above applies.
            if (!inspectionZoneIsSafe 
                || (!GD.Production.TakeNewReference & newReferenceHasBeenTaken) 
                || doResetAveraging)
            {
                mAveragingMinMaxCreator.Reset(false);
            }

            // While averaging is not Ready, each usable repeat is added to it. The AddImage result
            // decides whether this repeat still counts for inspection.
            if (inspectionZoneIsSafe && !mAveragingMinMaxCreator.Ready &&
                GD.Production.InspectionEnabled && GD.Production.RunFineInspection &&
                mAveragingSettings.Active)
            {
                if (doResetAveraging)
                {
                    inspectionZoneIsSafe = false;
                }
                else
                {
                    inspectionZoneIsSafe = mAveragingMinMaxCreator.AddImage(stripedBitmapRingBufferSnapshot, new Point(GD.Production.RegistrationXY.RegX, 0));
                    if (inspectionZoneIsSafe)
                    {
                        // Invoke runs the overlay update on the UI thread and waits for it before
                        // processing continues.
                        Invoke(new Action(() =>
                                                {
                                                    UpdateAveragingOverlay();
                                                }));
                    }
                }
            }

            // Covers the first ResumeAfterStart_repeats repeats after a machine start. Example:
            // with 5, counts 0 to 4 poll slowly and skip inspection.
            var slowPolling = GD.Production.NumberOfRepeatsSinceLastMachineStart >= 0 &&
                              GD.Production.NumberOfRepeatsSinceLastMachineStart < GD.Settings.ResumeAfterStart_repeats;

            // Fires when the count reaches ResumeAfterStart_repeats, unless that count equals
            // repeatCounterTotal. The increment at the end moves the count past this value, so it
            // matches once per start.
            if(GD.Production.NumberOfRepeatsSinceLastMachineStart == GD.Settings.ResumeAfterStart_repeats && GD.Production.NumberOfRepeatsSinceLastMachineStart != repeatCounterTotal)
            {
                // The stop bookmark is consumed here, so its date is attached to a single start
                // bookmark.
                var previousStop = m_LastStopBookmark;
                m_LastStopBookmark = null;

                var bm = CustomizableBookmarkFactory.Create(CustomizableBookmarkType.MachineStart, repeatCounterTotal) as BookmarkMachineStart;

                if (previousStop != null)
                {
                    bm.PreviousStop = previousStop.CreationDate;
                }

                m_DefectFileService.AddBookmark(bm);
            }

            // Inspection also waits for the generated templates and for the slow polling phase to
            // end.
            if (inspectionZoneIsSafe && (!MinMaxAndInspectionZonesBuffersReady || slowPolling))
            {
                inspectionZoneIsSafe = false;
            }

            // HandleInspectionOnOff receives the final decision on whether this repeat is
            // inspected.
            HandleInspectionOnOff(inspectionZoneIsSafe && GD.Production.InspectionEnabled);

            if (inspectionZoneIsSafe && GD.Production.InspectionEnabled)
            {
                m_CanEnqueueDistanceMonitoringSignal = true;

                var start = Stopwatch.GetTimestamp();
                // Coarse inspection takes precedence; fine inspection runs only when coarse is
                // off. Both are skipped by DebugDisableInspection.
                if (GD.Production.RunCoarseInspection && ! m_IDistanceMonitoringConfiguration.DebugDisableInspection)
                {
                    if (CoarseInspection(repeatCounterTotal, processedLines, stripedBitmapRingBufferSnapshot, indexOfCurrentRepeatInLiveView,
                                GD.Production.RegistrationXY.RegX,
                                GD.Production.RegistrationXY.RegY,
                                GD.Production.CurrentFineRegistrationPrecision,
                                false, isSkippable, sizes))// To use defect overlay for Grayscale -> false
                        defectType |= InspectionDefectType.InspectionDefect;
                }
                else if(GD.Production.RunFineInspection && !m_IDistanceMonitoringConfiguration.DebugDisableInspection)
                {
                    // Profiles are reset so the timing ticks registered below cover only this
                    // repeat.
                    profileMM.Reset();
                    profileDD.Reset();

                    if (FineInspection(repeatCounterTotal, processedLines, stripedBitmapRingBufferSnapshot,
                                GD.Production.RegistrationXY.RegX,
                                GD.Production.RegistrationXY.RegY,
                                GD.Production.CurrentFineRegistrationPrecision,
                                blobFilters, false, profileMM, profileDD, true, sizes))// To use defect overlay for Grayscale -> false
                        defectType |= InspectionDefectType.InspectionDefect;

                    if (GD.SystemSettings.WasteConfiguration.AutoWasteMode)
                    {
                        var autoWasteResult = GD.Production.WasteOperationControl.ProcessStates(GD.SystemSettings.WasteConfiguration.ActivationCount,
                                                                                            GD.SystemSettings.WasteConfiguration.SampleDistance,
                                                                                            GD.SystemSettings.WasteConfiguration.StoreSamples, laneMask, m_RollSettings.NumberOfLanes);

                        // When both RequestApply and RequestRemove are set, RequestRemove wins and
                        // the notification switches waste off.
                        if ((autoWasteResult & (WasteState.RequestApply | WasteState.RequestRemove)) != 0)
                        {
                            var notificationType = ConnectNotificationType.Waste_SwitchOn;
                            if ((autoWasteResult & WasteState.RequestRemove) != 0)
                            {
                                notificationType = ConnectNotificationType.Waste_SwitchOff;
                            }
                            // Notifications go out only in workflow mode during production. The
                            // notifier application is started through the async event queue.
                            if (GD.Production.RunWorkflow && GD.Production.State.IsInProduction)
                            {
                                var notification = new ConnectNotification(notificationType, GD.Production.CurrentRollTicket, GD.Production.OrderManagement.Current);

                                var queueService = JalbeNix.ServiceRegistry.ServiceExtensions.Services[JalbeNix.ServiceRegistry.ServiceType.AsyncEventQueue] as IAsyncEventQueueService;
                                // A missing queue service or a rejected Enqueue only logs; the
                                // waste state is not rolled back.
                                if (queueService == null || !queueService.Enqueue(() => TubeSystem.nqUtilities.StartApplication(GD.SystemSettings.ApplicationPaths.AutoWasteNotifier, notification.ToString()))
                                    )
                                {
                                    log.Info("Couldn't enqueue AutoWaste Event.");
                                }
                            }
                        }
                    }

                    // Read once so the statistics condition and the log condition below agree.
                    var logFiTimingsNow = DoLogFITimingsNow;
                    if (settingsWindow.FITimingUpdateable || logFiTimingsNow)
                    {
                        GD.StatisticFI.RegisterTimeTicks(fiStatisticEntry.MinMaxInspection_Total,  profileMM.TicksSum);
                        GD.StatisticFI.RegisterTimeTicks(fiStatisticEntry.MinMaxInspection_Blur,   profileMM.TicksBlur);
                        GD.StatisticFI.RegisterTimeTicks(fiStatisticEntry.MinMaxInspection_Split,  profileMM.TicksSplit);
                        GD.StatisticFI.RegisterTimeTicks(fiStatisticEntry.MinMaxInspection_MinMax, profileMM.TicksMinMax);
                        GD.StatisticFI.RegisterTimeTicks(fiStatisticEntry.MinMaxInspection_Erode,  profileMM.TicksErode);
                        GD.StatisticFI.RegisterTimeTicks(fiStatisticEntry.MinMaxInspection_Dilate, profileMM.TicksDilate);

                        GD.StatisticFI.RegisterTimeTicks(fiStatisticEntry.BlobFilter_Total, profileDD.TicksSum);
                        GD.StatisticFI.RegisterTimeTicks(fiStatisticEntry.BlobFilter_Compare, profileDD.TicksComparision);
                        GD.StatisticFI.RegisterTimeTicks(fiStatisticEntry.BlobFilter_ApplyLaneMask, profileDD.TicksLaneMask);
                        GD.StatisticFI.RegisterTimeTicks(fiStatisticEntry.BlobFilter_Morphology, profileDD.TicksMorphology);
                        GD.StatisticFI.RegisterTimeTicks(fiStatisticEntry.BlobFilter_ExtractBlobFeatures, profileDD.TicksBlobFilter);
                        GD.StatisticFI.RegisterTimeTicks(fiStatisticEntry.BlobFilter_AssignErrors, profileDD.TicksErrorAssign);


                        // Filter and perceptron timings come from blobFilters[0] only, so the
                        // array must not be empty here.
                        var blobFilter = blobFilters[0];
                        GD.StatisticFI.RegisterTimeTicks(fiStatisticEntry.Filter_Total, blobFilter.Timing.Ticks_ProcessFilter_Total);
                        GD.StatisticFI.RegisterTimeTicks(fiStatisticEntry.Filter_BlobGrouping, blobFilter.Timing.Ticks_ProcessFilter_PostProcess);

                        GD.StatisticFI.RegisterTimeTicks(fiStatisticEntry.Perceptron_Total, blobFilter.Timing.Ticks_ProcessImage_Total);
                        GD.StatisticFI.RegisterTimeTicks(fiStatisticEntry.Perceptron_BlobSearch, blobFilter.Timing.Ticks_ProcessImage_BuildObjectsMap);
                        GD.StatisticFI.RegisterTimeTicks(fiStatisticEntry.Perceptron_ResetBlobInfo, blobFilter.Timing.Ticks_ProcessImage_ResetObjectsInfo);
                        GD.StatisticFI.RegisterTimeTicks(fiStatisticEntry.Perceptron_Recursions, blobFilter.Timing.Ticks_ProcessImage_CollectObjectsInfo);
                        GD.StatisticFI.RegisterTimeTicks(fiStatisticEntry.Perceptron_Areas, blobFilter.Timing.Ticks_ProcessImage_ProcessBlobs);
                        GD.StatisticFI.RegisterTimeTicks(fiStatisticEntry.Perceptron_Sort, blobFilter.Timing.Ticks_ProcessImage_Sort);

                        // Logs nine microsecond values separated by semicolons, only when blob
                        // filter work took measurable time.
                        if (logFiTimingsNow && profileDD.TicksBlobFilter > 0)
                        {
                            fiTimingsLogger.Debug(fiTimingsLogCulture, "{0:0.000};{1:0.000};{2:0.000};{3:0.000};{4:0.000};{5:0.000};{6:0.000};{7:0.000};{8:0.000}"
                            , AuxiliaryFunctions.Convert.Time.FromTicksToMicroseconds(profileDD.TicksBlobFilter)
                            , AuxiliaryFunctions.Convert.Time.FromTicksToMicroseconds(blobFilter.Timing.Ticks_ProcessFilter_Total)
                            , AuxiliaryFunctions.Convert.Time.FromTicksToMicroseconds(blobFilter.Timing.Ticks_ProcessFilter_PostProcess)
                            , AuxiliaryFunctions.Convert.Time.FromTicksToMicroseconds(blobFilter.Timing.Ticks_ProcessImage_Total)
                            , AuxiliaryFunctions.Convert.Time.FromTicksToMicroseconds(blobFilter.Timing.Ticks_ProcessImage_BuildObjectsMap)
                            , AuxiliaryFunctions.Convert.Time.FromTicksToMicroseconds(blobFilter.Timing.Ticks_ProcessImage_ResetObjectsInfo)
                            , AuxiliaryFunctions.Convert.Time.FromTicksToMicroseconds(blobFilter.Timing.Ticks_ProcessImage_CollectObjectsInfo)
                            , AuxiliaryFunctions.Convert.Time.FromTicksToMicroseconds(blobFilter.Timing.Ticks_ProcessImage_ProcessBlobs)
                            , AuxiliaryFunctions.Convert.Time.FromTicksToMicroseconds(blobFilter.Timing.Ticks_ProcessImage_Sort)
                            );
                        }
                        GD.StatisticFI.SyncCount();
                    }
                }
                if (MinMaxAndInspectionZonesBuffersReady)
                {
                    // The inspection result is passed in, so the measurement knows whether this
                    // repeat already has an inspection defect. A true return adds
                    // MeasurementDefect.
                    if ( DistanceMeasurement(
                                stripedBitmapRingBufferSnapshot, 
                                repeatCounterTotal, 
                                -1,
                                -1,
                                GD.Production.RegistrationXY.RegX,
                                GD.Production.RegistrationXY.RegY,
                                GD.Settings.RotateLiveImage,
                                false,
                                processedLines, 
                                GD.Production.CurrentFineRegistrationPrecision,
                                defectType.HasFlag(InspectionDefectType.InspectionDefect),
                                isSkippable
                            )) // To use defect overlay for Grayscale -> false
                        defectType |= InspectionDefectType.MeasurementDefect;

                    // X registration and top line are kept for the next repeat.
                    previousRegistrationX = GD.Production.RegistrationXY.RegX;
                    // remember the position of the repeat
                    previousTopLine = ((ExclusiveNativeBuffer) stripedBitmapRingBufferSnapshot).TopLine;
                }

                var stop = Stopwatch.GetTimestamp();
                GD.Statistic.RegisterInspectionTime(stop - start);

                // The accumulated defect repeat count restarts only on a repeat with neither
                // defect flag.
                if (defectType == InspectionDefectType.NoDefect)
                {
                    GD.Production.DefectRepeatAccumulated = 0;
                }
            }
            else
            {
                // Every skipped repeat is counted as not inspected per lane: before the first
                // inspection zones with the lanes in use.
                m_RollCounter.AddNotInspectedRepeat((NewInspectionZonesLanes ?? GD.Settings.Lanes).Select(lane => lane.enabled).ToArray());
            }

            log.Trace("aIsInStripeCorrectionArea={0}, emergencyErrorCounter={1}, GD.Production.RegistrationXY.MayBeWrong={2}, defectType={3}",
                aIsInStripeCorrectionArea, emergencyErrorCounter, GD.Production.RegistrationXY.MayBeWrong, defectType);

            // The first repeat of a live view group fixes the display top line and resets defect
            // highlighting.
            if(indexOfCurrentRepeatInLiveView == 0)
            {
                topLineToDisplayFrom = ((ExclusiveNativeBuffer)stripedBitmapRingBufferSnapshot).TopLine;
                showDefectBuffer = false;
            }

            // Each repeat's defect image is copied into the zoom buffer at its line offset from
            // the group's top line, so the buffer builds up the whole group.
            var linesDiff = stripedBitmapRingBufferSnapshot.GetLinesDiff(((ExclusiveNativeBuffer)stripedBitmapRingBufferSnapshot).TopLine, topLineToDisplayFrom);

            GD.Memory.mDefectResultZoom.CopyLines(GD.Memory.mDefectResult.R, 0, 0, linesDiff, (int)GD.Memory.mDefectResult.R.RowsInUse);

            // Highlighting is sticky within a group. One fine inspection defect keeps it on until
            // the next group starts, unless defects are shown on target.
            showDefectBuffer = showDefectBuffer || (GD.Production.RunFineInspection && defectType > InspectionDefectType.NoDefect && !GD.SystemSettings.DefectQueueConfiguration.ShowDefectOnTarget);
            // Only the last repeat of the group triggers the display. Example with linesDiff 2000,
            // height 1000, 50 visible extra lines and CameraRepeatY 10: the normal view shows
            // -1940..3000, and the full height view shows -1990..3100.
            if (indexOfCurrentRepeatInLiveView == numberOfRepeatsToShowInLiveView - 1)
            {
                // The average repeat height is rounded away from zero, so 999.5 gives 1000.
                int heightToShow = (int)Math.Round(GD.Production.DynRepeatHeight.AverageValue, MidpointRounding.AwayFromZero);
                long firstLineToShow;
                long lastLineToShow;
                if(GD.Production.ShowLiveImagesInFullHeightDuringProcessStripedImage)
                {
                    firstLineToShow = 0;
                    lastLineToShow = linesDiff + heightToShow + 2 * GD.Production.NumberOfVisibleExtraLinesBeforeAndAfterRepeat;
                }
                else
                {
                    firstLineToShow = GD.Production.NumberOfVisibleExtraLinesBeforeAndAfterRepeat;
                    lastLineToShow = linesDiff + heightToShow;
                }
                firstLineToShow -= linesDiff;
                firstLineToShow += GD.Production.CameraRepeatY;

                // The zoom buffer's used rows end at the last displayed line; its used columns
                // match the defect result.
                GD.Memory.mDefectResultZoom.RowsInUse = (int)lastLineToShow;
                GD.Memory.mDefectResultZoom.ColumnsInUse = GD.Memory.mDefectResult.R.ColumnsInUse;

                if (GD.Production.ShowInspectionForegroundMapInsteadOfDefectImageInLiveView)
                {
                    this.ShowLiveImage(stripedBitmapRingBufferSnapshot, GD.Memory.FeatureMapByte, true, (int)firstLineToShow, (int)lastLineToShow, false);
                }
                else
                {
                    // With manual confirmation, a highlighted defect puts production into waiting
                    // for confirmation.
                    if (GD.Settings.ManualDefectConfirmation && showDefectBuffer)
                    {
                        GD.Production.WaitForManualDefectConfirmation = true;
                        _inv_butLiveViewWaitForManualDefectConfirmation();
                    }

                    // The last default view is stored; the field named heightToShow receives
                    // lastLineToShow.
                    lastDefaultView_stripedBitmapRingBufferSnapshot = stripedBitmapRingBufferSnapshot;
                    lastDefaultView_GD_Production_RegistrationXY_RegX = GD.Production.RegistrationXY.RegX;
                    lastDefaultView_firstLineToShow = firstLineToShow;
                    lastDefaultView_heightToShow = lastLineToShow;

                    // Auto zoom frames the defect box read from the blob filters, using index -1.
                    if (m_DefectViewSettings.AutoDefectZoomEnabled && showDefectBuffer && defectType > InspectionDefectType.NoDefect && !GD.Production.SuppressLiveImageView)
                    {
                        var rect = new Rectangle();
                        BlobInfoExtractor.ReadBlobInfos(blobFilters, GD.Production.RegistrationXY.RegX, GD.Production.CurrentRollTicket).GetDefectBox(-1, ref rect);
                        strobeWindowWPF.SetStrobeWindowZoom(rect);
                    }

                    ShowLiveImage(
                        stripedBitmapRingBufferSnapshot,
                        GD.Memory.mDefectResultZoom,
                        showDefectBuffer,
                        (int)firstLineToShow,
                        (int)lastLineToShow,
                        false);
                }
                // Used lines are cleared after display, so the next group starts with an empty
                // zoom buffer.
                GD.Memory.mDefectResultZoom.ClearUsedLines();
            }

            // The count stops one past ResumeAfterStart_repeats. That keeps slowPolling false and
            // the start bookmark from repeating.
            if (GD.Production.NumberOfRepeatsSinceLastMachineStart <= GD.Settings.ResumeAfterStart_repeats) // "== ResumeAfterStart_repeats" would be sufficient
            {
                GD.Production.NumberOfRepeatsSinceLastMachineStart++;
            }

            // Returns NoDefect for every repeat that was not inspected.
            return defectType;
        }
    }
}
