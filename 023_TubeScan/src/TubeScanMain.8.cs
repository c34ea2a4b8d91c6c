/*
 * Wires the main form to system, production, averaging and order events, and builds the averaging
 * min/max overlay shown on the reference image or used as the live view. It also keeps a lane
 * snapshot to detect layout changes, reallocates the shared image memory in GD when camera
 * geometry grows or changes, moves per-camera settings when two camera IDs are swapped, and resets
 * counters and threads when the system is reset or the machine stops. RetainLaneState must run
 * before LanesHaveChanged or ResetChangedAccurateLanePositions, because both index the
 * lanesCompare snapshot it creates.
 */
using AuxiliaryFunctions;
using AuxiliaryFunctions.IO;
using Brilato.Core;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.Utils;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using TubeContracts.Hardware;
using TubeContracts.Structs;
using TubeHardware;
using TubeSystem;
using TubeSystem.Workflow;
using TubeSystem.Workflow.NetCounters;
using CommandLineParser = AuxiliaryFunctions.CommandLineParser;
using TubeLog;

namespace TubeScan
{    
    public partial class TubeScanMain : Form, nqIHardwareInfo
    {          
        /// <summary>
        /// Every += below adds a handler, so calling this a second time would make each handler run
        /// twice per event.
        /// </summary>
        private void AttachToEvents()
        {
            GD.SystemProvider.GrabNewReferenceImageEvent += SystemProvider_GrabNewReferenceImageEvent;
            GD.SystemProvider.GrabNewReferenceImageSequenceEvent += SystemProvider_GrabNewReferenceImageSequenceEvent;
            GD.SystemProvider.DiscardReferenceImageEvent += SystemProvider_DiscardReferenceImageEvent;
            GD.SystemProvider.DiscardReferenceImageSequenceEvent += SystemProvider_DiscardReferenceImageSequenceEvent;
            GD.SystemProvider.DeactivateInspectionEvent += SystemProvider_DeactivateInspectionEvent;
            GD.SystemProvider.UpdateSettingsWindowEvent += SystemProvider_UpdateSettingsWindowEvent;
            GD.SystemProvider.DeactivateInspectionAndDisableInspectionButtonEvent += SystemProvider_DeactivateInspectionAndDisableInspectionButtonEvent;
            GD.SystemProvider.ChangeRollMapAppearanceEvent += SystemProvider_ChangeRollMapAppearanceEvent;
            GD.SystemProvider.ChangeWebViewingSetting += SystemProvider_ChangeWebViewingSetting;
            GD.SystemProvider.UpdateInfosEvent += SystemProvider_UpdateInfosEvent;
            GD.SystemProvider.TraversingCamera.CylinderSettingsChangedEvent += TraversingCamera_CylinderSettingsChangedEvent;
            // The normal and the debug distance events both go to the same handler, so either one
            // sends the cylinder height to the controller.
            GD.SystemProvider.TraversingCamera.SendDistanceBetweenImages += SendCylinderHeightToController;
            GD.SystemProvider.TraversingCamera.DebugSendDistanceBetweenImages += SendCylinderHeightToController;
            GD.SystemProvider.TraversingCamera.SetTriggerOffsetInMm += TraversingCamera_SetTriggerOffsetInMm;
            GD.SystemProvider.TraversingCamera.ChangeTriggerOffsetInMm += TraversingCamera_ChangeTriggerOffsetInMm;
            GD.SystemProvider.StripeCameraImageRotationChangedEvent += SystemProvider_StripeCameraImageRotationChanged;

            tsProductionData.EvtErrorDetected += defectQueue_EvtErrorDetected;
            tsProductionData.CurrentlyLoadedJobNameChangedEvent += Production_CurrentlyLoadedJobNameChangedEvent;

            tsProductionData.ReplaceLiveViewByReferenceImageChanged += Production_ReplaceLiveViewByReferenceImageChanged;
            tsProductionData.EvtSetSkipStripe += Production_EvtSetSkipStripe;
            tsProductionData.EvtSetSimulationXOffset += Production_EvtSetSimulationXOffset;
            tsProductionData.EvtSetMissedTriggerAsEmergencyError += Production_EvtSetMissedTriggerAsEmergencyError;
            tsProductionData.ReferenceImageChanged += Production_ReferenceImageChanged;
            tsProductionData.InspectionHasRunOnLastRepeatChanged += Production_InspectionHasRunOnLastRepeatChanged;
            tsProductionData.ReferenceImagePresentChanged += Production_ReferenceImagePresentChanged;

            // These two fields must be set before the subscriptions that follow, because those
            // subscriptions can trigger UpdateAveragingOverlay, which reads both fields.
            mAveragingMinMaxCreator = AveragingMinMaxCreator.Instance;
            mAveragingSettings = (ServiceExtensions.Services[ServiceType.SettingsService] as ISettingsService)[SettingsType.AveragingSettings] as AveragingSettings;
            // The Action is wrapped in an Invoker and converted with As so that it can be attached
            // as a PropertyChangedEventHandler.
            mAveragingSettings.PropertyChanged += ((Invoker<object, PropertyChangedEventArgs>)new Action<object, PropertyChangedEventArgs>(OnAveragingSettingsChanged)).As<PropertyChangedEventHandler>();
            mAveragingMinMaxCreator.ProcessFinished += (Invoker)new Action(UpdateAveragingOverlay);
            mAveragingMinMaxCreator.ProcessReset += (Invoker)new Action(UpdateAveragingOverlay);
            // This event already has a production handler attached above; the overlay is also
            // rebuilt here because the overlay's target depends on this flag.
            tsProductionData.ReplaceLiveViewByReferenceImageChanged += UpdateAveragingOverlay;
            SubscribeForAveragingReset();

            // An order change and a position change within an order both go to the same handler.
            OrderManagement.OrderChanged += (Invoker<IOrder>)new Action<IOrder>(OnOrderManagement_OrderChange);
            Order.PositionChanged += (Invoker<IOrder>)new Action<IOrder>(OnOrderManagement_OrderChange);
        }

