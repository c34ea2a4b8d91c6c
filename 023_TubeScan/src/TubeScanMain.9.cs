/*
 * Runs the main form's per-repeat processing after new camera stripes arrive. processNewStripes
 * first records camera emergency errors and the stripe-correction areas locked for inspection.
 * While enough lines are buffered, it cuts one repeat-high snapshot from the striped ring buffer,
 * inspects it and writes reference, inspection, lane-defect and web-waste entries to the defect
 * file. It then advances the ring-buffer read position by the dynamic repeat height and updates
 * counters that can queue total-stop signals. Fields such as nextUsedLine, accumulatedLines and
 * indexOfCurrentRepeatInLiveView persist between calls, so each call continues where the previous
 * one stopped. The QLink helpers drain repeat-keyed signal queues into the defect and final-stop
 * queues, and the remaining methods re-inspect queued defect images for display or teaching,
 * mirror lanes and forward system events to existing window and reference-image routines.
 */
using AuxiliaryFunctions;
using AuxiliaryFunctions.Convert;
using AuxiliaryFunctions.IO;
using NLog;
using Brilato.Core;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Media;
using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeContracts.Hardware;
using TubeContracts.Inspection.RollCounter;
using TubeContracts.Structs;
using TubeControls;
using TubeHardware;
using TubeRecorder;
using TubeRecorder.DefectFile;
using TubeResources;
using TubeSpeedAlgorithms;
using TubeStorage;
using TubeSystem;
using TubeSystem.Objects;
using TubeSystem.Objects.Bookmarks;
using TubeSystem.Objects.Orders;
using TubeSystem.Workflow;
using TubeTraverse;
using TubeUtilities;
using TubeWpfControls;
using TubeWpfControls.RollMap;

