using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Brilato.Core;
using Brilato.Core.DistanceMonitoring;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Enums;
using TubeHardware;

namespace TubeScan
{
    /// <summary>
    /// Helpers the other parts of the main window call: inspection off, the reference image view,
    /// the measurement drawing, the thread shutdown, and the Designer's remaining handlers.
    /// </summary>
    public partial class TubeScanMain : Form, nqIHardwareInfo
    {
        #region Inspection
        /// <summary>
        /// Counterpart of ActivateInspection. Off the UI thread the work is marshalled; with async
        /// the caller does not wait for it. disableInspectionButton keeps the inspection button
        /// disabled until EnableControls enables it again. performNotCompleteShutdown (the data
        /// processing thread is being stopped) only switches inspection off and leaves the
        /// controls and windows as they are.
        /// </summary>
        private void DeactivateInspection(bool async = false, bool disableInspectionButton = false, bool performNotCompleteShutdown = false)
        {
            if (InvokeRequired)
            {
                Action deactivate = () => DeactivateInspection(async, disableInspectionButton, performNotCompleteShutdown);
                if (async)
                    BeginInvoke(deactivate);
                else
                    Invoke(deactivate);
                return;
            }

            GD.Production.InspectionEnabled = false;
            button_Inspection.Image = Properties.Resources.button_label_off;
            if (disableInspectionButton)
                button_Inspection.Enabled = false;
            if (performNotCompleteShutdown)
                return;

            panel_RepeatZone.Enabled = true;
            panel_RegistrationSampleZone.Enabled = true;
            LaneControlsSetEnabledState(GD.Production.ReferenceImagePresent);
            defectWindowWPF?.Hide();
            if (measurementResultsWindow != null && measurementResultsWindow.Visible)
                measurementResultsWindow.Disable();
        }
        #endregion

        #region Reference image view
        /// <summary>
        /// Sets the window scale: the reference is shown at the picture box's width, and its
        /// height is scaled alike, so the window pixel keeps the image's aspect. The roll's lanes
        /// (window pixels in millimetres) follow the scale.
        /// </summary>
        private void CalculateReferenceImageScaling()
        {
            GD.Settings.UserControlWindowScaleWidth = (float)pictureBox_ReferenceImage.Width / (float)GD.Settings.StripeWidthTotalNumberOfUsedPixels;
            GD.Production.UpdateRepeatConfig();
        }

        /// <summary>
        /// Renews maskedReferenceImage: the reference repeats (GD.Memory.mReference) at the window
        /// scale, <paramref name="height"/> window pixels high. The single repeat for the zoom
        /// tools is cut from it.
        /// </summary>
        private void UpdateMaskedReferenceImage(int height)
        {
            var reference = GD.Memory.mReference;
            int width = pictureBox_ReferenceImage.Width;
            var image = new Brilato.Core.ImageProcessing.Image(width, Math.Max(1, height));
            reference.Lock();
            try
            {
                using (Bitmap full = reference.ToBitmap())
                using (Graphics g = Graphics.FromImage(image.Bitmap))
                {
                    g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                    g.DrawImage(full, new Rectangle(0, 0, width, image.Height), new Rectangle(0, 0, Math.Min(full.Width, GD.Settings.StripeWidthTotalNumberOfUsedPixels), full.Height), GraphicsUnit.Pixel);
                }
            }
            finally
            {
                reference.Unlock();
            }

            var previous = maskedReferenceImage;
            maskedReferenceImage = image;
            previous?.Dispose();
            referenceImageSingleRepeat?.Dispose();
            referenceImageSingleRepeat = image.Bitmap.Clone(GetSingleRepeatRectangleFromReferenceImage(), image.Bitmap.PixelFormat);
        }

        /// <summary>
        /// The first repeat in maskedReferenceImage (window pixels).
        /// </summary>
        internal Rectangle GetSingleRepeatRectangleFromReferenceImage()
        {
            int repeatHeight = (int)Math.Round(GD.Memory.mReference.RowsInUse * GD.Settings.UserControlWindowScaleHeight);
            return new Rectangle(0, 0, maskedReferenceImage.Width, Math.Max(1, Math.Min(repeatHeight, maskedReferenceImage.Height)));
        }

        /// <summary>
        /// Redraws the reference view from GD.Memory.mReference (all repeats of the reference).
        /// </summary>
        private void RefreshReferenceImageInTubeScanMain()
        {
            if (!GD.Production.ReferenceImagePresent || GD.Memory.mReference == null)
            {
                HandleBackgroundImage();
                return;
            }
            CalculateReferenceImageScaling();
            int height = (int)Math.Round(GD.SystemSettings.RepeatsInReferenceImage * GD.Memory.mReference.RowsInUse * GD.Settings.UserControlWindowScaleHeight);
            UpdateMaskedReferenceImage(height);
            pictureBox_ReferenceImage.Height = maskedReferenceImage.Height;
            pictureBox_ReferenceImageOverlay.Size = pictureBox_ReferenceImage.Size;
            pictureBox_ReferenceImage.Image = maskedReferenceImage.Bitmap;
            UpdateAveragingOverlay();
            pictureBox_ReferenceImageOverlay.Refresh();
        }

