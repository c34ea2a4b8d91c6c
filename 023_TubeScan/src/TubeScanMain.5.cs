/*
 * Converts reference-image coordinates into screen positions for measurement-zone labels and
 * decides whether the live view is close enough behind acquisition to be drawn. It also turns
 * per-repeat inspection and measurement results into positioned defect and stop signals in
 * priority ring buffers, and moves a set of window updates onto the thread that owns them.
 * Inspection and measurement results first pass through CheckAccumulatedDefect and the roll
 * counter, then InsertSignalInQueue, which appends or orders each entry, and finally
 * NotifyErrorDetected. Both result paths share the static GD settings and production state, the
 * accumulation counter and m_CanEnqueueDistanceMonitoringSignal, which the inspection path clears
 * and the measurement path reads. The _inv_ methods call themselves again on the UI thread when
 * off it, then do the update there.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Collections.Concurrent;
using System.Linq;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.Serialization;
using CameraLogic;
using Brilato.Core;
using Brilato.Core.SystemQueues;
using TubeContracts;
using TubeForms;
using TubeHardware;
using TubeRecorder;
using TubeSpeedAlgorithms;
using TubeStorage;
using TubeSystem;
using TubeSystem.Workflow;
using Brilato;
using static TubeContracts.Configuration.IRollSettings;


using TubeSystem.Objects.Orders;
using Native;
using RemotableObjects;
using TubeWpfControls;
using JalbeNix.ServiceRegistry.ServiceContracts;
using AuxiliaryFunctions;
using System.Windows.Media.TextFormatting;
using Brilato.Core.DistanceMonitoring;
using RollCounter;
using System.Windows.Forms.Integration;
using System.Diagnostics.Tracing;
using TubeContracts.Inspection;
using AuxiliaryFunctions.Extensions;
using static Brilato.Core.GD;

namespace TubeScan
{
    public partial class TubeScanMain : Form, nqIHardwareInfo
    {

        //////////////////////////////////////////////////////////////////////////
        /// DynamicRollMap
        //////////////////////////////////////////////////////////////////////////
        #region DynamicRollMap

        /// <summary>
        /// Translates image coordinates into screen coordinates
        /// </summary>
        /// <param name="imagePoint">The image point.</param>
        /// <returns></returns>
        private System.Drawing.Point ImageToScreenMapping(System.Drawing.Point imagePoint)
        {

            // When the live image is rotated, the image origin moves down by one corrected repeat
            // height, so that height is added before scaling; otherwise no shift is applied.
            int regSamplezoneTranslationY = Brilato.Core.GD.Settings.RotateLiveImage
                ? Brilato.Core.GD.Settings.CameraRepeatHeightCorrected_lines
                : 0;
            // Removes the left offset of the reference image, then scales to control width; for
            // example X 500, offset 100 and scale 0.5 give 200, and the int cast truncates any
            // fraction.
            int translated_x = (int)((imagePoint.X - Brilato.Core.GD.Settings.LeftOffsetInReferenceImage) * Brilato.Core.GD.Settings.UserControlWindowScaleWidth);
            // Removes the extra lines shown before the repeat and adds the rotation shift before
            // scaling; for example Y 300, 50 extra lines, scale 0.5 and no rotation give 125,
            // while rotation with a 1000-line repeat gives (300 - 50 + 1000) * 0.5 = 625.
            int translated_y = (int)((imagePoint.Y - Brilato.Core.GD.Production.NumberOfVisibleExtraLinesBeforeAndAfterRepeat + regSamplezoneTranslationY) * Brilato.Core.GD.Settings.UserControlWindowScaleHeight);
            return new System.Drawing.Point(translated_x, translated_y);
        }

        /// <summary>
        /// For a zone that shares a ParentId with other zones, the reticle location used most often
        /// across those sibling zones serves as the common anchor. The label goes on this zone's
        /// first reticle that is not at the anchor, a connecting line is drawn to the anchor when g
        /// is given, and a label rectangle centred on that point is returned. Passing g as null
        /// only computes the rectangle.
        /// </summary>
        private System.Drawing.Rectangle GetMultiZoneLabelRectangle(List<MeasurementData> zones, MeasurementData zone,
            System.Drawing.Graphics g, int yShift, int labelWidth = 20, int labelHeight = 22)
        {
            var parentZones = zones.Where(x => x.ParentId == zone.ParentId).ToList();
            // First throws if the sibling zones have no reticles at all. On equal counts the
            // stable descending sort keeps the location that GroupBy met first, so the
            // earliest-listed location wins a tie.
            var mostFrequentReticleLocation = parentZones.SelectMany(x => x.Reticles).Select(x => x.Location).GroupBy(s => s).OrderByDescending(s => s.Count()).First().Key;
            // If every reticle of this zone sits at the anchor, this is null and the label falls
            // on the anchor itself, so the drawn line has zero length.
            var secondReticleOfZone = zone.Reticles.Where(r => r.Location != mostFrequentReticleLocation).FirstOrDefault();
            var labelCenter = ImageToScreenMapping(secondReticleOfZone != null ? secondReticleOfZone.Location : mostFrequentReticleLocation);
            // The vertical shift is added after mapping, so it is in screen pixels, and it is
            // applied to both ends of the line alike.
            labelCenter.Y += yShift;
            var reticleCenter = ImageToScreenMapping(mostFrequentReticleLocation);
            reticleCenter.Y += yShift;
            if (g != null)
            {
                g.DrawLine(penMeasurementZone, labelCenter, reticleCenter);
            }

            // The rectangle is centred on the label point by integer halving; with the default 20
            // by 22 size a centre at (200,125) gives a rectangle at (190,114).
            return new System.Drawing.Rectangle(labelCenter.X - labelWidth / 2, labelCenter.Y - labelHeight / 2, labelWidth, labelHeight);
        }

        /// <summary>
        /// With one reticle the label is centred on it. With exactly two, a line is drawn between
        /// them when g is given and the label sits at their midpoint. Any other count uses only the
        /// first reticle, and an empty reticle list makes the index access throw.
        /// </summary>
        private System.Drawing.Rectangle GetMeasurementLabelRectangle(MeasurementData zone, System.Drawing.Graphics g, int yShift, int labelWidth = 20, int labelHeight = 22)
        {
            var point1 = ImageToScreenMapping(zone.Reticles[0].Location);
            point1.Y += yShift;
            var labelCenter = point1;
            if (zone.Reticles.Count == 2)
            {
                var point2 = ImageToScreenMapping(zone.Reticles[1].Location);
                point2.Y += yShift;
                if (g != null)
                {
                    g.DrawLine(penMeasurementZone, point1, point2);
                }
                // The bounding box of the two points gives the midpoint as min plus half the span;
                // points (100,40) and (160,80) give a centre of (130,60).
                int minX = point1.X < point2.X ? point1.X : point2.X;
                int maxX = point1.X < point2.X ? point2.X : point1.X;
                int minY = point1.Y < point2.Y ? point1.Y : point2.Y;
                int maxY = point1.Y < point2.Y ? point2.Y : point1.Y;
                labelCenter = new System.Drawing.Point((minX) + (maxX - minX) / 2, (minY) + (maxY - minY) / 2);
            }
            return new System.Drawing.Rectangle(labelCenter.X - labelWidth / 2, labelCenter.Y - labelHeight / 2, labelWidth, labelHeight);
        }

        #endregion

        //////////////////////////////////////////////////////////////////////////
        /// LocationScreenShow
        //////////////////////////////////////////////////////////////////////////
        #region LocationScreenShow

        /// <summary>
        /// Check if we have or are allowed to show an image -> data distance calculated. then show the given image
        /// </summary>
        bool AllowShowImage
        {
            get
            {
                // The live view is allowed only while the line lag stays within (repeats shown +
                // reference repeats minus one + 3) repeat heights plus 25 lines; with a 1000-line
                // repeat, 2 repeats shown and 1 extra reference repeat, the limit is 1000 * 6 + 25
                // = 6025 lines.
                bool showbuffer = (Brilato.Core.GD.Statistic.LineLag <= Brilato.Core.GD.Settings.CameraRepeatHeightCorrected_lines * (Brilato.Core.GD.Production.NumberOfRepeatsToShowInLiveView + Brilato.Core.GD.SystemSettings.RepeatsInReferenceImageMinus1 + 3) + 25);
                return showbuffer;
            }
        }

        /// <summary>
        /// Exposes the machine status label to callers outside the form.
        /// </summary>
        public System.Windows.Forms.Label StatusLabel => lblMachineStatus;

        /// <summary>
        /// Each of these mode flags is true exactly while its window or object reference is
        /// non-null, so creating or clearing that reference switches the mode.
        /// </summary>
        bool IsDynamicRollMap
        {
            get
            {
                return this.dynamicRollMapWindow != null;
            }
        }
        bool IsSnapshotRecording
        {
            get
            {
                return this.snapshotRecordingClassObject != null;
            }
        }
        bool IsQLinkClient
        {
            get
            {
                return QLinkRewinder != null;
            }
        }
        #endregion LocationScreenShow

        //////////////////////////////////////////////////////////////////////////
        /// FastThreadingTechnik
        //////////////////////////////////////////////////////////////////////////
        #region FastThreadingTechnik

        //////////////////////////////////////////////////////////////////////////
        /// Families
        //////////////////////////////////////////////////////////////////////////

        [MethodImpl(MethodImplOptions.AggressiveInlining), System.Runtime.TargetedPatchingOptOut("Performance critical to inline this type of method across NGen image boundaries")]
        private object MethInvoke(Delegate method)
        {
            // Passes this form as the target to the shared GD.MethInvoke; several _inv_ methods
            // below use it instead of this.Invoke to get onto the UI thread.
            return Brilato.Core.GD.MethInvoke(this, method);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining), System.Runtime.TargetedPatchingOptOut("Performance critical to inline this type of method across NGen image boundaries")]
        private object MethInvoke(Action method)
        {
            return Brilato.Core.GD.MethInvoke(this, method);
        }
        #endregion

        //////////////////////////////////////////////////////////////////////////
        /// BeginSection - DefectRetiming
        //////////////////////////////////////////////////////////////////////////
        #region DefectRetiming




        /// <summary>
        /// Check if the actual defect shall be transmitted
        /// </summary>
        /// <param name="isDefectDetected"></param>
        /// <returns>
        /// true, 
        /// if accumulation is disabled or
        /// if counting has started or
        /// if detection counter is hit first time
        /// </returns>
        private bool CheckAccumulatedDefect(bool isDefectDetected)
        {
            // When DefectRepeatAccumulation is positive, each detected defect increments a shared
            // production counter, and the defect is released once the counter reaches the
            // threshold. Nothing here resets the counter, so after it reaches the threshold every
            // later call returns true, even with false. For example, with threshold 3 the results
            // for true, true, true are false, false, true. A threshold of zero or less releases
            // every call and leaves the counter untouched.
            bool isDefectReleased;
            if (Brilato.Core.GD.Settings.DefectRepeatAccumulation > 0)
            {
                if (isDefectDetected)
                    Brilato.Core.GD.Production.DefectRepeatAccumulated++;

                if (Brilato.Core.GD.Production.DefectRepeatAccumulated >= Brilato.Core.GD.Settings.DefectRepeatAccumulation)
                    isDefectReleased = true;
                else
                    isDefectReleased = false;
            }
            else
                isDefectReleased = true;
            return isDefectReleased;
        }

        /// <summary>
        /// Handles one inspected repeat. It gates the defect through accumulation and, when defects
        /// were seen, classifies defect sizes per lane and lets the first non-empty lane decide
        /// whether the size reaches the configured inspection size. It then records the repeat in
        /// the roll counter, which sets the lane mask, and enqueues a defect signal and a stop
        /// signal for each defective image slice. Finally it raises the error event whenever the
        /// repeat has a defect.
        /// </summary>
        private void OutputInspectionResults(bool aDefectDetected,
            int aBufferHeight, long aCurrentCameraPosition, long aDataLine, int aRegX, int aRegY, double aRegQuality,
            long aPosIndex, int repeatID, bool isSkippable, 
            TubeRecorder.DefectFile.LaneDefectSizeClassification sizes,
            TubeSpeedAlgorithms.nqBlobFilter[] blobFilters = null)
        {
            // The accumulation gate is applied before size classification, so a detected defect
            // advances the shared counter even if its size later rules out a signal.
            bool physicalDefectDetected = CheckAccumulatedDefect(aDefectDetected);

            TubeContracts.Enums.LaneDefectSize inspectionDefectSize = m_IOControlSettings.InspectionDefectSize;
            int num_lanes = m_RollSettings.NumberOfLanes;
            int ImagesPerLane = m_RollSettings.ImagesPerLane;

            if (aDefectDetected)
            {
                // Blob filters allow the finer classification; without them the coarse one works
                // from mInspectionResults. Both receive the repeat size in pixels, which is null
                // when there is no current roll ticket or repeat config.
                if (blobFilters != null)
                {
                    sizes.Classificate(blobFilters, Brilato.Core.GD.Production.CurrentRollTicket?.RepeatConfig?.InPixels);
                }
                else
                {
                    sizes.ClassificateCoarse(mInspectionResults, Brilato.Core.GD.Production.CurrentRollTicket?.RepeatConfig?.InPixels);
                }

                // Only the first lane with a size other than None decides. At or above the
                // inspection size it keeps the result true and sets toggles; below it the result
                // turns false, and the loop condition then blocks every later lane. For example,
                // lanes [None, below, above] yield false because the larger lane is never looked
                // at. If all lanes are None the gated value stays as it was.
                bool toggles = false;
                for (int l = 0; l < num_lanes; l++)
                {
                    TubeContracts.Enums.LaneDefectSize isize = sizes.Lanes[l];
                    if (physicalDefectDetected && isize != TubeContracts.Enums.LaneDefectSize.None && !toggles)
                    {
                        if (isize >= inspectionDefectSize)
                        {
                            physicalDefectDetected = true;
                            toggles = true;
                        }
                        else if (isize < inspectionDefectSize)
                        {
                            physicalDefectDetected = false;
                        }
                    }
                }
            }



            // count even if there is no DefectDetected --> measurement per repeat
            laneMask.RepeatHasDefect = m_RollCounter.AddInspectedRepeat(
                mInspectionResults,
                NewInspectionZonesLanes.Select(lane => lane.enabled).ToArray(),
                ref laneMask.Value,
                mImageLineDefectDetected, sizes.Lanes);


            // check if there is a physical defect an update defect queue
            if (laneMask.RepeatHasDefect && physicalDefectDetected && inspectionDefectSize != TubeContracts.Enums.LaneDefectSize.None)
            {
                // Cleared here so that OutputMeasurementResult, when told the repeat already had
                // an inspection defect, skips its own distance-monitoring signal.
                m_CanEnqueueDistanceMonitoringSignal = false;
                // Each image slice with a defective line adds its own signals, so a repeat
                // defective in several slices produces several entries in each queue.
                for (int s = 0; s < ImagesPerLane; s++)
                {
                    if (mImageLineDefectDetected[s])
                    {
                        // In a rotated live image the slice order is reversed; with 4 images per
                        // lane, slice 0 becomes image 3.
                        int Image_Number_Of_First_Defective_Line = Brilato.Core.GD.Settings.RotateLiveImage ? ImagesPerLane - 1 - s : s;
                        if (this.IOControlSettings.DefectControlEnabled)
                        {
                            // Position is the repeat's line index plus the camera-to-defect
                            // distance plus the slice's share of the buffer height. For example,
                            // index 10000, distance 5000, image 1 of 4 and a 2000-line buffer give
                            // 10000 + 5000 + 500 = 15500.
                            long SignalPositionDefect = aPosIndex + Brilato.Core.GD.Settings.CurrentCameraToDefect_lines + ((long)((float)Image_Number_Of_First_Defective_Line / (float)ImagesPerLane * (float)aBufferHeight));
                            InsertSignalInQueue(Brilato.Core.GD.Production.qDefects, SignalPositionDefect,
                                laneMask.Value,
                                repeatID, isSkippable, TubeContracts.Enums.SignalTypes.Defect);
                        }
                        if (this.IOControlSettings.RewinderControlEnabled)
                        {
                            // Same slice offset as the defect signal, but using the
                            // camera-to-target distance, and it goes to the final stop queue.
                            long SignalPositionStop = aPosIndex + Brilato.Core.GD.Settings.CurrentCameraToTarget_lines + ((long)((float)Image_Number_Of_First_Defective_Line / (float)ImagesPerLane * (float)aBufferHeight));
                            InsertSignalInQueue(Brilato.Core.GD.Production.qFinalStop, SignalPositionStop,
                                laneMask.Value,
                                repeatID, isSkippable, TubeContracts.Enums.SignalTypes.Defect);
                        }
                    }
                }
            }


            if (laneMask.RepeatHasDefect)
            {
                // Fires on RepeatHasDefect alone, even when accumulation or size gating suppressed
                // the signals, and passes the stored previous top line and registration X as the
                // previous values.
                NotifyErrorDetected(aCurrentCameraPosition, aPosIndex, previousTopLine, previousRegistrationX, aDataLine, aRegX, aRegY, aRegQuality, repeatID, isSkippable);
            }
        }

        /// <summary>
        /// Forwards all positions and registration values unchanged to the production data error
        /// event.
        /// </summary>
        public void NotifyErrorDetected(long aCurrentCameraPosition, long aPosIndex, long aDataLinePrev, int aRegXPrev, long aDataLine, int aRegX, int aRegY, double aRegQuality, int repeatID, bool isSkippable)
        {
            Brilato.Core.tsProductionData.EvtErrorDetected(aCurrentCameraPosition, aPosIndex,
                                                    aDataLinePrev, aRegXPrev,
                                                    aDataLine, aRegX, aRegY, aRegQuality, repeatID, isSkippable);
        }

        /// <summary>
        /// Records the measurement results for the repeat and updates the defect count shown in the
        /// measurement window. When distance monitoring is on, it also gates a defect through
        /// accumulation and enqueues defect and stop signals covering all lanes at one fixed slice,
        /// then raises the error event.
        /// </summary>
        private void OutputMeasurementResult(IMeasurementResult[] results, int aBufferHeight, long aCurrentCameraPosition, long aDataLine, int aRegX, int aRegY, double aRegQuality,
            long aPosIndex, bool isInspectionDefect, int repeatID, bool isSkippable)
        {
            m_RollCounter.AddMeasurementResults(results, repeatID);
            measurementResultsWindow.MeasurementDefectCount = m_RollCounter.MeasurementDefectCount;
            // The branch is skipped only when the repeat already had an inspection defect and the
            // inspection path has cleared m_CanEnqueueDistanceMonitoringSignal; it also needs
            // distance monitoring to be enabled.
            if (!(isInspectionDefect && !m_CanEnqueueDistanceMonitoringSignal) && m_IOControlSettings.DistanceMonitoring)
            {
                // Always counts as a detection, so measurement defects advance the same
                // accumulation counter used by inspection results.
                bool physicalDefect = CheckAccumulatedDefect(true);
                if (physicalDefect)
                {
                    int ImagesPerLane = m_RollSettings.ImagesPerLane;
                    // The whole repeat is signalled at the first slice, or at the last one when
                    // rotated; with 4 images per lane and a 2000-line buffer, the rotated offset
                    // is 3 / 4 * 2000 = 1500 lines.
                    int Image_Number_Of_First_Defective_Zone = Brilato.Core.GD.Settings.RotateLiveImage ? ImagesPerLane - 1 : 0;
                    if (this.IOControlSettings.DefectControlEnabled)
                    {
                        long SignalPositionDefect = aPosIndex + Brilato.Core.GD.Settings.CurrentCameraToDefect_lines + ((long)((float)Image_Number_Of_First_Defective_Zone / (float)ImagesPerLane * (float)aBufferHeight));
                        // Uses the all-lanes mask because a measurement result is not tied to one
                        // lane.
                        InsertSignalInQueue(Brilato.Core.GD.Production.qDefects, SignalPositionDefect, defectSignalMaskAllLanes,
                            repeatID, isSkippable, TubeContracts.Enums.SignalTypes.MeasurementResult_Defect);
                    }

                    if (this.IOControlSettings.RewinderControlEnabled)
                    {
                        long SignalPositionStop = aPosIndex + Brilato.Core.GD.Settings.CurrentCameraToTarget_lines + ((long)((float)Image_Number_Of_First_Defective_Zone / (float)ImagesPerLane * (float)aBufferHeight));
                        InsertSignalInQueue(Brilato.Core.GD.Production.qFinalStop, SignalPositionStop, defectSignalMaskAllLanes,
                            repeatID, isSkippable, TubeContracts.Enums.SignalTypes.MeasurementResult_Defect);
                    }
                }

                // Raised whenever the branch runs, including when the accumulation gate withheld
                // the signals.
                NotifyErrorDetected(aCurrentCameraPosition, aPosIndex, previousTopLine, previousRegistrationX, aDataLine, aRegX, aRegY, aRegQuality, repeatID, isSkippable);
            }
        }


        /// <summary>
        /// Only signal types whose flag is set in EnabledSignals are queued. Workflow signals are
        /// always marked skippable and carry their own lane mask, repeat index and waste mode
        /// shift.
        /// </summary>
        public void InsertWorkflowSignalInQueue(nqRingBufferWithPriority<nqSignalEntry, long> queue, long signalPosition, nqWorkflowSignalRepeat signal)
        {
            if (m_IOControlSettings.EnabledSignals.HasFlag(signal.SignalType))
            {
                InsertSignalInQueue(queue, signalPosition, signal.LaneMask, signal.RepeatIndex, true, 
                    signal.SignalType, signal.WasteModeShift);
            }
        }

        /// <summary>
        /// Insert a signal in the queue
        /// </summary>
        /// <param name="aSignalPosition">Line of the interesting Repeat</param>
        /// <param name="aQueue">Destination queue</param>
        private void InsertSignalInQueue(nqRingBufferWithPriority<nqSignalEntry, long> aQueue, long aSignalPosition, uint laneMask, int repeatID, bool isSkippable, TubeContracts.Enums.SignalTypes signalType, bool wasteModeShift = false)
        {
            // Nothing is queued while output signals are disabled. A signal without the
            // NoWasteFilter flag is also dropped while either the waste removal service or the
            // target queue reports being in waste.
            if (!m_IOControlSettings.OutputSignalsEnabled ||(!signalType.HasFlag(TubeContracts.Enums.SignalTypes.NoWasteFilter) && (m_WasteRemovalService.InWaste || aQueue.InWaste)))
            {
                return;
            }
            nqSignalEntry entry = new nqSignalEntry()
            { 
                LaneMask = laneMask, 
                IsSkipable = isSkippable, 
                RepeatID = repeatID,
                SignalPosition = aSignalPosition,
                SignalType = signalType,
                WasteModeShift = wasteModeShift

            };
            // With a QLink rewinder licence the entry is inserted in order with a tolerance of
            // half the image height (1000 lines for a 2000-line image); otherwise it is appended
            // at the tail.
            if(s_licenseService.IsQLinkRewinder())
                PriorityInsertSignalInQueue(aQueue, ref entry, Brilato.Core.GD.Settings.ImageHeight_lines / 2);
            else
                AppendSignalInQueue(aQueue, ref entry);
        }

        private void AppendSignalInQueue(nqRingBufferWithPriority<nqSignalEntry, long> aQueue, ref nqSignalEntry entry)
        {
            aQueue.Enqueue(ref entry);
        }
        
        private void PriorityInsertSignalInQueue(nqRingBufferWithPriority<nqSignalEntry, long> aQueue, ref nqSignalEntry entry, long epsilon)
        {
            aQueue.OrderedInsertWithTolerance(ref entry, epsilon);
        }
        #endregion


        //////////////////////////////////////////////////////////////////////////
        /// FamilyInvoke2
        //////////////////////////////////////////////////////////////////////////
        #region FamilyInvoke2
        private void _inv_butLiveViewWaitForManualDefectConfirmation()
        {
            // Each _inv_ method checks InvokeRequired, calls itself again through a synchronous
            // Invoke on the UI thread, then returns, so the real work only ever runs on that
            // thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(delegate ()
                {
                    _inv_butLiveViewWaitForManualDefectConfirmation();
                }));
                return;
            }
            this.butLiveViewWaitForManualDefectConfirmation();
        }

        private void _inv_ShowImageInStrobeWindow(ExclusiveNativeBuffer liveBuffer, ExclusiveNativeBuffer defectBuffer, bool showDefectBuffer, int registrationX, int registrationY, int leftBound, int rightBound, int top, int defectTop, int showHeight, System.Windows.Media.PixelFormat liveImagePixelFormat, bool showLiveImage, WasteInfo wasteInfo)
        {
            {
                // The conditions are checked before marshaling, so frames that may not be shown
                // never wait on the dispatcher, and they are checked again on re-entry.
                if (Brilato.Core.GD.Production.ShowLiveImages && AllowShowImage && this.strobeWindowWPF != null)
                {
                    if (!this.strobeWindowWPF.Dispatcher.CheckAccess())
                    {
                        // Dispatcher.Invoke with a 10 ms timeout gives up if the WPF thread cannot
                        // start the call in time, so a busy UI drops this frame instead of holding
                        // up the caller.
                        this.strobeWindowWPF.Dispatcher.Invoke(new Action(delegate ()
                        {
                            _inv_ShowImageInStrobeWindow(liveBuffer, defectBuffer, showDefectBuffer, registrationX, registrationY, leftBound, rightBound, top, defectTop, showHeight, liveImagePixelFormat, showLiveImage, wasteInfo);
                        }), TimeSpan.FromMilliseconds(10));
                        return;
                    }
                    strobeWindowWPF.ShowWPFImage
                    (liveBuffer, defectBuffer, showDefectBuffer, registrationX, registrationY, leftBound, rightBound, top, defectTop, showHeight, liveImagePixelFormat, wasteInfo);
                }
            }
        }

        private void _inv_WPFRotateLiveImage()
        {
            if (this.strobeWindowWPF != null)
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(delegate ()
                    {
                        _inv_WPFRotateLiveImage();
                    }));
                    return;
                }

                // A 180-degree rotation when the live image is rotated, otherwise null, which
                // removes any transform. The same instance is applied to all five strobe and
                // defect window images so they stay aligned.
                RotateTransform rotateTransform = (Brilato.Core.GD.Settings.RotateLiveImage) ? new System.Windows.Media.RotateTransform() { Angle = 180 } : null;
                strobeWindowWPF.Canvas_StrobeImage.LayoutTransform = rotateTransform;
                strobeWindowWPF.Canvas_StrobeDefectImage.LayoutTransform = rotateTransform;
                strobeWindowWPF.Canvas_ReferenceImage.LayoutTransform = rotateTransform;
                defectWindowWPF.DefectImage.LayoutTransform = rotateTransform;
                defectWindowWPF.ReferenceImage.LayoutTransform = rotateTransform;
            }
        }

        private void _inv_WPFShowDefectImage()
        {
            // The setting is checked before marshaling, so no cross-thread call is made while
            // defect images are turned off.
            if (Brilato.Core.GD.Production.ShowDefectImages)
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(delegate ()
                    {
                        _inv_WPFShowDefectImage();
                    }));
                    return;
                }
                defectWindowWPF.ShowDefectImage();

            }
        }

        private void _inv_WPFClearDefectImage()
        {
            if (Brilato.Core.GD.Production.ShowDefectImages)
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(delegate ()
                    {
                        _inv_WPFClearDefectImage();
                    }));
                    return;
                }
                defectWindowWPF.ClearDefectImage();
            }
        }

        /// <summary>
        /// Returns before marshaling when defect images are off, so the buffer is never passed to
        /// the UI thread in that case.
        /// </summary>
        private void _inv_WPFShowAverageImage(ExclusiveNativeBuffer aBuffer, int aColumnsInUse, int aRowsInUse)
        {
            if (!Brilato.Core.GD.Production.ShowDefectImages)
                return;

            if (this.InvokeRequired)
            {
                this.Invoke(new Action(delegate ()
                {
                    _inv_WPFShowAverageImage(aBuffer, aColumnsInUse, aRowsInUse);
                }));
                return;
            }
            // The average image is always shown as Bgr32, whatever format the live image uses.
            liveAverageWindowWPF.ShowWPFImage(aBuffer, aColumnsInUse, aRowsInUse,System.Windows.Media.PixelFormats.Bgr32);
        }

        private void _inv_ShowDefectQueue(bool navigateToLastRollMapPosition)
        {
            if (this.InvokeRequired)
            {
                // Marshals through MethInvoke rather than this.Invoke.
                this.MethInvoke(new Action(delegate ()
                {
                    _inv_ShowDefectQueue(navigateToLastRollMapPosition);
                }));
                return;
            }
            ShowDefectQueue(navigateToLastRollMapPosition);
        }

        /// <summary>
        /// In dynamic roll map mode the roll map window is created, and it jumps to the last stored
        /// error only when the defect queue is not allowed and the caller asked for it. The defect
        /// queue is then shown only when it is allowed and inspection is on, either as the WPF
        /// placement queue or as the classic queue positioned at the current accumulated line
        /// count.
        /// </summary>
        private void ShowDefectQueue(bool navigateToLastRollMapPosition)
        {
            if (this.IsDynamicRollMap)
            {
                this.CreateDynamicRollMapWindow();
                if (!Brilato.Core.GD.Production.AllowDefectQueue && this.dynamicRollMapWindow != null && navigateToLastRollMapPosition)
                {
                    this.dynamicRollMapWindow.NavigateToLastPosition(this.m_DefectFileService.GetLastError());
                }
            }

            if (Brilato.Core.GD.Production.AllowDefectQueue && Brilato.Core.GD.Production.InspectionEnabled)
            {
                if (Brilato.Core.GD.SystemSettings.DefectQueueConfiguration.UsePlacementQueue)
                {
                    if (wpfDefectQueueWindow != null)
                        wpfDefectQueueWindow.VisualRestore(true);
                }
                else
                {
                    if (defectQueueWindow != null)
                        defectQueueWindow.ShowQueue(Brilato.Core.GD.Statistic.AccumulatedLines0);
                }
            }
        }

        private void _inv_HideDefectQueue()
        {
            if (this.InvokeRequired)
            {
                this.MethInvoke(new Action(delegate ()
                {
                    _inv_HideDefectQueue();
                }));
                return;
            }
            HideDefectQueue();
        }

        /// <summary>
        /// Releases the dynamic roll map window and hides the classic defect queue; the WPF
        /// placement queue is not touched here.
        /// </summary>
        private void HideDefectQueue()
        {
            if (this.IsDynamicRollMap && this.dynamicRollMapWindow != null)
            {
                this.dynamicRollMapWindow.Release();
            }
            if (Brilato.Core.GD.Production.AllowDefectQueue && this.defectQueueWindow != null)
            {
                this.defectQueueWindow.Hide();
            }

        }

        private void _inv_ResetRepeatZoneLocation()
        {
            if (this.InvokeRequired)
            {
                this.MethInvoke(new Action(delegate ()
                {
                    _inv_ResetRepeatZoneLocation();
                }));
                return;
            }
            // Moves the registration sample zone back by the accumulated repeat offset before
            // clearing that offset; swapping these lines would subtract zero. For example, zone
            // 1200 and offset 200 become 1000 and 0.
            Brilato.Core.GD.Settings.RegistrationSampleZoneY -= Brilato.Core.GD.Production.CameraRepeatY;
            Brilato.Core.GD.Production.CameraRepeatY = 0;
        }

        private void _inv_RefreshReference()
        {
            if (this.InvokeRequired)
            {
                this.MethInvoke(new Action(delegate ()
                {
                    _inv_RefreshReference();
                }));
                return;
            }
            RefreshReferenceImageInTubeScanMain();
        }

        private void _inv_ShowNewReference()
        {
            if (this.InvokeRequired)
            {
                this.MethInvoke(new Action(delegate ()
                {
                    _inv_ShowNewReference();
                }));
                return;
            }
            ShowNewReference();
        }

        private void _inv_ShowNothingToInspectDialogBox()
        {
            if (this.InvokeRequired)
            {
                this.MethInvoke(new Action(delegate ()
                {
                    _inv_ShowNothingToInspectDialogBox();
                }));
                return;
            }
            // Shows the nothing-to-inspect message with only an OK button.
            Brilato.Core.nqMessageBox.Show(TubeResources.UserMessages.NOTHING_TO_INSPECT, Brilato.Core.nqMessageBox.nqMessageBoxButtons.OK, true);
        }

        private void _inv_ShowTotalCountWindow()
        {
            if (this.InvokeRequired)
            {
                this.MethInvoke(new Action(delegate ()
                {
                    _inv_ShowTotalCountWindow();
                }));
                return;
            }
            ShowTotalCountWindow();
        }

        /// <summary>
        /// The statistic handlers return before marshaling while the diagnosis page is not
        /// updateable. This one converts tick times to microseconds and shows them with one decimal
        /// place.
        /// </summary>
        private void _inv_Statistic_NewStoreStripeStatisticEvent(long minTime, double averageTime, long maxTime)
        {
            if (this.settingsWindow.DiagnosisUpdateable)
            {
                if (this.InvokeRequired)
                {
                    this.MethInvoke(new Action(delegate ()
                    {
                        _inv_Statistic_NewStoreStripeStatisticEvent(minTime, averageTime, maxTime);
                    }));
                    return;
                }

                double minTimeMicroseconds = AuxiliaryFunctions.Convert.Time.FromTicksToMicroseconds(minTime);
                double averageTimeMicroseconds = AuxiliaryFunctions.Convert.Time.FromTicksToMicroseconds(averageTime);
                double maxTimeMicroseconds = AuxiliaryFunctions.Convert.Time.FromTicksToMicroseconds(maxTime);
                this.settingsWindow.tbxStripeTimeMin.Text = minTimeMicroseconds.ToString("0.0");
                this.settingsWindow.textBox_stripeTimeAverage.Text = averageTimeMicroseconds.ToString("0.0");
                this.settingsWindow.tbxStripeTimeMax.Text = maxTimeMicroseconds.ToString("0.0");
            }
        }

        /// <summary>
        /// GUI frame times are shown in milliseconds, unlike the other timing handlers, which use
        /// microseconds.
        /// </summary>
        private void _inv_Statistic_NewGuiFrameTimeStatisticEvent(long minTime, double averageTime, long maxTime)
        {
            if (this.settingsWindow.DiagnosisUpdateable)
            {
                if (this.InvokeRequired)
                {
                    this.MethInvoke(new Action(delegate ()
                    {
                        _inv_Statistic_NewGuiFrameTimeStatisticEvent(minTime, averageTime, maxTime);
                    }));
                    return;
                }

                double minTimeMilliseconds = AuxiliaryFunctions.Convert.Time.FromTicksToMilliseconds(minTime);
                double averageTimeMilliseconds = AuxiliaryFunctions.Convert.Time.FromTicksToMilliseconds(averageTime);
                double maxTimeMilliseconds = AuxiliaryFunctions.Convert.Time.FromTicksToMilliseconds(maxTime);
                this.settingsWindow.tbxGUIFrameTimeMin.Text = minTimeMilliseconds.ToString("0.0");
                this.settingsWindow.textBox_GUIFrameTimeAverage.Text = averageTimeMilliseconds.ToString("0.0");
                this.settingsWindow.tbxGUIFrameTimeMax.Text = maxTimeMilliseconds.ToString("0.0");
            }
        }

        /// <summary>
        /// Same pattern for the histogram registration timing, in microseconds.
        /// </summary>
        private void _inv_Statistic_NewRegistrationHistogramMethodStatisticEvent(long minTime, double averageTime, long maxTime)
        {
            if (this.settingsWindow.DiagnosisUpdateable)
            {
                if (this.InvokeRequired)
                {
                    this.MethInvoke(new Action(delegate ()
                    {
                        _inv_Statistic_NewRegistrationHistogramMethodStatisticEvent(minTime, averageTime, maxTime);
                    }));
                    return;
                }

                double minTimeMicroseconds = AuxiliaryFunctions.Convert.Time.FromTicksToMicroseconds(minTime);
                double averageTimeMicroseconds = AuxiliaryFunctions.Convert.Time.FromTicksToMicroseconds(averageTime);
                double maxTimeMicroseconds = AuxiliaryFunctions.Convert.Time.FromTicksToMicroseconds(maxTime);
                this.settingsWindow.tbxHistogramTimeMin.Text = minTimeMicroseconds.ToString("0.0");
                this.settingsWindow.textBox_histogramTimeAverage.Text = averageTimeMicroseconds.ToString("0.0");
                this.settingsWindow.tbxHistogramTimeMax.Text = maxTimeMicroseconds.ToString("0.0");
            }
        }

        /// <summary>
        /// Same pattern for the NCC registration timing, in microseconds.
        /// </summary>
        private void _inv_Statistic_NewRegistrationNCCMethodStatisticEvent(long minTime, double averageTime, long maxTime)
        {
            if (this.settingsWindow.DiagnosisUpdateable)
            {
                if (this.InvokeRequired)
                {
                    this.MethInvoke(new Action(delegate ()
                    {
                        _inv_Statistic_NewRegistrationNCCMethodStatisticEvent(minTime, averageTime, maxTime);
                    }));
                    return;
                }

                double minTimeMicroseconds = AuxiliaryFunctions.Convert.Time.FromTicksToMicroseconds(minTime);
                double averageTimeMicroseconds = AuxiliaryFunctions.Convert.Time.FromTicksToMicroseconds(averageTime);
                double maxTimeMicroseconds = AuxiliaryFunctions.Convert.Time.FromTicksToMicroseconds(maxTime);
                this.settingsWindow.textBox_registrationFineTuningTimeMin.Text = minTimeMicroseconds.ToString("0.0");
                this.settingsWindow.textBox_registrationFineTuningTimeAverage.Text = averageTimeMicroseconds.ToString("0.0");
                this.settingsWindow.textBox_registrationFineTuningTimeMax.Text = maxTimeMicroseconds.ToString("0.0");
            }
        }

        /// <summary>
        /// Same pattern for the inspection timing, in microseconds.
        /// </summary>
        private void _inv_Statistic_NewInspectionStatisticEvent(long minTime, double averageTime, long maxTime)
        {
            if (this.settingsWindow.DiagnosisUpdateable)
            {
                if (this.InvokeRequired)
                {
                    this.MethInvoke(new Action(delegate ()
                    {
                        _inv_Statistic_NewInspectionStatisticEvent(minTime, averageTime, maxTime);
                    }));
                    return;
                }

                double minTimeMicroseconds = AuxiliaryFunctions.Convert.Time.FromTicksToMicroseconds(minTime);
                double averageTimeMicroseconds = AuxiliaryFunctions.Convert.Time.FromTicksToMicroseconds(averageTime);
                double maxTimeMicroseconds = AuxiliaryFunctions.Convert.Time.FromTicksToMicroseconds(maxTime);
                this.settingsWindow.textBox_InspectionMin.Text = minTimeMicroseconds.ToString("0.0");
                this.settingsWindow.textBox_InspectionAverage.Text = averageTimeMicroseconds.ToString("0.0");
                this.settingsWindow.textBox_InspectionMax.Text = maxTimeMicroseconds.ToString("0.0");
            }
        }

        /// <summary>
        /// Same pattern for the stripe-processing thread frame time, in microseconds.
        /// </summary>
        private void _inv_Statistic_NewProcessNewStripesStatisticEvent(long minTime, double averageTime, long maxTime)
        {
            if (this.settingsWindow.DiagnosisUpdateable)
            {
                if (this.InvokeRequired)
                {
                    this.MethInvoke(new Action(delegate ()
                    {
                        _inv_Statistic_NewProcessNewStripesStatisticEvent(minTime, averageTime, maxTime);
                    }));
                    return;
                }

                double minTimeMicroseconds = AuxiliaryFunctions.Convert.Time.FromTicksToMicroseconds(minTime);
                double averageTimeMicroseconds = AuxiliaryFunctions.Convert.Time.FromTicksToMicroseconds(averageTime);
                double maxTimeMicroseconds = AuxiliaryFunctions.Convert.Time.FromTicksToMicroseconds(maxTime);
                this.settingsWindow.tbxThreadFrametimeMin.Text = minTimeMicroseconds.ToString("0.0");
                this.settingsWindow.textBox_threadFrametimeAverage.Text = averageTimeMicroseconds.ToString("0.0");
                this.settingsWindow.tbxThreadFrametimeMax.Text = maxTimeMicroseconds.ToString("0.0");
            }
        }

        /// <summary>
        /// Line lag arrives in lines and is shown in millimetres by multiplying by the camera
        /// resolution; 250 lines at 0.1 mm per line show as 25.0.
        /// </summary>
        private void _inv_Statistic_NewLineLagStatisticEvent(long minLineLag, double averageLineLag, long maxLineLag)
        {
            if (this.settingsWindow.DiagnosisUpdateable)
            {
                if (this.InvokeRequired)
                {
                    this.MethInvoke(new Action(delegate ()
                    {
                        _inv_Statistic_NewLineLagStatisticEvent(minLineLag, averageLineLag, maxLineLag);
                    }));
                    return;
                }

                double minLineLagMM = Brilato.Core.GD.Settings.CameraResolution_mm * minLineLag;
                double averageLineLagMM = Brilato.Core.GD.Settings.CameraResolution_mm * averageLineLag;
                double maxLineLagMM = Brilato.Core.GD.Settings.CameraResolution_mm * maxLineLag;
                this.settingsWindow.textBox_lineLagMin.Text = minLineLagMM.ToString("0.0");
                this.settingsWindow.textBox_lineLagAverage.Text = averageLineLagMM.ToString("0.0");
                this.settingsWindow.textBox_lineLagMax.Text = maxLineLagMM.ToString("0.0");
            }
        }
        #endregion
    }
}