namespace TubeScan
{
	public partial class TubeScanMain : Form, nqIHardwareInfo
	{
		#region "Private member functions"
		#region "Main processing"
		#region "side functions"
		/// <summary>Process new acquired strips; Calculate move; do inspection; do counting; send data to defect recording.</summary>
		/// <param name="aAcquiredLines">Size of acquired bitmaps</param>
		/// <param name="aBlobFilters">Structure for all user defined parameters</param>
		/// <param name="aAccumulatedLines">New acquired lines for each camera</param>
		/// <param name="aMaxStripeCorrectionLines">Size of Stripe Correction</param>
		/// <param name="aStripeCorrection">New Stripe Correction values for each camera</param>
		/// <param name="aEmergencyError">Errors which occur while transmitting images</param>
		private void processNewStripes(int[] aAcquiredLines, nqBlobFilter[] aBlobFilters, long[] aAccumulatedLines, int aMaxStripeCorrectionLines, int[] aStripeCorrection, EmergencyError aEmergencyError)
		{
			// The repeat index is read on entry and again for each repeat the loop below processes.
			int rc = m_RollCounter.RepeatCount;

			#region "Check camera emergency error outside of the loop"

			// Only queue overflow and camera timeout are counted and handed to the emergency
			// handler; any other error type still reaches the stripe-correction checks below
			// through aEmergencyError.Active.
			if (aEmergencyError.Type == EmergencyError.ErrorType.StripeQueueOverflow ||
				aEmergencyError.Type == EmergencyError.ErrorType.CameraTimeout)
			{
				// reset the process data for the registration, since the system does not stop during the emergency error
				mAveragingMinMaxCreator.Reset(false);

				++emergencyErrorCount;
				// The lost repeat count converts meters to millimeters, divides by the physical
				// repeat height and rounds up; for example 0.45 m lost with a 300 mm repeat gives
				// ceil(1.5) = 2 repeats.
				log.Warn("Camera EmergencyError #{0} (Type {1}) at repeat {2} for {3}ms: lost: {4:0.00}m or {5} repeats", emergencyErrorCount, aEmergencyError.Type, rc, (int)aEmergencyError.Duration.TotalMilliseconds, aEmergencyError.LostMeters, (int)Math.Ceiling(1000.0 * aEmergencyError.LostMeters / GD.Settings.PhysicalRepeatHeight_mm));
				m_EmergencyErrorHandler.Start(aEmergencyError, rc);
			}

			#endregion

			if (aStripeCorrection[0] > 0)
			{
				// The locked area is centered on the line where the newly acquired stripes begin
				// (accumulated minus acquired) and reaches the correction amount to each side;
				// accumulated 10000, acquired 500 and correction 20 give 9480...9520. These bounds
				// are passed into the inspection call below.
				stripeCorrectionAreaStart[0] = aAccumulatedLines[0] - aAcquiredLines[0] - aStripeCorrection[0];
				stripeCorrectionAreaEnd[0] = aAccumulatedLines[0] - aAcquiredLines[0] + aStripeCorrection[0];
				// A single flag serves both cameras, so when both report a correction, camera 1's
				// assignment is the one that remains.
				emergencyErrorDuringStripeCorrection = aEmergencyError.Active;
				log.Info("Cam 0: Locked area for inspection: {0}...{1}. stripeCorrection={2}, emergencyError={3}", stripeCorrectionAreaStart[0], stripeCorrectionAreaEnd[0], aStripeCorrection[0], aEmergencyError.Active);
			}
			// A stripe correction on any camera also resets the averaging data, the same reset the
			// emergency branch performs.
			if (aMaxStripeCorrectionLines > 0)
			{
				mAveragingMinMaxCreator.Reset(false);
			}
			if (aStripeCorrection[1] > 0)
			{
				stripeCorrectionAreaStart[1] = aAccumulatedLines[1] - aAcquiredLines[1] - aStripeCorrection[1];
				stripeCorrectionAreaEnd[1] = aAccumulatedLines[1] - aAcquiredLines[1] + aStripeCorrection[1];
				emergencyErrorDuringStripeCorrection = aEmergencyError.Active;
				log.Info("Cam 1: Locked area for inspection: {0}...{1}. stripeCorrection={2}, emergencyError={3}", stripeCorrectionAreaStart[1], stripeCorrectionAreaEnd[1], aStripeCorrection[1], aEmergencyError.Active);
			}

			#region local variables
			// The backlog that drives the loop is tracked from camera 0's acquired line count
			// alone.
			accumulatedLines += aAcquiredLines[0];
			totalAccumulatedLines += aAcquiredLines[0];
			int inspPerEvent = 0;
			// One snapshot is a corrected repeat plus the visible extra lines above and below; for
			// example 2000 lines with 50 extra lines gives a 2100-line window.
			int heightOnOneFunctionCall = GD.Settings.CameraRepeatHeightCorrected_lines + 2 * GD.Production.NumberOfVisibleExtraLinesBeforeAndAfterRepeat;
			long localLongPositionOfCaptureImage = 0;
			#endregion

			// Each pass handles one repeat, so a burst of stripes can yield several repeats in one
			// call; the loop continues while the backlog exceeds the reference-image repeats times
			// the window height plus the Y camera offset plus a 25-line margin, and a pause of
			// normal processing stops it before the next repeat.
			while (!GD.Production.NormalDataProcessingPaused &&
		   accumulatedLines > GD.SystemSettings.RepeatsInReferenceImage * heightOnOneFunctionCall + GD.Production.CameraRepeatY + 25)
			{

				#region local variables
				int limitExtraLines;
				long addDueDelay;
				bool inspectionHasJustRun;
				#endregion

				#region housekeeping
				// The roll counter may have moved since entry or since the previous pass, so the
				// repeat index is read again for every repeat.
				rc = m_RollCounter.RepeatCount;
				GD.Production.CurrentProcessedRepeatInfo.Set(rc, GD.Statistic.ProcessedLines);

				log.Trace("TubeScanMain.processNewStripes: Processing repeat {0}.", rc);

				#region "shift registration to current repeat"
				// The previous repeat's registration becomes the last good value before this
				// repeat's inspection produces a new one; the elasticity check below compares the
				// last and current precisions.
				GD.Production.LastGoodRegistration = GD.Production.RegistrationXY;
				GD.Production.LastFineRegistrationPrecision = GD.Production.CurrentFineRegistrationPrecision;
				#endregion

				#region "debug output: TubeScan Main Event timing"
				long start = Stopwatch.GetTimestamp();
				// Measures the time since the previous repeat started, also across calls, because
				// lastEventTime_ticks is a field.
				double TimeSinceLastEvent_ms = AuxiliaryFunctions.Convert.Time.FromTicksToMilliseconds(lastEventTime_ticks, start);
				DebugOutput.DebugEventTimeSpan((int)TimeSinceLastEvent_ms);
				lastEventTime_ticks = start;
				#endregion

				++inspPerEvent;
				#region "debug output: inspection per event"
				// inspPerEvent counts only the repeats handled within this one call.
				DebugOutput.DebugInspPerEvent(inspPerEvent);
				#endregion
				#endregion

				#region "grab current strip"
				// The circular snapshot starts at nextUsedLine, which the previous repeat
				// advanced.
				Native.ExclusiveNativeSnapshootBuffer image = GD.Memory.StripedBitmapRingBuffer.CreateCircularSnapShot(nextUsedLine, heightOnOneFunctionCall);
				image.RowsInUse = heightOnOneFunctionCall;
				image.ColumnsInUse = image.Width;
				#endregion

				#region Perform Inspection and return activated defect signal mask
				// Filled by the inspection call with the per-lane size classification, then handed
				// lane by lane to the defect-file lane entries.
				var defectFile_ProductionProperties_LaneDefectProperties = new LaneDefectSizeClassification();
				// The returned InspectionDefectType flags decide below whether inspection and
				// measurement entries are written; inspectionHasJustRun comes back through the out
				// parameter.
				var inspectionDefectType = ProcessStripedBitmapRingBufferSnapshot(
					rc,
					GD.Statistic.ProcessedLines,
					image,
					indexOfCurrentRepeatInLiveView,
					GD.Production.NumberOfRepeatsToShowInLiveView,
					aBlobFilters,
					stripeCorrectionAreaStart,
					stripeCorrectionAreaEnd,
					out inspectionHasJustRun,
					true,
					defectFile_ProductionProperties_LaneDefectProperties);

				#region On the fly logging functionbility to the defect file
				// Defect-file logging happens only with the dynamic roll map active, its window
				// present and the defect file open.
				if (IsDynamicRollMap && dynamicRollMapWindow != null && m_DefectFileService.IsFileOpen)
				{
					bool autoWasteMode = GD.SystemSettings.WasteConfiguration.AutoWasteMode;

					if (GD.Production.RunFineInspection)
					{
						int inspectionRepeatNumber = -1;

						// The reference image and a reference bookmark are written once per file:
						// the branch needs a present reference with a non-empty area and is
						// skipped once the file has a reference.
						if (
							(!m_DefectFileService.HasReferenceImage)
							&& (GD.Production.ReferenceImagePresent)
							&& (GD.Memory.mReference.ColumnsInUse > 0) && (GD.Memory.mReference.RowsInUse > 0)
							)
						{
							m_DefectFileService.AddReferenceEntry(
							(ulong)GD.Statistic.ProcessedLines,
							(ulong)rc,
							GD.Production.CurrentFineRegistrationPrecisionReference,
							GD.Memory.mReference,
							(ulong)GD.Production.ReferenceRepeat.ReferenceRepeatNumbers.LineNumberOfReferenceImage,
							(ulong)GD.Production.ReferenceRepeat.ReferenceRepeatNumbers.RepeatNumberOfReferenceImage,
							(uint)GD.Settings.StripeWidthTotalNumberOfUsedPixels
							);
							var bookmark = CustomizableBookmarkFactory.Create(CustomizableBookmarkType.Reference, rc);
							m_DefectFileService.AddBookmark(bookmark);
						}

						// Inspection entries are written only for repeats flagged with an
						// inspection defect; a measurement defect also stores the current repeat
						// as inspectionRepeatNumber, otherwise lane entries carry -1.
						if (inspectionDefectType.HasFlag(InspectionDefectType.InspectionDefect))
						{
							if (inspectionDefectType.HasFlag(InspectionDefectType.MeasurementDefect))
							{
								inspectionRepeatNumber = rc;
							}

							double fineQuality = GD.Production.LastFineRegistrationPrecision;
							// With both synchronisations disabled, a precision of 0.9 is written
							// as 6.9.
							if (GD.Settings.DisableXSynchronisation)
							{
								fineQuality += 2.00;  // force quality to slightly above limit
							}
							if (GD.Settings.DisableYSynchronisation)
							{
								fineQuality += 4.00;  // force quality to slightly above limit
							}

							var laneAreas = GD.Memory.LaneAreas;

							int rotateImageWidth = 0;
							// The null-conditional chain leaves _repeatConfiguration null without
							// a roll ticket or repeat config; then no rotation width and null
							// lanes are passed on.
							RepeatConfig _repeatConfiguration = GD.Production.CurrentRollTicket?.RepeatConfig?.InPixels;
							if (_repeatConfiguration != null && _repeatConfiguration.RotateLiveImage)
							{
								rotateImageWidth = (int)Math.Round(_repeatConfiguration.RepeatWidth);
							}

							// Written before the lane entries, so each repeat's inspection record
							// precedes its lane defects and web waste in the file.
							m_DefectFileService.AddInspectionEntry(
								(ulong)GD.Statistic.ProcessedLines
								, (ulong)rc
								, m_RollCounter.NotInspectedRepeats//ignoredPogHeights
								, GD.Production.RegistrationXY.RegX
								, GD.Production.RegistrationXY.RegY
								, GD.Production.CurrentFineRegistrationPrecisionReference
								, fineQuality
								, GD.Memory.mReference
								, (ulong)GD.Production.ReferenceRepeat.ReferenceRepeatNumbers.LineNumberOfReferenceImage
								, (ulong)GD.Production.ReferenceRepeat.ReferenceRepeatNumbers.RepeatNumberOfReferenceImage
								, image
								, GD.Memory.FeatureMapByte
								, aBlobFilters
								, mInspectionResults
								, laneAreas
								, (uint)GD.Settings.StripeWidthTotalNumberOfUsedPixels
								, GD.Production.WasteOperationControl
								, _repeatConfiguration?.Lanes
								, rotateImageWidth
								, autoWasteMode
								, defectFile_ProductionProperties_LaneDefectProperties
								);

							// Lanes are numbered from 1 in mInspectionResults and in the defect
							// file, hence column = i + 1; a lane is defective if any of its images
							// has a positive result.
							for (int i = 0; i < m_RollSettings.NumberOfLanes; ++i)
							{
								bool foundInspectionDefect = false;
								int column = i + 1;
								for (int j = 0; j < m_RollSettings.ImagesPerLane; j++)
								{
									if (mInspectionResults[j, column] > 0)
									{
										foundInspectionDefect = true;
									}
								}

								var defectFile_ProductionProperties_LaneDefectProperties_OneLane = defectFile_ProductionProperties_LaneDefectProperties.Lanes[i];
								if (foundInspectionDefect)
								{
									// In manual waste mode a defective lane is logged as Manual
									// with the last argument true; in auto mode it is logged with
									// its current waste state only when that state shares a bit
									// with the mask 13.
									if (!autoWasteMode)
									{
										m_DefectFileService.AddLaneDefect(column, WasteState.Manual, defectFile_ProductionProperties_LaneDefectProperties_OneLane, inspectionRepeatNumber, true);
									}
									else if (((int)GD.Production.WasteOperationControl[i] & 13) != 0)
									{
										m_DefectFileService.AddLaneDefect(column, GD.Production.WasteOperationControl[i], defectFile_ProductionProperties_LaneDefectProperties_OneLane, inspectionRepeatNumber, false);
									}
								}
								else if (GD.Production.WasteOperationControl[i].HasFlag(WasteState.ManualAuto))
								{
									// A lane without a defect is still logged when its waste state
									// carries ManualAuto.
									m_DefectFileService.AddLaneDefect(column, GD.Production.WasteOperationControl[i], defectFile_ProductionProperties_LaneDefectProperties_OneLane, inspectionRepeatNumber, false);
								}
							}

							//also log webwaste
							m_DefectFileService.AddWebWaste(GD.Production.WasteOperationControl.WebWasteState);
						}
						else if (autoWasteMode) //also log webwaste
						{
							// Without an inspection defect in auto waste mode, only the lanes with
							// ManualAuto and the web waste state are written, with repeat number
							// 0.
							for (int i = 0; i < m_RollSettings.NumberOfLanes; ++i)
							{
								if (GD.Production.WasteOperationControl[i].HasFlag(WasteState.ManualAuto))
								{
									var defectFile_ProductionProperties_LaneDefectProperties_OneLane = defectFile_ProductionProperties_LaneDefectProperties.Lanes[i];
									m_DefectFileService.AddLaneDefect(i + 1, GD.Production.WasteOperationControl[i], defectFile_ProductionProperties_LaneDefectProperties_OneLane, 0, false);
								}
							}

							//also log webwaste
							m_DefectFileService.AddWebWaste(GD.Production.WasteOperationControl.WebWasteState);
						}

					}

					// With distance monitoring enabled, a measurement defect adds a MonitoringOn
					// track event whose start and end are both this repeat.
					if (Brilato.Core.DistanceMonitoring.DistanceMonitoring.Instance.Enabled && inspectionDefectType.HasFlag(InspectionDefectType.MeasurementDefect))
					{
						m_DefectFileService.AddTrackEvent((int)TrackEvents.MonitoringOn, rc, rc);
					}
					// Flushed after every repeat that reaches this block, whether or not anything
					// was added.
					m_DefectFileService.Flush();
				}
				#endregion

				#region Qlink live signal
				if (IsQLinkClient)
				{
					// Advances the QLink live position by the lane count for every repeat.
					QLinkRewinder.DefectsDataInstance.LivePositionIncrement(m_RollSettings.NumberOfLanes);//only one defectstate in TS but one image per lane. Thats not the same as distinct defects
				}
				#endregion

				#region Write processed image portions to snapshot recording buffer
				if (IsSnapshotRecording)
				{
					// The recorder decides from the last processed line count whether it takes
					// this repeat's image.
					if (snapshotRecordingClassObject.CanAcceptSnapshot(GD.Statistic.CurrentLastProcessedLines))
					{
						snapshotRecordingClassObject.AcceptSnaphsot(GD.Statistic.CurrentLastProcessedLines, image, rc);
					}

				}
				#endregion
				#endregion

				#region "calculate move - Y"
				// The previous top line is kept so the elasticity block can compare it with the
				// current one.
				long lastTopLineAfterRegistration = currentTopLineAfterRegistration;
				currentTopLineAfterRegistration = image.TopLine;

				// The read position advances by the last accepted dynamic repeat height rather
				// than the window height, so consecutive snapshots overlap when extra lines are
				// shown; a top line of 5000 with a height of 2000 puts the next start at 7000.
				int dynRepHeight = (int)Math.Round(GD.Production.DynRepeatHeight.LastAcceptedValue);
				lastNextUsedLine = nextUsedLine;

				//rotating ringbuffer
				nextUsedLine = image.ApplyOffset(image.TopLine, dynRepHeight);

				#region "calculate image capture position in longpositions of traversing camera"

				// Without sync LED reading, the stored trigger positions are cleared.
				if (!GD.TCProduction.ReadSyncLedsState)
				{
					GD.TCProduction.TriggerAbsolutePositions_lines.Clear();
				}
				else
				{
					int intPosOfCaptureImage = nqTraversingCameraCode.Instance.LocateTraversingCameraSequence_lines(GD.Settings.TraversingCamera_CorrectedLabelRepeatHeight_linesInt,
																GD.TCProduction.TriggerAbsolutePositions_lines,
																GD.Statistic.ProcessedLines,
																GD.Production.RegistrationXY.RegY,
																ref localLongPositionOfCaptureImage);

					//locating of the repeat was not successful. possible that we lost or dubled a few encoder steps
					if (intPosOfCaptureImage != Int32.MaxValue)
					{
						// Only after a successful locate are the absolute and relative trigger
						// positions updated and the LED-code event raised with the sequence start
						// and current repeat count; a result of Int32.MaxValue keeps the previous
						// values.
						GD.TCProduction.CurrentTriggerAbsolutePosition_lines = localLongPositionOfCaptureImage;
						GD.TCProduction.TriggerPosition_lines = intPosOfCaptureImage;
						GD.SystemProvider.TraversingCamera.RaiseNewLedCode(localLongPositionOfCaptureImage, intPosOfCaptureImage, GD.TCProduction.RepeatCounterTotalOfSequenceStart, m_RollCounter.RepeatCount);
					}

				} // end read traversing camera available

				#endregion
				#region ElasticityCorrection
				// Runs only when both the last and current fine registration precisions exceed
				// 0.8; it then pushes the corrected camera repeat height into DynRepeatHeight,
				// whose LastAcceptedValue and AverageValue drive the read advance and the stop
				// delay.
				if (GD.Production.LastFineRegistrationPrecision > 0.8 && GD.Production.CurrentFineRegistrationPrecision > 0.8)
				{
					image.GetLinesDiff(currentTopLineAfterRegistration, lastTopLineAfterRegistration);
					double fineQuality = Math.Min(GD.Production.LastFineRegistrationPrecision, GD.Production.CurrentFineRegistrationPrecision);

					GD.Production.DynRepeatHeight.PushOnly(GD.Settings.CameraRepeatHeightCorrected_lines);
				}
				#endregion
				#endregion

				#region "process inspection section"
				// Publishes whether the roll counter marked its last repeat as inspected.
				GD.Production.InspectionHasRunOnLastRepeat = m_RollCounter.LastRepeatInspected;
				#endregion

				#region "recalculate process data - Y"

				// The consumed lines are the circular distance between the old and new read
				// positions, so a wrap of the ring buffer still yields the advance; subtracting it
				// from the backlog is what eventually ends the loop.
				long pixelHeightDiff = image.GetCircularLinesDiff(nextUsedLine, lastNextUsedLine);		// already calculated with correct current repeat height
				accumulatedLines -= pixelHeightDiff;
				totalProcessedLines += pixelHeightDiff;
				totalRegistrationY += GD.Production.RegistrationXY.RegY;

				GD.Statistic.RepeatProcessed(pixelHeightDiff, 0);
				#endregion

				#region "recalculate counters"
				// gcnt ends as the good count when good-count stop is enabled (overriding the
				// total count), as the total image or repeat count when only total stop is
				// enabled, and as 0 otherwise.
				long gcnt = 0;//max number of good repats
				LaneDefectSize type = m_RollCounterSettings.TubeScanCounterFilter;

				if (GD.Settings.TotalRepeatCountStopEnabled)
				{
					gcnt = m_RollCounterSettings.ShowImages ? m_RollCounter.ImageCount : m_RollCounter.RepeatIndex;
				}
				if (GD.Settings.GoodCountStopEnabled)
				{
					gcnt = m_RollCounterSettings.ShowImages ? m_RollCounter.GetGoodImageCount(m_RollCounterSettings.CountNotInspectedAsDefect, type, rc) : m_RollCounter.GetGoodRepeatCount(m_RollCounterSettings.CountNotInspectedAsDefect, type, rc);
				}

                // The defect-control stop fires once per trigger flag when the count reaches a
                // positive TotalRepeatCountStop, queued at the current processed line for all
                // lanes.
                if (IOControlSettings.DefectControlEnabled && gcnt >= GD.Settings.TotalRepeatCountStop && GD.Settings.TotalRepeatCountStop > 0 && !GD.Production.RepeatCounterForDefectAlreadyTrigged)
				{
                    GD.Production.RepeatCounterForDefectAlreadyTrigged = true;
					InsertSignalInQueue(GD.Production.qDefects, GD.Statistic.ProcessedLines, defectSignalMaskAllLanes, rc, true, TubeContracts.Enums.SignalTypes.TotalStop, false);
					if (!IOControlSettings.RewinderControlEnabled)
						_inv_ShowTotalCountWindow();//another way to avoid trigging this window by bug
				}

				// For example, 10500 camera-to-target lines at 2000 lines per repeat give 5 by
				// integer division; since 5 * 2000 is below 10500, linesBeforeTarget is reduced to
				// 4.
				limitExtraLines = (int)Math.Round(GD.Production.DynRepeatHeight.AverageValue);
				long linesBeforeTarget = GD.Settings.CurrentCameraToTarget_lines / limitExtraLines;
				if (linesBeforeTarget * limitExtraLines < GD.Settings.CurrentCameraToTarget_lines)
				{
					--linesBeforeTarget;
				}
				// In image mode each repeat counts ImagesPerLane times, matching how gcnt is
				// counted.
				long addNrOfRepeats = m_RollCounterSettings.ShowImages ? linesBeforeTarget * m_RollSettings.ImagesPerLane : linesBeforeTarget;
				// The final stop is queued early by the repeats still between camera and target
				// and placed that many repeat heights ahead; 4 repeats of 2000 lines put it 8000
				// lines past the current line, and the trigger flag makes it fire once.
				if (gcnt + addNrOfRepeats >= GD.Settings.TotalRepeatCountStop && GD.Settings.TotalRepeatCountStop > 0 && !GD.Production.RepeatCounterForFinalStopAlreadyTrigged)
				{
					addDueDelay = linesBeforeTarget * limitExtraLines;
					GD.Production.RepeatCounterForFinalStopAlreadyTrigged = true;
					InsertSignalInQueue(GD.Production.qFinalStop, GD.Statistic.ProcessedLines + addDueDelay, defectSignalMaskAllLanes, rc, true, TubeContracts.Enums.SignalTypes.TotalStop, false);
				}

				#endregion

				#region "recalculate process data - count repeats"
				++GD.Production.NumberOfRepeatsSinceLastProgramReset;

				// At the roll's repeat capacity, processing is paused and the window shown only
				// the first time, but every such pass breaks out of the loop before the live-view,
				// QLink and output steps.
				if (m_RollCounter.RepeatCount >= m_RollSettings.MaxRepeatsPerRoll)
				{
					if (!repeatOverflowReached)
					{
						repeatOverflowReached = true;
						GD.Production.PauseNormalDataProcessing = true;
						ShowRepeatOverflowWindow();
					}

					break;
				}
				#endregion

				#region "inspection and defect recording is finished - do output"
				if (dynamicRollMapWindow != null)
				{
					//keeping this call solved => defectfile position 100% (was out of sync because of Engine-Xth Repeats cutted on empty roll-end)
					m_DefectFileService.LivePositionIncrementToMaximum();
				}
				// Cycles through the live-view slots; with 3 slots the index runs 0, 1, 2, 0.
				++indexOfCurrentRepeatInLiveView;
				if (indexOfCurrentRepeatInLiveView >= GD.Production.NumberOfRepeatsToShowInLiveView)
				{
					indexOfCurrentRepeatInLiveView = 0;
				}

				#region "pass line diff to display"

				if (image != null)
				{
					DebugOutput.DebugLineDiff(image.TopLine, GD.Memory.StripedBitmapRingBuffer.Height);
					DebugOutput.DebugAPDiff(GD.Statistic.LineLag);
				}
				#endregion

				#region "make counters smaller"
				if (inspectionHasJustRun)
				{
					GD.Statistic.RepeatProcessed(0, 0);
				}
				#endregion

				#endregion
				#region Extended QLink test
				// The QLink signal queues are drained only while the rewinder is synced.
				if (GD.Production.RewinderIsSynced)
				{
					CalculateQLinkSignals();
				}
				#endregion

				log.Trace("TubeScanMain.processNewStripes: Processing repeat {0} done.", rc);
			} // while
		}
		#endregion

