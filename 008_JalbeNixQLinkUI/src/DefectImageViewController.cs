/*
 * Turns the three native image buffers of a defect (reference, defect and mask) into WPF bitmaps
 * and shows them in two linked views. The minimap draws the reference image and a separate zoom
 * window draws the defect image, both with the mask laid over them through a palette that makes
 * only index 255 visible. ShowDefectImage converts the buffers, optionally rotates each bitmap,
 * and then shows or hides the zoom window according to the configuration. The minimap drives the
 * zoom window: a click or toggle shows or hides it, and its rotate event flips the shared angle
 * and rebuilds both views from the cached bitmaps. When the zoom window becomes hidden, its bounds
 * are reported through ImageViewWindowSizeUpdate.
 */
using Native;
using Brilato.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TubeContracts.Configuration;
using TubeSystem.Objects.Orders;
using TubeUtilities;
using TubeWpfControls.Extensions;
using TubeWpfControls.Zoom;

namespace JalbeNix.QLink.UI
{
    public class DefectImageViewController
    {
        /// <summary>
        /// Read once when the type is initialized, so every image built later uses that value even
        /// if the system DPI changes afterwards.
        /// </summary>
        public static readonly int DpiX = SystemParametersDpiX;
        public static readonly int DpiY = SystemParametersDpiY;

        /// <summary>
        /// Starts with an empty handler, so Invoke never meets a null delegate even when nothing
        /// has subscribed.
        /// </summary>
        public event Action<Rect> ImageViewWindowSizeUpdate = d => { };

        /// <summary>
        /// Reads a non-public static property of SystemParameters by reflection and casts the
        /// result to int; if the property is not found, GetProperty yields null and the call
        /// throws.
        /// </summary>
        public static int SystemParametersDpiX
        {
            get
            {
                return (int)typeof(SystemParameters).GetProperty("DpiX", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null, null);
            }
        }
        public static int SystemParametersDpiY
        {
            get
            {
                return (int)typeof(SystemParameters).GetProperty("Dpi", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null, null);
            }
        }

        /// <summary>
        /// Static, so the angle is shared by every controller instance; RotateImages switches it
        /// between 180 and 0, and ResetView puts it back to 180.
        /// </summary>
        private static int rotateByDegrees = 180;



        
        /// <summary>
        /// Cached converted bitmaps, passed by ref so the buffer utilities can set them; each keeps
        /// its last content when a later buffer is empty.
        /// </summary>
        private nqDynamicWriteableBitmap defectMaskImage, defectImage, referenceImage;
        private BitmapPalette defectOverlayBitmapPalette;

        private nqWpfZoomPartMinimap mini;
        private nqWpfZoomImageViewWindow maxi;

        private IDefectImageViewControllerConfig m_Config;

        /// <summary>
        /// The palette must exist before any mask is converted, and ZoomViewWindowSetup creates the
        /// zoom window that the toggle and show methods use.
        /// </summary>
        public DefectImageViewController(nqWpfZoomPartMinimap mini, IDefectImageViewControllerConfig config)
        {
            BitmapPaletteSetup();
            this.mini = mini;
            m_Config = config;
            mini.ImageViewWindowToggled += Minimap_ImageViewWindowToggled;
            mini.ImageRotated += MiniMap_ImageRotated;
            ZoomViewWindowSetup(config.DefectImageWindowBounds);
        }

        private void MiniMap_ImageRotated()
        {
            RotateImages();
        }

        private void Minimap_ImageViewWindowToggled()
        {
            // A minimized window counts as not shown, so toggling restores it instead of hiding
            // it.
            if (maxi.Visibility != Visibility.Visible || maxi.WindowState == WindowState.Minimized)
            {
                ShowImageView();
            }
            else
            {
                HideImageView();
            }
        }