        /// <summary>
        /// Shows a reference just taken or loaded: the image, the registration and histogram
        /// zones, the templates; then tells the lane measurement and the PDF calibration.
        /// </summary>
        private void ShowNewReference()
        {
            if (createNewReferenceTemplateImages)
            {
                createNewReferenceTemplateImages = false;
                CalculateReferenceImageScaling();
                CreateNewReferenceTemplateImages();
            }
            RefreshReferenceImageInTubeScanMain();
            panel_RegistrationSampleZone_SetLocation(
                (int)((GD.Settings.RegistrationSampleZoneX - GD.Settings.RegistrationSampleZoneBorderWidth) * GD.Settings.UserControlWindowScaleWidth),
                (int)((GD.Production.CameraRepeatY + GD.Settings.RegistrationSampleZoneY - GD.Settings.RegistrationSampleZoneBorderHeight) * GD.Settings.UserControlWindowScaleHeight));
            panel_RegistrationSampleZone.Visible = true;
            panel_HistogramZone.Visible = true;
            nqShapeManager1.ShapesSetVisibleState(true);
            RefreshMeasurementData();
            EnableControls();
            OnReferenceImageUpdated();
            // A lane measurement that asked for a reference (LaneService_ReferenceImageRequested)
            // measures this one; otherwise the service ignores it.
            (ServiceExtensions.Services[ServiceType.LaneService] as Brilato.Core.Services.Lanes.MeasuredLanesService)?.SetReferenceImage(GetReferenceImageSingleRepeat());
        }

        /// <summary>
        /// Without a reference the view shows its background (the Designer's background image)
        /// and nothing of an earlier reference.
        /// </summary>
        private void HandleBackgroundImage()
        {
            if (GD.Production.ReferenceImagePresent && maskedReferenceImage != null)
            {
                pictureBox_ReferenceImage.Image = maskedReferenceImage.Bitmap;
                return;
            }
            pictureBox_ReferenceImage.Image = null;
            pictureBox_ReferenceImage.BackgroundImage = Properties.Resources.EagleViewBackground;
            pictureBox_ReferenceImage.Top = 0;
            pictureBox_ReferenceImageOverlay.Refresh();
        }
        #endregion

        #region Measurement zones on the reference
        /// <summary>
        /// The reference view shows the visible extra lines above the repeat; the zones (repeat
        /// coordinates) lie that far lower in the view.
        /// </summary>
        private int GetVerticalZoneShift()
        {
            return (int)Math.Round(GD.Production.NumberOfVisibleExtraLinesBeforeAndAfterRepeat * GD.Settings.UserControlWindowScaleHeight);
        }

        /// <summary>
        /// The measurement zones are drawn in the overlay's paint (DrawMeasurementData).
        /// </summary>
        private void RefreshMeasurementData()
        {
            pictureBox_ReferenceImageOverlay.Invalidate();
        }

        private void DrawMeasurementData(Graphics graphics, int verticalZoneShift)
        {
            var zones = GD.Settings.mMeasurementSettings?.MeasurementZones;
            if (!DistanceMonitoring.Instance.Enabled || zones == null)
                return;
            float scaleX = GD.Settings.UserControlWindowScaleWidth;
            float scaleY = GD.Settings.UserControlWindowScaleHeight;
            foreach (MeasurementData zone in zones)
            {
                foreach (ReticleData reticle in zone.Reticles)
                {
                    Rectangle area = reticle.ProcessingArea;
                    graphics.DrawRectangle(penMeasurementZone, area.X * scaleX, area.Y * scaleY + verticalZoneShift, area.Width * scaleX, area.Height * scaleY);
                }
                string result = zone.GetResult(out bool previousFailed);
                if (zone.Reticles.Count > 0 && !string.IsNullOrEmpty(result))
                {
                    // The label sits between the zone's reticles, joined to them by a line; the
                    // zones of a multi zone (ParentId above 0) label from their shared reticle.
                    Rectangle label = zone.ParentId > 0
                        ? GetMultiZoneLabelRectangle(zones, zone, graphics, verticalZoneShift)
                        : GetMeasurementLabelRectangle(zone, graphics, verticalZoneShift);
                    graphics.DrawString(result, fontMeasurementZone, zone.Failed ? Brushes.Red : penMeasurementZone.Brush, label.Location);
                }
            }
        }
        #endregion

        #region Threads and queues
        /// <summary>
        /// Stops every system thread InitializeAfterGDLoad starts, so it may run again (job load,
        /// reset) or the program may end.
        /// </summary>
        private void TerminateSystemThreads()
        {
            StopDataProcessingThread();
            AuxiliaryFunctions.Termination.SafeDispose(ref dataProcessingClassObject);
            dataProcessingThread = null;
            StopDynamicRollMapProcessingThread();
            StopSnapshotRecordingThread();
            StopCameraThread(true);
        }

        private void AdvertisementSnapshotRecordingOn()
        {
            label_SnapshotRecording.Visible = true;
        }

