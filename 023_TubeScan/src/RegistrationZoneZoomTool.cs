/*
 * Wraps a zoom window that shows a scanned bitmap and the registration zone from configuration.
 * The constructor sets up the window and passes it the callback for zone position changes. Show
 * then makes the window visible, loads the image and redraws the zone.
 */
using System;
using System.Drawing;
using System.Windows;
using TubeContracts.Configuration;
using ImageUI.WpfControls;
namespace TubeScan
{
    class RegistrationZoneZoomTool
    {
        private IRegistrationZoneZoomToolConfiguration settings;
        private const int ZoomDistanceToRegistrationZoneInImagePixels = 50;
        private Bitmap previousImage;
        private ZoomToolWindow registrationZoneZoomWindow = new ZoomToolWindow();

        public RegistrationZoneZoomTool(IRegistrationZoneZoomToolConfiguration settings, Action<System.Drawing.Point> registrationZonePositionChangedAction)
        {
            this.settings = settings;
            registrationZoneZoomWindow.Initialize(settings);
            registrationZoneZoomWindow.RegistrationZonePositionChangedAction = registrationZonePositionChangedAction;
        }

        public void Show(Bitmap image)
        {
            registrationZoneZoomWindow.Visibility = Visibility.Visible;
            registrationZoneZoomWindow.Source = image.ToBitmapSource();
            // Reads the zone from settings on each call rather than storing it when the tool is
            // constructed.
            registrationZoneZoomWindow.UpdateRegistrationZone(settings.RegistrationZoneInImagePixel);
            registrationZoneZoomWindow.InvalidateArrange();
        }
    }
}
