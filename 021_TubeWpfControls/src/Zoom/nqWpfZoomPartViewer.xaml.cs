using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;

using NLog;

using TubeSystem.Objects.Orders;

namespace TubeWpfControls.Zoom
{
	/// <summary>
	/// Interaction logic for nqWpfZoomPartViewer.xaml
	/// </summary>
	public partial class nqWpfZoomPartViewer : UserControl
	{
		// dependency property for the main image
		public static readonly DependencyProperty BitmapProperty =
			DependencyProperty.Register("Bitmap",
			typeof(BitmapSource),
			typeof(nqWpfZoomPartViewer), new PropertyMetadata(null));

		// dependency property for the text overlay image
		public static readonly DependencyProperty BitmapOverlayProperty =
			DependencyProperty.Register("BitmapOverlay",
			typeof(BitmapSource),
			typeof(nqWpfZoomPartViewer), new PropertyMetadata(null));

		/// <summary>
		/// Used to render the main image
		/// </summary>
		public BitmapSource Bitmap
		{
			get { return (BitmapSource)GetValue(BitmapProperty); }
			set
			{
				SetValue(BitmapProperty, value);
			}
		}

		/// <summary>
		/// Used to render the overlay image
		/// </summary>
		public BitmapSource BitmapOverlay
		{
			get { return (BitmapSource)GetValue(BitmapOverlayProperty); }
			set
			{
				SetValue(BitmapOverlayProperty, value);
			}
		}

        private WasteInfo wasteInfo;
        public WasteInfo WasteInfo
        {
            get { return wasteInfo; }
            set
            {
                wasteInfo = value;
                this.ShowWasteOverlay();
            }
        }



        /// <summary>
        /// Called from outside whenever user changes the WasteMask or
        /// WasteInfo is first set to a new value to show new mask.
        /// </summary>
        public void ShowWasteOverlay()
        {
            // Since any added mask elements always appear after the
            // Image elements, clear of exsting masks need only start
            // at end of list.  This assumes there will always be the
            // two default Image elements present.

            if (ImageCanvas.Children.Count > 2)
            {
                // The loop walks backwards so that RemoveAt does not shift the indexes still to be
                // visited; the two Image children are never SelectionRectangle and stay.
                for (int i = ImageCanvas.Children.Count - 1; i >= 0; --i)
                {
                    UIElement element = ImageCanvas.Children[i];
                    if (element is SelectionRectangle)
                        ImageCanvas.Children.RemoveAt(i);
                }
            }

            // Can't show mask unless we know the RepeatConfig and the
            // number of pixels for each tube.
            if (WasteInfo != null && WasteInfo.WasteMask != 0 && WasteInfo.RepeatConfig != null)
            {
                // Lane Left and Width come from the pixel form of the config, so the rectangles
                // sit in image coordinates and follow the canvas transform when zooming or
                // panning.
                RepeatConfig pixelConfig = this.WasteInfo.RepeatConfig.InPixels;
                for (int i = 0; i < pixelConfig.LaneCount; ++i)
                {
                    // Bit i of WasteMask marks lane i as discarded, e.g. a mask of 5 (binary 101)
                    // draws rectangles over lanes 0 and 2. The int shift only covers lanes 0 to
                    // 31.
                    if ((WasteInfo.WasteMask & (1 << i)) != 0)
                    {
                        double x = pixelConfig.Lanes[i].Left;
                        double width = pixelConfig.Lanes[i].Width;

                        double y = 0;
                        // The rectangle spans the full image height, so Bitmap must be set
                        // whenever a mask is shown; lane positions are taken in pixels to match
                        // the unscaled image inside ImageCanvas.
                        double height = this.Bitmap.Height;

                        SelectionRectangle selectionRect = new SelectionRectangle();
                        selectionRect.Visibility = Visibility.Visible;
                        selectionRect.Symbol = SelectionSymbol.AutoWasteScale;
                        selectionRect.SetValue(Canvas.TopProperty, y);
                        selectionRect.SetValue(Canvas.LeftProperty, x);
                        selectionRect.Width = width;
                        selectionRect.Height = height;
                        this.ImageCanvas.Children.Add(selectionRect);
                    }
                }
            }
        }




        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="nqWpfZoomPartViewer"/> class.
        /// </summary>
        public nqWpfZoomPartViewer()
		{
			// lets the bindings reference the properties of this class
			this.DataContext = this;

			// DataContext is set before InitializeComponent so the Bitmap and BitmapOverlay
			// bindings resolve against this control from the start.
			InitializeComponent();

			// use this to auto-adjust the image position after window size changes
			CanvasPanel.SizeChanged += new SizeChangedEventHandler(CanvasPanel_SizeChanged);
			CanvasPanel.LayoutUpdated += new EventHandler(CanvasPanel_LayoutUpdated);
		}

