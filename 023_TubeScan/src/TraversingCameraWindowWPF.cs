/*
 * Shows a one-line status with the camera thread's latest image index and registration Y. Attach
 * and Detach add and remove the handler on the thread's new-image event, and the handler queues
 * the text update on the window's dispatcher.
 */
using System.Windows;
using System.Windows.Controls;
using Brilato.Core;
using TubeHardware;

namespace TubeScan
{
    /// <summary>
    /// The live window of the traversing camera: tells which image the camera thread took last
    /// and the registration found on it.
    /// </summary>
    public class TraversingCameraWindowWPF : Window
    {
        /// <summary>
        /// Read on each use. Attach and Detach need GD.Vision to be of this camera thread type,
        /// because the cast gives null otherwise.
        /// </summary>
        private static uEyeThreadClass cameraThread => GD.Vision as uEyeThreadClass;
        private readonly TextBlock status = new TextBlock { Margin = new Thickness(8) };

        public TraversingCameraWindowWPF()
        {
            Title = "Traversing camera";
            Width = 400;
            SizeToContent = SizeToContent.Height;
            Content = status;
        }

        public void AttachToTraversingCameraImageEvent()
        {
            cameraThread.TraversingCameraNewImageEvent += OnNewImage;
        }

        public void DetachFromTraversingCameraImageEvent()
        {
            cameraThread.TraversingCameraNewImageEvent -= OnNewImage;
        }

        private void OnNewImage(int newTraversingCameraImageIndex, int registrationY)
        {
            // BeginInvoke queues the update without blocking the thread that raised the event, and
            // the TextBlock is only changed on the window's own thread.
            Dispatcher.BeginInvoke(new System.Action(() =>
                status.Text = string.Format("Image {0}, registration Y {1}", newTraversingCameraImageIndex, registrationY)));
        }
    }
}
