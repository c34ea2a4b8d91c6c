/*
 * Handles the main form's roll-level operator actions: reference image requests, lane count and
 * repeat length entry, unit switching, and the roll reset that ends one roll and starts the next.
 * Button handlers read values from the numeric keyboard, check them against ranges, write them
 * into the shared GD settings and then refresh dependent state such as lane dividers, repeat
 * registration and button texts. The reset handler is the hub: the overflow window, the total
 * count window, the dynamic roll map and production state requests all call it. It pauses normal
 * data processing, closes the roll's roll map data, finishes and reports the roll, issues a new
 * roll ticket and reopens roll map data before processing resumes. Several methods re-invoke
 * themselves on the UI thread, and the reset blocks that thread with DoEvents loops while it
 * waits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.Globalization;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Windows.Forms;
using AuxiliaryFunctions;
using AuxiliaryFunctions.Extensions;
using ImageUI;
using NLog;
using Brilato.Core;
using Brilato.Core.DistanceMonitoring;
using JalbeNix.QLink;
using JalbeNix.QLink.Resources;
using static Brilato.Core.SequentialTasks;
using Brilato.Core.Services.QLinkConnect;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Inspection;
using TubeContracts.Rollmap;
using TubeContracts.Inspection;
using TubeControls;
using TubeContracts.Rollmap;
using TubeForms;
using TubeRecorder;
using TubeResources;
using TubeSystem.StateManager.Production;
using TubeSystem.Workflow;
using TubeWpfControls;
using TubeWpfControls.RollMap;
using NLog.Config;
using TubeContracts;
using TubeHardware;
using TubeUtilities;
using TubeUpdate;
using System.Runtime.CompilerServices;
using CommandLineParser = AuxiliaryFunctions.CommandLineParser;
namespace TubeScan
{
    public partial class TubeScanMain : Form, nqIHardwareInfo
    {
        private void GrabNewReferenceImage()
        {
            // Passes true to DiscardReferenceImage and does nothing else.
            DiscardReferenceImage(true);
        }

        private void RequestReferenceImage()
        {
            // A new reference is requested only when the camera initialised correctly. If it did
            // not, the flag is cleared, which also withdraws any earlier pending request.
            GD.Production.TakeNewReference = GD.Production.CameraInitializedOK;
            // The traversing camera sequence is requested only when a reference is requested and a
            // traversing camera is configured or the TcGuiSimulation argument is set.
            GD.TCProduction.TakeNewReferenceImageSequence = GD.Production.TakeNewReference && (GD.SystemSettings.TraversingCameraExpected || CommandLineParser.Arguments.Instance["TcGuiSimulation"].IsSet);

            if (traversingCameraControlWindow != null)
            {
                // Makes an open traversing camera window show the pending sequence request
                // straight away.
                traversingCameraControlWindow.ForceSequenceImageUpdate();
            }
        }

        private void butReference_Click(object sender, EventArgs e)
        {
            GrabNewReferenceImage();
        }

        public void GrabNewReferenceImageSequence()
        {
            // Discards the current sequence first, so the flag set below always applies to a fresh
            // sequence.
            DiscardReferenceImageSequence();
            //Code must ensure, that this Method is only called for new rolls when Inspection Mode is off!
            bool takeNewRef = GD.Production.CameraInitializedOK;
            // Uses the same conditions as RequestReferenceImage, but leaves TakeNewReference for
            // the single reference image untouched.
            GD.TCProduction.TakeNewReferenceImageSequence = takeNewRef &&
                                                            (GD.SystemSettings.TraversingCameraExpected || CommandLineParser.Arguments.Instance["TcGuiSimulation"].IsSet);
        }


        private void button_SyncCorrection_Click(object sender, EventArgs e)
        {
            // Inspection is switched off before the sync correction flag is inverted, so
            // inspection never runs across the toggle.
            DeactivateInspection(false, false);
            SetSyncCorrection(!GD.Production.SyncCorrectionEnabled, true);
        }

        private void RenewLanes(List<int> innerPositions)
        {
            bool repeatAutoDetection, lanes1AutoMatrixDetectionRequested;
            // RecalculateUserLanes builds the lanes from the given inner divider positions and
            // reports through its out values whether auto detection must be repeated. The second
            // out flag is read by nothing here.
            LaneUtils.UpdateLanes(LaneUtils.RecalculateUserLanes(innerPositions, out repeatAutoDetection, out lanes1AutoMatrixDetectionRequested, false));
            // Cleared after the update so the divider change is not applied a second time.
            GD.Settings.LaneDividersChanged = false;

            if (repeatAutoDetection)
            {
                RunCompleteAutoMatrixDetection();
            }
        }

        private void butSetNoOfLanes_Click(object sender, EventArgs e)
        {
            // A null result means the keyboard entry gave no number, for example when it was
            // cancelled, and nothing changes.
            int? lanes = nqNumKeyboard.GetIntFromNumericalKeyboard();

            if (lanes == null)
            {
                return;
            }

            DeactivateInspection(false, false);
            CreateNewLanes(lanes.Value);
        }

        private void CreateNewLanes(int numberOfLanes, bool resetRoll = true)
        {
            // Counts outside 1..20 are ignored without feedback. The Lanes table below is indexed
            // 0..20.
            if (numberOfLanes < 1 || numberOfLanes > 20)
            {
                return;
            }


            // The boundaries are saved before the lane setup is rebuilt, so InitLaneDividers can
            // lay the new dividers inside the old outer limits.
            int oldLeftLaneBoundary = GD.Settings.LeftLaneBoundary;
            int oldRightLaneBoundary = GD.Settings.RightLaneBoundary;
            // The roll is reset only when the caller allows it and the lane count actually
            // changes. For example, entering 4 while 4 lanes are set keeps the current roll
            // counters.
            resetRoll = resetRoll && numberOfLanes != m_RollSettings.NumberOfLanes;
            m_RollSettings.NumberOfLanes = numberOfLanes;

            LaneDividerMap.Instance.Clear();

            butSetNoOfLanes.Text = System.Convert.ToString(numberOfLanes);
            // Enables the first numberOfLanes entries and disables the rest up to index 20. With 4
            // lanes, entries 0..3 are on and 4..20 are off.
            for (int i = 0; i <= 20; i++)
            {
                GD.Settings.Lanes[i].enabled = i < numberOfLanes;
            }

            // Lane detection is requested only for a single lane. With several lanes, only the
            // matrix detection below runs.
            laneDetectionRequested = numberOfLanes == 1;
            RunCompleteAutoMatrixDetection();

            if (numberOfLanes != m_RollSettings.NumberOfLanes)
            {
                RefreshLaneDividers(true);
            }
            else
            {
                InitLaneDividers(oldLeftLaneBoundary, oldRightLaneBoundary);
            }

            // The reference view is refreshed after the dividers are set, so the new lanes appear
            // on it.
            ShowNewReference();

            {
                // Rebuilds the repeat configuration from the new lane setup before any roll reset
                // uses it.
                GD.Production.UpdateRepeatConfig();
            }

            if (resetRoll)
            {
                // Runs the full roll reset without a state change and without asking the operator.
                RepeatCountResetEventHandler(false, false);
            }
            // Cleared last, because the steps above change the dividers themselves.
            GD.Settings.LaneDividersChanged = false;
        }

        public void UpdateRepeatInfo()
        {
            // With a cylinder selected, the button shows repeats per cylinder instead of a length.
            // For example, a 600 mm cylinder with a 200 mm repeat shows 3.
            if (GD.Settings.CurrentCylinderSetting != null)
            {
                butSetRepeatLength.Text = System.Convert.ToString(
                    (int) Math.Round(GD.Settings.CurrentCylinderSetting.RealLength_mm / GD.Settings.PhysicalRepeatHeight_mm));

                lblRepeatLength.Text = UserMessages.REPEATS_ON_CYLINDER;
                // The unit button is hidden here because a repeat count has no unit.
                butRepeatLengthUnitSelect.Visible = false;
            }
            else
            {
                lblRepeatLength.Text = UserMessages.REPEAT_LENGTH;
                butRepeatLengthUnitSelect.Visible = true;

                // Metric shows millimetres to 1 decimal. Otherwise the length is converted and
                // shown in inches to 2 decimals, so 254 mm shows 10.
                if (GD.SystemSettings.bMetric)
                {
                    butSetRepeatLength.Text = System.Convert.ToString(Math.Round(GD.Settings.PhysicalRepeatHeight_mm, 1));
                }
                else
                {
                    double inchRepeatLength = AuxiliaryFunctions.Convert.Length.From_mm_To_inch(GD.Settings.PhysicalRepeatHeight_mm);
                    butSetRepeatLength.Text = System.Convert.ToString(Math.Round(inchRepeatLength, 2));
                }
            }
        }

        private void butSetRepeatLength_Click(object sender, EventArgs e)
        {
            if (GD.Settings.CurrentCylinderSetting == null)
            {
                // Without a cylinder, the repeat is entered as a length. With a cylinder, it is
                // entered as a number of repeats on that cylinder.
                ChangeRepeatLengthByEnteringMillimeters();

                if (GD.SystemSettings.TraversingCameraExpected)
                {
                    // Converts the repeat height into traversing camera encoder steps. For
                    // example, 200 mm at 0.05 mm per step sends 4000.
                    int repeatHeightInEncoderTics = (int)Math.Round(
                         GD.Settings.PhysicalRepeatHeight_mm / GD.SystemSettings.TraversingCamera_EncoderResolution_mm);

                    SendCylinderHeightToController(repeatHeightInEncoderTics,
                        ResetTriggerOffsetControl.InspectionModeOptimization);
                }
            }
            else
            {
                ChangeRepeatLengthByEnteringNumberOfRepeats();
            }

            // Collects, runs pending finalizers, then collects again, so memory held by objects
            // freed during finalization is reclaimed too.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        private void ChangeRepeatLengthByEnteringMillimeters()
        {
            // The keyboard starts with the current value in the displayed unit, formatted with the
            // invariant culture. The entry therefore arrives in millimetres or inches, depending
            // on bMetric, despite the variable's name.
            double? entryRepeatLength_mm =
                nqNumKeyboard.GetDoubleFromNumericalKeyboard((GD.SystemSettings.bMetric
                    ? GD.Settings.PhysicalRepeatHeight_mm
                    : AuxiliaryFunctions.Convert.Length.From_mm_To_inch(GD.Settings.PhysicalRepeatHeight_mm)).ToString("", CultureInfo.InvariantCulture));

            // A null entry leaves the repeat length unchanged.
            if (entryRepeatLength_mm == null)
            {
                return;
            }

            int minimumRepeatHeight = 1;
            int maximumRepeatHeight = GD.Settings.MaxCameraRepeatHeight_lines;
            double newRepeatLength_mm = GD.SystemSettings.bMetric
                ? entryRepeatLength_mm.Value
                : AuxiliaryFunctions.Convert.Length.From_inch_To_mm(entryRepeatLength_mm.Value);
            // The length is checked in camera lines. For example, 200 mm at 0.1 mm per line gives
            // 2000 lines, which must lie between 1 and MaxCameraRepeatHeight_lines.
            double newRepeatLength_lines = newRepeatLength_mm / GD.Settings.CameraResolution_mm;

            if (newRepeatLength_lines < minimumRepeatHeight || newRepeatLength_lines > maximumRepeatHeight)
            {
                // Out-of-range entries are dropped silently, and the old repeat length stays.
                return;
            }

            SetNewRepeatHeight_mm(newRepeatLength_mm);
        }

        private void ChangeRepeatLengthByEnteringNumberOfRepeats()
        {
            // The keyboard starts with the current repeat count on the cylinder, rounded the same
            // way as the button text.
            int currentNumberOfRepeatsOnCylinder =
                (int)Math.Round(GD.Settings.CurrentCylinderSetting.RealLength_mm / GD.Settings.PhysicalRepeatHeight_mm);

            int? entryNumberOfRepeatsOnCylinder =
                nqNumKeyboard.GetIntFromNumericalKeyboard(currentNumberOfRepeatsOnCylinder.ToString());

            if (entryNumberOfRepeatsOnCylinder == null)
            {
                return;
            }

            int minimumNumberOfRepeatsOnCylinder = 1;
            // The upper limit is how many whole stripes fit on the cylinder. For example, 600 mm
            // with a 150 mm stripe allows at most 4 repeats, because the cast truncates.
            int maximumNumberOfRepeatsOnCylinder = (int)(
                GD.Settings.CurrentCylinderSetting.RealLength_mm /
                GD.Settings.ScanModeInspectionSetting.PhysicalStripeHeight_mm);

            int newNumberOfRepeatsOnCylinder = entryNumberOfRepeatsOnCylinder.Value;

            if (newNumberOfRepeatsOnCylinder < minimumNumberOfRepeatsOnCylinder ||
                newNumberOfRepeatsOnCylinder > maximumNumberOfRepeatsOnCylinder)
            {
                return;
            }

            // The repeat height follows from the count. For example, 600 mm with 3 repeats gives
            // 200 mm.
            SetNewRepeatHeight_mm(
                GD.Settings.CurrentCylinderSetting.RealLength_mm / newNumberOfRepeatsOnCylinder);
        }

        private void SetNewRepeatHeight_mm(double newHeight)
        {
            // Each path that changes the repeat height goes through here, so the dependent state
            // is always rebuilt after the value is written.
            GD.Settings.PhysicalRepeatHeight_mm = newHeight;
            HandleChangeOfRepeatLength();
        }

        private void HandleChangeOfRepeatLength()
        {
            // The reference is discarded, the repeat averages start anew and zone data is cleared
            // because they depend on the old repeat length.
            GD.SystemProvider.RaiseDiscardReferenceImageEvent();
            // Registration is rebuilt from the corrected line height, which is derived from the
            // new repeat length.
            GD.Production.CreateDynRegistrationY(GD.Settings.CameraRepeatHeightCorrected_lines);
            GD.SystemProvider.RaiseRepeatLengthChangedEvent();

            ClearAllZoneData();

            // Refreshes the button last, so it shows the value just stored.
            UpdateRepeatInfo();
        }

        private void Update_LengthUnit_butSetRepeatLength_Text()
        {
            // Only two unit states exist: millimetres with metres per minute, or inches with feet
            // per minute.
            if (GD.SystemSettings.bMetric)
            {
                butRepeatLengthUnitSelect.Text = "mm";
                lblSpeedText.Text = UserMessages.SPEED_M_MIN;
            }
            else
            {
                butRepeatLengthUnitSelect.Text = "Inch";
                lblSpeedText.Text = UserMessages.SPEED_FT_MIN;
            }

            // The repeat button is refreshed too, because its number is shown in the selected
            // unit.
            UpdateRepeatInfo();
        }

        private void butRepeatLengthUnitSelect_Click(object sender, EventArgs e)
        {
            // Only the display unit changes. PhysicalRepeatHeight_mm stays in millimetres.
            GD.SystemSettings.bMetric = !GD.SystemSettings.bMetric;
            Update_LengthUnit_butSetRepeatLength_Text();
        }

        private void button_TotalRepeats_Click(object sender, EventArgs e)
        {
            ShowTotalCountWindow();
        }

        private void ShowRepeatOverflowWindow()
        {
            // May be called from a worker thread. The call is sent to the UI thread and waits
            // there before returning.
            if (InvokeRequired)
            {
                Invoke(new Action(() => ShowRepeatOverflowWindow()));
                return;
            }

            // Inspection stays blocked while the overflow is pending. It is enabled again at the
            // end of RepeatCountResetEventHandler.
            button_Inspection.Enabled = false;

            // The window is created and its events are hooked only once. Later calls just bring
            // the existing window forward.
            if (repeatOverflowWindow == null)
            {
                repeatOverflowWindow = new nqRepeatOverflowWindow(GD.SystemSettings
                    .MaximumNumberOfRepeatsOverflowAutoreset_sec);
                repeatOverflowWindow.ResetEvent += RepeatCountResetEventHandler;
                repeatOverflowWindow.CreateAndShowPdfReportEvent += totalCountWindow_CreateAndShowPdfReportEventHandler;
                repeatOverflowWindow.FormClosed += repeatOverflowWindow_FormClosed;
                GD.SystemProvider.RaiseBeforeDialogShownEvent();
                repeatOverflowWindow.Show(this);
            }

            // Any open report creation window is closed and the overflow window is enabled again.
            CloseReportWindow(repeatOverflowWindow);
        }

        private void ShowTotalCountWindow()
        {
            // Same single-instance pattern as the overflow window, but without owner, auto-reset
            // time or before-dialog event.
            if (totalCountWindow == null)
            {
                totalCountWindow = new nqTotalCountWindow();
                totalCountWindow.ResetEvent += RepeatCountResetEventHandler;
                totalCountWindow.CreateAndShowPdfReportEvent += totalCountWindow_CreateAndShowPdfReportEventHandler;
                totalCountWindow.FormClosed += totalCountWindow_FormClosed;
                totalCountWindow.Show();
            }

            CloseReportWindow(totalCountWindow);
        }

        private void CloseReportWindow(Form formToEnable)
        {
            // A report creation window disables the form it was opened from. Closing it re-enables
            // that form.
            if (createReportWindow != null)
            {
                createReportWindow.Close();
                createReportWindow = null;
                formToEnable.Enabled = true;

            }
            formToEnable.BringToFront();
        }

        private bool ShowTotalCountWindow(long aPos)
        {
            // Delegates to _inv_ShowTotalCountWindow and always reports true to the caller.
            _inv_ShowTotalCountWindow();
            return true;
        }

        /// <summary>
        /// Ends the current roll and starts the next one. Returns true only if the PDF report
        /// prompt was shown, and false if the operator declined the confirmation.
        /// isStateChangeRequested also switches the production state and sends stop and start
        /// notifications.
        /// </summary>
        private bool RepeatCountResetEventHandler(bool isStateChangeRequested, bool askForConfirmation)
        {

            if (InvokeRequired)
            {
                // Re-runs itself on the UI thread and hands the result back to the calling thread.
                return (bool)Invoke(new Func<bool>(() => RepeatCountResetEventHandler(isStateChangeRequested, askForConfirmation)));

            }

            // Need for a manual reset confirmation prompt
            // => the stepping monitor won't start a reset if there is no production

            if (askForConfirmation &&
                GD.Production.State.IsInProduction &&
                nqMessageBox.Show(
                string.Format(Translations.WARNING_ROLL_RESET_CONFIRMATION, GD.Production.CurrentRollTicket.RollID), nqMessageBox.nqMessageBoxButtons.YesNo, true)
                == DialogResult.No)
            {
                return false;
            }

            // Tells the caller whether the report prompt was reached.
            bool createReportProcessed = false;

            //Pause Normal Data Processing
            GD.Production.PauseNormalDataProcessing = true;

            //Put a Break in the sequential task processor
            Brilato.Core.SequentialTasks.ConcurrentTasks.Add(new BreakTask());

            //Wait for break to be complete
            while (!GD.Production.NormalDataProcessingPaused)
            {
                System.Windows.Forms.Application.DoEvents();
            }

            // Read while the counter still holds the finished roll, before Swap below. The value
            // drives the counter revert and the PDF condition.
            int processedRepeats = ((IRollCounterReadService)m_RollCounter).RepeatIndex;

            GD.TCProduction.RevertRepeatCounterRelativeOfSequenceStart(processedRepeats);
            // Clears the trigger latches, so defect and final stop triggers can fire again on the
            // new roll.
            GD.Production.RepeatCounterForDefectAlreadyTrigged = false;
            GD.Production.RepeatCounterForFinalStopAlreadyTrigged = false;
            GD.Production.WasteOperationControl.Reset();

            // Closes the roll map data of the finished roll before its counters and state are
            // finalised.
            CloseDynamicRollMapWindowAndData();
            ResetGraphicalDefectQueue();

            // Update the roll counters for the completed roll

            if (GD.Production.State.IsInProduction && GD.Production.RunWorkflow && GD.Production.OrderManagement.Current.RollCounters.ToArray().Length > 0)
            {
                GD.Production.OrderManagement.Current.UpdateRollCounters(m_RollSettings.NumberOfLanes, m_RollCounterSettings.CountNotInspectedAsDefect);
                SetWorkflowCounterText();
            }


            if (GD.Production.State.IsInProduction && GD.Production.RunWorkflow)
            {
                GD.Production.FinishRoll();

                if (isStateChangeRequested)
                {
                    // Built before a new ticket is generated, so the stop notification carries the
                    // finished roll. If no queue service is registered or enqueueing fails, the
                    // event is only logged.
                    ConnectNotification notification = new ConnectNotification(ConnectNotificationType.ProductionStop, GD.Production.CurrentRollTicket, GD.Production.OrderManagement.Current);
                    IAsyncEventQueueService asynEventService = ServiceExtensions.Services[ServiceType.AsyncEventQueueService] as IAsyncEventQueueService;

                    if (asynEventService == null || !asynEventService.Enqueue(() => HandleConnectNotification(notification)))
                    {
                        log.Info("Couldn't enqueue ProductionStop Event.");
                    }
                }
            }
            // Switches the counter to the new roll. Reads before this point see the finished roll.
            m_RollCounter.Swap();
            var pdfReportSettings = ServiceExtensions.Settings[SettingsType.IPdfReportSettings] as TubeContracts.Configuration.IPdfReportSettings;
            // Offered only when the license allows it, the setting asks for it, and at least one
            // repeat was processed. An empty roll gets no report prompt.
            if (s_licenseService.IsLicenseFeatureEnabled(Licenses.PDFCreationTotalCounter) && pdfReportSettings.AskToCreateAfterReset
                && processedRepeats > 0)
            {
                // Taken together, the prompt is shown unless the QualityControlMDI license is
                // present, the station is not a rewinder, production is not running and creation
                // in make ready is off.
                if (!s_licenseService.IsLicenseFeatureEnabled(Licenses.QualityControlMDI) ||
                    s_licenseService.IsQLinkRewinder() ||
                    (s_licenseService.IsLicenseFeatureEnabled(Licenses.QualityControlMDI) && !s_licenseService.IsQLinkRewinder() && GD.Production.State.IsInProduction) ||
                    pdfReportSettings.CreateInMakeReady)
                {
                    createReportProcessed = true;
                    AskToCreateAndShowPdfReport(totalCountWindow, false);
                }
            }

            // Rewinder stations never change the production state from here.
            if (isStateChangeRequested && !s_licenseService.IsQLinkRewinder())
            {
                ChangeProductionState();
            }

            //Refresh RollTicket
            GD.Production.GenerateNewRollTicket();

            //Respond to workflow events
            if (GD.Production.RunWorkflow)
            {
                if (GD.Production.State.IsInProduction)
                {
                    // In production, the new ticket is added as a roll to the current order
                    // position. The start notification then carries this new ticket.
                    GD.Production.OrderManagement.Current.CurrentPosition.AddRoll(GD.Production.CurrentRollTicket, m_RollCounterSettings.CountNotInspectedAsDefect);
                    if (isStateChangeRequested)
                    {
                        ConnectNotification notification = new ConnectNotification(ConnectNotificationType.ProductionStart, GD.Production.CurrentRollTicket, GD.Production.OrderManagement.Current);
                        IAsyncEventQueueService asynEventService = ServiceExtensions.Services[ServiceType.AsyncEventQueueService] as IAsyncEventQueueService;
                        if (asynEventService == null || !asynEventService.Enqueue(() => HandleConnectNotification(notification)))
                        {
                            log.Info("Couldn't enqueue ProductionStart Event.");
                        }
                    }

                }
                else if (isStateChangeRequested)
                {
                    // Leaving production through a state request drops the order and deactivates
                    // inspection.
                    ResetToNoJob();
                }
            }
            //Restart new Roll Map / Restart Strobe Recording && recreate Windows if necessary
            CreateDynamicRollMapWindowAndData();

            //Restart normal data processing
            GD.Production.PauseNormalDataProcessing = false;

            // Distance monitoring gets a new result file per roll, and its results window is
            // cleared.
            if (DistanceMonitoring.Instance.Enabled)
            {
                SystemProvider_CreateNewDistanceMonitoringResultFile();
                measurementResultsWindow.Reset();
            }

            repeatOverflowReached = false;
            // Restores the inspection button that ShowRepeatOverflowWindow may have disabled.
            button_Inspection.Enabled = CurrentInspectionEnabledStatus;

            return createReportProcessed;
        }

        private void ResetToNoJob()
        {
            GD.Production.OrderManagement.Reset();
            // Passes false to the deactivate inspection event and resets the workflow counter text
            // to 0.
            GD.SystemProvider.RaiseDeactivateInspectionEvent(false);
            GD.Production.CurrentlyLoadedJobName = null;
            button_WorkflowLabels.Text = "0";
        }

        private bool ChangeProductionState()
        {
            // Reports the result of ChangeState. The reset handler does not use this result.
            return GD.Production.State.ChangeState();
        }

        private void CloseDynamicRollMapWindowAndData()
        {
            // The processing thread is stopped before the defect file is closed.
            StopDynamicRollMapProcessingThread();

            m_DefectFileService.Close();
            StopSnapshotRecordingThread();

            {
                GD.Statistic.ResetCurrentLastProcessedLinesCounters();
            }

            // Undoes the reader registration made in CreateDynamicRollMapWindowAndData.
            // Registration happens only in production, so unregistration does too, and a failure
            // only logs a warning.
            if (GD.Production.State.IsInProduction)
            {
                RollUserList rollUsers = new RollUserList(GD.Production.CurrentRollTicket);
                if (!rollUsers.Unregister(DYNAMIC_ROLLMAP_READER))
                {
                    log.Warn("Couldn't unregister {0} for roll {1}", DYNAMIC_ROLLMAP_READER, GD.Production.CurrentRollTicket.RollUniqueID);
                }
            }
        }

        private void CreateDynamicRollMapWindowAndData()
        {
            // Registers the roll map as a reader of the current roll. A failure is logged and the
            // rest still runs.
            if (GD.Production.State.IsInProduction)
            {
                RollUserList rollUsers = new RollUserList(GD.Production.CurrentRollTicket);
                if (!rollUsers.RegisterReader(DYNAMIC_ROLLMAP_READER))
                {
                    log.Error("Unable to register inspection roll map reader {0} for roll {1}", DYNAMIC_ROLLMAP_READER, rollUsers.RollUniqueID);
                }
            }

            if (GD.Production.RunDynamicRollMap)
            {
                // The processing thread is started only if the defect file is not already open.
                if (!m_DefectFileService.IsFileOpen)
                {
                    CreateAndStartDynamicRollMapProcessingThread();
                }

                CreateDynamicRollMapWindow();
            }
            else
            {
                // With the roll map switched off, the window is destroyed instead of hidden.
                DestroyDynamicRollMapWindow();
            }

            if (GD.Production.RunSnapshotRecording)
            {
                CreateAndStartSnapshotRecordingThread();
            }
        }

        private void OnProductionStateChangeRequest(bool confirmationRequired)
        {
            bool allowStateChange = true;
            IProductionState currentProductionState = GD.Production.State.Current;

            // Returns with a message when the system is not ready, before any state check.
            if (!GD.Production.IsReady)
            {
                nqMessageBox.Show(Translations.QLINK_NOT_READY, nqMessageBox.nqMessageBoxButtons.Ok, true);
                return;
            }

            // if state is iproductionstate is ProductionStates.NoWorkflow
            if (currentProductionState == ProductionStates.NoWorkflow)
            {
                log.Warn("Current TubeScan session is not licensend for QLink Press/Archiver");
                nqMessageBox.Show(Translations.WARNING_NO_QLINK_LICENSE, nqMessageBox.nqMessageBoxButtons.Ok, true);
                return;
            }

            // Production may only start with a reference image and an order that has at least one
            // position. Without an order, the roll info entry window is opened as well.
            if (currentProductionState.Next == ProductionStates.InProduction)
            {
                if (!GD.Production.ReferenceImagePresent)
                {
                    nqMessageBox.Show(UserMessages.NO_REFERENCE_IMAGE, nqMessageBox.nqMessageBoxButtons.Ok, true);
                    allowStateChange = false;
                }
                else if (GD.Production.OrderManagement.Current.IsNoOrder || GD.Production.OrderManagement.Current.OrderPositions.Count < 1)
                {
                    nqMessageBox.Show(Translations.NO_ORDER_NO_PRODUCTION, nqMessageBox.nqMessageBoxButtons.Ok, true);
                    ShowQLinkRollInfoInputWindow();
                    allowStateChange = false;
                }
            }

            if (currentProductionState.Next == ProductionStates.InProduction && !GD.Production.IsReady)
            {
                nqMessageBox.Show(Translations.QLINK_OFFLINE_PRODUCTION_ON, nqMessageBox.nqMessageBoxButtons.Ok, true);
                allowStateChange = false;
            }
            else if (currentProductionState.Next == ProductionStates.MakeReady)
            {
                // Going back to make ready asks for confirmation only when the caller requires it.
                if (confirmationRequired && nqMessageBox.Show(Translations.WARNING_PRODUCTION_STATE_OFF, nqMessageBox.nqMessageBoxButtons.YesNo, true) == DialogResult.No)
                {
                    allowStateChange = false;
                }
            }

            if (allowStateChange)
            {
                // A permitted change always goes through the full roll reset with a state change
                // and without a further prompt.
                RepeatCountResetEventHandler(allowStateChange, false);
            }
        }

        private void CreateDynamicRollMapWindow()
        {
            if (GD.Production.RunDynamicRollMap)
            {
                // The window is built and its events are hooked only once. The settings below are
                // applied again on every call.
                if (dynamicRollMapWindow == null)
                {
                    dynamicRollMapWindow = new nqWPFRollMapWindow(143, nqPresentation.MinimizedWindowIconTop, 128, 64);
                    dynamicRollMapWindow.Title = "Dynamic Roll Map";
                    dynamicRollMapWindow.WindowStyle = System.Windows.WindowStyle.ToolWindow;
                    dynamicRollMapWindow.Minimum = 0;
                    dynamicRollMapWindow.Maximum = 5;
                    dynamicRollMapWindow.Position = 0;
                    dynamicRollMapWindow.TrackNames = RollmapTrackBuilder.Instance.TrackNames;
                    dynamicRollMapWindow.ExtraTracks = RollmapTrackBuilder.Instance.NumberOfTracks;

                    // Stays on top unless a debugger is attached. The Topmost argument forces it
                    // on top even then.
                    dynamicRollMapWindow.Topmost = !Debugger.IsAttached || CommandLineParser.Arguments.Instance["Topmost"].IsSet;
                    dynamicRollMapWindow.Left = 0;
                    dynamicRollMapWindow.Top = 54;
                    dynamicRollMapWindow.Width = 1024;

                    dynamicRollMapWindow.Closing += dynamicRollMapWindow_CollapsingOrClosing;

                    dynamicRollMapWindow.DefectSelected += (dynamicRollMap_DefectSelected);
                    dynamicRollMapWindow.DefectTeach += (DynamicRollMapWindow_DefectTeach);
                    dynamicRollMapWindow.EventSelected += dynamicRollMapWindow_EventSelected;
                    dynamicRollMapWindow.FreezeClicked += dynamicRollMap_FreezeClicked;
                    dynamicRollMapWindow.FreezeChanged += DynamicRollMapWindow_FreezeChanged;

                    dynamicRollMapWindow.Released += (dynamicRollMap_EvtRelease);
                    // The window's reset button uses the same roll reset as the count windows.
                    dynamicRollMapWindow.NullResetClicked += RepeatCountResetEventHandler;
                    dynamicRollMapWindow.UserPreferredRepeatWidthChanged += DynamicRollMapWindow_UserPreferredDefectSizeChanged;

                    dynamicRollMapWindow.AutoFullScaleEnabled = ((TubeContracts.Configuration.IRollMapBaseSettings)m_RollMapSettings).AutoFullScaleEnabledOnStartUp;

                    // Registers the window as the presenter for defects and bookmarks.
                    // DestroyDynamicRollMapWindow undoes both.
                    DefectPresentersRegistrarInstance.Presenter = dynamicRollMapWindow;
                    BookmarksPresentersRegistrarInstance.RegisterPresenter(dynamicRollMapWindow);
                }

                dynamicRollMapWindow.RollDirection = (TubeSystem.Objects.RollDirection)((TubeContracts.Configuration.IRollMapBaseSettings)m_RollMapSettings).RollmapDirection;
                dynamicRollMapWindow.LaneArrangement = (LaneArrangement)m_RollMapSettings.LaneArrangement;

                // Update in case something went wrong or user didn't do it
                ((TubeContracts.Configuration.IRollMapBaseSettings)m_RollMapSettings).RollmapDirection = (string)dynamicRollMapWindow.RollDirection;
                m_RollMapSettings.LaneArrangement = (string)dynamicRollMapWindow.LaneArrangement;

                dynamicRollMapWindow.MinDefectVisualWidth = m_RollMapSettings.MinimumVisualDefectSize;
                dynamicRollMapWindow.BookmarksVisibility = m_RollMapSettings.ShowBookmarksOnRollMapScrollbar;
                dynamicRollMapWindow.ActiveLanes = m_RollSettings.NumberOfLanes;
                dynamicRollMapWindow.ActiveRoll = GD.Production.CurrentRollTicket;
                dynamicRollMapWindow.AutoScaleMaximumNumbersOfDefects = ((TubeContracts.Configuration.IRollMapBaseSettings)m_RollMapSettings).AutoFullScaleMaximumNumberOfDefects;
                dynamicRollMapWindow.UserPreferredRepeatWidthInScreenPixel = ((TubeContracts.Configuration.IRollMapBaseSettings)m_RollMapSettings).UserPreferredRepeatWidthInScreenPixel;

                dynamicRollMapWindow.Show();
                dynamicRollMapWindow.BringToFront();
                button_DynamicRollMapWindow.Image = Properties.Resources.butShowRollMap;
                button_DynamicRollMapWindow.Enabled = true;

                // With inspection off, the window is minimised if the settings ask for it, unless
                // the NoAutoHide argument is set.
                if (!GD.Production.InspectionEnabled && m_RollMapSettings.IconizeOnInspectionOff && !CommandLineParser.Arguments.Instance["NoAutoHide"].IsSet)
                {
                    MinimizeDynamicRollMapWindow();
                }

                if (strobeWindowWPF != null)
                {
                    strobeWindowWPF.SetBookmarksVisibility();
                }
            }
            else if (strobeWindowWPF != null)
            {
                // Without a roll map, bookmarks on the strobe window are switched off.
                strobeWindowWPF.SetBookmarksVisibility(false, false);
            }
        }

        private void DynamicRollMapWindow_UserPreferredDefectSizeChanged(double defectSize)
        {
            ((TubeContracts.Configuration.IRollMapBaseSettings)m_RollMapSettings).UserPreferredRepeatWidthInScreenPixel = defectSize;
        }

        private void DynamicRollMapWindow_DefectTeach(TubeSystem.Objects.SelectedDefect selected)
        {
            // Nothing happens without a selection or without a running roll map processing object.
            if (selected == null || dynamicRollMapProcessingClassObject == null)
            {
                return;
            }

            // Teaches the defect together with the waste mask at its position. The storage indices
            // are kept as the last selection.
            dynamicRollMapProcessingClassObject.Teach(selected, m_DefectFileService.GetWasteMask(selected.DefectPosition));
            lastDefectSelectedDefectStorageIndex = selected.DefectStorageIndex;
            lastDefectSelectedEventStorageIndex = selected.EventStorageIndex;
        }

        private void DynamicRollMapWindow_FreezeChanged(bool isFrozen)
        {
            if (traversingCameraControlWindow != null)
            {
                // While the roll map is frozen, the traversing camera live window is hidden.
                traversingCameraControlWindow.InternalHideTCLiveWindow = isFrozen;
            }
        }

        private void DestroyDynamicRollMapWindow()
        {
            if (dynamicRollMapWindow != null)
            {
                // Unregisters first, so nothing is presented to a closing window.
                DefectPresentersRegistrarInstance.Presenter = null;
                BookmarksPresentersRegistrarInstance.UnregisterPresenter(dynamicRollMapWindow);

                // Requests a real close rather than a collapse.
                dynamicRollMapWindow.CloseAction = TubeWpfControls.CloseAction.Close;
                dynamicRollMapWindow.Close();

                // Waits without a timeout, pumping messages, until the field is cleared. This
                // method itself never clears it.
                while (dynamicRollMapWindow != null)
                {
                    System.Windows.Forms.Application.DoEvents();
                    Thread.Sleep(1);
                }
            }
        }

        private void dynamicRollMapWindow_EventSelected(
           double errorPosition, int track, int eventStorageIndex, int lane, int defectStorageIndex)
        {
            // Only events on the measurement track are handled. Other tracks are ignored.
            if (track == RollmapTrackBuilder.Instance.MeasurementTrackId)
            {
                // A null result means there are no measurement data for this event, and the
                // results window stays unchanged.
                var results = ((TubeContracts.Inspection.RollCounter.IRollCounterObjectQueries)m_RollCounter).GetMeasurementDefects(eventStorageIndex);
                if (results == null)
                {
                    return;
                }

                // Each result fills the row with its own index and keeps the event index it
                // belongs to.
                for (int i = 0; i < results.Length; ++i)
                {
                    measurementResultsWindow.SetOfflineResultEntry(i, results[i].reticleId, results[i].measuredDistance, eventStorageIndex);
                }

                // Marks the window as showing stored results rather than live ones, and brings it
                // to the front.
                measurementResultsWindow.Offline = true;
                measurementResultsWindow.BringToFront();
            }
        }
    }
}