		#region Extended QLink Test new code
		/// <summary>
		/// Defect-found signals are handled before final-stop signals for the same repeat count.
		/// </summary>
		private void CalculateQLinkSignals()
		{
			CalculateQLinkDefectFoundSignals();
			CalculateQLinkFinalStopSignals();
		}

		private void CalculateQLinkFinalStopSignals()
		{
			// When Peek returns null, the lifted comparison with a null value is false and the
			// loop ends.
			int repeatCount = m_RollCounter.RepeatCount;
			// Every entry whose enqueue repeat the current repeat has reached is released. Skipped
			// entries are dequeued without sending a signal.
			while (repeatCount >= QLinkFinalStopQueue.Peek()?.EnqueueRepeatNumber)
			{
				nqWorkflowSignalRepeat peakFinalStop = QLinkFinalStopQueue.Dequeue();
				if (IOControlSettings.RewinderControlEnabled && !peakFinalStop.IsSkipped)
				{
					// The line position is computed from the repeat the signal targets and the
					// current repeat; the signal is queued only with rewinder control enabled.
					long signalPosition_lines = nqCalc.CalculateWorkflowSignalPosition_lines(peakFinalStop.SignalRepeatNumber, repeatCount);
					InsertWorkflowSignalInQueue(GD.Production.qFinalStop, signalPosition_lines, peakFinalStop);
				}
			}
		}

