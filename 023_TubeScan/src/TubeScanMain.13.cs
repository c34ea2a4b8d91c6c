/*
 * Manages the main form's secondary windows: the dynamic roll map, the graphical and list defect
 * queues, the rewinder window with its two workflow signal queues, the roll info input dialog, the
 * dialog chain that leads to a PDF report, the count windows, and dragging of the registration
 * sample zone panel. Window objects live in fields that are created on first use and set back to
 * null when closed, so later calls either recreate them or skip them through null checks. Rewinder
 * sync events refill the two signal queues, and the translate methods then move entries whose
 * enqueue repeat has been reached into the production signal queues. The PDF path runs from the
 * report window's OK, to the operator window's OK, to CreateReport; a cancel at either step closes
 * the windows of that chain.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows;
using System.Drawing;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Diagnostics.CodeAnalysis;

using Brilato.Core;
using static Brilato.Core.SequentialTasks;
using Brilato.Core.SystemQueues;

using TubeHardware;
using TubeStorage;
using TubeSystem;
using TubeSystem.Objects;
using TubeUtilities;

using TubeForms;

using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.Utils;
using TubeWpfControls.Workflow;
using TubeWpfControls.DefectQueue;
using TubeControls.Utilities;
using AuxiliaryFunctions.Extensions;
using System.ComponentModel.Design;
using System.Windows.Threading;

namespace TubeScan
{
    public partial class TubeScanMain : System.Windows.Forms.Form, TubeHardware.nqIHardwareInfo
    {
        /// <summary>
        /// Behaviour depends on CloseAction. Collapse and CloseToTaskkbar cancel the close, so the
        /// window object survives. Only Close lets it close, detaches its presenters and drops the
        /// field. UI changes are posted through Dispatcher.BeginInvoke at Background priority, so
        /// they run on the window's thread after this closing event has returned.
        /// </summary>
        private void dynamicRollMapWindow_CollapsingOrClosing(object sender, CancelEventArgs e)
        {
            switch (dynamicRollMapWindow.CloseAction)
            {
            case TubeWpfControls.CloseAction.Collapse:
                // Cancelling keeps the window alive and it is only hidden, so the button click can
                // later make the same instance visible again.
                e.Cancel = true;
                dynamicRollMapWindow.Dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(
                    delegate (object arg)
                    {
                        dynamicRollMapWindow.Visibility = System.Windows.Visibility.Hidden;
                        button_DynamicRollMapWindow.Image = TubeScan.Properties.Resources.butHideRollMap;
                        return (object) null;
                    }), null);
                break;
            case TubeWpfControls.CloseAction.CloseToTaskkbar:
                // The close is cancelled but the window is not hidden here; only the button image
                // is switched to its hidden state.
                e.Cancel = true;
                dynamicRollMapWindow.Dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(
                    delegate (object arg)
                    {
                        button_DynamicRollMapWindow.Image = TubeScan.Properties.Resources.butHideRollMap;
                        return (object) null;
                    }), null);
                break;
            case TubeWpfControls.CloseAction.Close:
                // Presenters are detached at once, before the deferred callback clears the field,
                // so nothing is registered against a window that is being closed.
                DefectPresentersRegistrarInstance.Presenter = null;
                BookmarksPresentersRegistrarInstance.UnregisterPresenter(dynamicRollMapWindow);
                dynamicRollMapWindow.Dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(
                    delegate (object arg)
                    {
                        dynamicRollMapWindow.Visibility = System.Windows.Visibility.Hidden;
                        button_DynamicRollMapWindow.Image = TubeScan.Properties.Resources.butHideRollMap;
                        // The button is disabled because its click handler does nothing once the
                        // field is null; the window is not recreated anywhere in this file.
                        button_DynamicRollMapWindow.Enabled = false;
                        // From here on, every method in this file that checks dynamicRollMapWindow
                        // for null skips the roll map.
                        dynamicRollMapWindow = null;
                        return (object) null;
                    }), null);
                break;
            }
        }
        /// <summary>
        /// Toggles the roll map, reading Visibility inside the dispatcher callback on the window's
        /// own thread. When the window is visible, Close() runs through the closing handler above,
        /// so the outcome follows CloseAction: with Collapse it is hidden, with Close it is
        /// destroyed and the button disabled.
        /// </summary>
        private void button_DynamicRollMapWindow_Click(object sender, EventArgs e)
        {
            if (dynamicRollMapWindow != null)
            {
                dynamicRollMapWindow.Dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(
                    delegate (object arg)
                    {
                        if (dynamicRollMapWindow.Visibility != System.Windows.Visibility.Visible)
                        {
                            // Image switched to the shown state; the closing handler switches it
                            // back when the window is hidden or closed.
                            button_DynamicRollMapWindow.Image = TubeScan.Properties.Resources.butShowRollMap;
                            dynamicRollMapWindow.Visibility = System.Windows.Visibility.Visible;
                            dynamicRollMapWindow.Activate();
                        }
                        else
                        {
                            dynamicRollMapWindow.Close();
                        }
                        return (object) null;
                    }), null);
            }
        }

        /// <summary>
        /// This handles clicks on a dynamic roll map's freeze button.
        /// </summary>
        private void dynamicRollMap_FreezeClicked(bool isFrozen)
        {
            // Only a change to frozen queues tasks; a call with false does nothing. The continue
            // task is added before the live view task.
            if (isFrozen)
            {
                ConcurrentTasks.Add(new SpecialFromRollMapContinueTask());
                ConcurrentTasks.Add(new SpecialShowLastDefaultLiveViewTask());

                if (Brilato.Core.DistanceMonitoring.DistanceMonitoring.Instance.Enabled)
                {
                    // With distance monitoring enabled, the measurement results window is taken
                    // out of offline mode as the roll map is frozen.
                    measurementResultsWindow.Offline = false;
                }
            }
        }

        /// <summary>
        /// This handles clicks on a dynamic roll map's release button.
        /// </summary>
        private void dynamicRollMap_EvtRelease()
        {
            // Release queues only the continue task, without the live view task that a freeze
            // adds.
            ConcurrentTasks.Add(new SpecialFromRollMapContinueTask());
        }

        private void dynamicRollMap_DefectSelected(SelectedDefect selected)
        {
            // A null selection or a missing processing object is ignored, so the stored
            // last-selected indices keep their previous values.
            if (selected == null || dynamicRollMapProcessingClassObject == null)
            {
                return;
            }
            // The waste mask is looked up by the defect's position and passed along with the
            // selection.
            dynamicRollMapProcessingClassObject.SelectStorageIndicies(selected,m_DefectFileService.GetWasteMask(selected.DefectPosition));
            // The defect and event storage indices are stored only after the selection has been
            // passed on.
            lastDefectSelectedDefectStorageIndex = selected.DefectStorageIndex;
            lastDefectSelectedEventStorageIndex = selected.EventStorageIndex;
        }

        /// <summary>
        /// Restores the roll map if it exists; called when the roll info input dialog closes.
        /// </summary>
        private void ShowDynamicRollMap()
        {
            if (dynamicRollMapWindow != null)
            {
                dynamicRollMapWindow.VisualRestore();
            }
        }
        private void MinimizeDynamicRollMapWindow()
        {
            if (dynamicRollMapWindow != null)
            {
                dynamicRollMapWindow.VisualMinimize();
            }
        }

        /// <summary>
        /// The measurement results window is hidden only when distance monitoring and inspection
        /// are both enabled and the window exists.
        /// </summary>
        private void MinimizeMeasurementResults()
        {
            if (Brilato.Core.DistanceMonitoring.DistanceMonitoring.Instance.Enabled
                && GD.Production.InspectionEnabled
                && (measurementResultsWindow != null))
            {
                measurementResultsWindow.Hide();
            }
        }

        public void MinimizeGraphicalDefectQueue()
        {
            if (wpfDefectQueueWindow != null)
            {
                wpfDefectQueueWindow.VisualMinimize();
            }
        }

        /// <summary>
        /// The NoAutoHide command-line switch disables all three minimizations; otherwise each is
        /// tried in turn, and each does its own null check.
        /// </summary>
        private void MinimizeDynamicWindows()
        {
            if (AuxiliaryFunctions.CommandLineParser.Arguments.Instance["NoAutoHide"].IsSet == true)
            {
                return;
            }

            MinimizeMeasurementResults();
            MinimizeDynamicRollMapWindow();
            MinimizeGraphicalDefectQueue();
        }
        #region Defect Queue handling

        /// <summary>
        /// Builds the defect queue windows only when RunDefectQueue is set, each only if it does
        /// not exist yet; repeated calls reuse the windows and only rerun the show logic. Both
        /// windows share the same error queue and the same selection and clear handlers, so either
        /// one can trigger them.
        /// </summary>
        private void CreateDefectQueues()
        {
            if (Brilato.Core.GD.Production.RunDefectQueue == true)
            {
                if (wpfDefectQueueWindow == null)
                {
                    // Topmost is true unless a debugger is attached; the Topmost switch forces it
                    // back on. For example, with a debugger attached and no switch, the window is
                    // not topmost.
                    wpfDefectQueueWindow = new nqWPFDefectQueueWindow(399,
                            nqPresentation.MinimizedWindowIconTop,
                            128, 64,
                            GD.SystemSettings.DefectQueueConfiguration,
                            GD.Production.qErrorQueue,
                            GD.Settings.CameraResolution_mm)
                    {
                        Topmost = !System.Diagnostics.Debugger.IsAttached || AuxiliaryFunctions.CommandLineParser.Arguments.Instance["Topmost"].IsSet,
                        Title = "Defect Queue"
                    };

                    wpfDefectQueueWindow.DefectSelected += DefectQueueWindow_EvtPositionSelected;
                    wpfDefectQueueWindow.ClearDefectAndRewinderControlQueuesEvent += defectQueue_ClearDefectAndRewinderControlQueuesEvent;
                    // The window obtains accumulated and processed line counts, the average repeat
                    // length and the camera-to-target distance from this form through these four
                    // events.
                    wpfDefectQueueWindow.GetAccumulatedLinesEvent += EvtGetAccumulatedCameraLine;
                    wpfDefectQueueWindow.GetProcessedLinesEvent += EvtGetProcessedLines;
                    wpfDefectQueueWindow.GetAvgRepeatLengthEvent += EvtGetAverageRepeatLength_lines;
                    wpfDefectQueueWindow.GetCurrentTargetDistanceLinesEvent += EvtGetCurrentCameraToTarget_lines;
                }

                // The window is shown and its timer started only with ShowGraphicalPlacementQueue;
                // otherwise it is created but neither shown nor started here.
                if (GD.Production.ShowGraphicalPlacementQueue)
                {
                    wpfDefectQueueWindow.Show();
                    wpfDefectQueueWindow.StartUpdateTimer();

                    // With inspection off, the window is minimized right after being shown unless
                    // NoAutoHide is set.
                    if (GD.Production.InspectionEnabled == false
                        && !AuxiliaryFunctions.CommandLineParser.Arguments.Instance["NoAutoHide"].IsSet)
                    {
                        wpfDefectQueueWindow.VisualMinimize();
                    }
                }

                if (defectQueueWindow == null)
                {
                    // The list window is created alongside the graphical one but is not shown
                    // here.
                    defectQueueWindow = new nqDefectQueueWindow(GD.Production.qErrorQueue);
                    defectQueueWindow.EvtPositionSelected += DefectQueueWindow_EvtPositionSelected;
                    defectQueueWindow.ClearDefectAndRewinderControlQueuesEvent += defectQueue_ClearDefectAndRewinderControlQueuesEvent;
                }
            }
        }

        /// <summary>
        /// Resets the graphical defect queue, if it exists.
        /// </summary>
        private void ResetGraphicalDefectQueue()
        {
            if (wpfDefectQueueWindow != null)
            {
                wpfDefectQueueWindow.ResetQueue();
            }
        }

        private void OnRepeatLengthChanged()
        {
            // Top correction follows the auto matrix detection setting, and the label flag mirrors
            // it.
            bool TopCorrectionEnabled = GD.SystemSettings.ZoneProcessingConfiguration.AutoMatrixDetectionSettings.Enabled;
            labelTopCorrectionRequested = TopCorrectionEnabled;

            // register top correction change to be executed in next webimage
            if (GD.Production.ReferenceImagePresent)
            {
                if (TopCorrectionEnabled)
                {
                    // Lanes are rebuilt with a count of 1 only when a reference image exists and
                    // top correction is on.
                    CreateNewLanes(1, false);
                }
            }

            // Reset defect counter
            RepeatCountResetEventHandler(false, false);

            // reset the defect queue
            if (wpfDefectQueueWindow != null)
            {
                // Called after the repeat counters are reset, so the graphical queue picks up the
                // new length with cleared counts.
                wpfDefectQueueWindow.SetNewRepeatLength();
            }
        }

        private void OnTargetPositionChanged()
        {
            if (wpfDefectQueueWindow != null)
            {
                wpfDefectQueueWindow.SetNewTargetPosition();
            }
        }

        private void SystemProvider_ShowDefectQueueChanged()
        {
            // When the queue is allowed, the choice between the two windows is left to
            // DefectQueueSwitched; otherwise both are hidden and the graphical window's timer
            // stops.
            if (GD.Production.AllowDefectQueue)
            {
                SystemProvider_DefectQueueSwitched();
            }
            else
            {
                HideDefectQueue();
                StopAndHideGraphicalDefectQueue();
            }
        }

        /// <summary>
        /// Handles the event after the defect queue has been changed between
        /// the old defect queue wndow and the new graphical defect queue.
        /// </summary>
        private void SystemProvider_DefectQueueSwitched()
        {
            // The graphical queue is used only when the placement queue setting is on, and the
            // list window is hidden then. In the else branch the graphical queue stops, but the
            // list window is not shown here.
            if (GD.Production.AllowDefectQueue == true
                && GD.SystemSettings.DefectQueueConfiguration.UsePlacementQueue
                )
            {
                StartAndShowGraphicalDefectQueue();
                HideDefectQueue();
            }
            else
            {
                StopAndHideGraphicalDefectQueue();
            }
        }

        private void StopAndHideGraphicalDefectQueue()
        {
            if (wpfDefectQueueWindow != null)
            {
                // The timer is stopped before hiding; the start method below does the reverse,
                // starting before showing.
                wpfDefectQueueWindow.StopUpdateTimer();
                wpfDefectQueueWindow.Hide();
            }
        }


        private void StartAndShowGraphicalDefectQueue()
        {
            if (wpfDefectQueueWindow != null)
            {
                wpfDefectQueueWindow.StartUpdateTimer();
                wpfDefectQueueWindow.Show();
            }
        }
        #endregion

        #region QLink rewinder control
        private void CreateQLinkRewinderWindow()
        {
            // The window is created only when the license service reports the rewinder feature and
            // no instance exists; otherwise the field is left as it is.
            if (s_licenseService.IsQLinkRewinder()  && QLinkRewinder == null)
            {
                QLinkRewinder = new JalbeNix.QLink.UI.QLinkRewinder(
                    GD.Memory.mRewinderBuffers,
                    GD.SystemSettings.QLinkRewinderConfiguration,
                    this.m_RollMapSettings,
                    GD.Production.MachineStopped)
                {
                    Title = "QLink Rewinder"
                };

                QLinkRewinder.Width = 1024;
                // Hide, target sync, roll load and roll unload go through Invoker wrappers, while
                // SkipDefect and SyncStateChanged are attached directly.
                QLinkRewinder.OnHide += (Action)(Invoker)new Action(QLinkRewinder_OnHide);
                QLinkRewinder.EventTargetSynced += (Action<DefectsData, IQLinkRewinderSyncInfo, TubeSystem.Objects.Orders.RollTicket>)(Invoker<DefectsData, IQLinkRewinderSyncInfo, TubeSystem.Objects.Orders.RollTicket>)new Action<DefectsData, IQLinkRewinderSyncInfo, TubeSystem.Objects.Orders.RollTicket>(QLinkRewinder_TargetSynced);
                QLinkRewinder.RollLoaded += (Action<TubeSystem.Objects.Orders.RollTicket>)(Invoker<TubeSystem.Objects.Orders.RollTicket>)new Action<TubeSystem.Objects.Orders.RollTicket>(QLinkRewinder_RollLoaded);
                QLinkRewinder.RollUnloaded += (Action)(Invoker)new Action(QLinkRewinder_RollUnloaded);
                QLinkRewinder.SkipDefect += QLinkRewinder_SkipDefect;
                QLinkRewinder.SyncStateChanged += QLinkRewinder_SyncStateChanged;
            }
        }

        private void QLinkRewinder_SyncStateChanged(bool isInSync)
        {
            // The rewinder's sync state is copied into a production flag on every change.
            GD.Production.RewinderIsSynced = isInSync;
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private void QLinkRewinder_TargetSynced(DefectsData defectsData, IQLinkRewinderSyncInfo syncInfo, TubeSystem.Objects.Orders.RollTicket roll)
        {
            // The three configuration flags are read once and passed to both queue fills, so both
            // queues use the same settings.
            bool stopForNotInspected = GD.SystemSettings.QLinkRewinderConfiguration.StopForNotInspected;
            bool steadyWasteSignal = GD.SystemSettings.QLinkRewinderConfiguration.SteadyWasteSignal;
            bool createAutoSignals = GD.SystemSettings.QLinkRewinderConfiguration.CreateAutoWasteSignals;
           
                // Old signals are cleared first, both the rewinder queues and the workflow signals
                // already in the signal queues, so a resync replaces signals instead of adding to
                // them.
                ClearWorkflowSignals();

                // The same defect data fills both queues: the final stop queue takes all defects
                // (workflowDefectsOnly false), while the defect signal queue takes only workflow
                // defects.
                QLinkFinalStopQueue.PopulateQueue(defectsData, roll.RepeatConfig.LaneCount, syncInfo, workflowDefectsOnly: false, stopForNotInspected: stopForNotInspected, steadyWasteSignal: steadyWasteSignal, createAutoSignals: createAutoSignals);
                QLinkDefectSignalQueue.PopulateQueue(defectsData, roll.RepeatConfig.LaneCount, syncInfo, workflowDefectsOnly: true, stopForNotInspected: stopForNotInspected, steadyWasteSignal: steadyWasteSignal, createAutoSignals: createAutoSignals);

                // Entries whose enqueue repeat has already been reached are moved into the
                // production queues straight after filling.
                TranslateWorkflowFinalStopSignalsWithinTargetDistance();
                TranslateWorkflowDefectSignalsWithinTargetDistance();
            
        }

        /// <summary>
        /// Drains the final stop queue while the current repeat index is at least the head entry's
        /// EnqueueRepeatNumber. If Peek returns null, the comparison with a null value is false and
        /// the loop stops. For example, with RepeatIndex 120 and heads at 100, 115 and 130, the
        /// first two are dequeued and 130 stays.
        /// </summary>
        private void TranslateWorkflowFinalStopSignalsWithinTargetDistance()
        {
            var currentCameraToTargetSignalPosition_lines = m_RollCounter.RepeatIndex;
            while (currentCameraToTargetSignalPosition_lines >= QLinkFinalStopQueue.Peek()?.EnqueueRepeatNumber)
            {
                var workflowSignalRepeat = QLinkFinalStopQueue.Dequeue();

                // Entries are dequeued even when rewinder control is disabled; in that case they
                // are dropped without reaching qFinalStop.
                if (IOControlSettings.RewinderControlEnabled)
                {
                    // The target position in lines is derived from the signal's repeat number and
                    // the current repeat index.
                    var workflowSignalPosition_lines = nqCalc.CalculateWorkflowSignalPosition_lines(workflowSignalRepeat.SignalRepeatNumber, currentCameraToTargetSignalPosition_lines);

                    InsertWorkflowSignalInQueue(GD.Production.qFinalStop, workflowSignalPosition_lines, workflowSignalRepeat);
                }
            }
        }

        private void TranslateWorkflowDefectSignalsWithinTargetDistance()
        {
            // Same drain rule as the final stop queue, but gated by DefectControlEnabled, and
            // entries go into qDefects.
            var currentCameraToTargetSignalPosition_lines = m_RollCounter.RepeatIndex;
            while (currentCameraToTargetSignalPosition_lines >= QLinkDefectSignalQueue.Peek()?.EnqueueRepeatNumber)
            {
                var workflowSignalRepeat = QLinkDefectSignalQueue.Dequeue();
                if (IOControlSettings.DefectControlEnabled)
                {
                    var workflowSignalPosition_lines = nqCalc.CalculateWorkflowSignalPosition_lines(workflowSignalRepeat.SignalRepeatNumber, currentCameraToTargetSignalPosition_lines);

                    InsertWorkflowSignalInQueue(GD.Production.qDefects, workflowSignalPosition_lines, workflowSignalRepeat);
                }
            }
        }

        private void QLinkRewinder_RollLoaded(TubeSystem.Objects.Orders.RollTicket roll)
        {
            // A loaded roll's repeat settings are applied only when no debugger is attached.
            if (!Debugger.IsAttached)
            {
                // The repeat height is updated only when it differs from the current physical
                // height.
                if (GD.Settings.PhysicalRepeatHeight_mm != roll.RepeatConfig.RepeatHeight)
                {
                    SetNewRepeatHeight_mm(roll.RepeatConfig.RepeatHeight);
                }

                // Lanes are rebuilt only when the count changes and the new count is positive; a
                // running inspection is deactivated first.
                if ((roll.RepeatConfig.LaneCount != m_RollSettings.NumberOfLanes ) &&
                    (roll.RepeatConfig.LaneCount > 0))
                {
                    if (GD.Production.InspectionEnabled)
                    {
                        DeactivateInspection(false, false);
                    }
                    CreateNewLanes((int)roll.RepeatConfig.LaneCount, true);
                    // Lane positions are copied only when the Lanes array covers every lane. They
                    // are scaled to the reference image box width, and the int cast truncates, so
                    // a left edge of 12.7 becomes 12.
                    if (
                        (roll.RepeatConfig.Lanes != null) &&
                        (roll.RepeatConfig.Lanes.Length >= roll.RepeatConfig.LaneCount)
                        )
                    {
                        var scaledRepeatConfig = roll.RepeatConfig.ScaleToWidth(pictureBox_ReferenceImage.Width);
                        for (int laneIndex = 0; laneIndex < scaledRepeatConfig.LaneCount; ++laneIndex)
                        {
                            GD.Settings.Lanes[laneIndex].left_pos = (int)scaledRepeatConfig.Lanes[laneIndex].Left;
                            GD.Settings.Lanes[laneIndex].width = (int)scaledRepeatConfig.Lanes[laneIndex].Width;
                        }
                    }
                    // Lane dividers are refreshed whether or not the positions were copied.
                    RefreshLaneDividers(true, false, false);
                }
            }
        }

        private void QLinkRewinder_RollUnloaded()
        {
            ClearWorkflowSignals();
        }

        private void ClearWorkflowSignals()
        {
            // The null-conditional calls let this run before the rewinder queues exist; the
            // workflow signals already in the signal queues are then removed as well.
            QLinkDefectSignalQueue?.Clear();
            QLinkFinalStopQueue?.Clear();

            RemoveWorkflowSignalsFromSignalQueues();
        }

        /// <summary>
        /// Returns true if any enabled path skipped the defect. For each path the rewinder queue is
        /// tried first, and because of the || short circuit the production queue is tried only if
        /// that fails. Each path uses its own repeat index. The |= lets the second path run even
        /// after the first succeeds.
        /// </summary>
        private bool QLinkRewinder_SkipDefect(SelectedDefect defect)
        {
            bool result = false;
            if (IOControlSettings.DefectControlEnabled)
            {
                result |= QLinkDefectSignalQueue.MarkDefectAsSkipped(defect, GD.Settings.CurrentCameraToDefectRepeatIndex) ||
                          GD.Production.qDefects.SkipWorkflowSignal(defect);
            }

            if (IOControlSettings.RewinderControlEnabled)
            {
                result |= QLinkFinalStopQueue.MarkDefectAsSkipped(defect, GD.Settings.CurrentCameraToTargetRepeatIndex) ||
                          GD.Production.qFinalStop.SkipWorkflowSignal(defect);
            }

            return result;
        }

        private void QLinkRewinder_OnHide()
        {
            if (dynamicRollMapWindow != null)
            {
                // When the rewinder hides, the roll map's Topmost is set again with the same
                // debugger and switch rule used for the defect queue.
                dynamicRollMapWindow.Topmost =
                    !Debugger.IsAttached || AuxiliaryFunctions.CommandLineParser.Arguments.Instance["Topmost"].IsSet;
            }
        }

        private void CreateOrStartQLinkRewinder()
        {
            // The window is created on first call. Its Topmost ignores the Topmost switch and
            // depends only on the debugger.
            if (QLinkRewinder == null)
            {
                // This creates the window
                CreateQLinkRewinderWindow();

                QLinkRewinder.Topmost = !Debugger.IsAttached;
            }

            // Show is called on every call, passing the reference image flag and the Y
            // synchronisation setting.
            QLinkRewinder.Show(GD.Production.ReferenceImagePresent, GD.Settings.DisableYSynchronisation);
        }
        #endregion

        #region QLink net count window
        private void CreateQLinkNetCounterWindow()
        {
            // The window is created once and not shown here.
            if (orderNetCounterWindow == null)
            {
                orderNetCounterWindow = new JalbeNix.QLink.UI.OrderNetCountersWindow();
            }
        }

        private void SetWorkflowCounterText()
        {
            // The net label count is shown only when length display is off and image display is
            // on; otherwise net repeats are formatted through RepeatCounterToText.
            if (!m_RollCounterSettings.ShowLength && m_RollCounterSettings.ShowImages)
            {
                button_WorkflowLabels.Text = GD.Production.OrderManagement.Current.TotalNettoLabels.ToString();
            }
            else
            {
                button_WorkflowLabels.Text = GD.RepeatCounterToText(GD.Production.OrderManagement.Current.TotalNettoRepeats);
            }
        }
        #endregion

        #region QLink RollInfoInput window

        private TubeWpfControls.Workflow.QLinkRollInfoInputManager qlinkRollInfoInputWindow = null;

        /// <summary>
        /// The dialog is created once; when it closes, its handler restores the roll map.
        /// </summary>
        public void CreateQLinkHandScanWindow()
        {
            if (qlinkRollInfoInputWindow == null)
            {
                qlinkRollInfoInputWindow = new TubeWpfControls.Workflow.QLinkRollInfoInputManager();
                qlinkRollInfoInputWindow.DialogClosed += QlinkRollInfoInputWindow_DialogClosed;
            }
        }

        private void QlinkRollInfoInputWindow_DialogClosed(bool inputAccepted)
        {
            ShowDynamicRollMap();
        }

        private void ShowQLinkRollInfoInputWindow()
        {
            // Renaming is allowed outside production, or in production when the configuration
            // allows an order switch on renaming.
            var allowRenaming = !GD.Production.State.IsInProduction
                                || m_QLinkConfig.AllowOrderSwitchOnRollRenaming;

            // Order and article are empty when there is no order. The roll number is the current
            // ticket's number in production, otherwise the next roll count: a CurrentRollCount of
            // 4 gives "5".
            var rollInfoInput = new TubeSystem.Workflow.Settings.RollInfoInput(
                allowRenaming,
                GD.Production.OrderManagement.Current.IsNoOrder ? string.Empty : GD.Production.OrderManagement.Current.OrderID,
                GD.Production.OrderManagement.Current.IsNoOrder ? string.Empty : GD.Production.OrderManagement.Current.CurrentPosition.ArticleID,
                GD.Production.State.IsInProduction ? GD.Production.CurrentRollTicket.RollNumber.ToString() : (GD.Production.OrderManagement.Current.CurrentPosition.CurrentRollCount + 1).ToString()
            );

            // Barcodes may carry any information when renaming is allowed; otherwise only the
            // order ID is accepted.
            var config = new TubeWpfControls.Workflow.QLinkRollInfoInputConfiguration(
                true,
                m_QLinkConfig.RollInfoInputMode,
                allowRenaming
                    ? QLinkBarcodeInformationFlags.Any
                    : QLinkBarcodeInformationFlags.OrderID,
                m_QLinkConfig.InputExpression,
                m_QLinkConfig.NamedCaptureGroups,
                rollInfoInput,
                false);

            // CreateQLinkHandScanWindow must have run first, because the field is used here
            // without a null check.
            qlinkRollInfoInputWindow.ShowNonModal(config);

        }
        #endregion

        #region QLink PDF Generation Functions

        /// <summary>
        /// Handles the event from the TotalCountWindow dialog that a PDF report should be created.
        /// Checks if the user should be asked for an operator and let it create the PDF report.
        /// </summary>
        private void totalCountWindow_CreateAndShowPdfReportEventHandler()
        {
            // Triggered from the total count window: no owner, and only the current roll is
            // considered.
            AskToCreateAndShowPdfReport(null, true);
        }

        /// <summary>
        /// Asks the user if a PDF report should be created in the configured PDF output directory.
        /// First it shows the create report window to enter the job name. After entering the
        /// job name the user can select the operator of the machine. Then the PDF report
        /// will be created.
        /// </summary>
        /// <param name="aOwner">Reference to an owner window if available, or null otherwise.</param>
        /// <param name="currentRoll">Indicates if only the current roll should considered in the creation.</param>
        private void AskToCreateAndShowPdfReport(Form aOwner, bool currentRoll)
        {
            // Dialogs left from an earlier request are closed and cleared first, so only one
            // report chain is open at a time.
            if (selectOperatorWindow != null)
            {
                selectOperatorWindow.Close();
                selectOperatorWindow = null;
            }

            if (createReportWindow != null)
            {
                createReportWindow.Close();
                createReportWindow = null;
            }

            m_PdfReportService.UseCurrentRoll = currentRoll;
            // The job name is the last report name when configured, otherwise the currently loaded
            // job's name.
            var jobName = m_PdfReportSettings.UseLastReportName
                    ? m_PdfReportSettings.LastReportName
                    : GD.Production.CurrentlyLoadedJobNameOrNoName;

            createReportWindow = new nqCreateReportWindow(jobName);
            createReportWindow.Owner = aOwner;
            createReportWindow.OK += createReportWindowOK;
            createReportWindow.Cancel += createReportWindowCancel;
            createReportWindow.Show();
        }

        /// <summary>
        /// The report window stays open so its job name and roll number can be read after the
        /// operator is chosen. The operator window is owned by the createReportWindow field.
        /// </summary>
        private void createReportWindowOK(Form Owner, Form Self)
        {
            if (Owner != null)
            {
                Owner.Enabled = true;
            }

            if (Self != null)
            {
                // To select the operator name first create the select operator window
                selectOperatorWindow = new nqSelectOperatorWindow();
                selectOperatorWindow.Owner = createReportWindow;
                selectOperatorWindow.OK += selectOperatorWindowOk;
                selectOperatorWindow.Cancel += selectOperatorWindowCancel;
                selectOperatorWindow.Show();
            }
        }

        /// <summary>
        /// Closes the report window and clears the field; the original owner is re-enabled.
        /// </summary>
        private void createReportWindowCancel(Form Owner, Form Self)
        {
            if (Owner != null)
            {
                Owner.Enabled = true;
            }

            if (Self != null)
            {
                Self.Close();
            }

            createReportWindow = null;
        }

        /// <summary>
        /// Selects the selected operator and starts PDF creation with the name provided
        /// in the create report window.
        /// </summary>
        /// <param name="Owner">Owner window for selecting an operator.</param>
        /// <param name="Self">Current instance.</param>
        private void selectOperatorWindowOk(TubeForms.nqCreateReportWindow Owner, System.Windows.Forms.Form Self)
        {
            // Owner here is the report window, and its own Owner is the window passed to
            // AskToCreateAndShowPdfReport, which is re-enabled.
            if (Owner?.Owner != null)
            {
                Owner.Owner.Enabled = true;
            }

            if (Self != null)
            {
                // Get the job name before closing the CreateReport window.
                var jobName = Owner.JobNameForReport;
                var rollNumber = Owner.RollNumber;

                Self.Close();
                selectOperatorWindow = null;

                Owner.Close();
                // Create the report file
                m_PdfReportService.CreateReport(jobName, Brilato.Core.SystemSettings.PdfReport.PdfReportSetup.Generate(rollNumber));
            }
        }

        private void OnPdfReportGenerationSuccess(string pdfFileName)
        {
            // A successful report is shown modally through the window manager.
            var window = new TubeForms.nqPdfViewerControlWindow(pdfFileName);
            nqWindowManager.Instance.ShowModal(window);
        }

        private void OnPdfReportGenerationFailed(Exception ex)
        {
            // A failed report shows only the exception message, in a non-modal window.
            var window = new TubeWpfControls.Utilities.InteractionWindow(ex.Message);
            window.Show();
        }

        /// <summary>
        /// A cancel at the operator step closes both the operator and report windows and clears
        /// both fields, ending the chain.
        /// </summary>
        private void selectOperatorWindowCancel(Form Owner, Form Self)
        {
            if (Owner != null)
            {
                if (Owner.Owner != null)
                {
                    Owner.Owner.Enabled = true;
                }
            }

            if (Self != null)
            {
                Self.Close();
            }

            if (Owner != null)
            {
                Owner.Close();
            }

            createReportWindow = null;
            selectOperatorWindow = null;
        }
        #endregion

        private void repeatOverflowWindow_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            // All three handlers are removed before the field is cleared; the after-dialog-closed
            // event is then raised with the window's name.
            repeatOverflowWindow.ResetEvent -= RepeatCountResetEventHandler;
            repeatOverflowWindow.CreateAndShowPdfReportEvent -= totalCountWindow_CreateAndShowPdfReportEventHandler;
            repeatOverflowWindow.FormClosed -= repeatOverflowWindow_FormClosed;
            repeatOverflowWindow = null;
            Brilato.Core.GD.SystemProvider.RaiseAfterDialogClosedEventEvent("RepeatOverflowWindow");
        }

        private void totalCountWindow_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            // Same teardown as the repeat overflow window, but no after-dialog-closed event is
            // raised.
            totalCountWindow.ResetEvent -= RepeatCountResetEventHandler;
            totalCountWindow.CreateAndShowPdfReportEvent -= totalCountWindow_CreateAndShowPdfReportEventHandler;
            totalCountWindow.FormClosed -= totalCountWindow_FormClosed;
            totalCountWindow = null;
        }

        private void button_DefectiveRepeats_Click(object sender, EventArgs e)
        {
            // The existing window is reused; BringToFront surfaces it if it is already open.
            if (defectCountWindow == null)
            {
                defectCountWindow = new nqDefectCountWindow();
                defectCountWindow.FormClosed += defectCountWindow_FormClosed;
            }

            defectCountWindow.Show();
            defectCountWindow.BringToFront();
        }

        private void defectCountWindow_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            defectCountWindow.FormClosed -= defectCountWindow_FormClosed;
            defectCountWindow = null;
        }

        private void panel_RegistrationSampleZone_Paint(object sender, PaintEventArgs e)
        {
            // The panels are sized from the UI-scaled settings on every paint, before drawing.
            panel_RegistrationSampleZone.Width = (int)GD.Settings.RegistrationSampleZoneOnScreenWidthUIScaled;
            panel_HistogramZone.Width = (int)(GD.Settings.HistogramW * GD.Settings.UserControlWindowScaleWidth);

            panel_RegistrationSampleZone.Height = (int)GD.Settings.RegistrationSampleZoneOnScreenHeightUIScaled;

            float xPos = GD.Settings.RegistrationSampleZoneBorderWidthUIScaled;
            float yPos = GD.Settings.RegistrationSampleZoneBorderHeightUIScaled;
            float width = GD.Settings.RegistrationSampleZoneWidthUIScaled;
            float height = GD.Settings.RegistrationSampleZoneHeightUIScaled;

            e.Graphics.FillRectangle(innerBrush, 0, 0, panel_RegistrationSampleZone.Width, panel_RegistrationSampleZone.Height);
            // Sizes are reduced by 1 because DrawRectangle covers width+1 pixels, which keeps the
            // border inside the panel.
            e.Graphics.DrawRectangle(Pens.DarkCyan, 0, 0, panel_RegistrationSampleZone.Width - 1, panel_RegistrationSampleZone.Height - 1);
            // Two red rectangles, one pixel apart, form a 2-pixel frame. With a width of 100, the
            // outer one spans xPos to xPos+99 and the inner one spans xPos+1 to xPos+98.
            e.Graphics.DrawRectangle(Pens.Red, xPos, yPos, width - 1, height - 1);
            e.Graphics.DrawRectangle(Pens.Red, xPos + 1, yPos + 1, width - 3, height - 3);
        }

        private void panel_RegistrationSampleZone_MouseDown(object sender, MouseEventArgs e)
        {
            mouseDown = true;
            // Control.MousePosition is in screen coordinates, so the drag stays consistent while
            // the panel itself moves. Inspection is deactivated as soon as a drag starts.
            mouseDownPositionX = System.Windows.Forms.Control.MousePosition.X;
            mouseDownPositionY = System.Windows.Forms.Control.MousePosition.Y;
            DeactivateInspection(false, false);
        }

        private void panel_RegistrationSampleZone_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (mouseDown)
            {
                // Moving during a drag sets the flag that blocks the zoom window.
                prohibitRegistrationZoneZoomWindow = true;
                int newMouseDownPositionX = System.Windows.Forms.Control.MousePosition.X;
                int newMouseDownPositionY = System.Windows.Forms.Control.MousePosition.Y;
                // The panel moves by the delta since the last event. For example, with Left at 50
                // and the mouse going from 300 to 310, xPos is 60. The stored position is then
                // updated so each delta is incremental.
                int xPos = panel_RegistrationSampleZone.Left + newMouseDownPositionX - mouseDownPositionX;
                int yPos = panel_RegistrationSampleZone.Top + newMouseDownPositionY - mouseDownPositionY;
                panel_RegistrationSampleZone_SetLocation(xPos, yPos);
                mouseDownPositionX = newMouseDownPositionX;
                mouseDownPositionY = newMouseDownPositionY;
            }
        }
    }
}
