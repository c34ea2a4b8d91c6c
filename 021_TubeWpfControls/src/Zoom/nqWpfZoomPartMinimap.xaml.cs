using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using TubeSystem.Objects.Orders;

namespace TubeWpfControls.Zoom
{
    /// <summary>
    /// A small view of a whole image with its overlay and waste lanes. It follows a
    /// <see cref="nqWpfZoomPartViewer"/> (<see cref="ZoomPartViewer"/>) and marks the part of the
    /// image that viewer shows. Two small buttons ask to show or hide the image view window and to
    /// rotate the images.
    /// </summary>
    public partial class nqWpfZoomPartMinimap : UserControl
    {
        public static readonly DependencyProperty BitmapProperty =
            DependencyProperty.Register("Bitmap", typeof(BitmapSource), typeof(nqWpfZoomPartMinimap),
                new PropertyMetadata(null, OnBitmapChanged));

        public static readonly DependencyProperty BitmapOverlayProperty =
            DependencyProperty.Register("BitmapOverlay", typeof(BitmapSource), typeof(nqWpfZoomPartMinimap),
                new PropertyMetadata(null, OnBitmapOverlayChanged));

        public static readonly DependencyProperty FillBackgroundProperty =
            DependencyProperty.Register("FillBackground", typeof(Brush), typeof(nqWpfZoomPartMinimap),
                new PropertyMetadata(Brushes.Transparent, OnFillBackgroundChanged));

        private WasteInfo m_WasteInfo;
        private nqWpfZoomPartViewer m_ZoomPartViewer;

        /// <summary>
        /// Part of the image the followed viewer shows, in image pixels; empty while unknown.
        /// </summary>
        private Rect m_VisibleArea = Rect.Empty;

        public nqWpfZoomPartMinimap()
        {
            InitializeComponent();
            LayoutRoot.SizeChanged += (s, e) => UpdateViewRectangle();
        }

        /// <summary>
        /// Raised when the user asks to show or hide the image view window.
        /// </summary>
        public event Action ImageViewWindowToggled;

        /// <summary>
        /// Raised when the user asks to rotate the images.
        /// </summary>
        public event Action ImageRotated;

        /// <summary>
        /// The image shown in full size.
        /// </summary>
        public BitmapSource Bitmap
        {
            get { return (BitmapSource)GetValue(BitmapProperty); }
            set { SetValue(BitmapProperty, value); }
        }

        /// <summary>
        /// An image drawn over <see cref="Bitmap"/>, stretched to its size (e.g. the defect mask).
        /// </summary>
        public BitmapSource BitmapOverlay
        {
            get { return (BitmapSource)GetValue(BitmapOverlayProperty); }
            set { SetValue(BitmapOverlayProperty, value); }
        }

        /// <summary>
        /// Background of the whole control, seen around the image.
        /// </summary>
        public Brush FillBackground
        {
            get { return (Brush)GetValue(FillBackgroundProperty); }
            set { SetValue(FillBackgroundProperty, value); }
        }

        /// <summary>
        /// The waste lanes to mark over the image; null or an empty mask marks none.
        /// </summary>
        public WasteInfo WasteInfo
        {
            get { return m_WasteInfo; }
            set
            {
                m_WasteInfo = value;
                ShowWasteOverlay();
            }
        }

        /// <summary>
        /// The viewer whose visible part is marked on this minimap. The minimap follows its zoom
        /// and resize events; null marks nothing.
        /// </summary>
        public nqWpfZoomPartViewer ZoomPartViewer
        {
            get { return m_ZoomPartViewer; }
            set
            {
                if (m_ZoomPartViewer == value)
                    return;

                if (m_ZoomPartViewer != null)
                {
                    m_ZoomPartViewer.CanvasPanelSizeChanged -= ZoomPartViewer_CanvasPanelSizeChanged;
                    m_ZoomPartViewer.ZoomFullView -= ZoomPartViewer_ZoomFullView;
                }

                m_ZoomPartViewer = value;
                m_VisibleArea = Rect.Empty;

                if (m_ZoomPartViewer != null)
                {
                    m_ZoomPartViewer.CanvasPanelSizeChanged += ZoomPartViewer_CanvasPanelSizeChanged;
                    m_ZoomPartViewer.ZoomFullView += ZoomPartViewer_ZoomFullView;
                }
                UpdateViewRectangle();
            }
        }

        /// <summary>
        /// Zooms the followed viewer so that its whole image is seen. Does nothing while the viewer
        /// has no image or no size yet (e.g. its window was never shown).
        /// </summary>
        public void ShowFullSize()
        {
            nqWpfZoomPartViewer viewer = m_ZoomPartViewer;
            if (viewer == null || viewer.Bitmap == null)
                return;

            double fullZoom = viewer.CalculateFullZoomValue();
            // The viewer scales its image canvas by this matrix; M11 is the current zoom.
            double currentZoom = viewer.ImageCanvas.RenderTransform.Value.M11;
            if (!IsUsableScale(fullZoom) || !IsUsableScale(currentZoom))
                return;

            viewer.MatrixMidpointScaleAndSetOffset(fullZoom / currentZoom);
        }

        private static bool IsUsableScale(double value)
        {
            return value > 0 && !double.IsInfinity(value) && !double.IsNaN(value);
        }

        #region Viewer events

