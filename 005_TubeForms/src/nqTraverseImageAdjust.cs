/*
 * Adjusts the traversing camera's view through a hosted WPF ZoomPanel. Zoom goes through the panel
 * itself. Brightness is the shared image settings' master gain, which is changed in steps of 10
 * and then pushed to the camera hardware. Rotation is only reported to the owner through
 * OnToggleRotation. TraverseSettings must be assigned before the form loads and before Initialize,
 * because both paths end in UpdateControls, which reads it.
 */
using System;
using System.Windows;
using ImageUI.ImageAdjuster;
using Brilato.Core;
using JalbeNix.ServiceRegistry;
using TubeContracts.Configuration;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration.EagleView;
using TubeContracts.Enums;

namespace TubeForms
{
    public partial class nqTraverseImageAdjust : nqForm
    {
        /// <summary>
        /// Zoom-in is enabled only while TraverseSettings.AoiZoomFactor is below this limit;
        /// Initialize also sets it as the panel's maximum zoom.
        /// </summary>
        private const double MaxTraversingCameraAoiZoom = 4.0;
        private const double ZoomFactor = 0.75;


        //load settings
        private IEagleViewCameraImage m_CameraImage = ServiceExtensions.Settings[SettingsType.Image] as IEagleViewCameraImage;
        private IViewWindow m_ViewWindow = ServiceExtensions.Settings[SettingsType.ViewWindow] as IViewWindow;

        public nqTraverseImageAdjust()
        {
            InitializeComponent();
        }

        public Action OnTraversingCameraZoomChanged { get; set; }
        public Action OnToggleRotation { get; set; }

        /// <summary>
        /// Always answers false to nqForm's close check.
        /// </summary>
        protected override bool CanClose()
        {
            return false;
        }

        public ITraversingCameraConfiguration TraverseSettings { get; set; }

        public ImageUI.WpfControls.ZoomPanel ZoomPanel { get { return zoomPanel1; } }

        public void Reload()
        {
            UpdateControls();
        }

        public void Initialize()
        {
            IEagleViewCameraImage ci = m_CameraImage;
            // The casts keep the fraction: a 1280 by 1024 image gives 1.25 rather than the 1 of
            // integer division.
            zoomPanel1.AspectRatio = (double)ci.ImageWidth / (double)ci.ImageHeight;
            zoomPanel1.ZoomStep = ZoomFactor;
            zoomPanel1.MaximumZoomFactor = MaxTraversingCameraAoiZoom;
            // The panel's largest extent is taken from the host's width at the moment Initialize
            // runs.
            zoomPanel1.MaximumControlExtent = (double)elementHost1.Width;

            // The stored toggle index is cast straight to a Rotation4 value.
            Rotation4 r = (Rotation4)TraverseSettings.ImageRotationToggleIndex;
            zoomPanel1.Rotation = r;

            UpdateControls();
        }

        private void nqTraverseImageAdjust_Load(object sender, EventArgs e)
        {
            Reload();
        }

        //enable or disable the zoom and brightness buttons according to the current settings
        public void UpdateControls()
        {
            button_ZoomIn.Enabled = TraverseSettings.AoiZoomFactor < MaxTraversingCameraAoiZoom;
            button_ZoomOut.Enabled = m_ViewWindow.CanZoomOut;
            // Gain moves in steps of 10 within 0 to 100: at 90, one increase reaches 100 and
            // disables this button, while decrease stays enabled.
            button_IncreaseBrightness.Enabled = m_CameraImage.MasterGainFactor < 100;
            button_DecreaseBrightness.Enabled = m_CameraImage.MasterGainFactor > 0;
        }

        private void UpdateZoomControl()
        {
            IEagleViewCameraImage ci = m_CameraImage;
            zoomPanel1.AspectRatio = (double)ci.ImageWidth / (double)ci.ImageHeight;

            if (OnTraversingCameraZoomChanged != null)
                OnTraversingCameraZoomChanged();
        }

        private void button_ZoomOut_Click(object sender, EventArgs e)
        {
            zoomPanel1.Zoom(false);
            UpdateControls();
        }

        private void button_Zoom100_Click(object sender, EventArgs e)
        {
            zoomPanel1.Zoom(null);
            UpdateControls();
        }

        private void button_ZoomIn_Click(object sender, EventArgs e)
        {
            zoomPanel1.Zoom(true);
            UpdateControls();
        }

        private void button_DecreaseBrightness_Click(object sender, EventArgs e)
        {
            m_CameraImage.MasterGainFactor -= 10; // decrease by 10%.
            // The buttons are refreshed from the new gain before the value is sent to the camera
            // hardware.
            UpdateControls();
            Brilato.Core.Vision.Instance.TraversingCamera.SetHardwareGain(m_CameraImage.MasterGainFactor);
        }

        private void button_IncreaseBrightness_Click(object sender, EventArgs e)
        {
            m_CameraImage.MasterGainFactor += 10; // increase by 10%.
            UpdateControls();
            Brilato.Core.Vision.Instance.TraversingCamera.SetHardwareGain(m_CameraImage.MasterGainFactor);
        }

        /// <summary>
        /// The panel's rotation is not changed here; only the owner's callback runs, and only if
        /// one is set.
        /// </summary>
        private void button_Orientation_Click(object sender, EventArgs e)
        {
            if (OnToggleRotation != null)
                OnToggleRotation();
        }
    }
}