		private void CalculateQLinkDefectFoundSignals()
		{
			int repeatCount = m_RollCounter.RepeatCount;
			// Same release rule as the final-stop queue, but entries go to the defect queue and
			// only with defect control enabled.
			while (repeatCount >= QLinkDefectSignalQueue.Peek()?.EnqueueRepeatNumber)
			{
				nqWorkflowSignalRepeat peakDefectFoundStop = QLinkDefectSignalQueue.Dequeue();
				if (IOControlSettings.DefectControlEnabled && !peakDefectFoundStop.IsSkipped)
				{
					long signalPosition_lines = nqCalc.CalculateWorkflowSignalPosition_lines(peakDefectFoundStop.SignalRepeatNumber, repeatCount);
					InsertWorkflowSignalInQueue(GD.Production.qDefects, signalPosition_lines, peakDefectFoundStop);
				}
			}
		}
		#endregion

		#region "Support for DefaultlLiveView, RollMap and ChangeSettingsWindow"
		/// <summary>
		/// Re-inspects the repeat starting at aDataLine for display; it returns at once when the
		/// target was reached while live view is suppressed, otherwise it runs coarse or fine
		/// inspection, optionally stores blob data for teaching, adds distance measurement and
		/// shows the result in the defect-queue view.
		/// </summary>
		private unsafe void specialProcessDefectQueueBuffer(long aDataLinePrev, int aRegXPrev, long aDataLine, int aRegX, int aRegY, double aRegQuality, nqBlobFilter[] aBlobFilters, long repeatCounter, bool isSkippable, bool teach, bool targetReached)
		{
			#region deselect display defect if istarget and supressLiveImageView
			if (targetReached && GD.Production.SuppressLiveImageView)
			{
				return;  // silently ignore defect image if other window shall be shown
			}
			#endregion
			int heightOnOneFunctionCall = GD.Settings.CameraRepeatHeightCorrected_lines + 2 * GD.Production.NumberOfVisibleExtraLinesBeforeAndAfterRepeat;
			Native.ExclusiveNativeSnapshootBuffer image = GD.Memory.StripedBitmapRingBuffer.CreateCircularSnapShot((int)aDataLine, heightOnOneFunctionCall);
			image.RowsInUse = heightOnOneFunctionCall;
			image.ColumnsInUse = image.Width;

			#region "Perform Inspection and return activated defect signal mask"
			var boundsFromStrideTube = new System.Drawing.Rectangle();
			bool _defectFound = false;

			var defectFile_ProductionProperties_LaneDefectProperties = new LaneDefectSizeClassification();

			if (GD.Production.RunCoarseInspection)
			{
				// Coarse inspection takes precedence over fine; with neither enabled only the
				// distance measurement can report a defect.
				_defectFound = CoarseInspection(-1, 0,
										image,
										0,
										aRegX,
										aRegY,
										aRegQuality,
										true,
										isSkippable,
										defectFile_ProductionProperties_LaneDefectProperties);
			}
			else if (GD.Production.RunFineInspection)
			{
				_defectFound = FineInspection(-1, 0,
										image,
										aRegX,
										aRegY,
										aRegQuality,
										aBlobFilters,
										true,
										null,
										null,
										isSkippable,
										defectFile_ProductionProperties_LaneDefectProperties);

				#region Capture the defects bounds
				// The blob defect box later zooms the strobe window when auto zoom is on; it stays
				// empty when coarse inspection ran.
				BlobInfoExtractor.ReadBlobInfos(aBlobFilters, aRegX, GD.Production.CurrentRollTicket).GetDefectBox(-1, ref boundsFromStrideTube);
				#endregion

				#region Save to file for teaching tool
				if (teach)
				{
					int rotateImageWidth = 0;
					RepeatConfig _repeatConfiguration = GD.Production.CurrentRollTicket?.RepeatConfig?.InPixels;
					if (_repeatConfiguration != null && _repeatConfiguration.RotateLiveImage)
					{
						rotateImageWidth = (int)Math.Round(_repeatConfiguration.RepeatWidth);
					}

					// Blob results are written directly into the entry's BlobsData array through a
					// pointer pinned by fixed, so the array cannot move while the call fills it.
					var defData = new DefectFileEntryData(true, false);
					fixed (byte* rawptr = defData.BlobsData)
					{
						IntPtr bp = (IntPtr)rawptr;
						uint stripeWidthTotalNumberOfUsedPixels;
						int total, filtered;
						List<System.Drawing.Rectangle> _outActiveStripeTube;


						nqDefectFile.BlobFilterResultsToMemory(
							aRegX,
							aRegY,
							image,
							GD.Memory.FeatureMapByte,
							aBlobFilters,
							null,
							_repeatConfiguration?.Lanes,
							rotateImageWidth,
							false,

							//Following out parameters give some info
							out stripeWidthTotalNumberOfUsedPixels,
							out total,
							out filtered,

							bp
							, (ulong)repeatCounter,
							out _outActiveStripeTube);
						// Stored blobs are those found minus those filtered out; 12 found with 9
						// filtered leaves 3.
						defData.NumberOfStoredBlobs = (uint)(total - filtered);
					}
					OnTeachDefectEntry(defData);
				}
				#endregion
			}
			// Distance measurement runs after either inspection and is OR-ed in, so a distance
			// defect marks the image defective even when inspection found none.
			_defectFound |= DistanceMeasurement(image, -1,
												aDataLinePrev, aRegXPrev, aRegX,
												0,
												GD.Settings.RotateLiveImage,
												true,
												0,
												aRegQuality,
												_defectFound,
												isSkippable);
			#endregion

			#region showDefectQueueImages
			// The snapshot, result and X registration are kept in fields for the defect-queue
			// view.
			queueDefectImageSnapshot = image;
			wasDefectInShowDefectQueueImage = _defectFound;
			regXInShowDefectQueueImage = aRegX;

			// Live view is suppressed only while ShowDefectQueueImage runs and is released right
			// after it.
			GD.Production.SuppressLiveImageView = true;
			var defectViewEnhancementSettings = ServiceExtensions.Settings[SettingsType.DefectViewEnhancement] as IDefectViewEnhancementSettings;
			if (!boundsFromStrideTube.IsEmpty && defectViewEnhancementSettings != null && defectViewEnhancementSettings.AutoDefectZoomEnabled)
			{
				strobeWindowWPF.SetStrobeWindowZoom(boundsFromStrideTube);
			}
			ShowDefectQueueImage(_defectFound, aRegX);
			GD.Production.SuppressLiveImageView = false;
			#endregion
		}


