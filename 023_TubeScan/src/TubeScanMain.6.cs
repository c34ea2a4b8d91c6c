/*
 * Keeps the main inspection form in step with worker-thread events and remote requests. It shows
 * registration values and filter timing statistics, turns line lag into LED states and overrun
 * warnings, and stops inspection when processing falls behind. Most handlers start the same way:
 * when called off the UI thread, they re-call themselves through MethInvoke or Invoke and return,
 * so controls are only touched on the form's thread. Loading a job is split in two.
 * SystemProvider_LoadNewJob starts a reset thread, and its continuation posts _OnLoadNewJob, which
 * re-initialises GD, restores the reference image and closes the progress message. The
 * showDataOverrunMessage flag is shared by both lag handlers, so only the first of a series of
 * overruns produces a message box.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Apitron.PDF.Kit;
using Apitron.PDF.Rasterizer;
using Apitron.PDF.Rasterizer.Configuration;
using Apitron.PDF.Rasterizer.Destinations;
using AuxiliaryFunctions;
using AuxiliaryFunctions.Convert;
using CameraLogic;
using ImageUI;
using JetBrains.Annotations;
using Brilato.Core;
using NLog;
using NLog.Config;
using NLog.Targets;
using RemoteCore;
using RemotableObjects;
using TubeContracts;
using TubeContracts.Configuration;
using TubeContracts.Hardware;
using TubeContracts.Inspection.RollCounter;
using TubeControls;
using TubeHardware;
using TubeLog;
using TubeUpdate;
using TubeResources;
using TubeStorage;
using TubeSystem;
using TubeSystem.Workflow;
using TubeUtilities;
using TubeWpfControls.Utilities;
using AuxiliaryFunctions.UI;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.Signaling.Interface;
using JalbeNix.Vision.Contracts;
using TubeContracts.Structs;
using TubeForms;

namespace TubeScan
{
    using System.ComponentModel;
    using System.Windows.Threading;

    public partial class TubeScanMain : Form, nqIHardwareInfo
    {
        /// <summary>
        /// Shows absolute registration, fine-tuning delta and precision in the settings window's
        /// diagnosis boxes; precision is formatted to three decimals, e.g. 0.12345 becomes "0.123".
        /// </summary>
        private void _inv_UpdateRegistrationText(sRegistration aRegistrationXY, sRegistration registrationFineTuningDeltaXY, double fineRegistrationPrecision)
        {
            // The flag is read on the calling thread before marshalling, so nothing is queued to
            // the UI thread while diagnosis updates are switched off.
            if (settingsWindow.DiagnosisUpdateable)
            {
                if (this.InvokeRequired)
                {
                    // Re-enters this method on the UI thread with the same arguments; the return
                    // keeps the worker thread away from the text boxes.
                    this.MethInvoke(delegate()
                    {
                        this._inv_UpdateRegistrationText(aRegistrationXY, registrationFineTuningDeltaXY, fineRegistrationPrecision);
                    });
                    return;
                }
                settingsWindow.tbxRegistrationX.Text = aRegistrationXY.RegX.ToString();
                settingsWindow.tbxRegistrationY.Text = aRegistrationXY.RegY.ToString();
                settingsWindow.textBox_RegistrationFineTuningX.Text = registrationFineTuningDeltaXY.RegX.ToString();
                settingsWindow.textBox_RegistrationFineTuningY.Text = registrationFineTuningDeltaXY.RegY.ToString();
                settingsWindow.textBox_FineRegistrationPrecision.Text = fineRegistrationPrecision.ToString("0.000");
            }
        }

        /// <summary>
        /// Maps a fixed layout of timing entries to text boxes: index 0 is the sum and 1 to 5 the
        /// steps of the first group, 6 is the sum and 7 to 11 the steps of defect detection, and 12
        /// to 19 are the filter details. The array must hold at least 20 entries, or indexing
        /// throws.
        /// </summary>
        private void _inv_StatisticFI_fiCollectedStatisticEvent(StatisticEntry[] entries)
        {
            if (settingsWindow.FITimingUpdateable)
            {
                if (this.InvokeRequired)
                {
                    this.MethInvoke(delegate()
                    {
                        this._inv_StatisticFI_fiCollectedStatisticEvent(entries);
                    });
                    return;
                }
                this.FillTextBoxesWithStatisticEntry(entries[1], settingsWindow.tbxFiMMBlurTimeMin, settingsWindow.tbxFiMMBlurTimeAvg, settingsWindow.tbxFiMMBlurTimeMax);
                this.FillTextBoxesWithStatisticEntry(entries[2], settingsWindow.tbxFiMMSplitTimeMin, settingsWindow.tbxFiMMSplitTimeAvg, settingsWindow.tbxFiMMSplitTimeMax);
                this.FillTextBoxesWithStatisticEntry(entries[3], settingsWindow.tbxFiMMMinMaxTimeMin, settingsWindow.tbxFiMMMinMaxTimeAvg, settingsWindow.tbxFiMMMinMaxTimeMax);
                this.FillTextBoxesWithStatisticEntry(entries[4], settingsWindow.tbxFiMMErodeTimeMin, settingsWindow.tbxFiMMErodeTimeAvg, settingsWindow.tbxFiMMErodeTimeMax);
                this.FillTextBoxesWithStatisticEntry(entries[5], settingsWindow.tbxFiMMDilateTimeMin, settingsWindow.tbxFiMMDilateTimeAvg, settingsWindow.tbxFiMMDilateTimeMax);
                this.FillTextBoxesWithStatisticEntry(entries[0], settingsWindow.tbxFiMMSumTimeMin, settingsWindow.tbxFiMMSumTimeAvg, settingsWindow.tbxFiMMSumTimeMax);
                //measurements in detectdefects
                this.FillTextBoxesWithStatisticEntry(entries[7], settingsWindow.tbxFiDDCompareTimeMin, settingsWindow.tbxFiDDCompareTimeAvg, settingsWindow.tbxFiDDCompareTimeMax);
                this.FillTextBoxesWithStatisticEntry(entries[8], settingsWindow.tbxFiDDMorphTimeMin, settingsWindow.tbxFiDDMorphTimeAvg, settingsWindow.tbxFiDDMorphTimeMax);
                this.FillTextBoxesWithStatisticEntry(entries[9], settingsWindow.tbxFiDDLaneMaskTimeMin, settingsWindow.tbxFiDDLaneMaskTimeAvg, settingsWindow.tbxFiDDLaneMaskTimeMax);
                this.FillTextBoxesWithStatisticEntry(entries[10], settingsWindow.tbxFiDDBlobFilterTimeMin, settingsWindow.tbxFiDDBlobFilterTimeAvg, settingsWindow.tbxFiDDBlobFilterTimeMax);
                this.FillTextBoxesWithStatisticEntry(entries[11], settingsWindow.tbxFiDDErrorAssignTimeMin, settingsWindow.tbxFiDDErrorAssignTimeAvg, settingsWindow.tbxFiDDErrorAssignTimeMax);                
                this.FillTextBoxesWithStatisticEntry(entries[6], settingsWindow.tbxFiDDSumTimeMin, settingsWindow.tbxFiDDSumTimeAvg, settingsWindow.tbxFiDDSumTimeMax);
                //measurements in filter()
                this.FillTextBoxesWithStatisticEntry(entries[12], settingsWindow.UCFITimingDetails1.tbxFiDetailsFilterTotalMin, settingsWindow.UCFITimingDetails1.tbxFiDetailsFilterTotalAvg, settingsWindow.UCFITimingDetails1.tbxFiDetailsFilterTotalMax);
                this.FillTextBoxesWithStatisticEntry(entries[13], settingsWindow.UCFITimingDetails1.tbxFiDetailsFilterPostProcessMin, settingsWindow.UCFITimingDetails1.tbxFiDetailsFilterPostProcessAvg, settingsWindow.UCFITimingDetails1.tbxFiDetailsFilterPostProcessMax);
                this.FillTextBoxesWithStatisticEntry(entries[14], settingsWindow.UCFITimingDetails1.tbxFiDetailsImageTotalMin, settingsWindow.UCFITimingDetails1.tbxFiDetailsImageTotalAvg, settingsWindow.UCFITimingDetails1.tbxFiDetailsImageTotalMax);
                this.FillTextBoxesWithStatisticEntry(entries[15], settingsWindow.UCFITimingDetails1.tbxFiDetailsImageBuildObjectsMapMin, settingsWindow.UCFITimingDetails1.tbxFiDetailsImageBuildObjectsMapAvg, settingsWindow.UCFITimingDetails1.tbxFiDetailsImageBuildObjectsMapMax);
                this.FillTextBoxesWithStatisticEntry(entries[16], settingsWindow.UCFITimingDetails1.tbxFiDetailsImageResetObjectsInfoMin, settingsWindow.UCFITimingDetails1.tbxFiDetailsImageResetObjectsInfoAvg, settingsWindow.UCFITimingDetails1.tbxFiDetailsImageResetObjectsInfoMax);
                this.FillTextBoxesWithStatisticEntry(entries[17], settingsWindow.UCFITimingDetails1.tbxFiDetailsImageCollectObjectsInfoMin, settingsWindow.UCFITimingDetails1.tbxFiDetailsImageCollectObjectsInfoAvg, settingsWindow.UCFITimingDetails1.tbxFiDetailsImageCollectObjectsInfoMax);
                this.FillTextBoxesWithStatisticEntry(entries[18], settingsWindow.UCFITimingDetails1.tbxFiDetailsImageProcessBlobsMin, settingsWindow.UCFITimingDetails1.tbxFiDetailsImageProcessBlobsAvg, settingsWindow.UCFITimingDetails1.tbxFiDetailsImageProcessBlobsMax);
                this.FillTextBoxesWithStatisticEntry(entries[19], settingsWindow.UCFITimingDetails1.tbxFiDetailsImageSortMin, settingsWindow.UCFITimingDetails1.tbxFiDetailsImageSortAvg, settingsWindow.UCFITimingDetails1.tbxFiDetailsImageSortMax);
            }
        }

        /// <summary>
        /// Converts the entry's tick times to microseconds and writes each with one decimal, e.g.
        /// 1234.56 µs becomes "1234.6"; min and max are cast to double first, the average is passed
        /// as it is.
        /// </summary>
        private void FillTextBoxesWithStatisticEntry(StatisticEntry Entry, System.Windows.Forms.TextBox tbxMin, System.Windows.Forms.TextBox tbxAvg, System.Windows.Forms.TextBox tbxMax)
        {
            double dTimeMin = AuxiliaryFunctions.Convert.Time.FromTicksToMicroseconds((double)Entry.MinTime);
            double dTimeAvg = AuxiliaryFunctions.Convert.Time.FromTicksToMicroseconds(Entry.AvgTime);
            double dTimeMax = AuxiliaryFunctions.Convert.Time.FromTicksToMicroseconds((double)Entry.MaxTime);
            tbxMin.Text = dTimeMin.ToString("0.0");
            tbxAvg.Text = dTimeAvg.ToString("0.0");
            tbxMax.Text = dTimeMax.ToString("0.0");
        }

        /// <summary>
        /// Reports when acquired lines run too far ahead of processed lines: acquired 1000,
        /// processed 200, max 800 gives pending 800, which counts as overrun because the test is
        /// &gt;=. A negative difference is also treated as overrun.
        /// </summary>
        private void _inv_Statistic_NewDataProcessedEvt(int aAcquiredLines, int aProcessedLines, int aMaxPendingLines)
        {
            if (this.InvokeRequired)
            {
                this.MethInvoke(delegate()
                {
                    this._inv_Statistic_NewDataProcessedEvt(aAcquiredLines, aProcessedLines, aMaxPendingLines);
                });
                return;
            }
            int pendingLines = aAcquiredLines - aProcessedLines;
            if (pendingLines < 0 || pendingLines >= aMaxPendingLines)
            {
                log.Error("New data: Difference between accumulated and processed lines grows to {0} and becomes greater than the maximum value of {1}",  pendingLines, aMaxPendingLines);
                // Only the first overrun in a row shows a box; the flag goes back to true only
                // after a call whose pending count is in range.
                if (this.showDataOverrunMessage)
                {
                    nqLogMessageBox.Show("Error:\r\n"+string.Format("New data: Difference between accumulated and processed lines grows to {0} and becomes greater than the maximum value of {1}", pendingLines, aMaxPendingLines), nqLogMessageBox.nqMessageBoxButtons.Abort);
                }
                this.showDataOverrunMessage = false;
                return;
            }
            this.showDataOverrunMessage = true;
        }

        /// <summary>
        /// Grades the lag between acquired and processed lines against three limits: critical sets
        /// the LED red, warn sets it gray, and the message limit shows a one-time box. A separate
        /// 80% ring-buffer check stops inspection. The LED is not cleared here; only the reset
        /// event below turns it green again.
        /// </summary>
        private void _inv_Statistic_NewDataOverrunEvt(long aAcquiredLines, long aProcessedLines, long aMaxPendingLinesWarn, long aMaxPendingLinesCritical, long aMaxPendingLinesMessage)
        {
            if (this.InvokeRequired)
            {
                this.MethInvoke(delegate()
                {
                    this._inv_Statistic_NewDataOverrunEvt(aAcquiredLines, aProcessedLines, aMaxPendingLinesWarn,
                        aMaxPendingLinesCritical, aMaxPendingLinesMessage);
                });
                return;
            }

            long lineLag = aAcquiredLines - aProcessedLines;

            // A negative lag counts as critical as well.
            if (lineLag < 0 || lineLag >= aMaxPendingLinesCritical)
            {
                pbxSyncLED.Image = Properties.Resources.LED_red;
                GD.Production.LEDSet = true;
            }
            else if (lineLag < 0 || lineLag >= aMaxPendingLinesWarn)
            {
                pbxSyncLED.Image = Properties.Resources.LED_gray;
                GD.Production.LEDSet = true;
            }

            // Stops inspection once the lag fills 80% of the striped ring buffer, e.g. 8000 lines
            // for a 10000-line buffer, so unprocessed lines are not overwritten.
            if (lineLag < 0 || lineLag >= 0.8 * m_InspectionSettings.StripedBitmapRingBufferLines)
            {
                // Looks up the averaging settings through the service registry; the assert only
                // runs in debug builds, so a missing entry fails at the next line in release.
                var averagingSettings = (JalbeNix.ServiceRegistry.ServiceExtensions.Services[JalbeNix.ServiceRegistry.ServiceType.SystemBaseSettings] as ISettingsService)[SettingsType.Averaging] as AveragingSettings;
                Debug.Assert(averagingSettings != null, "averagingSettings != null");
                // With averaging active, the accumulated min/max images are reset, and the user is
                // told only if some images had already been collected.
                if (averagingSettings.RepeatCount > 1)
                {
                    if (mAveragingMinMaxCreator.CurImageCount > 0)
                    {
                        InteractionWindow.Show(string.Format(UserMessages.TOO_FAST_FOR_AVERAGING, averagingSettings.RepeatCount));
                    }
                    mAveragingMinMaxCreator.Reset(true);
                }
                DeactivateInspection(false, false);
            }

            // Logs, shows a box and deactivates inspection only on the first crossing of the
            // message limit; later calls just keep the flag false until the lag drops back.
            if (lineLag < 0 || lineLag >= aMaxPendingLinesMessage)
            {
                // The queued task count is only used in the log line.
                var queuedTasksCount = Brilato.Core.SequentialTasks.ConcurrentTasks.Count;
                if (this.showDataOverrunMessage)
                {
                    log.Error("Data overrun: Difference between accumulated and processed lines grows to {0} and becomes greater than the maximum value of {1}" + "\r\n" + "Messages in queue: {2}",  lineLag, aMaxPendingLinesMessage, queuedTasksCount);
                    nqLogMessageBox.Show("Data processing too slow. Deactivating inspection!", nqLogMessageBox.nqMessageBoxButtons.Abort);
                    DeactivateInspection(false, false);
                }
                this.showDataOverrunMessage = false;
                return;
            }
            this.showDataOverrunMessage = true;
            return;
        }

        /// <summary>
        /// Counterpart to the LED changes above: sets the LED green and clears the production LED
        /// flag.
        /// </summary>
        private void _inv_Statistic_ResetStatusLedEvent()
        {
            if (this.InvokeRequired)
            {
                this.MethInvoke(delegate()
                {
                    this._inv_Statistic_ResetStatusLedEvent();
                });
                return;
            }
            pbxSyncLED.Image = Properties.Resources.LED_green;
            GD.Production.LEDSet = false;
        }

        /// <summary>
        /// Enables or disables the main control panel, then reports readiness as "reference valid
        /// and panel enabled". The Enabled getter is read back, and in WinForms it is false while a
        /// parent is disabled.
        /// </summary>
        private void _inv_SetControlPanelEnabledState(bool enabled)
        {
            if (this.InvokeRequired)
            {
                this.MethInvoke(delegate()
                {
                    this._inv_SetControlPanelEnabledState(enabled);
                });
                return;
            }
            pnlMainControl.Enabled = enabled;
            GD.SystemProvider.RaiseReadyForInspectionEvent(GD.Production.ReferenceIsValid && pnlMainControl.Enabled);
        }

        /// <summary>
        /// First half of a job load; the second half runs in _OnLoadNewJob after the reset thread's
        /// continuation.
        /// </summary>
        private void SystemProvider_LoadNewJob()
        {
            // Remembered so LoadNewJobFinished can report whether the stripe camera was running
            // before the reset.
            stripeCameraWasRunning = MyVision.IsSCRunning;

            log.Info("All threads will be terminated before new job is loaded.");

            // The settings window is disposed before the reset thread starts.
            settingsWindow?.Dispose();
            // Kept in JobLoadMessageForm until CloseJobLoadMessageForm runs at the end of
            // _OnLoadNewJob.
            JobLoadMessageForm = nqTopMostMessageBox.ShowAsync(UserMessages.JOB_LOAD_IN_PROGRESS, UserMessages.JOB_LOAD_TITLE);
            var context = SynchronizationContext.Current;
            Debug.Assert(context != null);
            // The thread runs ResetSystemThreadBody and then calls Continuation_OnLoadNewJob with
            // its thread id.
            var thread = nqSystemResetThreadFactory.Instance.CreateThread(ResetSystemThreadBody, Continuation_OnLoadNewJob);
            thread.Start();
        }

        /// <summary>
        /// Loads a lane detection template from the current job directory; e.g. name "A" gives
        /// "&lt;job dir&gt;\A.bmp". The work runs on the thread pool and the caller blocks on Wait
        /// until the template is loaded and the reset scope has been disposed.
        /// </summary>
        private void OnLoadTemplateRequest(string templateName)
        {
            Task.Run(() =>
            {
                using (var laneDetectionTemplateReset = this.NewLaneDetectionTemplateResetScope(out _, out _, 0, 0))
                {
                    if (this.InvokeRequired)
                    {
                        // The scope's Start is run on the form's thread through a synchronous
                        // Invoke.
                        this.Invoke((Action) (() => laneDetectionTemplateReset.Start()));
                    }
                    LaneDetectionServiceSettingsItem.Instance.LoadTemplate(
                        GD.Production.CurrentlyLoadedJobBaseDirectory + "\\" + templateName + ".bmp");
                }
            }).Wait();
        }


        private void Continuation_OnLoadNewJob(int aThreadId)
        {
            // Posts the second half of the job load; _OnLoadNewJob marshals itself to the form's
            // thread in any case.
            SynchronizationContext.Current.Post((state) => { _OnLoadNewJob(); }, null);
        }

        /// <summary>
        /// Completes a job load after all threads have been stopped: optional compatibility
        /// updates, GD re-initialisation, counter resets, then reference image and zone
        /// restoration. It ends with a settings reload, closing the progress message and a
        /// compacting garbage collection.
        /// </summary>
        private void _OnLoadNewJob()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(_OnLoadNewJob));
                return;
            }
            string oldBaseName = GD.Production.CurrentlyLoadedJobName;
            log.Info("All threads are successully terminated.");

            if (GD.Production.UpdateJobBeforeLoad)
            {
                CompatibilityUpdate.ApplyUpdates();
            }

            // The name read before the compatibility updates is written back afterwards, so the
            // job being loaded stays the current one.
            GD.Production.CurrentlyLoadedJobName = oldBaseName;

            string dir, imageFile;
            // An empty or whitespace name loads the no-job configuration from the config
            // directory, without a reference image.
            if (string.IsNullOrWhiteSpace(oldBaseName))
            {
                oldBaseName = nqDirectory.noJob_subdir;
                dir = nqDirectory.pathNycamConfig;
                imageFile = null;
            }
            else
            {
                dir = Path.Combine(nqDirectory.pathJobs, oldBaseName);
                imageFile = Path.Combine(dir, nqFile.ReferenceFileName);
                // A job without a saved reference file is treated the same as having no image.
                imageFile = File.Exists(imageFile) ? imageFile : null;
            }

            GD.ReInitFromDirectory(dir, oldBaseName, false, true, this.pictureBox_ReferenceImage.Width,false);
            GD.SystemProvider.RaiseLoadJobEvent(dir, oldBaseName);

            // Counters, roll counter and waste control start from zero for the new job.
            GD.Production.NumberOfRepeatsSinceLastProgramReset = 0;
            GD.Production.ReferenceRepeat.Reset();
            GD.TCProduction.NumberOfReferenceImagesTakenSinceLastProgramReset = 0;
            GD.Production.SuppressLiveImageView = false;
            m_RollCounter.Clear();
            GD.Production.WasteOperationControl.Reset();

            // The dynamic roll map window is only closed when the new job does not use it.
            if (!GD.Production.RunDynamicRollMap && this.IsDynamicRollMap)
            {
                this.DestroyDynamicRollMapWindow();
            }

            this.InitializeAfterGDLoad();

            if (GD.Production.CameraInitializedOK)
            {
                if (imageFile != null)
                {
                    // Copies the saved reference into memory, shifted by the invisible extra
                    // lines. Rows in use is one repeat without the extra lines: height 2100, 50
                    // extra lines, 2 repeats gives (2100 - 100) / 2 = 1000.
                    var newBitmap = new Bitmap(imageFile);
                    GD.Memory.mReference.FromBitmap(newBitmap,-GD.Production.NumberOfInvisibleExtraLinesBeforeAndAfterRepeat);
                    GD.Memory.mReference.RowsInUse = ((newBitmap.Height - (2 * GD.Production.NumberOfInvisibleExtraLinesBeforeAndAfterRepeat)) / GD.SystemSettings.RepeatsInReferenceImage);
                    GD.Memory.mReference.ColumnsInUse = GD.Settings.StripeWidthTotalNumberOfUnusedPixels + GD.Settings.StripeWidthTotalNumberOfUsedPixels;
                    newBitmap.Dispose();
                    // The zone pixel map is read from the job directory and saved back through GD.
                    GD.Production.ZoneProcessing.ZonePixelMapFromFile(dir);
                    GD.SaveZonePixelMap();

                    RunCompleteAutoMatrixDetection();

                    // These flags mark the restored image as a valid first reference, so template
                    // images are rebuilt when ShowNewReference runs.
                    this.veryFirstReferenceImageHasBeenTaken = true;
                    GD.Production.ReferenceImagePresent = true;
                    this.createNewReferenceTemplateImages = true;
                    ShowNewReference();
                }
                else
                {
                    DiscardReferenceImage(false);
                    // Without a reference the repeats are still taken at the job's height from the first one.
                    GD.Production.CreateDynRegistrationY(GD.Settings.CameraRepeatHeightCorrected_lines);
                }
                // Raised only when the camera initialised; otherwise no finished event is sent for
                // this load.
                GD.SystemProvider.RaiseLoadNewJobFinishedEvent(stripeCameraWasRunning);
            }

            // Note: ReloadData must be called after the GD.ReInit, because of the RollMap cleanup in GD.ReInitFromDirectory
            if (settingsWindow != null)
            {
                settingsWindow.ReloadData(true, true);
            }

            // Cleanup to avoid "System.OutOfMemoryException" if too many Jobs are loaded in a row.
            CloseJobLoadMessageForm();
            // CompactOnce applies to the next blocking full collection and then resets to default,
            // so the large object heap is compacted once right here.
            GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Closes the progress message on its own thread and clears the field, so a second call
        /// does nothing.
        /// </summary>
        private void CloseJobLoadMessageForm()
        {
            if (JobLoadMessageForm != null)
            {
                if (JobLoadMessageForm.InvokeRequired)
                {
                    JobLoadMessageForm.Invoke(new Action(CloseJobLoadMessageForm));
                    return;
                }
                JobLoadMessageForm.Close();
                JobLoadMessageForm = null;
            }
        }

        /// <summary>
        /// Direct cast: throws if GD.Vision is not a uEyeThreadClass.
        /// </summary>
        private static uEyeThreadClass MyVision => (uEyeThreadClass)GD.Vision;

        /// <summary>
        /// The service properties look up the registry on every access; "as" gives null when the
        /// entry lacks the interface.
        /// </summary>
        private IIOControl IOController => JalbeNix.ServiceRegistry.ServiceExtensions.Services[JalbeNix.ServiceRegistry.ServiceType.IOControl] as IIOControl;

        private ISignalQueue SignalQueue => JalbeNix.ServiceRegistry.ServiceExtensions.Services[JalbeNix.ServiceRegistry.ServiceType.SignalQueue] as ISignalQueue;

        private ISignalOutput SignalOutput => JalbeNix.ServiceRegistry.ServiceExtensions.Services[JalbeNix.ServiceRegistry.ServiceType.SignalOutput] as ISignalOutput;

        /// <summary>
        /// Requires settingsWindow to exist.
        /// </summary>
        private nqUCDebug DebugOutput => settingsWindow.UCDebug;

        /// <summary>
        /// True when the zone and min/max buffers are ready. Unless only coarse inspection runs,
        /// the zone and feature maps must also match one repeat in height and the ring buffer in
        /// width; e.g. a 1200-line repeat and a 4096-pixel ring need both maps at 1200 x 4096.
        /// </summary>
        private bool MinMaxAndInspectionZonesBuffersReady
        {
            get
            {
                int nqmRepeatHeight = GD.Settings.CameraRepeatHeightCorrected_lines;
                int ringWidth = GD.Memory.StripedBitmapRingBuffer.Width;
                bool result =
                    GD.Memory.InspectionZonesBufferReady &&
                    GD.Memory.MinMaxBufferReady;
                if (GD.Production.RunCoarseInspection == false)
                {
                    return result &&
                        GD.Memory.InspectionZones.RowsInUse == nqmRepeatHeight &&
                        GD.Memory.FeatureMapByte.RowsInUse == nqmRepeatHeight &&
                        GD.Memory.InspectionZones.ColumnsInUse == ringWidth &&
                        GD.Memory.FeatureMapByte.ColumnsInUse == ringWidth;
                }
                return result;
            }
        }

        /// <summary>
        /// Whole repeats only: 2500 accumulated lines with a 1000-line repeat gives 2.
        /// </summary>
        public int AccumulatedRepeats => (int)this.accumulatedLines / GD.Settings.CameraRepeatHeightCorrected_lines;

        public long LineLag => this.totalAccumulatedLines - this.totalProcessedLines;

        /// <summary>
        /// All three conditions are needed: a pending request, auto matrix detection on and label
        /// top correction on.
        /// </summary>
        private bool DoLabelTopCorrection => 
            this.labelTopCorrectionRequested &&
            GD.SystemSettings.ZoneProcessingConfiguration.AutoMatrixDetectionSettings.Enabled &&
            GD.SystemSettings.ZoneProcessingConfiguration.AutoMatrixDetectionSettings.LabelTopCorrectionEnabled;

        /// <summary>
        /// A pending label top shift also triggers lane detection, provided both detection settings
        /// are enabled.
        /// </summary>
        private bool DoLaneDetection => 
            (this.laneDetectionRequested || this.pendingLabelTopShift) && 
            GD.SystemSettings.ZoneProcessingConfiguration.AutoMatrixDetectionSettings.Enabled && 
            GD.SystemSettings.ZoneProcessingConfiguration.AutoMatrixDetectionSettings.LaneDetectionEnabled;

        private static ILicenseService s_licenseService =>
            (JalbeNix.ServiceRegistry.ServiceExtensions.Services[JalbeNix.ServiceRegistry.ServiceType.License] as ILicenseService);

        private static IDeviceLoader CameraService => JalbeNix.ServiceRegistry.ServiceExtensions.Services[JalbeNix.ServiceRegistry.ServiceType.CameraControl] as IDeviceLoader;

        // remote control
        private void OnArticleLoad([CanBeNull] IStorage obj)
        {
            // Recording is only set up when "createsim" is on the command line; a running
            // recording is stopped first so it restarts with the current stripe width and camera
            // count.
            if (AuxiliaryFunctions.CommandLineParser.Arguments.Instance["createsim"].IsSet)
            {
                if (GD.CameraStreamWriter.IsRecordingOn)
                {
                    GD.CameraStreamWriter.Stop();
                }
                GD.CameraStreamWriter.Start(GD.Settings.StripeWidthPerCamera, (int)GD.Settings.NumberOfStripeCamerasExpected, nqDirectory.pathOutputSim, null, null);
            }
        }

        private void OnSystemLoad([CanBeNull] IStorage obj)
        {
            // Both queues are replaced, sized to the roll's maximum repeat count.
            QLinkFinalStopQueue = new nqWorkflowSignalQueue(m_RollSettings.MaxRepeatsPerRoll);
            QLinkDefectSignalQueue = new nqWorkflowSignalQueue(m_RollSettings.MaxRepeatsPerRoll);
        }

        /// <summary>
        /// Handles the private close message and the end-of-session query before normal processing;
        /// both return without calling base.WndProc.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == TubeScanMain.WM_MY_TUBESCANCLOSE)
            {
                // Shutdown is triggered only when both parameters carry the expected pair of
                // values; any other content is swallowed without action.
                if (m.WParam.ToInt32() == 0xAA00)
                {
                    if (m.LParam.ToInt32() == 0xCD0E) // Yes.. it's a number =) 
                    {
                        PowerLineDown = true;
                        this.ShouldShutdownSystem = true;
                        TubeScanMain_FormClosing(this, new FormClosingEventArgs(CloseReason.ApplicationExitCall, false));
                    }
                }
                return;
            }

            if (m.Msg == WM_QUERYENDSESSION)
            {
                // Runs the normal closing path when the session ends, marked as a Windows
                // shutdown.
                TubeScanMain_FormClosing(this, new FormClosingEventArgs(CloseReason.WindowsShutDown, false));
                return;
            }

            base.WndProc(ref m);
        }

        public static void SetPrimaryMonitorFormSize(Form form)
        {
            // Sets only the size to that of the primary monitor, not the location.
            form.Size = nqPresentation.PrimaryMonitorRectangle.Size;
        }

        /// <summary>
        /// On a single monitor the traversing camera window is hidden; the main form is then raised
        /// and a visible settings window is raised after it, so it stays on top.
        /// </summary>
        public void AfterTraversingCameraControlWindowHide()
        {
            if (!nqPresentation.SecondMonitorAvailable)
                this.traversingCameraWindowWPF.Visibility = Visibility.Hidden;

            BringToFront();
            if (settingsWindow == null)
                return;
            if (settingsWindow.Visible == true)
                settingsWindow.BringToFront();
        }
        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Raises KeyDown and CheckKey for keys that reach dialog key processing, then lets the
            // base class handle them as usual.
            OnKeyDown(new System.Windows.Forms.KeyEventArgs(keyData));
            CheckKey(keyData);
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Uses the value cached by the last CheckCanLogFITimings call.
        /// </summary>
        public bool DoLogFITimingsNow => canLogFITimings && GD.Production.InspectionEnabled;

        public bool CheckCanLogFITimings()
        {
            // Uses the first NLog rule whose logger pattern contains "FITimingsLogger"; timings
            // are logged only if that rule includes Debug level.
            LoggingRule consoleRule = NLog.LogManager.Configuration.LoggingRules.Where(x => x.LoggerNamePattern.Contains("FITimingsLogger")).FirstOrDefault();
            if (consoleRule != null)
            {
                canLogFITimings = consoleRule.Levels.Contains(LogLevel.Debug);
            }
            else
            {
                canLogFITimings = false;
            }
            return canLogFITimings;
        }

        private void OnRollSettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only the lane count is mirrored, into the button's text.
                case nameof(IRollSettings.NumberOfLanes):
                    this.butSetNoOfLanes.Text = Convert.ToString(m_RollSettings.NumberOfLanes);
                    break;
            }
        }
        /// <summary>
        /// Turns acquisition on if needed, since the reference is grabbed from the live camera.
        /// </summary>
        private void LaneService_ReferenceImageRequested()
        {
            if (!GD.Production.CameraAcquisitionEnabled)
            {
                ToggleCameraAcquisition();
            }
            // Reference is forced to be new
            GrabNewReferenceImage();
        }

        private void Production_ReferenceImagePresentChanged()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(Production_ReferenceImagePresentChanged));
                return;
            }
            // Lane controls are enabled only while a reference image is present.
            LaneControlsSetEnabledState(GD.Production.ReferenceImagePresent);
        }

        /// <summary>
        /// A position of zero or more moves separator laneIndex: the stored left position is scaled
        /// to the control width. A negative position removes it by merging neighbouring lanes in a
        /// cloned array, which replaces GD.Settings.Lanes only when complete.
        /// </summary>
        private void OnLaneSeparatorPositionChangedByZoomWindow(int laneIndex, double newPosition)
        {
            if (newPosition >= 0)
            {
                GD.Settings.Lanes[laneIndex].left_pos = (int) (newPosition * GD.Settings.UserControlWindowScaleWidth);
                LaneDividerMap.Instance.SetAccuratePosition(laneIndex, newPosition);
            }
            else
            {
                // Removal needs at least two lanes; with fewer, only the refresh below runs.
                if (m_RollSettings.NumberOfLanes >= 2)
                {
                    LANEstruc[] newLanes = (LANEstruc[]) GD.Settings.Lanes.Clone();
                    if (laneIndex == 0)
                    {
                        // Removing the first separator lets lane 0 take over lane 1's position,
                        // width and enabled state; the shift below then drops the duplicate.
                        newLanes[0].left_pos = newLanes[1].left_pos;
                        newLanes[0].width = newLanes[1].width;
                        newLanes[0].enabled = newLanes[1].enabled;
                    }
                    else if (laneIndex == m_RollSettings.NumberOfLanes) // Edit lanIndex because first index is 0
                    {
                        // Last lane: No separator to the right, so just set width to 0
                        newLanes[laneIndex - 1].width = 0;
                    }
                    else
                    {
                        // A middle separator merges lanes: with 3 lanes and laneIndex 2, lane 1
                        // absorbs lane 2's width and stays enabled if either was.
                        newLanes[laneIndex - 1].width += newLanes[laneIndex].width;
                        newLanes[laneIndex - 1].enabled |= newLanes[laneIndex].enabled;
                    }

                    // Shifts later entries down by one; this reads index NumberOfLanes + 1, so the
                    // array must be at least that long.
                    for (int i = laneIndex; i <= m_RollSettings.NumberOfLanes; i++)
                    {
                        newLanes[i] = newLanes[i + 1];
                    }

                    GD.Settings.Lanes = newLanes;
                    --m_RollSettings.NumberOfLanes;
                }
            }

            // Both paths redraw the dividers, flag the change and run the follow-up handling.
            RefreshLaneDividers(false, false, false);
            GD.Settings.LaneDividersChanged = true;
            AfterLaneSeparatorChanged(false, false);
        }

        /// <summary>
        /// Turns a zoom-window location into the registration panel position. With a rotated image
        /// the repeat's top is counted from the other end: height 1000 and repeat Y 200 give 800.
        /// The border is subtracted before scaling to the control.
        /// </summary>
        private void OnRegistrationZoneLocationChangedByZoomWindow(System.Drawing.Point newLocation)
        {
            int yTopInRepeat = GD.Settings.RotateLiveImage
                ? GD.Settings.CameraRepeatHeightCorrected_lines - GD.Production.CameraRepeatY
                : GD.Production.CameraRepeatY;
            panel_RegistrationSampleZone.Location = new System.Drawing.Point(
                (int) ((newLocation.X - GD.Settings.RegistrationSampleZoneBorderWidth) *
                       GD.Settings.UserControlWindowScaleWidth),
                (int) ((yTopInRepeat + newLocation.Y - GD.Settings.RegistrationSampleZoneBorderHeight) *
                       GD.Settings.UserControlWindowScaleHeight));
            // Zone X and Y are recomputed from the moved panel.
            RecomputeRegistrationSampleZoneXAndRegistrationSampleZoneYAfter_panel_RegistrationSampleZone_LocationHasChanged();
        }

        private void OnSpliceRequested()
        {
            // A splice resets the repeat count through the normal reset handler.
            RepeatCountResetEventHandler(false, false);
        }

        /// <summary>
        /// Applies a remote state request part by part; NoChange parts are skipped and each part
        /// acts only when it differs from the current state. Camera uses the live view button, and
        /// reference On grabs only when no valid reference exists. Inspection is clicked through a
        /// thread-pool Invoke, so this method does not wait for it.
        /// </summary>
        private void OnSystemStateChangeRequested(SystemStates requestedState)
        {
            if (requestedState.Camera != SystemState.NoChange &&
                (requestedState.Camera == SystemState.On) != GD.Production.CameraAcquisitionEnabled)
            {
                this.butLiveView_Click(null, null);
            }

            if (requestedState.Reference != SystemState.NoChange)
            {
                if (requestedState.Reference == SystemState.On)
                {
                    if (!GD.Production.ReferenceIsValid)
                        GrabNewReferenceImage();
                }
                else
                {
                    DiscardReferenceImage(false);
                }
            }

            if (requestedState.Inspection != SystemState.NoChange &&
                (requestedState.Inspection == SystemState.On) != GD.Production.InspectionEnabled)
            {
                Task.Run(() => this.Invoke((Action) (() => button_Inspection_Click(null, null))));
            }

            if (requestedState.Production != SystemState.NoChange)
            {
                bool turnProductionOn = requestedState.Production == SystemState.On;
                if (turnProductionOn != GD.Production.State.IsInProduction)
                {
                    // A differing production state is passed on as a request event instead of
                    // being set here.
                    GD.SystemProvider.RaiseRequestProductionStateChangeEvent(false);
                }
                else if (!turnProductionOn)
                {
                    // Requesting "off" while already out of production resets the repeat count and
                    // returns to no job.
                    RepeatCountResetEventHandler(false, false);
                    ResetToNoJob();
                }
            }
        }
    }
}