        private void ZoomViewWindowSetup(Rect imageViewBounds)
        {
            maxi = new nqWpfZoomImageViewWindow();
            maxi.IsVisibleChanged += Maxi_IsVisibleChanged;
            maxi.SetWindowLocation(imageViewBounds);
            
            maxi.Topmost = false;
            mini.ZoomPartViewer = maxi.Viewer;
            mini.MouseDown += ZoomMimimap_MouseDown;
            mini.FillBackground = Brushes.White;
        }

        private void Maxi_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the change to hidden reports the bounds; becoming visible raises nothing.
            if ((bool)e.NewValue == false)
            {
                ImageViewWindowSizeUpdate.Invoke(maxi.GetBounds());
            }
        }

        private void ZoomMimimap_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ShowImageView();
        }

        public void SetZoomWindowState(bool show)
        {
            if (show)
            {
                ShowImageView();
            }
            else
            {
                HideImageView();
            }
        }

        public void HideImageView()
        {
            maxi.Visibility = Visibility.Hidden;
        }

        public void ShowImageView(bool isParentVisible = true)
        {
            // A false configuration flag or an invisible parent actively hides the window rather
            // than leaving it as it was.
            if (!m_Config.ShowDefectImageWindow || !isParentVisible)
            {
                HideImageView();
                return;
            }

            maxi.Visibility = Visibility.Visible;
            // Setting Visibility does not change WindowState, so a minimized window is restored
            // explicitly.
            if (maxi.WindowState == WindowState.Minimized)
            {
                maxi.WindowState = WindowState.Normal;
            }
        }

        public void ResetView()
        {            
            // Returns the shared angle to its default before clearing both views' images and waste
            // info.
            rotateByDegrees = 180;
            mini.Bitmap = null;
            mini.BitmapOverlay = null;
            mini.WasteInfo = null;

            maxi.Bitmap = null;
            maxi.BitmapOverlay = null;
            maxi.WasteInfo = null;
        }

        public void ShowDefectImage(RewinderImageBuffer buffers, WasteInfo wasteInfo, bool rotate, int retries = 0, bool isParentVisisble = true)
        {
            AssignDefectImage(buffers.ReferenceImage, buffers.DefectImage, buffers.DefectMaskImage, wasteInfo, rotate, retries);
            ShowImageView(isParentVisisble);
        }

        private void AssignDefectImage(
            ExclusiveNativeBuffer aReferenceImageBuffer,
            ExclusiveNativeBuffer aDefectImageBuffer,
            ExclusiveNativeBuffer aDefectMaskImageBuffer,
            WasteInfo wasteInfo,
            bool rotate,
            int retries = 0)
        {
            // Get these over and over again because we can't tell when the buffers are reallocated
            bool useDefectMask = aDefectMaskImageBuffer.ColumnsInUse > 0 && aDefectMaskImageBuffer.RowsInUse > 0;
            bool useDefectImage = aDefectImageBuffer.ColumnsInUse > 0 && aDefectImageBuffer.RowsInUse > 0;
            bool useReference = aReferenceImageBuffer.ColumnsInUse > 0 && aReferenceImageBuffer.RowsInUse > 0;

            // A buffer with zero columns or zero rows is skipped: its cached bitmap is not
            // rebuilt, and SetImages gives that view a null source.
            if (useDefectMask)
            {
                // The mask becomes an 8-bit indexed image using the overlay palette, so a mask
                // byte of 255 draws red and bytes 0 to 254 draw transparent.
                nqBufferUtilities.Create8BitIndexedImage(aDefectMaskImageBuffer, defectOverlayBitmapPalette, ref defectMaskImage, DpiX, DpiY, 0);
            }
            if (useDefectImage)
            {
                nqBufferUtilities.CreateBgr32Image(aDefectImageBuffer, ref defectImage, DpiX, DpiY, 0);
            }

            if (useReference)
            {
                nqBufferUtilities.CreateBgr32Image(aReferenceImageBuffer, ref referenceImage, DpiX, DpiY, 0);
            }

            // SetImages receives the flags rather than the buffers, so a view whose buffer was
            // empty gets null even though an older cached bitmap still exists.
            SetImages(rotate, useDefectMask, useDefectImage, useReference, wasteInfo);
            mini.ShowFullSize();            
        }

        /// <summary>
        /// The minimap gets the reference image and the zoom window gets the defect image, and both
        /// share the same mask source as overlay. The sources are kept in fields so that
        /// RotateImages can tell which images were in use.
        /// </summary>
        private void SetImages(bool rotate, bool useDefectMask, bool useDefectImage, bool useReference, WasteInfo wasteInfo = null)
        {
            referenceSource = GetBitmap(useReference, rotate, referenceImage);
            defectMaskSource = GetBitmap(useDefectMask, rotate, defectMaskImage);
            defectImageSource = GetBitmap(useDefectImage, rotate, defectImage);

            mini.Bitmap = referenceSource;
            mini.BitmapOverlay = defectMaskSource;
            mini.WasteInfo = wasteInfo;

            maxi.Bitmap = defectImageSource;
            maxi.BitmapOverlay = defectMaskSource;
            maxi.WasteInfo = wasteInfo;
        }

        private BitmapSource GetBitmap(bool inUse, bool rotate, nqDynamicWriteableBitmap bmp)
        {
            if (inUse == false)
            {
                return null;
            }

            if (rotate) // Needs to happen on each update to support reverse and fwd printing
            {
                return RotateBitmap(bmp.Source);
            }
            else
            {
                return bmp.Source;
            }
        }

        /// <summary>
        /// Wraps the source in a TransformedBitmap at the current shared angle; when the angle is
        /// 0, the result is an unrotated wrapper.
        /// </summary>
        private static BitmapSource RotateBitmap(BitmapSource source)
        {
            TransformedBitmap bitmap = new TransformedBitmap();
            bitmap.BeginInit();
            bitmap.Source = source;
            bitmap.Transform = new RotateTransform(rotateByDegrees);
            bitmap.EndInit();
            source = bitmap;

            return source;
        }

        internal void RotateImages()
        {
            // Only 0 becomes 180 and every other value becomes 0, so from the default the sequence
            // is 180, 0, 180.
            rotateByDegrees = (rotateByDegrees == 0) ? 180 : 0;
            
            // An image counts as in use only if its last source exists and has a nonzero width and
            // height, which derives again the flags that AssignDefectImage computed from the
            // buffers.
            bool useDefectMask = defectMaskSource?.PixelWidth > 0 && this.defectMaskSource?.PixelHeight > 0;
            bool useDefectImage = defectImageSource?.PixelWidth > 0 && this.defectImageSource?.PixelHeight > 0;
            bool useReference = referenceSource?.PixelWidth > 0 && this.referenceSource?.PixelHeight > 0;

            // Always passes rotate as true and rebuilds from the cached writeable bitmaps, not the
            // already rotated sources, so the angle is applied once and not stacked. No wasteInfo
            // is passed, so both views' WasteInfo becomes null.
            SetImages(true, useDefectMask, useDefectImage, useReference);
        }

        private void BitmapPaletteSetup()
        {
            List<Color> colors = new List<Color>(256);

            // Fills indices 0 to 254 with fully transparent colors, which leaves red at index 255
            // as the only opaque entry.
            colors.AddRange(Enumerable.Repeat(Color.FromArgb(0x00, 0x00, 0x00, 0x00), 255));
            colors.Add(Colors.Red);
            //The bitmap palette is basically what gives us the pop of colors that we want on the overlay.  255 colors of transparent and one of solid red means any blue abous stand out.
            defectOverlayBitmapPalette = new BitmapPalette(colors);
        }



        private BitmapSource referenceSource;
        private BitmapSource defectMaskSource;
        private BitmapSource defectImageSource;
    }
}