		#endregion // Constructor

		#region Events

		/// <summary>
		/// Informs the layer above this control
		/// </summary>
		protected internal event ZoomViewSizeChanged CanvasPanelSizeChanged;

		/// <summary>
		/// Informs the layer above this control
		/// </summary>
		protected internal event ZoomFullViewSet ZoomFullView;

		#endregion Events

		#region Event Handlers

		private void CanvasPanel_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// similar to CanvasPanel_LayoutUpdated, but the only difference is
			// to restrict the above event only when it is fired due to resize,
			// since both events appear to be fired simultaneously.
			AdjustImagePosition(true);
		}

		/// <summary>
		/// Resize raises ZoomFullView with the visible bounds; any other call raises
		/// CanvasPanelSizeChanged with the full-view flags.
		/// </summary>
		public void AdjustImagePosition(bool isFromResize = false)
		{
			// get the latest matrix to work with
			System.Windows.Media.Matrix matrix = this.ScalingElement.RenderTransform.Value;

			bool FullWidthView = false, FullHeightView = false;
			Rect bounds;

			// calculate bounds and adjust matrix
			AdjustImagePositionMove(matrix, out FullWidthView, out FullHeightView, out bounds);

			// scaled image and the bigger rect are the same size, and there is no space left around
			if (isFromResize)
				FireZoomFullView(bounds);
			else
				FireZoomChanged(FullWidthView, FullHeightView, bounds);
		}

		#endregion Event Handlers

		#region FireEvents

		private void FireZoomChanged(bool fullWidthView, bool fullHeightView, Rect bounds)
		{
			if (CanvasPanelSizeChanged != null)
				CanvasPanelSizeChanged(fullWidthView, fullHeightView, bounds, false);
		}

		private void FireZoomFullView(Rect bounds)
		{
			if (ZoomFullView != null)
				ZoomFullView(bounds);
		}

		/// <summary>
		/// Just to comply with LayoutMonitor, make this method
		/// because button control will have a similar method bound
		/// to event CanvasPanel.LayoutUpdated
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CanvasPanel_LayoutUpdated(object sender, EventArgs e)
		{
		}

		#endregion FireEvents

		#region Public Accessors

		protected internal double img_ActualWidth
		{
			get { return img.ActualWidth; }
		}

		protected internal double img_ActualHeight
		{
			get { return img.ActualHeight; }
		}

		public double ViewportProportionX
		{
			// Ratio of viewport width to image pixel width, independent of the current zoom; 1
			// when no image is loaded.
			get { return (Bitmap != null ? CanvasPanel.ActualWidth / Bitmap.PixelWidth : 1); }
		}

		public double ViewportProportionX_
		{
			get
			{
				// Fraction of the scaled image width that fits in the viewport, capped at 1. For
				// example, an 800 wide panel and a 1000 pixel image at zoom 2 gives 800 / 2000 =
				// 0.4.
				return (Bitmap == null ? 1 :
					(CanvasPanel.ActualWidth < (Bitmap.PixelWidth * ScalingElement.RenderTransform.Value.M11) ?
					CanvasPanel.ActualWidth / (Bitmap.PixelWidth * ScalingElement.RenderTransform.Value.M11) :
					1));
			}
		}

		public double ViewportProportionY
		{
			get { return (Bitmap != null ? CanvasPanel.ActualHeight / Bitmap.PixelHeight : 1); }
		}

		/// <summary>
		/// Gets the scaling element as a framework element type.
		/// </summary>
		private FrameworkElement ScalingElement
		{
			get { return (FrameworkElement)ImageCanvas; }
		}

		#endregion Public Accessors

		#region Image Scaling and Positioning