		/// <summary>
		/// Unlike the queue view, the roll-map display leaves live view suppressed;
		/// specialProcessFromRollMapContinue clears the flag and restores the strobe zoom.
		/// </summary>
		private void ShowDefectImage(ShowDefectImageTask task)
		{
			GD.Production.SuppressLiveImageView = true;
			ShowRollmapDefectImage(task);
		}

		private void specialProcessFromRollMapContinue()
		{
			GD.Production.SuppressLiveImageView = false;
			strobeWindowWPF?.RestoreZoom();
		}

		private void specialShowLastDefaultLiveView()
		{
			GD.Production.SuppressLiveImageView = false;
			RestoreFromLiveImage();
		}

		#region Main ChangeSettings support
		/// <summary>
		/// Reverses lane order: output lane i takes width and enabled from source lane n-1-i and a
		/// left position reflected about 1023 from source lane n-i; for n = 2, lane 0 reads
		/// Lanes[1] and Lanes[2], and lane 1 reads Lanes[0] and Lanes[1]. The entry at index n is
		/// then set to the end of the last mirrored lane, so the array needs at least n+1 entries.
		/// </summary>
		private void MirrorLanes()
		{
			int n = m_RollSettings.NumberOfLanes;
			LANEstruc[] temp = new LANEstruc[GD.Settings.Lanes.Length];
			for (int i = 0; i < n; i++)
			{
				temp[i].left_pos = 1023 - GD.Settings.Lanes[n - i].left_pos;
				temp[i].width = GD.Settings.Lanes[n - i - 1].width;
				temp[i].enabled = GD.Settings.Lanes[n - i - 1].enabled;
			}
			temp[n].left_pos = temp[n - 1].left_pos + temp[n - 1].width;
			GD.Settings.Lanes = temp;
			// Lane dividers are redrawn from the new array.
			RefreshLaneDividers(true, false, false);
		}
		#endregion

