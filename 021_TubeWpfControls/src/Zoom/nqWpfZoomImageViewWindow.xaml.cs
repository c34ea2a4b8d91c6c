using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Imaging;

using TubeSystem.Objects.Orders;

namespace TubeWpfControls.Zoom
{
    /// <summary>
    /// A separate window that shows an image with its overlay and waste lanes in a
    /// <see cref="nqWpfZoomPartViewer"/>. Closing it only hides it, so the same window can be
    /// shown again.
    /// </summary>
    public partial class nqWpfZoomImageViewWindow : Window
    {
        public nqWpfZoomImageViewWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The viewer inside the window, e.g. for a minimap to follow.
        /// </summary>
        public nqWpfZoomPartViewer Viewer
        {
            get { return ZoomViewer; }
        }

        /// <summary>
        /// The image shown in the viewer.
        /// </summary>
        public BitmapSource Bitmap
        {
            get { return ZoomViewer.Bitmap; }
            set { ZoomViewer.Bitmap = value; }
        }

        /// <summary>
        /// The image drawn over <see cref="Bitmap"/> in the viewer.
        /// </summary>
        public BitmapSource BitmapOverlay
        {
            get { return ZoomViewer.BitmapOverlay; }
            set { ZoomViewer.BitmapOverlay = value; }
        }

        /// <summary>
        /// The waste lanes the viewer marks over the image.
        /// </summary>
        public WasteInfo WasteInfo
        {
            get { return ZoomViewer.WasteInfo; }
            set { ZoomViewer.WasteInfo = value; }
        }

        /// <summary>
        /// The user's close only hides the window; its owner decides when it is shown.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            base.OnClosing(e);
            Hide();
        }
    }
}