		/// <summary>
		/// Creates a matrix transform for the image. Used for scaling the image.
		/// </summary>
		protected internal void MatrixTranslate(double byX, double byY)
		{

			System.Windows.Media.Matrix matrix = this.ScalingElement.RenderTransform.Value;

			// change the matrix object and set again so that operations such as translate
			// are added to the matrix
			matrix.Translate(byX, byY);
			// Matrix is a value type, so the modified copy has to be assigned back as a new
			// transform to take effect.
			this.ScalingElement.RenderTransform = new MatrixTransform(matrix);
		}

		protected internal void MatrixSetOffset(double offsetX, double offsetY)
		{
			// change the matrix object and set again so that operations such as translate
			// are added to the matrix
			System.Windows.Media.Matrix matrix = this.ScalingElement.RenderTransform.Value;
			matrix.OffsetX = offsetX;
			matrix.OffsetY = offsetY;
			this.ScalingElement.RenderTransform = new MatrixTransform(matrix);

			// reset the scalable image position for borders
			AdjustImagePosition(matrix);
		}

		/// <summary>
		/// Changes scalability of the main image using matrix transformation while retaining the image aspect ratio.
		/// </summary>
		/// <param name="scaleRate">new scale value relative to current scale. For example, to double current size, pass scaleRate= 2.
		/// To shrink to half the current size, Pass scaleRate = 0.5.</param>
		/// <param name="suppressSizeChangedNotify">Change will result in size changed notification to VM. If VM
		/// is the caller, set this parameter true</param>
		protected internal void MatrixMidpointScaleAndSetOffset(double scaleRate, bool suppressSizeChangedNotify = false)
		{
			if (Bitmap == null) return;

			System.Windows.Media.Matrix matrix = this.ScalingElement.RenderTransform.Value;

			// Width and height are measured before scaling, so images smaller than the viewport
			// stay centred after the zoom.
			double w = Bitmap.PixelWidth * matrix.M11;
			double h = Bitmap.PixelHeight * matrix.M22;

			bool adjustX = w < CanvasPanel.ActualWidth;
			bool adjustY = h < CanvasPanel.ActualHeight;

			double x = matrix.OffsetX + w / 2;
			double y = matrix.OffsetY + h / 2;
			// Scaling is done about the image centre so the middle of the picture stays in place;
			// offsets are then clamped by AdjustImagePosition.
			matrix.ScaleAt(scaleRate, scaleRate, x, y);

			w *= scaleRate;
			h *= scaleRate;

			this.ScalingElement.RenderTransform = new MatrixTransform(matrix);
			// The matrix is re-read after assignment and the sizes are recomputed from the applied
			// scale.
			matrix = this.ScalingElement.RenderTransform.Value;

			w = Bitmap.PixelWidth * matrix.M11;
			h = Bitmap.PixelHeight * matrix.M22;

			// center image in viewing area again
			if (adjustX)
			{
				x = (CanvasPanel.ActualWidth - w) / 2;
				matrix.OffsetX = x;
			}
			if (adjustY)
			{
				y = (CanvasPanel.ActualHeight - h) / 2;
				matrix.OffsetY = y;
			}

			// reset the scalable image position for borders
			AdjustImagePosition(matrix, suppressSizeChangedNotify);
		}

		/// <summary>
		/// What is the zoom value if you want to see the entire image
		/// </summary>
		public double CalculateFullZoomValue()
		{
			if (Bitmap is null)
				return 1;
			// viewport width && height
			double w = CanvasPanel.ActualWidth;
			double h = CanvasPanel.ActualHeight;

			// zoom width  && height
			double zoomX = w / Bitmap.PixelWidth;
			// The smaller ratio is used so that the whole image fits both ways. For example, a
			// 400x300 panel with an 800x400 image gives min(0.5, 0.75) = 0.5.
			double zoomY = h / Bitmap.PixelHeight;

			// return the lower
			return Math.Min(zoomX, zoomY);
		}

