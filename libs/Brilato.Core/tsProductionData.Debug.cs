using System;

namespace Brilato.Core
{
    public partial class tsProductionData
    {
        /// <summary>
        /// Raised with the stripes each camera skips (camera 1 first); the camera thread takes
        /// only every n-th stripe of a camera.
        /// </summary>
        public static event Action<int[]> EvtSetSkipStripe;

        /// <summary>
        /// Asks the camera thread to skip stripes (debug panel): one count per camera, 1 takes
        /// every stripe.
        /// </summary>
        public static void RaiseSetSkipStripe(int[] numberOfStripesToSkip)
        {
            EvtSetSkipStripe?.Invoke(numberOfStripesToSkip);
        }

        /// <summary>
        /// Raised with the new stripe of the master camera while the traversing (EagleView)
        /// camera searches its sync LEDs: a pointer to the stripe's pixels, 4 bytes each, rows of
        /// the sensor's width. The pointer is valid only during the call.
        /// </summary>
        public event Action<IntPtr> NewMasterCameraStripeOnEagleViewEvent;

        public void RaiseNewMasterCameraStripeOnEagleViewEvent(IntPtr masterCameraStripe)
        {
            NewMasterCameraStripeOnEagleViewEvent?.Invoke(masterCameraStripe);
        }

        /// <summary>
        /// GD.Production.ShowLiveImages.
        /// </summary>
        public bool ShowLiveImages
        {
            get { return GD.Production.ShowLiveImages; }
            set { GD.Production.ShowLiveImages = value; }
        }

        /// <summary>
        /// GD.Production.DisableLiveImageLayout.
        /// </summary>
        public bool DisableLiveImageLayout
        {
            get { return GD.Production.DisableLiveImageLayout; }
            set { GD.Production.DisableLiveImageLayout = value; }
        }

        /// <summary>
        /// GD.Production.RaiseNewTraversingCameraImageEvent.
        /// </summary>
        public bool RaiseNewTraversingCameraImageEvent
        {
            get { return GD.Production.RaiseNewTraversingCameraImageEvent; }
            set { GD.Production.RaiseNewTraversingCameraImageEvent = value; }
        }

        /// <summary>
        /// GD.Production.SimulationXOffset.
        /// </summary>
        public int SimulationXOffset
        {
            get { return GD.Production.SimulationXOffset; }
            set
            {
                GD.Production.SimulationXOffset = value;
                RaiseSetSimulationXOffset(value);
            }
        }

        /// <summary>
        /// The debug buttons of the main window are shown.
        /// </summary>
        public bool ShowDebugButtons { get; set; }

        /// <summary>
        /// The settings window shows its hidden debug pages: traversing camera, workflow,
        /// distance monitoring and film recorder.
        /// </summary>
        public bool ShowTCDebugPage { get; set; }
        public bool ShowWorkflowDebugPage { get; set; }
        public bool ShowDMDebugPage { get; set; }
        public bool ShowFilmRecorderPage { get; set; }
    }
}