        private void AdvertisementSnapshotRecordingOff()
        {
            label_SnapshotRecording.Visible = false;
        }

        /// <summary>
        /// Clears the queued defect signals of the defect control and the rewinder, and sends the
        /// controller its initial instructions again, which drops the signals it holds.
        /// </summary>
        private void ClearDefectAndRewinderControlQueuesAndInformI2C()
        {
            GD.Production.qDefects.Clear();
            QLinkDefectSignalQueue?.Clear();
            QLinkFinalStopQueue?.Clear();
            SignalQueue?.RemoveAll();
            mEyeThreadClassObject?.I2cGeneric.SendMasterInitialI2CInstructions(GetFlashDurationIndex_5M240(), GD.Settings.InvertEncoderDirection, GD.SystemSettings.HardwareDefinition.HasFpgaType5M570);
        }

        /// <summary>
        /// Drops the workflow (QLink) signals already handed to qFinalStop and qDefects.
        /// </summary>
        private void RemoveWorkflowSignalsFromSignalQueues()
        {
            GD.Production.qFinalStop.RemoveWhere(entry => entry.SignalType.HasFlag(SignalTypes.QLink));
            GD.Production.qDefects.RemoveWhere(entry => entry.SignalType.HasFlag(SignalTypes.QLink));
        }

        /// <summary>
        /// The file service host serves the defect file the roll map writes.
        /// </summary>
        private static void ExposeDefectFileToService(TubeRecorder.DefectFile.nqDefectFile defectFile)
        {
            _defectFileOnService = defectFile;
        }

        /// <summary>
        /// Tells the press (QLink connect) of a production or waste change of the roll.
        /// </summary>
        private void HandleConnectNotification(ConnectNotificationBase notification)
        {
            (ServiceExtensions.Services[ServiceType.QLinkConnectNotification] as IQLinkConnectNotificationService)?.RaiseInspectionEvent(notification);
        }
        #endregion

        #region Designer handlers
        /// <summary>
        /// While a manual defect confirmation is pending the live view button blinks.
        /// </summary>
        private void butLiveViewBlinkingTimer_Tick(object sender, EventArgs e)
        {
            butLiveViewBlinkingTimerOn = !butLiveViewBlinkingTimerOn;
            butLiveView.Image = butLiveViewBlinkingTimerOn ? Properties.Resources.button_Start : Properties.Resources.button_Stop;
        }

        private bool butLiveViewBlinkingTimerOn;

        /// <summary>
        /// Switches the workflow counter button between the net and the difference count, and
        /// shows the order's net counter window (made by InitializeAfterGDLoad under QLinkInterfaceV3).
        /// </summary>
        private void button_WorkflowLabels_Click(object sender, EventArgs e)
        {
            if (!workflowNetCounterButtonViewStateTransitions.TryGetValue(currentWorkflowNetCounterButtonViewState, out var next))
                next = WorkflowNetCounterButtonViewState.ShowNetCounter;
            currentWorkflowNetCounterButtonViewState = next;
            MyFlatButtonAppearance appearance = workflowNetCounterButtonViewStateAppearances[next];
            button_WorkflowLabels.FlatStyle = FlatStyle.Flat;
            button_WorkflowLabels.BackColor = appearance.BackColor;
            button_WorkflowLabels.FlatAppearance.BorderColor = appearance.BorderColor;
            button_WorkflowLabels.FlatAppearance.BorderSize = appearance.BorderSize;
            SetWorkflowCounterText();
            orderNetCounterWindow?.Show();
        }

        private void label_StripeCamerasErrors_Click(object sender, EventArgs e)
        {
            stripeCameraErrors.Show();
            stripeCameraErrors.BringToFront();
        }

        private void label_TraversingCameraErrors_Click(object sender, EventArgs e)
        {
            traversingCameraErrors.Show();
            traversingCameraErrors.BringToFront();
        }

        private void panel_LaneButtonsExtended_Paint(object sender, PaintEventArgs e)
        {
            DrawLanesOnGraphics(e.Graphics);
        }

        /// <summary>
        /// A click on the registration zone zooms the reference around it, unless a rectangular
        /// zone selection is under way. The zoom shows the reference from the repeat's top, where
        /// the zone's Y (and the moved zone's, OnRegistrationZoneLocationChangedByZoomWindow) starts.
        /// </summary>
        private void panel_RegistrationSampleZone_MouseClick(object sender, MouseEventArgs e)
        {
            if (prohibitRegistrationZoneZoomWindow || referenceImageSingleRepeat == null)
                return;
            int yTopInRepeat = GD.Settings.RotateLiveImage ? GD.Settings.CameraRepeatHeightCorrected_lines - GD.Production.CameraRepeatY : GD.Production.CameraRepeatY;
            using (Bitmap reference = GD.Memory.mReference.ToBitmap())
            {
                yTopInRepeat = Math.Max(0, Math.Min(yTopInRepeat, reference.Height - 1));
                registrationZoneZoomTool.Show(reference.Clone(new Rectangle(0, yTopInRepeat, reference.Width, reference.Height - yTopInRepeat), reference.PixelFormat));
            }
        }
        #endregion
    }
}
