using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using TubeContracts.Configuration;
using ImageUI.WpfControls;
namespace TubeScan
{
    /// <summary>
    /// Shows the reference image around a lane divider enlarged, when the divider's button was
    /// clicked and not dragged.
    /// </summary>
    class LaneZoomTool
    {
        private ILaneZoomToolConfiguration settings;
        private ZoomToolWindow laneZoomWindow = new ZoomToolWindow();
        private System.Drawing.Point buttonMouseDownLocation;

        public LaneZoomTool(ILaneZoomToolConfiguration settings)
        {
            this.settings = settings;
            laneZoomWindow.Width = laneZoomWindow.Height = settings.WindowSize;
        }

        public void StoreButtonMouseDownInfo(System.Windows.Forms.Button button)
        {
            buttonMouseDownLocation = button.Location;
        }

        public bool LaneButtonDidMove(System.Windows.Forms.Button button)
        {
            return button.Location != buttonMouseDownLocation;
        }

        /// <summary>
        /// Cuts InitialZoomSizeInPixel of the image around the divider (kept inside left..right
        /// and the image) and shows it over the button that was clicked.
        /// </summary>
        public void Show(Bitmap image, int laneIndex, double accuratePosition, double left, double right, int triggerX, int top)
        {
            if (image == null)
            {
                return;
            }
            int size = Math.Min(settings.InitialZoomSizeInPixel, image.Width);
            double maxRight = right > left ? Math.Min(right, image.Width) : image.Width;
            int x = (int)Math.Max(Math.Max(0, left), Math.Min(accuratePosition - size / 2.0, maxRight - size));
            x = Math.Max(0, Math.Min(x, image.Width - size));
            int height = Math.Min(size, image.Height);
            using (Bitmap part = image.Clone(new Rectangle(x, 0, size, height), image.PixelFormat))
            {
                laneZoomWindow.Source = part.ToBitmapSource();
            }
            laneZoomWindow.Title = "Lane " + laneIndex;
            laneZoomWindow.Left = triggerX - laneZoomWindow.Width / 2;
            laneZoomWindow.Top = top;
            laneZoomWindow.Visibility = Visibility.Visible;
        }
    }
}
