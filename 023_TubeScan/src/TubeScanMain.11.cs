/*
 * Manages the main form's worker objects and the live-view state. It creates, starts, resets and
 * stops the camera thread object and the snapshot recorder. It toggles camera acquisition from the
 * live-view button, feeds a simulation tool window with frames read from the raw simulation file
 * and with values from the global GD state, and gates inspection, PDF calibration and the settings
 * screen. Start and stop both set GD.Production.CameraAcquisitionEnabled before changing the
 * stripe camera state on mEyeThreadClassObject, and butLiveViewIsStartButton tracks which of the
 * two the button offers. Camera thread events are subscribed before the thread starts and
 * unsubscribed after it stops.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Media.Imaging;
using AuxiliaryFunctions;
using AuxiliaryFunctions.Extensions;
using Brilato.Core;
using Brilato.Core.ImageProcessing;
using Brilato.Core.SystemSettings;
using JalbeNix.PdfValidation;
using JalbeNix.PdfValidation.Resources;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts;
using TubeContracts.Configuration;
using TubeContracts.Rollmap;
using TubeControls;
using TubeForms;
using TubeHardware;
using TubeInterop;
using TubeLog;
using TubeRecorder;
using TubeResources;
using TubeSystem;
using TubeSystem.Objects;
using TubeSystem.Workflow;
using TubeWpfControls;
using TubeWpfControls.SimulationTools;
using CommandLineParser = AuxiliaryFunctions.CommandLineParser;

namespace TubeScan
{
    public partial class TubeScanMain : Form, nqIHardwareInfo
    {
        /// <summary>
        /// Has a private setter, so other classes can read the queue instance but cannot replace
        /// it.
        /// </summary>
        public nqWorkflowSignalQueue QLinkFinalStopQueue { get; private set; }
        public nqWorkflowSignalQueue QLinkDefectSignalQueue { get; private set; }

        #region snapshot worker related methods
        /// <summary>
        /// Stop/Destroy the snapshot recording thread during the application closing.
        /// </summary>
        private void StopSnapshotRecordingThread()
        {
            // Only when a recorder object exists is it disposed and the UI told that recording is
            // off; with no recorder this method does nothing.
            if (snapshotRecordingClassObject != null)
            {
                // Passed by ref, so the helper works on the field itself and not on a local copy
                // of the reference.
                AuxiliaryFunctions.Termination.SafeDispose(ref snapshotRecordingClassObject);
                AdvertisementSnapshotRecordingOff();
            }
        }
        /// <summary>
        /// Create the snapshot recording thread and start it.
        /// </summary>
        private void CreateAndStartSnapshotRecordingThread()
        {
            // At most one recorder is created through this method; a second call while the field
            // is set only logs a warning.
            if (snapshotRecordingClassObject == null)
            {
                // Converts the configured format string to ImageFileFormat and writes the
                // converted value back. The setting then holds the form the conversion produces,
                // and the recorder receives that same value.
                var format = (ImageFileFormat)GD.SystemSettings.SnapshotRecordingConfiguration.SnapshotImageFileFormat;
                GD.SystemSettings.SnapshotRecordingConfiguration.SnapshotImageFileFormat = (string)format;

                // The minimum snapshot distance is converted from millimetres to camera lines by
                // dividing by the camera resolution and truncating. For example, 50 mm at 0.1 mm
                // per line gives 500 lines.
                snapshotRecordingClassObject = new nqSnapshotRecordingClass(
                    /* shareMemory               */ GD.Memory.mSnapshot,
                    /* IsMetric                  */ GD.SystemSettings.bMetric,
                    /* SnapshotJobName           */ GD.Production.CurrentlyLoadedJobNameOrNoName,
                    /* MinimumSnapshotDistance   */  (long)(GD.SystemSettings.SnapshotRecordingConfiguration.SnapshotMinimumDistance / GD.Settings.CameraResolution_mm),
                    /* CameraResolution_mm       */  GD.Settings.CameraResolution_mm,
                    /* Destination               */ GD.SystemSettings.SnapshotRecordingConfiguration.SnapshotDestination,
                    /* fileFormat                */ format
                    );

                //// Notify us if the thread stop to be able to release the UI buttons
                snapshotRecordingClassObject.ThreadStop += snapshotRecordingClassObject_ThreadStop;

                // The recording advertisement is switched on only after the recorder is built and
                // its ThreadStop handler is attached.
                AdvertisementSnapshotRecordingOn();
            }
            else
            {
                // Reached when a recorder already exists; the existing one is left untouched.
                log.Warn("Snapshot Recording thread is already running (snapshotRecordingClassObject != null)");
            }
        }

        /// <summary>
        /// The thread ID passed by the recorder is not used. The UI reset is posted through the
        /// synchronization context that is current on the raising thread, not called directly.
        /// </summary>
        void snapshotRecordingClassObject_ThreadStop(int aThreadID)
        {
            // Post queues the delegate and returns without waiting for
            // AdvertisementSnapshotRecordingOff to run.
            SynchronizationContext.Current.Post((state) =>
                                                {
                                                    AdvertisementSnapshotRecordingOff();
                                                }, null);
        }
        #endregion
        #region camera controller related methods
        /// <summary>
        /// Create new uEyeThreadClass thread. This will be called when the application starts and we need a camera thread object.
        /// </summary>
        /// <returns></returns>
        private uEyeThreadClass CreateCameraThreadClassObject()
        {
            // Builds the scan-thread subclass from the expected stripe camera count, traversing
            // camera presence, the simulation flag, missing-trigger detection, the stepper motor
            // configuration and the thread priority. It is returned typed as the uEyeThreadClass
            // base.
            var uEyeObj = new uEyeScanThreadClass(
                GD.Settings.NumberOfStripeCamerasExpected, GD.SystemSettings.TraversingCameraExpected, 
                CommandLineParser.UseSimArg.UseSimulation, GD.SystemSettings.EnableStripeCamerasMissingTriggerDetection, 
                GD.SystemSettings.TraversingCameraConfiguration.StepperMotor, GD.SystemSettings.CameraThreadPriority
            );

            log.Info("New camera class object is created");
            // Simulation stops raised by the camera object are routed to
            // TubeScanMain_DangerousStopSimulation.
            uEyeObj.DangerousStopSimulation += TubeScanMain_DangerousStopSimulation;

            return uEyeObj;
        }

        /// <summary>
        /// Acts only in simulation mode. It passes true to StopLiveView because the event may come
        /// from a non-UI thread, and StopLiveView marshals itself onto the UI thread when needed.
        /// </summary>
        void TubeScanMain_DangerousStopSimulation()
        {
            if (CommandLineParser.UseSimArg.UseSimulation)
            {
                StopLiveView(true);
            }
        }

        /// <summary>
        /// Returns the flash duration index sent to the controller board. It returns 0 whenever UV
        /// light is enabled on the digital strobe settings, and the configured FlashDurationIndex
        /// otherwise.
        /// </summary>
        private int GetFlashDurationIndex_5M240()
        {
            if (GD.Settings.IlluminationSettingsDigitalStrobe.UVLightEnabled)
            {
                return 0;   // Right now, we turn off the flash for FD, when UV is enabled
            }
            return GD.Settings.FlashDurationIndex;
        }

        /// <summary>
        /// Start the camera thread objekc
        /// </summary>
        /// <param name="aEyeThreadClassObject">the camera thread object</param>
        private void StartCameraThreadClassObject(uEyeThreadClass aEyeThreadClassObject)
        {
            // A null argument skips all setup and reaches the ArgumentNullException at the end of
            // the method.
            if (aEyeThreadClassObject != null)
            {
                log.Info("TubeScanMain.StartCameraThreadClassObject: Initializing controller board. (Sending initial I2C instructions.)");

                // The controller board receives its initial I2C instructions (flash duration
                // index, encoder direction, FPGA type) before any event is wired or the thread is
                // started.
                aEyeThreadClassObject.I2cGeneric.SendMasterInitialI2CInstructions(GetFlashDurationIndex_5M240(), GD.Settings.InvertEncoderDirection, GD.SystemSettings.HardwareDefinition.HasFpgaType5M570);

                // Events need to be subscribed to before starting the thread.
                aEyeThreadClassObject.NotifyMachineZeroSpeed += NotifyMachineZeroSpeed;
                // Each of these four handlers only forwards its arguments to the matching Raise
                // method on GD.SystemProvider.TraversingCamera.
                aEyeThreadClassObject.NotifyUpdateSpecialModes += NotifyUpdateSpecialModes;
                aEyeThreadClassObject.NotifyUpdateDistanceBetweenImages += NotifyUpdateDistanceBetweenImages;
                aEyeThreadClassObject.NotifyUpdateTriggerOffset += NotifyUpdateTriggerOffset;

                // If the Traversing Camera is present, the trigger offset should be zero by default.
                // The resetTriggerOffsetControl param should be Neither, the default value, in the event that this is not the first send.
                if (GD.SystemSettings.TraversingCameraExpected || CommandLineParser.Arguments.Instance["TcGuiSimulation"].IsSet)
                {
                    // With a traversing camera, real or GUI-simulated, the distance between images
                    // is sent in full encoder pulses with ResetTriggerOffsetControl.Reset, so the
                    // trigger offset starts at zero. The pulse count is cast to ushort for the
                    // call.
                    aEyeThreadClassObject.SendDistanceBetweenImages_FullEncoderPulses((ushort)GD.Settings.TraversingCamera_DistanceBetweenImages_EncoderImpulses, GD.Settings.TraversingCamera_IsHardwareFullResolutionMode, ResetTriggerOffsetControl.Reset);
                }

                // From here the board is initialized, and the info update event lets listeners
                // refresh what they display.
                log.Info("TubeScanMain.StartCameraThreadClassObject: Controller board initialized.");
                GD.SystemProvider.RaiseUpdateInfosEvent();

                // Event subscription is done within start method
                aEyeThreadClassObject.StartCameraThread();

                // Same condition as the distance send above. Each traversing camera window that
                // exists is attached to the image event only after StartCameraThread has run.
                if (GD.SystemSettings.TraversingCameraExpected || CommandLineParser.Arguments.Instance["TcGuiSimulation"].IsSet)
                {
                    if (traversingCameraWindowWPF != null)
                    {
                        traversingCameraWindowWPF.AttachToTraversingCameraImageEvent();
                    }
                    if (traversingCameraControlWindow != null)
                    {
                        traversingCameraControlWindow.AttachToTraversingCameraImageEvent();
                    }
                }
                // The early return keeps the exception below for the null case only.
                return;
            }
            // The parameter name is passed first and the message second, matching the
            // ArgumentNullException(paramName, message) overload.
            throw new ArgumentNullException("aEyeThreadClassObject", "aEyeThreadClassObject can't be null value");
        }

        private void NotifyUpdateTriggerOffset(bool fullResolution, int encoderPulses)
        {
            GD.SystemProvider.TraversingCamera.RaiseNotifyUpdateTriggerOffsetEvent(fullResolution, encoderPulses);
        }

        private void NotifyUpdateDistanceBetweenImages(bool fullResolution, int encoderPulses, ResetTriggerOffsetControl resetTriggerOffsetControl)
        {
            GD.SystemProvider.TraversingCamera.RaiseNotifyUpdateDistanceBetweenImagesEvent(fullResolution, encoderPulses, resetTriggerOffsetControl);
        }

        private void NotifyUpdateSpecialModes(bool fullResolution, ushort currentDistanceBetweenImages_EncoderPulses)
        {
            GD.SystemProvider.TraversingCamera.RaiseNotifyUpdateSpecialModesEvent(fullResolution, currentDistanceBetweenImages_EncoderPulses);
        }

        /// <summary>
        /// Rebuilds the camera pipeline: stop without resetting active signals, create a fresh
        /// object, store it in the field and in GD, then start it. GD therefore sees the new object
        /// before StartCameraThreadClassObject runs.
        /// </summary>
        private void ResetCameraThread()
        {
            StopCameraThread(false);

            var uEyeObj = CreateCameraThreadClassObject();
            mEyeThreadClassObject = uEyeObj;
            GD.SetThreadClassObject(mEyeThreadClassObject);
            StartCameraThreadClassObject(uEyeObj);
        }

        /// <summary>
        /// Works on a local copy of the field, so the stop and the unsubscriptions act on the same
        /// object even after the field is cleared.
        /// </summary>
        private void StopCameraThread(bool aResetAllActiveSingnals)
        {
            var uEyeObj = mEyeThreadClassObject;
            if (uEyeObj != null)
            {
                // Both flags are outputs of the camera object's stop call and decide the cleanup
                // steps further down.
                bool isStripeCamThreadRunning, isCameraThreadStopped;
                uEyeObj.StopCameraThread(out isStripeCamThreadRunning, out isCameraThreadStopped, aResetAllActiveSingnals);

                // Events need to be unsubscribed from after stopping the thread.
                uEyeObj.NotifyMachineZeroSpeed -= NotifyMachineZeroSpeed;
                // Mirrors the subscriptions in StartCameraThreadClassObject, removing them only
                // after the thread has been stopped.
                uEyeObj.NotifyUpdateSpecialModes -= NotifyUpdateSpecialModes;
                uEyeObj.NotifyUpdateDistanceBetweenImages -= NotifyUpdateDistanceBetweenImages;
                uEyeObj.NotifyUpdateTriggerOffset -= NotifyUpdateTriggerOffset;

                // Cleared before the clean-up branches, so code they reach sees no camera object.
                mEyeThreadClassObject = null;

                // When the camera thread reports it has stopped, the reference image is discarded
                // with false and live view is stopped from the calling thread.
                if (isCameraThreadStopped)
                {
                    DiscardReferenceImage(false);
                    StopLiveView(false);
                }

                // The traversing camera windows are detached from the image event only when the
                // stripe camera thread is reported as running.
                if (isStripeCamThreadRunning)
                {
                    if (traversingCameraWindowWPF != null)
                    {
                        traversingCameraWindowWPF.DetachFromTraversingCameraImageEvent();
                    }
                    if (traversingCameraControlWindow != null)
                    {
                        traversingCameraControlWindow.DetachFromTraversingCameraImageEvent();
                    }
                }
            }
        }
        #endregion

        #region live streaming related methods
        /// <summary>
        /// Action on the BlinkingTimer in the butLiveView button.
        /// </summary>
        private void butLiveViewWaitForManualDefectConfirmation()
        {
            // Starts the live-view button's blinking timer. ToggleCameraAcquisition and
            // StopLiveView are the places here that stop it again.
            butLiveViewBlinkingTimer.Start();
        }
        /// <summary>
        /// Play and pause the cameras on the stripecam thread (both cycling, repeat and machine synchronized signal)
        /// </summary>
        /// <param name="sender">Button</param>
        /// <param name="e">Mouse event</param>
        private void butLiveView_Click(object sender, EventArgs e)
        {
            // All logic lives in ToggleCameraAcquisition.
            ToggleCameraAcquisition();
        }

        private void ToggleCameraAcquisition()
        {
            // While a manual defect confirmation is pending, a click only acknowledges it. It
            // stops the blinking, clears the flag, shows the stop image and returns without
            // starting or stopping acquisition.
            if (GD.Production.WaitForManualDefectConfirmation == true)
            {
                butLiveViewBlinkingTimer.Stop();                
                GD.Production.WaitForManualDefectConfirmation = false;
                butLiveView.Image = Properties.Resources.button_Stop;
                butLiveView.Refresh();
                return;
            }
            // Every real toggle resets the count of repeats since the last machine start.
            GD.Production.NumberOfRepeatsSinceLastMachineStart = 0;
            // The flag is set to false by ResumeAcquisitionAndActualiseStartButton and to true by
            // StopLiveView, so it reflects the last start or stop.
            if (butLiveViewIsStartButton)
            {
                StartLiveView();
            }
            else
            {
                // The defect queue is shown, with the current inspection state, before acquisition
                // stops.
                _inv_ShowDefectQueue(GD.Production.InspectionEnabled);
                StopLiveView();
            }
        }

        private void butSimulationDebugView_Click(object sender, EventArgs e)
        {
            CreateSimulationToolWindow();
        }

        private void CreateSimulationToolWindow()
        {
            // Only one tool window exists at a time. A later click re-shows and activates the
            // existing one.
            if (simulationToolWindow == null)
            {
                simulationToolWindow = new nqSimulationToolWindow();
                // Lets the WPF window, opened modeless from this WinForms form, receive keyboard
                // input.
                ElementHost.EnableModelessKeyboardInterop(simulationToolWindow);
                // The Closed handler clears the field, so the next click builds a new window with
                // fresh subscriptions.
                simulationToolWindow.Closed += SimulationToolWindow_Closed;
                simulationToolWindow.EvtStripeForward += SimulationToolWindow_EvtStripeForward;
                simulationToolWindow.EvtPlayCamera += SimulationToolWindow_EvtPlayCamera;
                simulationToolWindow.EvtDumpFinalStop += SimulationToolWindow_EvtDumpFinalStop;
                simulationToolWindow.EvtGetCameraState += SimulationToolWindow_EvtGetCameraState;
                simulationToolWindow.EvtGetAccumulatedCameraLine += EvtGetAccumulatedCameraLine;
                simulationToolWindow.EvtGetStatisticParams += SimulationToolWindow_EvtGetStatisticParams;
                simulationToolWindow.EvtGetCameraToTargetLines += EvtGetCurrentCameraToTarget_lines;
                //                                                                                      this is not CurrentLiveViewCameraToWaste!
                simulationToolWindow.EvtGetCameraToWasteLines += SimulationToolWindow_EvtGetCameraToWasteLines;
                simulationToolWindow.EvtGetBitmap += SimulationToolWindow_EvtGetBitmap;
                // The window is centred on its owner, activated when shown, and gets a taskbar
                // entry.
                simulationToolWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                simulationToolWindow.ShowActivated = true;
                simulationToolWindow.ShowInTaskbar = true;

                simulationToolWindow.Show();
            }
            else
            {
                // Reached when the window already exists; it is made visible and brought to the
                // foreground.
                simulationToolWindow.Visibility = System.Windows.Visibility.Visible;
                simulationToolWindow.Activate();
            }
        }

        /// <summary>
        /// Reads one average repeat height of lines from the raw simulation file, starting at the
        /// requested line, at 4 bytes per pixel. It wraps to the start of the file when the repeat
        /// runs past the end, and returns the bytes as a bitmap.
        /// </summary>
        private BitmapSource SimulationToolWindow_EvtGetBitmap(long line)
        {
            var returnVal = default(BitmapSource);
            var width = AuxiliaryFunctions.CommandLineParser.UseSimArg.WidthInPixel;
            var widthInBytes = width * 4;

            // seek to the line from the simulation file
            //-------------------------------------
            long numberOfLinesOffset;
            long numberOfBytesOffset, numberOfBytesToRead, numberOfBytesWrapped;
            // The average repeat height is truncated to whole lines and sets the height of the
            // returned image.
            var height = (int)GD.Production.DynRepeatHeight.AverageValue;
            long numberOfLinesToRead = height;        // just forget about refresh - no inspection

            // take the file size once
            if (simulationFileInfo == null)
            {
                // Read once and cached: the file's line count is its length divided by the bytes
                // per line, with any partial trailing line dropped. For example, 10,000,000 bytes
                // at a width of 1000 pixels (4000 bytes per line) gives 2500 lines.
                simulationFileInfo = new FileInfo(AuxiliaryFunctions.CommandLineParser.UseSimArg.FileName);
                double simulationFileDoubleLines = simulationFileInfo.Length / (double)widthInBytes;
                simulationFileLines = (int)simulationFileDoubleLines;
            }

            // A negative line counts back from the end of the file. With 2500 lines, -100 becomes
            // 2400.
            if (line < 0)
                line = simulationFileLines + line;

            numberOfLinesOffset = line % simulationFileLines;   // numberOfLinesOffset are the lines we want to go to

            // seek to the set position
            numberOfBytesOffset = numberOfLinesOffset * widthInBytes;

            // When the whole repeat fits before the end of the file it is read in one pass.
            // Otherwise the lines up to the end are read first and the rest from the start. For
            // example, offset 2400, height 300 and 2500 lines give 100 lines read, then 200
            // wrapped.
            if ((numberOfLinesOffset + height) <= simulationFileLines)
            {
                numberOfLinesToRead = height;
                numberOfBytesWrapped = 0;
            }
            else
            {
                numberOfLinesToRead = simulationFileLines - numberOfLinesOffset;
                // numberOfBytesWrapped receives a line count here; it is multiplied by
                // widthInBytes before the second read.
                numberOfBytesWrapped = height - numberOfLinesToRead;
            }

            // numberOfLinesToRead are the lines we want to read
            numberOfBytesToRead = height * widthInBytes;

            // The buffer is kept between calls and reallocated only when it is too small, so it
            // can be longer than one repeat.
            if ((repeatBytes == null) || (repeatBytes.Length < numberOfBytesToRead))
            {
                repeatBytes = new byte[numberOfBytesToRead];
            }
            // The file is opened for every call, read-only and with read sharing.
            using (var fsSource = File.Open(CommandLineParser.UseSimArg.FileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var br = new BinaryReader(fsSource))
            {
                // The first read starts at the computed byte offset and fills the buffer from
                // index 0.
                fsSource.Seek(numberOfBytesOffset, SeekOrigin.Begin); // Offset from the start of the file

                // [0 - (simFileLines-1)]
                long bytesToRead = widthInBytes * numberOfLinesToRead;
                br.Read(repeatBytes, 0, (int)bytesToRead);
                if (numberOfBytesWrapped != 0)
                {
                    // The wrapped part is read from the file start and placed right after the
                    // bytes of the first read, so the image stays continuous.
                    fsSource.Seek(0, SeekOrigin.Begin); // Offset from the start of the file
                    // [(simFileLines-1) - 0]
                    var bytesToReadWrapped = widthInBytes * numberOfBytesWrapped;
                    br.Read(repeatBytes, (int)bytesToRead, (int)bytesToReadWrapped);
                }
            }

            // Only height lines of the buffer become the image, even if the buffer is larger.
            returnVal = ByteArrayToImage(repeatBytes, width, height);

            return returnVal;
        }

        /// <summary>
        /// Wraps the raw bytes as a 96 dpi Pbgra32 bitmap with no palette. The stride is 4 bytes
        /// times the width, so 1000 pixels give 4000 bytes, matching widthInBytes in the caller.
        /// </summary>
        private BitmapSource ByteArrayToImage(byte[] BArray, int width, int height)
        {
            double dpiX = 96.0;
            double dpiY = 96.0;
            System.Windows.Media.PixelFormat format = System.Windows.Media.PixelFormats.Pbgra32;
            int stride = ((format.BitsPerPixel + 7) / 8) * width;

            return BitmapSource.Create(width,
                                       height,
                                       dpiX,
                                       dpiY,
                                       format,
                                       null,
                                       BArray,
                                       stride);
        }

        /// <summary>
        /// Returns the accumulated line count at index 0 of the statistic array.
        /// </summary>
        private long EvtGetAccumulatedCameraLine()
        {
            return GD.Statistic.AccumulatedLines[0];
        }

        private double EvtGetAverageRepeatLength_lines()
        {
            return GD.Production.DynRepeatHeight.AverageValue;
        }

        private long EvtGetCurrentCameraToTarget_lines()
        {
            return GD.Settings.CurrentCameraToTarget_lines;
         }

        private long EvtGetProcessedLines()
        {
            return GD.Statistic.ProcessedLines;
        }

        /// <summary>
        /// Fills all three outputs at once: the processed line count as the last inspected line,
        /// the average repeat height, and the roll counter's repeat count.
        /// </summary>
        private void SimulationToolWindow_EvtGetStatisticParams(out long lastInspectedLine, out long lastInspectedRepeat, out double repeatAverageHeight)
        {
            lastInspectedLine = GD.Statistic.ProcessedLines;
            repeatAverageHeight = GD.Production.DynRepeatHeight.AverageValue;
            lastInspectedRepeat = m_RollCounter.RepeatCount;
        }

        private long SimulationToolWindow_EvtGetCameraToWasteLines()
        {
            return GD.SystemSettings.QLinkRewinderConfiguration.WorkflowToWasteOffset_lines;
        }

        private void SimulationToolWindow_Closed(object sender, EventArgs e)
        {
            // Clearing the field is what lets CreateSimulationToolWindow build a new window after
            // this one closes.
            if (simulationToolWindow != null)
            {
                simulationToolWindow = null;
            }
        }

        /// <summary>
        /// Pulse the stripe camera state.
        /// </summary>
        private void SimulationToolWindow_EvtStripeForward()
        {
            // Both this handler and SimulationToolWindow_EvtGetCameraState check GD.Vision for
            // null before calling MyVision.
            if (GD.Vision != null)
            {
                MyVision.PulseStripeCameraStateSync();
            }
        }

        private void SimulationToolWindow_EvtPlayCamera()
        {
            // Passes true, marking the request as coming from outside the UI thread.
            ResumeAcquisitionAndActualiseStartButton(true);
        }

        private string SimulationToolWindow_EvtDumpFinalStop()
        {
            // The final stop queue's text form is logged and also returned to the tool window.
            var s = GD.Production.qFinalStop.ToString();
            log.Info($"FinalStop queue dump: {s}");            
            return s;
        }

        private uEyeThreadState SimulationToolWindow_EvtGetCameraState()
        {
            if (GD.Vision != null)
            {
                return MyVision.GetCurrentStripeCameraState();
            }
            // With no vision object, the tool window is told the camera is halted.
            return uEyeThreadState.Halt;
        }

        #region butSimulationDebugView helpers
        /// <summary>
        /// Paint and repaint the top_down text on the button
        /// </summary>
        /// <param name="sender">Button</param>
        /// <param name="e">Event</param>
        private void butSimulationDebugView_MouseHover(object sender, EventArgs e)
        {
            ((Button)sender).Invalidate();
        }

        /// <summary>
        /// Paint and repaint the top_down text on the button
        /// </summary>
        /// <param name="sender">Button</param>
        /// <param name="e">Event</param>
        private void butSimulationDebugView_MouseLeave(object sender, EventArgs e)
        {
            ((Button)sender).Invalidate();
        }

        /// <summary>
        /// Paint and repaint the top_down text on the button
        /// </summary>
        /// <param name="sender">Button</param>
        /// <param name="e">Event</param>
        private void butSimulationDebugView_MouseEnter(object sender, EventArgs e)
        {
            ((Button)sender).Invalidate();
        }

        /// <summary>
        /// Paint the top_down text on the butSimulationDebugView button
        /// </summary>
        /// <param name="sender">Button</param>
        /// <param name="e">Event</param>
        private void butSimulationDebugView_Paint(object sender, PaintEventArgs e)
        {
            // Custom paint for the vertical button. Its look depends on whether the cursor lies
            // inside the client area, and the text is then drawn rotated to run top to bottom.
            Graphics g = e.Graphics;
            var obj = (Button)sender;
            SizeF textSize;

            // The cursor's screen position is converted to client coordinates for the test.
            // Outside the button, it fills with MouseOverBackColor and draws a red outset border 3
            // pixels wide on each side.
            if (!obj.ClientRectangle.Contains(obj.PointToClient(Cursor.Position)))
            {
                using (SolidBrush b = new SolidBrush(obj.FlatAppearance.MouseOverBackColor))
                { //Back color.
                    g.FillRectangle(b, obj.ClientRectangle);
                }
                // Inner border.
                ControlPaint.DrawBorder(e.Graphics, obj.ClientRectangle, Color.Red, 3, ButtonBorderStyle.Outset,
                                 Color.Red, 3, ButtonBorderStyle.Outset, Color.Red, 3, ButtonBorderStyle.Outset,
                                    Color.Red, 3, ButtonBorderStyle.Outset);
            }
            else
            {
                // Inside the button, it fills with BackColor and draws a green inset border.
                using (SolidBrush b = new SolidBrush(obj.BackColor))
                {   //Back color.
                    g.FillRectangle(b, obj.ClientRectangle);
                }
                // Inner border.
                ControlPaint.DrawBorder(e.Graphics, obj.ClientRectangle, Color.Green, 3, ButtonBorderStyle.Inset,
                                 Color.Green, 3, ButtonBorderStyle.Inset, Color.Green, 3, ButtonBorderStyle.Inset,
                                    Color.Green, 3, ButtonBorderStyle.Inset);
            }
            // The text is measured unrotated; its width and height swap roles once the drawing is
            // turned by 90 degrees.
            textSize = g.MeasureString(obj.Text, obj.Font);
            //Change it from horizontal (don't want to create another class...).
            g.TranslateTransform((((Button)sender).ClientRectangle.Width / 2f) + (textSize.Height / 2),
                (((Button)sender).ClientRectangle.Height / 2f) - (textSize.Width / 2));
            // Rotating 90 degrees after translating makes text drawn at the origin run downward
            // and extend left of the translated point. For a 40 by 200 button and a 100 by 16
            // text, the origin moves to (28, 50), and the text covers x 12 to 28, y 50 to 150,
            // centred on the button.
            g.RotateTransform(90);
            using (SolidBrush b = new SolidBrush(obj.ForeColor))
            { //The text of the button.
                g.DrawString(obj.Text, obj.Font, b, 0, 0);
            }
        }
        #endregion
        /// <summary>
        /// Start the live view: resume the camera acquisition, open the strobe window if licensed,
        /// create the dynamic roll map window and the defect queues.
        /// </summary>
        /// <param name="paused">If true, the acquisition is not resumed</param>
        private void StartLiveView(bool paused = false)
        {
            // Two full collections around waiting for finalizers also reclaim objects that only
            // become collectable after their finalizers run, before live view starts.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            // The defect queue shown on stop is hidden again on start.
            _inv_HideDefectQueue();

            // With paused true, windows and queues are still built but the cameras are not set to
            // play.
            if (!paused)
            {
                // Starts stripe camera thread
                ResumeAcquisitionAndActualiseStartButton();
            }

            // The strobe window is created only when the P5mm licence feature and multi-monitor
            // support are both enabled. It is created once, and cleared again by its Closed
            // handler.
            if (s_licenseService.IsLicenseFeatureEnabled(Licenses.P5mm) && s_licenseService.IsMultiMonitorSupportEnabled())
            {
                if (strobeWindowWPF == null)
                {
                    strobeWindowWPF = new StrobeWindowWPF();
                    ElementHost.EnableModelessKeyboardInterop(strobeWindowWPF);
                    strobeWindowWPF.Closed += strobeWindowWPF_Closed;
                    BookmarksPresentersRegistrarInstance.RegisterPresenter(strobeWindowWPF);

                    strobeWindowWPF.Show();
                    // In developer mode, a window left at x 0 is moved to x 1024 and not
                    // maximized; in every other case the window is maximized.
                    if (GD.Production.DeveloperMode == true && strobeWindowWPF.Left == 0)
                    {
                        strobeWindowWPF.Left = 1024;
                    }
                    else
                    {
                        strobeWindowWPF.WindowState = System.Windows.WindowState.Maximized;
                    }
                }
                // The live-image rotation is applied on every licensed start, whether or not the
                // strobe window was just created.
                _inv_WPFRotateLiveImage();
            }

            // The roll map window and the defect queues are set up on every start, after the
            // acquisition state was changed above.
            CreateDynamicRollMapWindowAndData();
            CreateDefectQueues();

            // Writes the semicolon-separated header row for the timing log, with microsecond
            // columns, once per start when timing logging is allowed.
            if (CheckCanLogFITimings())
            {
                fiTimingsLogger.Debug("BlobFilter_Total [µs];" +
                    "ProcessFilter_Total [µs];" +
                    "ProcessFilter_PostProcess [µs];" +
                    "ProcessImage_Total [µs];" +
                    "ProcessImage_BuildObjectsMap [µs];" +
                    "ProcessImage_ResetObjectsInfo [µs];" +
                    "ProcessImage_CollectObjectsInfo [µs];" +
                    "ProcessImage_ProcessBlobs [µs];" +
                    "ProcessImage_Sort [µs]");
            }
        }

        private void ResumeAcquisitionAndActualiseStartButton(bool aFromOtherThread = false)
        {
            // This must be set first to safely start the acquisition & analysis processes
            // They are getting advanced further from Sync callback
            GD.Production.CameraAcquisitionEnabled = true;
            // The button switches to its stop look and reports that it now offers stop.
            butLiveViewIsStartButton = false;
            butLiveView.Image = Properties.Resources.button_Stop;
            butLiveView.Refresh();

            // Illumination is initialised on the FPGA and then handed to the vision side before
            // the cameras are put into PlayCycling.
            GD.InitializeIlluminationOnFpga();
            
            MyVision.ApplyUpdatedIlluminationData(GD.Settings.IlluminationSettingsDigitalStrobe, GD.Settings.IlluminationSettingsEagleView);
            // aFromOtherThread is passed through, so the camera object knows whether the request
            // comes from a non-UI thread.
            mEyeThreadClassObject.ChangeStripeCameraStateSync(uEyeThreadState.PlayCycling, aFromOtherThread);

        }

        /// <summary>
        /// Stop the camera acquisition
        /// </summary>
        /// <param name="aFromOtherThread">Called from another thread</param>
        private void StopLiveView(bool aFromOtherThread = false)
        {
            // Calls from other threads are re-run on the UI thread through a blocking Invoke and
            // return afterwards, so the rest of the method only runs on the UI thread.
            if (InvokeRequired)
            {
                Invoke(new Action(() => StopLiveView(aFromOtherThread)));
                return;
            }

            // This has to be set first, in order to safely disable the analysis for the time of suspend
            // They are getting advanced further from Sync callback
            GD.Production.CameraAcquisitionEnabled = false;
            
            // Resets the button to start, stops any blinking and clears a pending manual defect
            // confirmation, so a later click starts acquisition instead of acknowledging it.
            butLiveViewIsStartButton = true;
            butLiveViewBlinkingTimer.Stop();
            GD.Production.WaitForManualDefectConfirmation = false;
            butLiveView.Image = Properties.Resources.button_Start;
            butLiveView.Refresh();            

            // The stripe camera state is changed only when the watchdog reports that thread as
            // running.
            if (TubeSystem.tsThreadWatchDog.IsStripeCameraThreadRunning)
            {
                //Stop the cameras on the stripecamera thread in the next cycling state 
                mEyeThreadClassObject.ChangeStripeCameraStateSync(uEyeThreadState.HaltCycling, aFromOtherThread);

                // In simulation mode, we also need to wait for stripe cam halt
                if (CommandLineParser.UseSimArg.UseSimulation)
                {
                    // In simulation, the UI thread sleeps 100 ms and then raises the zero-speed
                    // notification itself.
                    System.Threading.Thread.Sleep(100);
                    NotifyMachineZeroSpeed();
                }
            }
            // The average machine speed statistic is reset on every stop that reaches this point.
            GD.Statistic.ResetAverageMachineSpeedStatistic();
        }

        /// <summary>
        /// Remove the event handler for the StrobeWindowWPF Closed event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event</param>
        void strobeWindowWPF_Closed(object sender, EventArgs e)
        {
            // Unhooks the handler, unregisters the bookmark presenter and clears the field, so
            // StartLiveView builds a new strobe window next time.
            strobeWindowWPF.Closed -= strobeWindowWPF_Closed;
            BookmarksPresentersRegistrarInstance.UnregisterPresenter(strobeWindowWPF);
            strobeWindowWPF = null;
        }
        #endregion
        /// <summary>
        /// Turn off button event handler. Show the exit window
        /// </summary>
        /// <param name="sender">Button</param>
        /// <param name="e">Event</param>
        private void butTurnOff_Click(object sender, EventArgs e)
        {
            // TopMost is set before showing, so the exit window opens above other windows.
            exitWindow.TopMost = true;
            exitWindow.Show();
        }

        /// <summary>
        /// Turn inspection on/off,
        /// Also if reference not loaded, try to learn reference
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_Inspection_Click(object sender, EventArgs e)
        {
            // While inspection is on, or sync correction is off, a click only deactivates
            // inspection. Inspection can therefore only be switched on while sync correction is
            // enabled.
            if (GD.Production.InspectionEnabled || (GD.Production.SyncCorrectionEnabled == false)) 
            // if Inspection is on, or Sync correction off, just disable inspection
            {
                DeactivateInspection(true);
            }
            else // Inspection not enabled, so trying to enable inspection here
            {

                // See if any type of inspection is enabled for this die cut
                if (!GD.Settings.UseFineInspection && ! GD.Settings.UseCoarseInspection)
                {
                    // With both fine and coarse inspection disabled, the user is told and nothing
                    // else happens.
                    nqMessageBox.Show(UserMessages.BOTH_FINE_COARSE_DISABLED);                    
                    return;                                                
                }

                // The inspection window reports whether a PDF evaluation was requested; if so, the
                // reference is compared against the PDF before permission is checked.
                bool pdfEvaluated = PdfComparisonSettings.ShowInspectionWindow();
                
                if (pdfEvaluated)
                {
                    CompareReferenceAgainstPdf();           
                }
                
                // If inspection is not allowed after an evaluation, no message is shown; the
                // validation prompt appears only when no evaluation took place.
                if (PdfComparisonSettings.IsInspectionAllowed())
                {
                    ActivateInspection();
                }
                else if (!pdfEvaluated)
                {
                    // ask user to check / to evaluate !
                    nqMessageBox.Show(Translations.VALIDATE_FIRST);
                }

            } // Try to enable inspection
        }

        private void CompareReferenceAgainstPdf()
        {
            // Looks the service up by type in the service registry and casts it to the reference
            // validation contract.
            var validationService = (IReferenceValidationService) ServiceExtensions.Services[ServiceType.ReferenceValidation] ;
            // Without a reference bitmap the method does nothing, and the PDF comparison flag is
            // left as it was.
            Bitmap bitmap = GetReferenceImageSingleRepeat();
            if (bitmap != null)
            {
                // DieCut and the PDF references come from the current order position through
                // null-conditional access, so a missing order or position yields null.
                validationService.DieCut = GD.Production.OrderManagement.Current?.CurrentPosition?.DieCut;
                var productionManagerPdfReferences = GD.Production.OrderManagement.Current?.CurrentPosition?.PdfReference;
                // When the service has no PDF files, it takes the production manager's list as is.
                if (validationService.PdfFiles == null || validationService.PdfFiles.Length == 0)
                {
                    if (productionManagerPdfReferences != null)
                    {
                        validationService.PdfFiles = productionManagerPdfReferences;
                    }
                }
                else if (productionManagerPdfReferences != null)
                {
                    // The two lists are merged into a sorted set; the service is cleared and
                    // reloaded only when the union adds files. Service {a,b} with manager {b,c}
                    // gives 3 entries, so it is reloaded; manager {a} gives 2, so it is kept.
                    var cumulativePdfFiles = new SortedSet<string>();
                    cumulativePdfFiles.UnionWith(productionManagerPdfReferences);
                    cumulativePdfFiles.UnionWith(validationService.PdfFiles);
                    if (cumulativePdfFiles.Count != validationService.PdfFiles.Length)
                    {
                        // abort current validation, release all parsed resources
                        validationService.Clear();
                        validationService.PdfFiles = cumulativePdfFiles.ToArray();
                    }
                }
                // The last argument is true when exactly one of mirror and rotate is set. A
                // successful validation sets the flag, and a failed one leaves it unchanged.
                if (validationService.ValidateImage(bitmap, GD.Settings.PhysicalRepeatHeight_mm, GD.Settings.MirrorLeftRight ^ GD.Settings.RotateLiveImage))
                {
                    GD.Production.ReferenceImageComparedAgainstPDF = true;
                }
            }
        }


        private void OnReferenceImageUpdated()
        {
            // Leaves without updating when there is no masked reference bitmap, no learned
            // reference, or PDF comparison is disabled.
            if (maskedReferenceImage?.Bitmap == null  // no reference bitmap
                || !GD.Production.ReferenceImagePresent // no reference learn
                || !(PdfComparisonSettings.IsEnabled())) // no pdf reference file
            {
                return;
            }

            UpdatePdfCalibrationBitmap();
        }


        private void OnOpenPdfCalibration()
        {
            // Each call toggles the distortion UI's visibility. Showing it while live view is
            // stopped also starts live view, so images arrive for calibration.
            var obj = (IDistortionUIService) ServiceExtensions.Services[ServiceType.DistortionUI];
            if (obj != null)
            {
                obj.Visible = !obj.Visible;
                if (obj.Visible && butLiveViewIsStartButton)
                {
                    StartLiveView();
                }
            }
            
            // Does nothing unless the distortion UI exists and is visible.
            UpdatePdfCalibrationBitmap();
        }
        private void UpdatePdfCalibrationBitmap()
        {
            var obj = (IDistortionUIService)ServiceExtensions.Services[ServiceType.DistortionUI];
            if (obj != null && obj.Visible)
            {
                Bitmap bitmap = GetReferenceImageSingleRepeat();
                if (bitmap != null)
                {
                        // Uses the same rotate-XOR-mirror orientation flag as the PDF validation.
                        obj.ValidateCalibration(bitmap, GD.Settings.RotateLiveImage ^ GD.Settings.MirrorLeftRight);        
                }
                else
                {
                    log.Warn("Can not perform calibration without reference bitmap.");
                }
            }
        }

        /// <summary>
        /// Returns null when no masked reference bitmap is loaded. Otherwise the caller gets a new
        /// bitmap cloned from the reference.
        /// </summary>
        public Bitmap GetReferenceImageSingleRepeat()
        {
            // Cut size: the width is clamped to the used stripe pixels and the height to the
            // corrected repeat lines. A 4096-pixel-wide reference with 4000 used pixels gives a
            // clone 4000 wide.
            if (maskedReferenceImage?.Bitmap == null)
            {
                return null;
            }

            // The masked bitmap serves only as a presence check. The single repeat is cut from the
            // reference in camera pixels (the used stripe width, the repeat's camera lines), as the
            // distortion settings take it; referenceImageSingleRepeat is the window-scale one.
            using (Bitmap reference = GD.Memory.mReference.ToBitmap())
                return reference.Clone(new Rectangle(0, 0, Math.Min(reference.Width, GD.Settings.StripeWidthTotalNumberOfUsedPixels), Math.Min(reference.Height, GD.Settings.CameraRepeatHeightCorrected_lines)), reference.PixelFormat);
        }

        /// <summary>
        /// With PDF comparison enabled, an already compared reference opens the review view;
        /// otherwise the comparison is run now.
        /// </summary>
        private void OnPdfComparisonRequested()
        {
            if (PdfComparisonSettings.IsEnabled())
            {
                if (GD.Production.ReferenceImageComparedAgainstPDF)
                {
                    ((IReferenceValidationService) ServiceExtensions.Services[ServiceType.ReferenceValidation]).ReviewValidatedView();
                }
                else
                {
                    CompareReferenceAgainstPdf();
                }
            }
        }

        /// <summary>
        /// Open the settings screen on butSetup button click
        /// </summary>
        /// <param name="sender">Button</param>
        /// <param name="e">event</param>
        private void butSetup_Click(object sender, EventArgs e)
        {
            // Access is granted without a prompt when no settings code is configured or the
            // settings window is already visible.
            bool authorised = string.IsNullOrWhiteSpace(GD.Settings.SettingsDlgCode)
                || ((settingsWindow != null) && settingsWindow.Visible);
            if (!authorised)
            {
                // A null result from the keyboard leaves the user unauthorised and shows no
                // message. Any other input is compared case-insensitively through ToUpper against
                // the configured code.
                string userCode = TubeControls.nqTextKeyboard.GetStringFromTextKeyboard(null, "Code");
                if (userCode != null)
                {
                    if (userCode.ToUpper() == GD.Settings.SettingsDlgCode.ToUpper())
                    {
                        authorised = true;
                    }
                    else
                    {
                        nqMessageBox.Show(UserMessages.INCORRECT_CODE_ACCESS_DENIED);
                    }
                }
            }
            if (authorised)
            {
                // Minimizes the dynamic windows after showing the settings window, then brings it
                // to the front.
                settingsWindow.Show();
                MinimizeDynamicWindows();
                settingsWindow.BringToFront();
            }
        }

        /// <summary>
        /// Marshals onto the UI thread when needed. It sets the button's enabled state and image
        /// and the global flag, and disabling sync correction also resets the accumulated
        /// production values.
        /// </summary>
        private void SetSyncCorrection(bool enableSyncCorrection, bool enableButton = true)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => SetSyncCorrection(enableSyncCorrection, enableButton)));
            }
            else
            {
                button_SyncCorrection.Enabled = enableButton;
                button_SyncCorrection.Image = enableSyncCorrection ? Properties.Resources.butSyncOn : Properties.Resources.butSyncOff;
                GD.Production.SyncCorrectionEnabled = enableSyncCorrection;
                if (!enableSyncCorrection)
                {
                    GD.Production.ResetAccumulatedValues();
                }
            }
        }
    }
}