        private void ZoomPartViewer_CanvasPanelSizeChanged(bool fullWidthView, bool fullHeightView, Rect bounds, bool fromMinimap)
        {
            SetVisibleArea(fullWidthView && fullHeightView ? Rect.Empty : bounds);
        }

        private void ZoomPartViewer_ZoomFullView(Rect bounds)
        {
            SetVisibleArea(bounds);
        }

        /// <summary>
        /// The viewer gives the negated image offsets as X and Y, so the visible part starts at
        /// (-X, -Y).
        /// </summary>
        private void SetVisibleArea(Rect bounds)
        {
            m_VisibleArea = bounds.IsEmpty || bounds.Width <= 0 || bounds.Height <= 0
                ? Rect.Empty
                : new Rect(-bounds.X, -bounds.Y, bounds.Width, bounds.Height);
            UpdateViewRectangle();
        }

        #endregion

        #region Drawing

        private static void OnBitmapChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var minimap = (nqWpfZoomPartMinimap)d;
            var bitmap = e.NewValue as BitmapSource;

            minimap.img.Source = bitmap;
            double width = bitmap != null ? bitmap.PixelWidth : 0;
            double height = bitmap != null ? bitmap.PixelHeight : 0;

            // The canvas works in image pixels; the Viewbox scales it into the control.
            minimap.ImageCanvas.Width = width;
            minimap.ImageCanvas.Height = height;
            minimap.img.Width = width;
            minimap.img.Height = height;
            minimap.imgOverlay.Width = width;
            minimap.imgOverlay.Height = height;

            minimap.ShowWasteOverlay();
            minimap.UpdateViewRectangle();
        }

        private static void OnBitmapOverlayChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((nqWpfZoomPartMinimap)d).imgOverlay.Source = e.NewValue as BitmapSource;
        }

        private static void OnFillBackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((nqWpfZoomPartMinimap)d).LayoutRoot.Background = (e.NewValue as Brush) ?? Brushes.Transparent;
        }

        /// <summary>
        /// Lays one rectangle over every lane the waste mask marks, over the whole image height.
        /// </summary>
        private void ShowWasteOverlay()
        {
            for (int i = ImageCanvas.Children.Count - 1; i >= 0; --i)
            {
                if (ImageCanvas.Children[i] is SelectionRectangle)
                    ImageCanvas.Children.RemoveAt(i);
            }

            BitmapSource bitmap = Bitmap;
            if (bitmap == null || m_WasteInfo == null || m_WasteInfo.WasteMask == 0 || m_WasteInfo.RepeatConfig == null)
                return;

            RepeatConfig pixelConfig = m_WasteInfo.RepeatConfig.InPixels;
            if (pixelConfig?.Lanes == null)
                return;

            // Below the view rectangle, so the marked view stays on top.
            int insertAt = ImageCanvas.Children.IndexOf(ViewRectangle);
            int laneCount = Math.Min(Math.Min(pixelConfig.LaneCount, pixelConfig.Lanes.Length), 32);
            for (int i = 0; i < laneCount; ++i)
            {
                if ((m_WasteInfo.WasteMask & (1u << i)) == 0)
                    continue;

                var rect = new SelectionRectangle
                {
                    Symbol = SelectionSymbol.AutoWasteScale,
                    Width = Math.Max(0, pixelConfig.Lanes[i].Width),
                    Height = bitmap.PixelHeight
                };
                Canvas.SetLeft(rect, pixelConfig.Lanes[i].Left);
                Canvas.SetTop(rect, 0);
                ImageCanvas.Children.Insert(insertAt++, rect);
            }
        }

        /// <summary>
        /// Places the rectangle of the viewer's visible part, clipped to the image; it is hidden
        /// when the whole image is seen or nothing is known.
        /// </summary>
        private void UpdateViewRectangle()
        {
            BitmapSource bitmap = Bitmap;
            if (bitmap == null || m_ZoomPartViewer == null || m_VisibleArea.IsEmpty)
            {
                ViewRectangle.Visibility = Visibility.Collapsed;
                return;
            }

            Rect imageArea = new Rect(0, 0, bitmap.PixelWidth, bitmap.PixelHeight);
            Rect shown = Rect.Intersect(m_VisibleArea, imageArea);
            if (shown.IsEmpty || shown.Width <= 0 || shown.Height <= 0 || shown.Contains(imageArea))
            {
                ViewRectangle.Visibility = Visibility.Collapsed;
                return;
            }

            Canvas.SetLeft(ViewRectangle, shown.X);
            Canvas.SetTop(ViewRectangle, shown.Y);
            ViewRectangle.Width = shown.Width;
            ViewRectangle.Height = shown.Height;

            // The Viewbox shrinks the canvas, so the border is widened to stay about 2 screen
            // pixels wide.
            double scale = Math.Min(LayoutRoot.ActualWidth / imageArea.Width, LayoutRoot.ActualHeight / imageArea.Height);
            ViewRectangle.StrokeThickness = IsUsableScale(scale) ? 2 / scale : 2;
            ViewRectangle.Visibility = Visibility.Visible;
        }

        #endregion

        #region Buttons

        private void ButtonImageView_Click(object sender, RoutedEventArgs e)
        {
            ImageViewWindowToggled?.Invoke();
        }

        private void ButtonRotate_Click(object sender, RoutedEventArgs e)
        {
            ImageRotated?.Invoke();
        }

        #endregion
    }
}
