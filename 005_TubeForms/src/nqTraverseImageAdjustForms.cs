/*
 * Lets the user adjust the traversing camera's zoom window, brightness gain and rotation from a
 * small control panel. The zoom buttons scale the shared view window's AoiZoom, then
 * UpdateControls sets which buttons are enabled, and UpdateZoomControl turns the stored zoom
 * centre into a rectangle on the picture box. UpdateZoomControl also converts that rectangle into
 * camera-image pixels written back to the view window, and it notifies OnZoomChangedAction.
 * Dragging inside the rectangle moves it and stores new centre fractions. The brightness buttons
 * step the shared gain setting by 10 and push it to the camera hardware.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AuxiliaryFunctions;
using TubeBase;
using Brilato.Core;

namespace TubeForms {
    public partial class nqTraverseImageAdjustForms : nqForm {
        /// <summary>
        /// Upper bound for AoiZoom: ChangeTraversingCameraAoiZoom clamps to it, and UpdateControls
        /// disables zoom-in once it is reached.
        /// </summary>
        private const double MaxTraversingCameraAoiZoom = 4.0;
        /// <summary>
        /// Zoom-out multiplies AoiZoom by this value and zoom-in divides by it, so 1.0 becomes
        /// 1.333 and then 1.778 after two zoom-ins.
        /// </summary>
        private const double ZoomFactor = 0.75;

        /// <summary>
        /// True only while a drag that began inside the area of interest is in progress; the
        /// position fields hold the last mouse point, so each move applies only the delta since the
        /// previous event.
        /// </summary>
        private Boolean mouseDown;
        private Int32 mouseDownPositionX;
        private Int32 mouseDownPositionY;

        public nqTraverseImageAdjustForms() => this.InitializeComponent();

        /// <summary>
        /// Invoked at the end of every UpdateZoomControl, after the new zoom rectangle has been
        /// written to the view window.
        /// </summary>
        public Action OnZoomChangedAction { get; set; }
        public Action OnToggleRotation { get; set; }

        /// <summary>
        /// Refreshes the button states and then recomputes the zoom rectangle from the stored
        /// settings; it also runs on Load.
        /// </summary>
        public void Reload() {
            this.UpdateControls();
            this.UpdateZoomControl();
        }

        #region implementation

        private void nqTraverseImageAdjust_Load(Object sender, System.EventArgs e) {
            this.Reload();
        }

        private void UpdateControls() {
            nqSystemSettingTraversingCamera.nqViewWindow viewWindow = GD.SystemSettings.TraversingCameraConfiguration.ViewWindow;
            // With the gain at 100, increase is disabled, and at 0, decrease is disabled.
            this.button_ZoomIn.Enabled = viewWindow.AoiZoom < nqTraverseImageAdjustForms.MaxTraversingCameraAoiZoom;
            this.button_ZoomOut.Enabled = viewWindow.CanZoomOut;
            this.button_IncreaseBrightness.Enabled = GD.Settings.TraversingCameraCameraMasterGainFactor < 100;
            this.button_DecreaseBrightness.Enabled = GD.Settings.TraversingCameraCameraMasterGainFactor > 0;
        }

        private void UpdateZoomControl() {
            nqSystemSettingTraversingCamera.nqViewWindow viewWindow = GD.SystemSettings.TraversingCameraConfiguration.ViewWindow;
            nqSystemSettingTraversingCamera traversingTraversingCameraConfiguration = GD.SystemSettings.TraversingCameraConfiguration;
            double zoomCenterX = viewWindow.ZoomCenterX;
            double zoomCenterY = viewWindow.ZoomCenterY;
            // The rectangle's size is the box size times ViewVsAoiZoom, and its position is the
            // zoom-centre fraction of the remaining free space: with a 200-wide box, a ratio of
            // 0.5 and a centre of 0.5, Width = 100 and X = 0.5*(200-100) = 50.
            this.AreaOfInterest.Width = (Int32)((Double)this.pictureBox_ImageLocation.Width * viewWindow.ViewVsAoiZoom);
            this.AreaOfInterest.Height = (Int32)((Double)this.pictureBox_ImageLocation.Height * viewWindow.ViewVsAoiZoom);
            this.AreaOfInterest.X = (Int32)(zoomCenterX * (Double)(this.pictureBox_ImageLocation.Width - this.AreaOfInterest.Width));
            this.AreaOfInterest.Y = (Int32)(zoomCenterY * (Double)(this.pictureBox_ImageLocation.Height - this.AreaOfInterest.Height));
            // Repaints now so the Paint handler draws the updated rectangle.
            this.pictureBox_ImageLocation.Refresh();
            // Scales box coordinates to camera pixels: with a 1600-wide image and a 200-wide box
            // the scale is 8, so X 50 becomes ZoomLeft 400 and Width 100 becomes ZoomWidth 800.
            Double scaleX = (Double)GD.SystemSettings.TraversingCameraConfiguration.CameraImage.ImageWidth / (Double)this.pictureBox_ImageLocation.Width;
            Double scaleY = (Double)GD.SystemSettings.TraversingCameraConfiguration.CameraImage.ImageHeight / (Double)this.pictureBox_ImageLocation.Height;
            viewWindow.ZoomLeft = (Int32)(this.AreaOfInterest.X * scaleX);
            viewWindow.ZoomTop = (Int32)(this.AreaOfInterest.Y * scaleY);
            viewWindow.ZoomWidth = (Int32)(this.AreaOfInterest.Width * scaleX);
            viewWindow.ZoomHeight = (Int32)(this.AreaOfInterest.Height * scaleY);
            if (this.OnZoomChangedAction != null) {
                this.OnZoomChangedAction();
            }
        }

        private void button_ZoomOut_Click(Object sender, EventArgs e) {
            this.ChangeTraversingCameraAoiZoom(false);
        }

        private void button_Zoom100_Click(Object sender, EventArgs e) {
            this.ChangeTraversingCameraAoiZoom(null);
        }

        private void button_ZoomIn_Click(Object sender, EventArgs e) {
            this.ChangeTraversingCameraAoiZoom(true);
        }

        /// <summary>
        /// Null resets AoiZoom to ViewZoom, while true or false multiplies by the zoom step and
        /// clamps the result to the range ViewZoom to MaxTraversingCameraAoiZoom.
        /// </summary>
        private void ChangeTraversingCameraAoiZoom(Boolean? increaseZoom) {
            nqSystemSettingTraversingCamera.nqViewWindow viewWindow = GD.SystemSettings.TraversingCameraConfiguration.ViewWindow;
            if (increaseZoom == null) {
                viewWindow.AoiZoom = viewWindow.ViewZoom;
            }
            else {
                Double zoomFactor = increaseZoom.Value ? 1.0 / nqTraverseImageAdjustForms.ZoomFactor : nqTraverseImageAdjustForms.ZoomFactor;
                viewWindow.AoiZoom = AuxMath.LimitValue(viewWindow.AoiZoom * zoomFactor, viewWindow.ViewZoom, nqTraverseImageAdjustForms.MaxTraversingCameraAoiZoom);
            }

            this.UpdateControls();
            this.UpdateZoomControl();
        }

        private void button_DecreaseBrightness_Click(Object sender, EventArgs e) {
            // The setting changes first so that the button states and the value sent to the camera
            // both use the new gain.
            GD.Settings.TraversingCameraCameraMasterGainFactor -= 10;
            this.UpdateControls();
            GD.Vision.TraversingCamera.SetHardwareGain(GD.Settings.TraversingCameraCameraMasterGainFactor, -1, -1, -1);
        }

        private void button_IncreaseBrightness_Click(Object sender, EventArgs e) {
            GD.Settings.TraversingCameraCameraMasterGainFactor += 10;
            this.UpdateControls();
            GD.Vision.TraversingCamera.SetHardwareGain(GD.Settings.TraversingCameraCameraMasterGainFactor, -1, -1, -1);
        }

        /// <summary>
        /// The position is always recorded, but a drag starts only when zoom-out is possible and
        /// the press falls inside the area of interest.
        /// </summary>
        private void pictureBox_ImageLocation_MouseDown(Object sender, MouseEventArgs e) {
            this.mouseDownPositionX = e.X;
            this.mouseDownPositionY = e.Y;
            // Initialize and check that mouse up/down is in the area of interest
            if ((GD.SystemSettings.TraversingCameraConfiguration.ViewWindow.CanZoomOut)
                    && (this.mouseDownPositionX >= this.AreaOfInterest.Left)
                    && (this.mouseDownPositionX < this.AreaOfInterest.Right)
                    && (this.mouseDownPositionY >= this.AreaOfInterest.Top)
                    && (this.mouseDownPositionY < this.AreaOfInterest.Bottom)) {
                this.mouseDown = true;
            }
        }

        private void pictureBox_ImageLocation_MouseMove(Object sender, MouseEventArgs e) {
            if (this.mouseDown) {
                nqSystemSettingTraversingCamera.nqViewWindow viewWindow = GD.SystemSettings.TraversingCameraConfiguration.ViewWindow;
                Rectangle clientRectangle = this.pictureBox_ImageLocation.ClientRectangle;
                Int32 zoomAreaOfInterestNextX = e.X;
                Int32 zoomAreaOfInterestNextY = e.Y;

                // Determine and enforce bounds on the Area Of Interest within the Client Area
                Int32 offsetX = zoomAreaOfInterestNextX - this.mouseDownPositionX;
                Int32 offsetY = zoomAreaOfInterestNextY - this.mouseDownPositionY;
                // The new position is clamped to 0 and the free space: with a 200 client, a 100
                // rectangle, X at 90 and a drag of +30, X becomes 100, not 120.
                Int32 maxOffsetX = clientRectangle.Width - this.AreaOfInterest.Width;
                Int32 maxOffsetY = clientRectangle.Height - this.AreaOfInterest.Height;
                this.AreaOfInterest.X = Math.Min(maxOffsetX, Math.Max(0, this.AreaOfInterest.Left + offsetX));
                this.AreaOfInterest.Y = Math.Min(maxOffsetY, Math.Max(0, this.AreaOfInterest.Top + offsetY));

                // Convert the Area Of Interest to be a factor within those bounds
                Double zoomCenterX = (Double)this.AreaOfInterest.Left / (clientRectangle.Width - this.AreaOfInterest.Width);
                // Converts the position back into a fraction of the free space, where 0 is the
                // left or top edge and 1 is the right or bottom edge, e.g. 50 / 100 = 0.5.
                Double zoomCenterY = (Double)this.AreaOfInterest.Top / (clientRectangle.Height - this.AreaOfInterest.Height);

                // Update mouse down position and update control
                viewWindow.ZoomCenterX = zoomCenterX;
                viewWindow.ZoomCenterY = zoomCenterY;
                // Storing the current point makes the next move incremental; UpdateZoomControl
                // then rebuilds the rectangle from the stored centre and recomputes the camera
                // pixels.
                this.mouseDownPositionX = zoomAreaOfInterestNextX;
                this.mouseDownPositionY = zoomAreaOfInterestNextY;
                this.UpdateZoomControl();
            }
        }

        /// <summary>
        /// After this, moves are ignored until a new press inside the rectangle.
        /// </summary>
        private void pictureBox_ImageLocation_MouseUp(Object sender, MouseEventArgs e) {
            // Disable mouse down to ensure mouse up is set accordingly
            this.mouseDown = false;
        }

        private void pictureBox_ImageLocation_Paint(Object sender, PaintEventArgs e) {
            Rectangle imageAreaRectangle = this.pictureBox_ImageLocation.ClientRectangle;
            // Inset by 1 pixel at left and top and made 3 pixels smaller, so that the 2-pixel red
            // border stays inside the picture box.
            Rectangle clientRectangle = new Rectangle(imageAreaRectangle.Left + 1, imageAreaRectangle.Top + 1, imageAreaRectangle.Width - 3, imageAreaRectangle.Height - 3);
            // A ratio of exactly 1 means the window covers the whole view, so the whole inset area
            // is filled and no blue border is drawn.
            Boolean noAreaOfInterest = GD.SystemSettings.TraversingCameraConfiguration.ViewWindow.ViewVsAoiZoom == 1;

            // Draw Filled Rectangle of Area of Interest
            Rectangle filledRectangle = noAreaOfInterest ? clientRectangle : this.AreaOfInterest;
            e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(255, 172, 177, 181)), filledRectangle);

            // Draw Border Rectangle of Area of Interest
            if (!noAreaOfInterest) {
                e.Graphics.DrawRectangle(new Pen(new SolidBrush(Color.Blue), 2), filledRectangle);
            }

            // Draw Border Rectangle of Clientspace (surrounds any Area of Interest)
            e.Graphics.DrawRectangle(new Pen(new SolidBrush(Color.Red), 2), clientRectangle);
        }

        /// <summary>
        /// Does nothing when no rotation handler is assigned.
        /// </summary>
        private void button_Orientation_Click(Object sender, EventArgs e) {
            if (this.OnToggleRotation == null) {
                return;
            }

            this.OnToggleRotation();
        }

        #endregion
    }
}
