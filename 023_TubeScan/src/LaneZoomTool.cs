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
    /// clicked and not dragged. Dragging the shown part's frame moves the divider by as much; the
    /// new position goes to the callback.
    /// </summary>
    class LaneZoomTool
    {
        private ILaneZoomToolConfiguration settings;
        private ZoomToolWindow laneZoomWindow = new ZoomToolWindow();
        private System.Drawing.Point buttonMouseDownLocation;
        private int shownLaneIndex;
        private double shownPosition, shownLeft, scale = 1;

        public LaneZoomTool(ILaneZoomToolConfiguration settings, Action<int, double> laneSeparatorPositionChangedAction)
        {
            this.settings = settings;
            laneZoomWindow.Width = laneZoomWindow.Height = settings.WindowSize;
            laneZoomWindow.RegistrationZonePositionChangedAction = frame => laneSeparatorPositionChangedAction(shownLaneIndex, (shownPosition + frame.X - shownLeft) / scale);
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
        /// Shows InitialZoomSizeInPixel of the image around the divider (kept inside left..right
        /// and the image), framed, over the button that was clicked. The image is at the window's
        /// scale; the positions are in reference image pixels.
        /// </summary>
        public void Show(Bitmap image, int laneIndex, double accuratePosition, double left, double right, int triggerX, int top)
        {
            if (image == null)
            {
                return;
            }
            scale = Brilato.Core.GD.Settings.UserControlWindowScaleWidth;
            accuratePosition *= scale; left *= scale; right *= scale;
            int size = Math.Min(settings.InitialZoomSizeInPixel, image.Width);
            double maxRight = right > left ? Math.Min(right, image.Width) : image.Width;
            int x = (int)Math.Max(Math.Max(0, left), Math.Min(accuratePosition - size / 2.0, maxRight - size));
            x = Math.Max(0, Math.Min(x, image.Width - size));
            int height = Math.Min(size, image.Height);
            laneZoomWindow.Source = image.ToBitmapSource();
            shownLaneIndex = laneIndex;
            shownPosition = accuratePosition;
            shownLeft = x;
            laneZoomWindow.UpdateRegistrationZone(new Rect(x, 0, size, height));
            laneZoomWindow.Title = "Lane " + laneIndex;
            laneZoomWindow.Left = triggerX - laneZoomWindow.Width / 2;
            laneZoomWindow.Top = top;
            laneZoomWindow.Visibility = Visibility.Visible;
        }
    }
}