        private void OnAveragingSettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            string property = e.PropertyName;
            // Only these display-related properties cause a redraw; any other property name passes
            // through the switch and does nothing.
            switch (property)
            {
                case nameof(AveragingSettings.MinImageOverlay):
                case nameof(AveragingSettings.MaxImageOverlay):
                case nameof(AveragingSettings.MinOverlayColor):
                case nameof(AveragingSettings.MaxOverlayColor):
                case nameof(AveragingSettings.BackgroundColor):
                case nameof(AveragingSettings.DifferenceAmplificationFactor):
                case nameof(AveragingSettings.ShowOnReferenceImage):
                    UpdateAveragingOverlay();
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the overlay from the masked reference image. It exits without changes while no
        /// such image exists, and it clears AverageOverlay while averaging is not ready or not
        /// active.
        /// </summary>
        private void UpdateAveragingOverlay()
        {
            if (maskedReferenceImage == null)
            {
                return;
            }

            if (mAveragingMinMaxCreator.Ready && mAveragingSettings.Active)
            {
                var rectangle = GetSingleRepeatRectangleFromReferenceImage();

                //Overlay on reference image
                Bitmap bitmap = (Bitmap)maskedReferenceImage.Bitmap.Clone();
                // The overlay is drawn without a background onto one clone, which is handed to the
                // picture box. A fresh clone is then taken so the background pass below does not
                // draw over the image on screen, and the Dispose call at the end does not release
                // it.
                if (mAveragingSettings.ShowOnReferenceImage)
                {
                    DrawAveragingOverlay(bitmap, rectangle, false);
                    pictureBox_ReferenceImage.Image = bitmap;

                    bitmap = (Bitmap)maskedReferenceImage.Bitmap.Clone();
                }

                //Overlay not on reference image
                DrawAveragingOverlay(bitmap, rectangle, true);

                // Only the single-repeat region is copied into AverageOverlay. The copy is a new
                // bitmap, so disposing the working bitmap afterwards leaves AverageOverlay intact.
                if (GD.Production.ReplaceLiveViewByReferenceImage)
                {
                    AverageOverlay = bitmap.Clone(rectangle, PixelFormat.Format32bppRgb);
                    if (GD.Settings.RotateLiveImage)
                    {
                        AverageOverlay.RotateFlip(RotateFlipType.Rotate180FlipNone);
                    }
                    strobeWindowWPF.ShowReferenceImageAsLiveImage();
                }
                else
                {
                    AverageOverlay = null;
                }
                bitmap.Dispose();
            }
            else
            {
                AverageOverlay = null;
            }
        }

        /// <summary>
        /// Draws the max diff and then the min diff at the repeat rectangle's location. Where the
        /// two overlap, the min diff lies on top.
        /// </summary>
        private void DrawAveragingOverlay(Bitmap bitmap, Rectangle referenceRect, bool drawBackground)
        {
            //for some reason this sometimes gets crashed in older software versions (Issue #665)
            try
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    // The background fill covers the whole bitmap, but only when at least one diff
                    // overlay is enabled, so the diffs appear on a plain color instead of on the
                    // print.
                    if(drawBackground)
                    {
                        // Give background a color that does not match min/max colors
                        if (mAveragingSettings.MaxImageOverlay || mAveragingSettings.MinImageOverlay)
                        {
                            g.FillRectangle(new SolidBrush(mAveragingSettings.BackgroundColor), new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                        }
                    }

                    if (mAveragingSettings.MaxImageOverlay)
                    {
                        // The diff is cropped from its origin to the size of the repeat rectangle.
                        // Clone throws if the diff bitmap is smaller than that rectangle.
                        using (Bitmap diff = AveragingMinMaxCreator.Instance.CalculateMaxDiff().Clone(new Rectangle(0, 0, referenceRect.Width, referenceRect.Height), PixelFormat.Format32bppArgb))
                        {
                            if (GD.Settings.RotateLiveImage)
                            {
                                diff.RotateFlip(RotateFlipType.Rotate180FlipNone);
                            }
                            g.DrawImage(diff, referenceRect.Location);
                        }
                    }
                    if (mAveragingSettings.MinImageOverlay)
                    {
                        using (Bitmap diff = AveragingMinMaxCreator.Instance.CalculateMinDiff().Clone(new Rectangle(0, 0, referenceRect.Width, referenceRect.Height), PixelFormat.Format32bppArgb))
                        {
                            if (GD.Settings.RotateLiveImage)
                            {
                                diff.RotateFlip(RotateFlipType.Rotate180FlipNone);
                            }
                            g.DrawImage(diff, referenceRect.Location);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception is only logged together with the rectangle size, so the bitmap may
                // be returned with only part of the overlay drawn.
                log.Warn(e, "Issue #665 catched here, since not reproducible. Width={0}, Height={1}", referenceRect.Width, referenceRect.Height);
            }
        }

        private void SubscribeForAveragingReset()
        {
            // The lambda is not stored anywhere, so it cannot later be removed with -=. Only a
            // change to stopped resets the averaging data; a restart leaves the data as it is.
            tsProductionData.MachineStoppedStateChanged += stopped =>
            {
                if (stopped)
                {
                    mAveragingMinMaxCreator?.Reset(false);
                }
            };
        }

        private static void CreatePdfComparisonJunction()
        {
            // The junction target depends on the licensed feature: the order path when the feature
            // is enabled, otherwise the default order directory.
            var orderDir = s_licenseService.IsLicenseFeatureEnabled(Licenses.LineInspectFax)
                ? nqDirectory.PathOrders
                : nqDirectory.DefaultOrderDirectory;

            if (JunctionPoint.Exists(nqDirectory.pathRenlatixPdfComparison))
            {
                // A junction that points to a different directory is deleted, so that the check
                // below recreates it with the correct target.
                if (JunctionPoint.GetTarget(nqDirectory.pathRenlatixPdfComparison) != orderDir)
                {
                    JunctionPoint.Delete(nqDirectory.pathRenlatixPdfComparison);
                }
            }

            // This branch runs when there was no junction or when one was just deleted.
            // CreateDirectory makes sure the target exists before the junction is made to point at
            // it.
            if (!Directory.Exists(nqDirectory.pathRenlatixPdfComparison))
            {
                Directory.CreateDirectory(orderDir);
                JunctionPoint.Create(nqDirectory.pathRenlatixPdfComparison, orderDir, true);
            }
        }

        private void RetainLaneState()
        {
            // Captures the current lane settings as the baseline that LanesHaveChanged and
            // ResetChangedAccurateLanePositions compare against.
            lanesCompare = new LANEstruc[GD.Settings.Lanes.Length];
            for (int i = 0; i < GD.Settings.Lanes.Length; i++)
            {
                lanesCompare[i] = GD.Settings.Lanes[i];
            }
        }

        /// <summary>
        /// Index 0 and index NumberOfLanes are the outer edges. When their position changes, the
        /// out flag is set and the method returns at once. For example, with NumberOfLanes = 3, the
        /// edges are at indices 0 and 3, and lanes 0 to 2 are then compared in full.
        /// </summary>
        private bool LanesHaveChanged(ref bool leftMostOrRightMostLaneHasChanged)
        {
            leftMostOrRightMostLaneHasChanged = false;

            if (lanesCompare[0].left_pos != GD.Settings.Lanes[0].left_pos)
            {
                leftMostOrRightMostLaneHasChanged = true;
                return true;
            }

            // Both arrays must hold at least NumberOfLanes + 1 entries, because the right edge is
            // read at index NumberOfLanes.
            if (lanesCompare[m_RollSettings.NumberOfLanes].left_pos != GD.Settings.Lanes[m_RollSettings.NumberOfLanes].left_pos)
            {
                leftMostOrRightMostLaneHasChanged = true;
                return true;
            }

            // A lane that differs only in enabled state or width reports a change but leaves the
            // out flag false.
            for (int i = 0; i < m_RollSettings.NumberOfLanes; i++)
            {
                if (LaneIsDifferent(lanesCompare[i], GD.Settings.Lanes[i]))
                {
                    return true;
                }
            }

            return false;
        }

        private void ResetChangedAccurateLanePositions(bool resetAll = false)
        {
            // The loop runs over NumberOfLanes + 1 dividers, with the upper bound included; for 3
            // lanes that means dividers 0 to 3.
            for (int i = 0; i <= m_RollSettings.NumberOfLanes; i++) //0 == left side, m_RollSettings .NumberOfLanes == right side
            {
                // Without resetAll, only dividers whose left_pos moved since the snapshot lose
                // their accurate position.
                if (resetAll || lanesCompare[i].left_pos != GD.Settings.Lanes[i].left_pos)
                {
                    LaneDividerMap.Instance.ResetAccuratePosition(i);
                }
            }
        }

        private bool LaneIsDifferent(LANEstruc one, LANEstruc other)
        {
            // Only these three fields are compared; any other lane fields are ignored.
            return one.enabled != other.enabled ||
                one.left_pos != other.left_pos ||
                one.width != other.width;
        }

        private void uEyeThread_ReinitMainMemory(int aRequiredWidth, int aRequiredHeight, int aNumberOfStripeCamerasExpected, int aStripeWidthPerCamera, int aCameraSensorHeightOfStripeCameras, int maxDistanceBetweenTraversingCameraImages_StripeCameraLines, int traversingCameraImagesLength, int traversingCameraImageWidth, int traversingCameraImageHeight)
        {
            bool newMemory = false;
            if (GD.Memory == null)
            {
                newMemory = true;
            }
            else
            {
                // The first six sizes only need to be at least as large as required, so a larger
                // buffer is reused. For example, a current width of 4096 serves a required width
                // of 2048. The three traversing-camera sizes must match exactly, so 1280 against
                // 1024 forces a new allocation.
                if (GD.Memory.CurrentWidth < aRequiredWidth || GD.Memory.CurrentHeight < aRequiredHeight || GD.Memory.CurrentNumberOfCameras < aNumberOfStripeCamerasExpected || GD.Memory.CurrentStripeWidthPerCamera < aStripeWidthPerCamera || GD.Memory.CurrentCameraSensorHeightOfStripeCameras < aCameraSensorHeightOfStripeCameras || GD.Memory.CurrentMaxDistanceBetweenTraversingCameraImages_StripeCameraLines < maxDistanceBetweenTraversingCameraImages_StripeCameraLines || GD.Memory.CurrentTraversingCameraImagesLength != traversingCameraImagesLength || GD.Memory.CurrentTraversingCameraImageWidth != traversingCameraImageWidth || GD.Memory.CurrentTraversingCameraImageHeight != traversingCameraImageHeight)
                {
                    newMemory = true;
                    // The old memory is disposed through the ref before the new one is assigned
                    // below.
                    Termination.SafeDispose(ref GD.Memory);
                }
            }

            if (newMemory)
            {
                // The new memory is sized to the requested values, not to the larger of the old
                // and new values.
                GD.Memory = new tsMemory(aRequiredWidth, aRequiredHeight, aNumberOfStripeCamerasExpected, aStripeWidthPerCamera, aCameraSensorHeightOfStripeCameras, maxDistanceBetweenTraversingCameraImages_StripeCameraLines, traversingCameraImagesLength, traversingCameraImageWidth, traversingCameraImageHeight);
            }
        }

        /// <summary>
        /// Exchanges every per-camera value between the two IDs and then resends the hardware
        /// setup. GD.Memory must already be allocated, because its buffers are used without a null
        /// check.
        /// </summary>
        private void CameraIDsSwappedEventHandler(int cameraID1, int cameraID2)
        {
            if (mEyeThreadClassObject != null)
            {
                mEyeThreadClassObject.StripeCameras.SwapElements(cameraID1, cameraID2);
            }

            GD.SystemSettings.CameraMasterGains.SwapElements(cameraID1, cameraID2);
            GD.SystemSettings.CameraGainBoosts.SwapElements(cameraID1, cameraID2);
            // The stripe offsets are stored in the scan mode in use (GD.Settings.StripeOffsets is a copy).
            int[] stripeOffsets = GD.Settings.StripeOffsets;
            var scanMode = (ScanModeInspectionSettings)ServiceExtensions.Settings[SettingsType.ScanModeInspection];
            // Both offsets are read from the array fetched once above and written crosswise into
            // the scan mode.
            scanMode.SetStripeOffset(cameraID1, stripeOffsets[cameraID2]);
            scanMode.SetStripeOffset(cameraID2, stripeOffsets[cameraID1]);
            GD.Memory.WhiteBalanceBuffer.SwapElements(cameraID1, cameraID2);
            GD.Memory.WhiteBalanceShadowBuffer.SwapElements(cameraID1, cameraID2);
            GD.Production.UseWhiteBalanceShadowBuffer.SwapElements(cameraID1, cameraID2);

            // After the swap, the initial I2C instructions, the special modes and the stripe
            // height are sent again, so that the hardware matches the reordered settings.
            mEyeThreadClassObject?.I2cGeneric.SendMasterInitialI2CInstructions(GetFlashDurationIndex_5M240(), GD.Settings.InvertEncoderDirection, GD.SystemSettings.HardwareDefinition.HasFpgaType5M570);
            if (GD.SystemSettings.TraversingCameraExpected && mEyeThreadClassObject != null)
            {
                mEyeThreadClassObject.SendSpecialModes(GD.Settings.TraversingCamera_IsHardwareFullResolutionMode);
            }

            IOController.SetPhysicalStripeHeight(GD.Settings.StripeCamera_EncoderStripeHeightWithOffset_pulses);
            if (mEyeThreadClassObject != null)
            {
                // The strobe algorithm pin is set again only when the stripe cameras are meant to
                // be running live.
                if (mEyeThreadClassObject.DesiredStripeCameraState == uEyeThreadState.Live)
                {
                    IOController.ResetIO(IOPins.StrobeEnableAlgo, true);
                }
            }
        }

        private void ResetSystem()
        {
            // The GUI update timer is stopped before the threads are terminated and the counters
            // are cleared. Nothing in this method starts it again.
            GuiUpdateTimer.Stop();

            TerminateSystemThreads();
            GD.Production.GenerateNewRollTicket();
            ResetSystemProperties();
        }

        private void ResetSystemProperties()
        {
            accumulatedLines = 0;
            nextUsedLine = 0;
            veryFirstReferenceImageHasBeenTaken = false;
            currentTopLineAfterRegistration = 0;
            indexOfCurrentRepeatInLiveView = 0;
            topLineToDisplayFrom = 0;
            // These two are set to -1 instead of 0, unlike the other counters.
            previousRegistrationX = -1;
            previousTopLine = -1;
            // Raising this event makes the sequence of reference images be discarded along with
            // the counters.
            GD.SystemProvider.RaiseDiscardReferenceImageSequenceEvent();
        }

        private void ResetSystemThreadBody(int aThreadId)
        {
            try
            {
                ResetSystem();
            }
            catch (Exception e)
            {
                log.Error(e, "Exception during ResetSystem()");
                // The ID and the thread name are copied into locals before posting, because the
                // posted callback runs later and possibly on another thread, where
                // Thread.CurrentThread would differ.
                var id = aThreadId;
                var nam = Thread.CurrentThread.Name;
                SynchronizationContext.Current.Post(state =>
                {
                    nqExceptionHandler.HandleExceptionWithID(nam, e, id);
                }, null);
            }
        }

        private void NotifyMachineZeroSpeed()
        {
            // On real hardware, the strobe is disabled and the IO is refreshed before the stop is
            // recorded. The simulation branch skips the IO and the repeat counter.
            if (!CommandLineParser.UseSimArg.UseSimulation)
            {
                IOController.ResetIO(IOPins.StrobeEnable, false);
                IOController.Refresh(false);

                GD.Production.MachineStopped = true;
                // Line lag is converted to whole repeats, rounding down. For example, a LineLag of
                // 2500 with 1000-line repeats gives floor(2.5) = 2, so the counter starts at -2. A
                // lag of -500 gives floor(-0.5) = -1, so the counter starts at +1.
                int roundedRepeats = (int)Math.Floor(GD.Statistic.LineLag / (double)GD.Settings.CameraRepeatHeightCorrected_lines);
                GD.Production.NumberOfRepeatsSinceLastMachineStart = -roundedRepeats;
                // A timeout task is queued and the average speed statistic is cleared in both
                // branches.
                SequentialTasks.ConcurrentTasks.Add(new TimeOutTask());
                GD.Statistic.ResetAverageMachineSpeedStatistic();
            }
            else
            {
                //no IO is available for the simulation here!
                GD.Production.MachineStopped = true;
                SequentialTasks.ConcurrentTasks.Add(new TimeOutTask());
                GD.Statistic.ResetAverageMachineSpeedStatistic();
            }
        }

        /// <summary>
        /// True only when no repeat overflow has occurred, CameraRepeatY is 0, a reference image is
        /// present, and at least one of coarse or fine inspection is enabled.
        /// </summary>
        private bool CurrentInspectionEnabledStatus => !repeatOverflowReached && GD.Production.CameraRepeatY == 0 && GD.Production.ReferenceImagePresent && (GD.Production.RunCoarseInspection || GD.Production.RunFineInspection);
    }
}
