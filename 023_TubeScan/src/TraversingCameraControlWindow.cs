using System.Drawing;
using System.Windows.Forms;
using Brilato.Core;
using TubeHardware;

namespace TubeScan
{
    /// <summary>
    /// Controls the traversing camera: shows the last image taken and the registration found on
    /// it, and the camera's image area (its calibration).
    /// </summary>
    public class TraversingCameraControlWindow : Form
    {
        private static uEyeThreadClass cameraThread => GD.Vision as uEyeThreadClass;
        private readonly Label imageLabel = new Label { Location = new Point(12, 12), AutoSize = true };
        private readonly Label calibrationLabel = new Label { Location = new Point(12, 40), AutoSize = true };
        private bool forceUpdate;

        /// <summary>
        /// While true (the roll map is frozen), new images are not shown, unless an update is
        /// forced.
        /// </summary>
        public bool InternalHideTCLiveWindow { get; set; }

        public TraversingCameraControlWindow()
        {
            Text = "Traversing camera";
            ClientSize = new Size(400, 80);
            Controls.Add(imageLabel);
            Controls.Add(calibrationLabel);
            ImportCalibrationSettings();
        }

        public void AttachToTraversingCameraImageEvent()
        {
            cameraThread.TraversingCameraNewImageEvent += OnNewImage;
        }

        public void DetachFromTraversingCameraImageEvent()
        {
            cameraThread.TraversingCameraNewImageEvent -= OnNewImage;
        }

        /// <summary>
        /// The next image is shown even while the live view is hidden.
        /// </summary>
        public void ForceSequenceImageUpdate()
        {
            forceUpdate = true;
        }

        /// <summary>
        /// Reads the image area the camera is set to.
        /// </summary>
        public void ImportCalibrationSettings()
        {
            Rectangle aoi;
            if (cameraThread?.TraversingCamera != null && cameraThread.TraversingCamera.GetAoi(out aoi) == 0)
            {
                calibrationLabel.Text = "Image area: " + aoi;
            }
        }

        /// <summary>
        /// The user's close only hides the window, so the main window can show it again
        /// (TubeScanMain.AfterTraversingCameraControlWindowHide follows the hide).
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }

        private void OnNewImage(int newTraversingCameraImageIndex, int registrationY)
        {
            if (InternalHideTCLiveWindow && !forceUpdate)
            {
                return;
            }
            forceUpdate = false;
            BeginInvoke(new MethodInvoker(() =>
                imageLabel.Text = string.Format("Image {0}, registration Y {1}", newTraversingCameraImageIndex, registrationY)));
        }
    }
}