		#region Event handling for ChangeSettingsWindow and WorkflowWindow
		private void GD_Settings_NeedReferenceImageViewRefresh()
		{
			RefreshReferenceImageInTubeScanMain();
		}
		/// <summary>
		/// Counter display settings refresh the counter and workflow texts; a filter change is
		/// accepted without a refresh.
		/// </summary>
		private void GD_Settings_CountModeChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "CountNotInspectedAsDefect":
				case "CountGood":
				case "ShowLength":
				case "ShowImages":
					UpdateCountersTexts();
					SetWorkflowCounterText();
					break;
				case "TubeScanCounterFilter":
					break;

			}
		}
		#endregion

		#region BrilatoSystem events and others
		private void SystemProvider_GrabNewReferenceImageSequenceEvent()
		{
			GrabNewReferenceImageSequence();
		}

		private void SystemProvider_GrabNewReferenceImageEvent()
		{
			GrabNewReferenceImage();
		}

		/// <summary>
		/// Discarding the single reference image also deactivates inspection; the sequence variant
		/// does not.
		/// </summary>
		private void SystemProvider_DiscardReferenceImageEvent()
		{
			DiscardReferenceImage(false);
			DeactivateInspection(false, false);
		}

		private void SystemProvider_DiscardReferenceImageSequenceEvent()
		{
			DiscardReferenceImageSequence();
		}

		private void SystemProvider_DeactivateInspectionEvent()
		{
			DeactivateInspection(false, false);
		}

		private void SystemProvider_UpdateSettingsWindowEvent()
		{
			if (settingsWindow != null)
			{
				settingsWindow.ReloadData(false, false);
			}
		}

		/// <summary>
		/// Differs from SystemProvider_DeactivateInspectionEvent only in passing true as the second
		/// argument.
		/// </summary>
		private void SystemProvider_DeactivateInspectionAndDisableInspectionButtonEvent()
		{
			DeactivateInspection(false, true);
		}

		/// <summary>
		/// Appearance changes are applied only while the dynamic roll map window exists;
		/// configuration values are cast to the roll-map enums.
		/// </summary>
		private void SystemProvider_ChangeRollMapAppearanceEvent(IRollMapExtendedSettings rollMapConfig)
		{
			if (dynamicRollMapWindow != null)
			{
				dynamicRollMapWindow.RollDirection = (RollDirection)rollMapConfig.RollmapDirection;
				dynamicRollMapWindow.LaneArrangement = (TubeWpfControls.RollMap.LaneArrangement)rollMapConfig.LaneArrangement;
				dynamicRollMapWindow.MinDefectVisualWidth = rollMapConfig.MinimumVisualDefectSize;
				dynamicRollMapWindow.BookmarksVisibility = rollMapConfig.ShowBookmarksOnRollMapScrollbar;
				if (strobeWindowWPF != null)
				{
					strobeWindowWPF.SetBookmarksVisibility();
				}
			}
		}
		#endregion

		#region uEye
		/// <summary>
		/// Requests a pause only when vision exists and the camera is running, and returns whether
		/// it did.
		/// </summary>
		private bool tf_PauseSystem()//for uEye CameraTester
		{
			bool temp = GD.Vision != null && MyVision.IsSCRunning;

			if (temp)
			{
				tf_uEyeRequestPause();//for uEye CameraTester
			}
			return temp;
		}

		private void tf_ResumeSystem(bool resumeAcquisition)
		{
			// The IO controller is refreshed on every resume, even when acquisition is not
			// resumed.
			IOController.Refresh(true);
			if (resumeAcquisition)
				tf_uEyeRequestResume();//for uEye CameraTester
		}
		#endregion
		#endregion
		#endregion
		#endregion

	}
}