		/// <summary>
		/// Adjusts the image position after the canvas size is changed. This function is needed when
		/// the window/canvas is made bigger/smaller and you want to show the image in the center and
		/// when moving it to within the boundaries of the image.
		/// </summary>
		/// <param name="matrix">transformation matrix of the image</param>
		/// <param name="suppressSizeChangedNotify">true to skip the size changed notification</param>
		private void AdjustImagePosition(System.Windows.Media.Matrix matrix, bool suppressSizeChangedNotify = false)
		{
			bool FullWidthView = false, FullHeightView = false;
			Rect __bounds;

			AdjustImagePositionMove(matrix, out FullWidthView, out FullHeightView, out __bounds);

			// bounds won't be valid until image is set into canvas
			// and we don't want to update settings so early anyway
			if (__bounds.Width == 0 || __bounds.Height == 0) return;

			if (suppressSizeChangedNotify) return;
			// scaled image and the bigger rect are the same size, and there is no space left around
			if (CanvasPanelSizeChanged != null)
				CanvasPanelSizeChanged(FullWidthView, FullHeightView, __bounds, false);
		}

		/// <summary>
		/// Keeps the scaled image against the viewport edges, centring it on an axis where it is
		/// smaller than the viewport. Bounds are returned in unscaled image coordinates: the
		/// visible part of the picture.
		/// </summary>
		private void AdjustImagePositionMove(System.Windows.Media.Matrix matrix, out bool fullWidthView, out bool fullHeightView, out Rect bounds)
		{
			// available space
			double W = this.CanvasPanel.ActualWidth;
			double H = this.CanvasPanel.ActualHeight;

			// need space
			double w = Bitmap != null ? Bitmap.PixelWidth * matrix.M11 : W; // matrix.M11 = image scaling
			double h = Bitmap != null ? Bitmap.PixelHeight * matrix.M22 : H;

			fullWidthView = fullHeightView = false;

			if (w < W) fullWidthView = true;
			if (h < H) fullHeightView = true;

			bool changed = false;

			// left border
			double v1 = w + matrix.OffsetX; // right border of the image
			double v2 = W - v1; // distance between right border of boundary and image
			v1 = W;
			// A gap on the right means the image was panned too far left. It is shifted right to
			// close the gap, or centred when it then fits entirely.
			if (v2 > 0)
			{
				changed = true;
				matrix.OffsetX += v2;

				if (matrix.OffsetX < 0)
				{
					v2 = 0;
				}
				else // center the image horizontally
				{
					matrix.OffsetX = (W - w) / 2;
					v1 = w;
				}
			}
			else if (matrix.OffsetX > 0 && v2 < 0) // see if it falls on the right side, now
			{
				changed = true;
				v2 += matrix.OffsetX;

				if (v2 < 0)
				{
					matrix.OffsetX = 0;
				}
				else // center the image horizontally
				{
					matrix.OffsetX = (W - w) / 2;
					v1 = w;
				}
			}

			double v3 = h + matrix.OffsetY;   // bottom border of the image
			v2 = H - v3;			   // distance between bottom border of boundary and image
			if (v3 > H) v3 = H;
			if (v2 > 0)
			{
				changed = true;
				matrix.OffsetY += v2;

				if (matrix.OffsetY < 0)
				{
					v2 = 0;
				}
				else // center the image vertically
				{
					matrix.OffsetY = (H - h) / 2;
					v3 = h;
				}
			}
			else if (matrix.OffsetY > 0 && v2 < 0) // see if it falls on the upper side, now
			{
				changed = true;
				v2 += matrix.OffsetY;

				if (v2 < 0)
				{
					matrix.OffsetY = 0;
				}
				else // center the image vertically
				{
					matrix.OffsetY = (H - h) / 2;
					v3 = h;
				}
			}

			// overwrite existing transformation only if there was a change
			if (changed)
			{
				// The transform is replaced only on a change, since every assignment creates a new
				// MatrixTransform.
				this.ScalingElement.RenderTransform = new MatrixTransform(matrix);
 			}

			if (v1 > w) v1 = w;
			if (v3 > h) v3 = h;

			// A positive offset means the image starts inside the viewport, so the visible part
			// starts at image coordinate 0. A negative offset divided by the scale gives the
			// hidden image portion.
			double x = matrix.OffsetX > 0 ? 0 : matrix.OffsetX / matrix.M11,
				   y = matrix.OffsetY > 0 ? 0 : matrix.OffsetY / matrix.M22;

			bounds = new Rect(x, y, v1 / matrix.M11, v3 / matrix.M22);
		}


		/// <summary>
		/// Clears the image and text images. Call this when there is no loaded images.
		/// </summary>
		public void ClearView()
		{
			// clear existing images
			this.Bitmap = null;
			this.BitmapOverlay = null;
		}

		#endregion Image Scaling and Positioning
	}
}
