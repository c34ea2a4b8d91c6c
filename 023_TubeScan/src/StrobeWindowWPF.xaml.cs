/*
 * Shows the live strobe camera image on a separate window, with a blinking indexed-colour defect
 * overlay, waste-lane markers and a web-registration bar. It can also swap the live view for a
 * static reference or min/max average image. ShowWPFImage is the per-frame entry point. It decides
 * through DefectDetectType whether a frame is drawn and how the defect layer behaves.
 * ShowImageFromBuffer then copies the cropped native buffers into reusable writeable bitmaps, and
 * LayoutImageComponents sizes the canvases and sets the GPU zoom and sharpen shaders. All image
 * paths share one StrobeWindowCropping instance: each path first sets its SourceSize, then reads
 * SourceRect, DestinationRect and Zoom from it.
 */
using AuxiliaryFunctions;
using AuxiliaryFunctions.Extensions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using NLog;
using HLSLShader;
using Native;
using Brilato.Core;
using TubeUtilities;
using TubeWpfControls;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using System.ComponentModel;
using JalbeNix.Utils;
using ImageUI.WpfControls;
using TubeContracts.Rollmap;
using Point = System.Windows.Point;
using Color = System.Windows.Media.Color;
using Brushes = System.Windows.Media.Brushes;
using Size = System.Windows.Size;
using Np = Brilato.Core.nqPresentation;
using TubeSystem.Objects.Orders;
using static Brilato.Core.GD;

namespace TubeScan
{
    public partial class StrobeWindowWPF : Window, IGPUShader, IDefectBookmarksPresenter
    {
        /// <summary>
        /// Shared static brushes for the border, the registration bar and the after-glow state, so
        /// per-frame updates allocate no new brushes.
        /// </summary>
        private static readonly SolidColorBrush greenSolidColorBrush = new SolidColorBrush(Colors.Green);
        private static readonly SolidColorBrush yellowSolidColorBrush = new SolidColorBrush(Colors.Yellow);
        private static readonly SolidColorBrush redSolidColorBrush = new SolidColorBrush(Colors.Red);
        private static NLog.Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Palette for the Indexed8 defect overlay, built by CreateDefectOverlayPalette before the
        /// first overlay bitmap is created.
        /// </summary>
        BitmapPalette defectOverlayBitmapBitmapPalette;
        
        private readonly int DPI_X;
        private readonly int DPI_Y;

        /// <summary>
        /// How a frame treats the defect layer: sdtNew draws a fresh overlay and restarts blinking,
        /// sdtLast keeps the previous overlay during after-glow, and sdtHide hides it.
        /// </summary>
        enum ShowDefectType { sdtNew, sdtLast, sdtHide };

        /// <summary>
        /// One zoom and one sharpen effect per image path. The zoom effect goes on the Image
        /// elements and the sharpen effect on their parent canvases, so sharpening runs on the
        /// already zoomed picture.
        /// </summary>
        HLSLShader.nqZoomShaderEffect       StrobeImageZoomShaderEffect;
        HLSLShader.nqSharpenShaderEffect    StrobeImageSharpenShaderEffect;

        HLSLShader.nqZoomShaderEffect       ReferenceImageZoomShaderEffect;
        HLSLShader.nqSharpenShaderEffect    ReferenceImageSharpenShaderEffect;

        /// <summary>
        /// Runs from the moment a defect is shown until the after-glow time expires; while it runs,
        /// the window border is red.
        /// </summary>
        Stopwatch afterGlowStopwatch;
        DispatcherTimer defectImageBlinkingDispatcherTimer;
        /// <summary>
        /// UTC time of the last blink toggle, compared against the on and off durations in the
        /// timer tick.
        /// </summary>
        DateTime defectImageBlinkingDispatcherTimerLastToggleTime;

        /// <summary>
        /// Reused across frames and only re-created or re-arranged when the visible size or pixel
        /// format changes.
        /// </summary>
        nqDynamicWriteableBitmap StrobeImageWritableBitmap;
        nqDynamicWriteableBitmap StrobeDefectImageWriteableBitmap;
        nqDynamicWriteableBitmap ReferenceImageWritableBitmap;

        BitmapImage logo;

        /// <summary>
        /// Set through a system-provider event; while true, ShowImageFromBuffer returns before
        /// touching any bitmap.
        /// </summary>
        bool suppressShowImageBuffer;

        private WasteInfo wasteInfo;

        /// <summary>
        /// Builds a 256-entry palette in which indexes 0 to 252 are fully transparent and only the
        /// top three indexes carry colour. Defect pixel values 253, 254 and 255 show the
        /// secondary-zone, matrix and highlight colours. When the zone-colour setting is off, all
        /// three are red.
        /// </summary>
        public void CreateDefectOverlayPalette()
        {
            var zoneProcessingSetting = GD.SystemSettings.ZoneProcessingConfiguration;
            var highlightColor = Colors.Red;
            var alternativeColor = highlightColor;
            var matrixColor = highlightColor;

            if (zoneProcessingSetting.ShowBlobsInZoneColorsAfterSelectionOfRollmapDefect)
            {
                matrixColor = zoneProcessingSetting.MatrixColorWpf;
                alternativeColor = zoneProcessingSetting.SecondaryZoneColorWpf;
            }

            // Capacity 256 together with 253 repeats plus three Adds gives exactly the 256 entries
            // an 8-bit indexed palette needs.
            var systemPalette = new List<Color>(256);
            systemPalette.AddRange(Enumerable.Repeat(Color.FromArgb(0, 0, 0, 0), 253));

            systemPalette.Add(alternativeColor);
            systemPalette.Add(matrixColor);
            systemPalette.Add(highlightColor);

            defectOverlayBitmapBitmapPalette = new BitmapPalette(systemPalette);
        }

        /// <summary>
        /// Field initializers such as cropping and m_DefectViewSettings run before this body, so
        /// the settings object is already available for the PropertyChanged subscription at the
        /// end.
        /// </summary>
        public StrobeWindowWPF()
        {
            logo = new BitmapImage();
            logo.BeginInit();
            logo.UriSource = new Uri(@"pack://application:,,,/ImageUI;Component/Resources/brilato logo background.png");
            logo.EndInit();

            DPI_X = JalbeNix.QLink.UI.DefectImageViewController.SystemParametersDpiX;
            DPI_Y = JalbeNix.QLink.UI.DefectImageViewController.SystemParametersDpiY;

            this.InitializeComponent();

            // The window starts at the secondary monitor rectangle. It only gets a border and
            // becomes resizable when a second monitor is reported.
            var rSecondary = nqPresentation.SecondaryMonitorRectangle;
            this.Left = rSecondary.Left;
            this.Top = rSecondary.Top;
            if ( nqPresentation.SecondMonitorAvailable )
            {
                WindowStyle = WindowStyle.SingleBorderWindow;
                ResizeMode = ResizeMode.CanResize;
            }

            CreateDefectOverlayPalette();

            StrobeImageZoomShaderEffect = nqZoomShaderEffect.Create();
            StrobeImageSharpenShaderEffect = nqSharpenShaderEffect.Create();

            ReferenceImageZoomShaderEffect = nqZoomShaderEffect.Create();
            ReferenceImageSharpenShaderEffect = nqSharpenShaderEffect.Create();

            // The live image and the defect overlay share one zoom effect instance, so both layers
            // always zoom and pan identically.
            StrobeImage.Effect = (Effect)StrobeImageZoomShaderEffect;
            StrobeDefectImage.Effect = (Effect)StrobeImageZoomShaderEffect;
            Canvas_StrobeImage.Effect = (Effect)StrobeImageSharpenShaderEffect;

            ReferenceImage.Effect = (Effect)ReferenceImageZoomShaderEffect;
            Canvas_ReferenceImage.Effect = (Effect)ReferenceImageSharpenShaderEffect;

            // Registers this instance globally so other components can reach the strobe window.
            GD.StrobeWindow             = this;

            afterGlowStopwatch = new Stopwatch();
            
            defectImageBlinkingDispatcherTimer = new DispatcherTimer();
            defectImageBlinkingDispatcherTimer.Interval = nqConst.StrobeWindowDefectImageBlinkingDispatcherTimerInterval;
            defectImageBlinkingDispatcherTimer.Tick += new EventHandler(defectImageBlinkingDispatcherTimer_Tick);
            
            // External zoom changes only trigger a relayout; the shaders then pick up the new
            // cropping values.
            GD.SystemProvider.StrobeWindowZoomChangedEvent  += new Brilato.Core.StrobeWindowZoomChangedEventHandler(SystemProvider_StrobeWindowZoomChangedEvent);
            GD.SystemProvider.StrobeWindowChangeSuppressShowImageBufferStateEvent  += new Brilato.Core.StrobeWindowChangeSuppressShowImageBufferStateEventHandler(SystemProvider_StrobeWindowChangeSuppressShowImageBufferStateEvent);

            if (m_DefectViewSettings is INotifyPropertyChanged)
            {
                ((INotifyPropertyChanged)m_DefectViewSettings).PropertyChanged += ((Invoker<object, PropertyChangedEventArgs>)new Action<object, PropertyChangedEventArgs>(DefectViewSettings_PropertyChanged)).As<PropertyChangedEventHandler>();
            }
        }

        private StrobeWindowCropping cropping = new StrobeWindowCropping();

        private IDefectViewEnhancementSettings m_DefectViewSettings = ServiceExtensions.Settings[SettingsType.DefectView] as IDefectViewEnhancementSettings;
        private AveragingSettings m_AveragingSettings = ServiceExtensions.Settings[SettingsType.AveragingSettings] as AveragingSettings;

        /// <summary>
        /// Looked up from the settings registry on every access instead of being cached like the
        /// two fields above.
        /// </summary>
        private IRollMapExtendedSettings m_RollMapSettings
        {
            get
            {
                return ServiceExtensions.Settings[SettingsType.RollMapExtended] as IRollMapExtendedSettings;
            }
        }

        /// <summary>
        /// Only a change of AutoDefectZoomEnabled reacts here, by putting back any zoom saved
        /// before an automatic defect zoom.
        /// </summary>
        private void DefectViewSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "AutoDefectZoomEnabled":
                {
                    RestoreZoom();
                    break;
                }
            }
        }

        private void SystemProvider_StrobeWindowChangeSuppressShowImageBufferStateEvent(bool doSuppress)
        {
            suppressShowImageBuffer = doSuppress;
        }

        private void SystemProvider_StrobeWindowZoomChangedEvent()
        {
            LayoutImageComponents(false);
        }

        /// <summary>
        /// Reads both flags from the extended rollmap settings; the cast result is used without a
        /// null check.
        /// </summary>
        public void SetBookmarksVisibility()
        {
            var setting = ServiceExtensions.Settings[SettingsType.RollMapExtended] as IRollMapExtendedSettings;
            SetBookmarksVisibility(setting.ShowBookmarksOnLiveViewScreen, setting.HideWebDisplacementIndicator);
        }

        /// <summary>
        /// A white background shows that bookmarks are displayed and gray shows they are hidden.
        /// The web-displacement marker is hidden independently of that.
        /// </summary>
        public void SetBookmarksVisibility(bool bookmarksVisibility, bool hideWebDisplacementIndicator)
        {
            Rectangle_WebMovementBackground.BookmarksVisibility = bookmarksVisibility;

            if (bookmarksVisibility)
            {
                Rectangle_WebMovementBackground.Background = Brushes.White;
            }
            else
            {
                Rectangle_WebMovementBackground.Background = Brushes.Gray;
            }

            if (hideWebDisplacementIndicator)
            {
                this.Rectangle_WebMovement.Visibility = Visibility.Hidden;
            }
            else
            {
                this.Rectangle_WebMovement.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Returns the window to its idle state: after-glow cleared, blinking stopped, border and
        /// registration bar green, both image sources removed.
        /// </summary>
        public void ResetLiveView()
        {
            afterGlowStopwatch.Reset();
            
            defectImageBlinkingDispatcherTimer.Stop();

            BorderBrush = greenSolidColorBrush;

            StrobeImage.Source = null;
            StrobeDefectImage.Source = null;
            Rectangle_WebMovement.Fill = greenSolidColorBrush;
            // Puts the registration marker back at a fixed 40-pixel inset on both sides.
            Rectangle_WebMovement.Margin = new Thickness(40, 0, 40, 0);
        }

        /// <summary>
        /// Per-frame entry point. When DefectDetectType returns false (frozen during after-glow),
        /// nothing is drawn, but the registration bar below is still updated.
        /// </summary>
        public void ShowWPFImage(ExclusiveNativeBuffer aLiveBuffer, ExclusiveNativeBuffer aDefectBuffer, bool showDefectBuffer,
            int registrationX, int registrationY,
            int aLeftBound, int aRightBound, int aTop, int aDefectTop, int aShowHeight, System.Windows.Media.PixelFormat aLiveImagePixelFormat, WasteInfo wasteInfo)
        {
            ShowDefectType iShowDefectType;

            if (DefectDetectType(showDefectBuffer, ref aDefectBuffer, out iShowDefectType))
            {
                // The uncropped size is set on the cropping object first. The visible size passed
                // on is the full size minus the part cropped away. For example, a full width of
                // 2000 with a SourceRect width of 800 passes a visible width of 800.
                var fullWidthWithoutCrop = aRightBound - aLeftBound;
                var fullHeightWithoutCrop = aShowHeight;

                cropping.SourceSize = new Size(fullWidthWithoutCrop, fullHeightWithoutCrop);

                try
                {
                    ShowImageFromBuffer(aLiveBuffer, aDefectBuffer, iShowDefectType, registrationX, registrationY,
                        aLeftBound, aTop, aDefectTop, aLiveImagePixelFormat,
                        (int) cropping.SourceRect.Left,
                        (int) cropping.SourceRect.Top,
                        (int) cropping.SourceRect.Height,
                        (int) (fullWidthWithoutCrop - (cropping.SourceSize.Width - cropping.SourceRect.Width)),
                        (int) (aShowHeight - (cropping.SourceSize.Height - cropping.SourceRect.Height)));

                    // The waste info is stored so later relayouts from LayoutImageComponent can
                    // redraw the markers without a new frame.
                    this.wasteInfo = wasteInfo;
                    ShowWasteOverlay(fullWidthWithoutCrop, cropping.SourceRect.Left, cropping.SourceRect.Top, cropping.Zoom);
                }
                catch (Exception) { }
            }

            DrawRegistrationBar(aRightBound);
        }

        /// <param name="usedPixelWidth">Total width of the rendered strobe image, without cropping.</param>
        /// <seealso cref="StrobeWindowCropping.SourceSize"/>
        public void ShowWasteOverlay(int usedPixelWidth, double cropLeft, double cropUpper, double zoom)
        {
            // Removes all earlier waste markers before drawing new ones; other canvas children are
            // left in place. Removal is only tried when the canvas holds more than one child.
            if (Canvas_StrobeDefectImage.Children.Count > 1)
            {
                for (int i = Canvas_StrobeDefectImage.Children.Count - 1; i >= 0; i--)
                {
                    if (Canvas_StrobeDefectImage.Children[i] is SelectionRectangle)
                    {
                        Canvas_StrobeDefectImage.Children.RemoveAt(i);
                    }
                }
            }

            // With no waste info or an empty mask, the old markers have already been removed and
            // no new ones are drawn.
            if (wasteInfo == null || wasteInfo.WasteMask == 0)
            {
                return;
            }

            // Crop offsets arrive in source pixels and are multiplied by the zoom to get canvas
            // units, matching the lane geometry scaled below.
            cropLeft *= zoom;
            cropUpper *= zoom;

            var fullWidth = usedPixelWidth * zoom;

            // The lane layout is rescaled to the zoomed full width so lane positions line up with
            // the displayed image.
            var scaledToWidthRepeatConfig = wasteInfo.RepeatConfig.ScaleToWidth(fullWidth);

            for (int i = 0; i < scaledToWidthRepeatConfig.LaneCount; i++)
            {
                // Bit i of WasteMask selects lane i. A mask of 0b101 marks lanes 0 and 2 and skips
                // lane 1.
                if ((wasteInfo.WasteMask & (1 << i)) == 0)
                    continue;

                var lane = scaledToWidthRepeatConfig.Lanes[i];

                var left = lane.Left;

                if (Settings.RotateLiveImage)
                {
                    // For a rotated live image the lane is mirrored horizontally. With a full
                    // width of 1000, Left 100 and Width 200, the marker starts at 700.
                    left = fullWidth - lane.Left - lane.Width;
                }

                left -= cropLeft;
                var width = lane.Width;

                // Each marker starts at the top of the repeat, shifted up by the zoomed crop, and
                // spans one scaled repeat height.
                var top = -cropUpper;

                var height = scaledToWidthRepeatConfig.RepeatHeight;

                SelectionRectangle rect = new SelectionRectangle { Visibility = Visibility.Visible,
                    Symbol = SelectionSymbol.Exclamationmark
                };
                rect.SetValue(Canvas.TopProperty, top);
                rect.SetValue(Canvas.LeftProperty, left);
                rect.Width = width;
                rect.Height = height;

                ///Keep scale at 1:1-scale 
                rect.LayoutTransform = Canvas_StrobeDefectImage?.LayoutTransform?.Inverse as Transform;

                Canvas_StrobeDefectImage.Children.Add(rect);
            }
        }

        public void StopAfterGlowStopwatch()
        {
            afterGlowStopwatch.Stop();
        }

        /// <summary>
        /// Decides the defect display mode and whether this frame may be drawn. A new defect
        /// restarts the after-glow stopwatch. Without a new defect, a running stopwatch either
        /// expires or keeps the last overlay (sdtLast). For sdtLast the defect buffer is set to
        /// null so the old overlay is not overwritten.
        /// </summary>
        private bool DefectDetectType(bool showDefectBuffer, ref ExclusiveNativeBuffer aDefectBuffer, out ShowDefectType iShowDefectType)
        {
            iShowDefectType = ShowDefectType.sdtHide;

            if (showDefectBuffer)
            {
                iShowDefectType = ShowDefectType.sdtNew;
                afterGlowStopwatch.Restart();
            }
            else if (afterGlowStopwatch.IsRunning)
            {
                // The after-glow ends only when the configured time has passed and no manual
                // defect confirmation is pending. While confirmation is pending, the last defect
                // stays up indefinitely.
                if ((afterGlowStopwatch.ElapsedMilliseconds > Brilato.Core.GD.Settings.DefectsAfterGlowTime)
                &&  !Brilato.Core.GD.Production.WaitForManualDefectConfirmation)
                {
                    // Reset stops the stopwatch, so the mode stays sdtHide and later frames go
                    // through the first branch again.
                    afterGlowStopwatch.Reset();
                }
                else
                {
                    iShowDefectType = ShowDefectType.sdtLast;
                    aDefectBuffer = null;
                }
            }

            // The frame is skipped only when freezing is enabled, the after-glow is still running
            // and no new defect came in. For example, with freezing on and an after-glow of 3000
            // ms, a frame 1200 ms after a defect returns false.
            return ((!Brilato.Core.GD.Settings.FreezeLiveViewDuringDefectsAfterGlowTime) || (!afterGlowStopwatch.IsRunning) || (iShowDefectType == ShowDefectType.sdtNew));
        }

        /// <summary>
        /// Moves and colours the web-movement marker by the current X registration, and paints the
        /// border red during after-glow.
        /// </summary>
        private void DrawRegistrationBar(int aRightBound)
        {
            BorderBrush = afterGlowStopwatch.IsRunning ? redSolidColorBrush : greenSolidColorBrush;
       
            // The bar width covers the image width plus the maximum travel on both sides. With
            // aRightBound 2000 and WebMovementXMax 100 this gives 2200 units. On a 440-pixel
            // background that is 0.2 pixels per unit, so RegX -50 places the marker at 50 × 0.2 =
            // 10 pixels.
            int PotentialRegMove = aRightBound + 2 * Brilato.Core.GD.Settings.WebMovementXMax;
            double mIntervallBreitePixel = Rectangle_WebMovementBackground.ActualWidth / PotentialRegMove;
            int mLeftMovement = Brilato.Core.GD.Settings.WebMovementXMax + Brilato.Core.GD.Production.RegistrationXY.RegX;

            Canvas.SetLeft(this.Rectangle_WebMovement, mIntervallBreitePixel * mLeftMovement);

            // The share of the allowed travel in use selects the colour: 0.75 or more is red, 0.5
            // or more is yellow, anything less is green. RegX 50 with a maximum of 100 gives 0.5,
            // which is yellow.
            double activeRegPercentage = Math.Abs(Brilato.Core.GD.Production.RegistrationXY.RegX) / (double)Brilato.Core.GD.Settings.WebMovementXMax;
            SolidColorBrush brush;

            if (activeRegPercentage >= 0.75)
            {
                brush = redSolidColorBrush;
            }
            else if (activeRegPercentage >= 0.5)
            {
                brush = yellowSolidColorBrush;
            }
            else
            {
                brush = greenSolidColorBrush;
            }

            this.Rectangle_WebMovement.Fill = brush;
        }

        /// <summary>
        /// Copies the cropped reference repeat from the reference native buffer into a new Bgr32
        /// bitmap.
        /// </summary>
        private void GenerateWriteableBitmapFromReferenceImage()
        {
            ExclusiveNativeBuffer nativeBuffer = GD.Memory.mReference;

            // The extra visible lines above and below the repeat are excluded. 1040 rows in use
            // with 20 extra lines gives 1000 usable rows.
            int usedRows        = nativeBuffer.RowsInUse - 2 * Brilato.Core.GD.Production.NumberOfVisibleExtraLinesBeforeAndAfterRepeat;
            int fullWidthWithoutCrop  = Settings.StripeWidthTotalNumberOfUsedPixels;
            int fullHeightWithoutCrop = usedRows;

            cropping.SourceSize = new Size(fullWidthWithoutCrop, fullHeightWithoutCrop);

            ReferenceImageWritableBitmap                = new nqDynamicWriteableBitmap(
                   Settings.StripeWidthTotalNumberOfUsedPixels - (int)(cropping.SourceSize.Width  - cropping.SourceRect.Width)
                 , usedRows - (int)(cropping.SourceSize.Height - cropping.SourceRect.Height)
                 , DPI_X, DPI_Y, PixelFormats.Bgr32);

            // The buffer is locked only for the copy. Reading starts below the leading extra
            // lines, further shifted by the crop top.
            nativeBuffer.Lock();
            int w = Settings.StripeWidthTotalNumberOfUsedPixels - (int)(cropping.SourceSize.Width - cropping.SourceRect.Width);
            nativeBuffer.WritePixels4Bpp(ref ReferenceImageWritableBitmap
                , (int) cropping.SourceRect.Left
                , Brilato.Core.GD.Production.NumberOfVisibleExtraLinesBeforeAndAfterRepeat
                    + (int) cropping.SourceRect.Top
                , w
                , usedRows - (int) (cropping.SourceSize.Height - cropping.SourceRect.Height)
                , 0);
            nativeBuffer.Unlock();
            // UsedPixelHeight is set after the copy; LayoutImageComponent treats a zero height as
            // an invalid layout.
            ReferenceImageWritableBitmap.UsedPixelHeight = usedRows - (int) (cropping.SourceSize.Height - cropping.SourceRect.Height);
        }

        /// <summary>
        /// Cuts the same cropped region used by GenerateWriteableBitmapFromReferenceImage out of
        /// the min/max average overlay, as a new 24bpp bitmap. Returns null when no overlay exists,
        /// and the caller must dispose the result.
        /// </summary>
        private System.Drawing.Bitmap CropAverageOverlay()
        {
            var source = TubeScanMain.Instance.AverageOverlay;
            if (source == null)
            {
                return null;
            }

            ExclusiveNativeBuffer nativeBuffer = GD.Memory.mReference;

            var usedRows = nativeBuffer.RowsInUse - 2 * Brilato.Core.GD.Production.NumberOfVisibleExtraLinesBeforeAndAfterRepeat;
            var fullWidthWithoutCrop = Settings.StripeWidthTotalNumberOfUsedPixels;
            var fullHeightWithoutCrop = usedRows;

            cropping.SourceSize = new Size(fullWidthWithoutCrop, fullHeightWithoutCrop);

            var width = Settings.StripeWidthTotalNumberOfUsedPixels - (int)(cropping.SourceSize.Width - cropping.SourceRect.Width);
            var rectangle = new Rectangle(
                (int) cropping.SourceRect.Left, 
                    Brilato.Core.GD.Production.NumberOfVisibleExtraLinesBeforeAndAfterRepeat + (int) cropping.SourceRect.Top,
                width,
                    usedRows - (int) (cropping.SourceSize.Height - cropping.SourceRect.Height));

            return source.Clone(rectangle, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
        }

        /// <summary>
        /// Prefers the average overlay when a min or max overlay is enabled and one can be
        /// produced; otherwise falls back to the raw reference buffer.
        /// </summary>
        public void ShowReferenceImageAsLiveImage()
        {
            if ((m_AveragingSettings.MinImageOverlay || m_AveragingSettings.MaxImageOverlay))
            {
                var image = CropAverageOverlay();
                if (image != null)
                {
                    // The bitmap is converted before disposal, so only the converted image source
                    // stays in use.
                    ShowStaticImage(image.ToBitmapSource());
                    image.Dispose();
                    return;
                }
            }
            GenerateWriteableBitmapFromReferenceImage();
            ShowStaticImage(ReferenceImageWritableBitmap.Source);
        }

        /// <summary>
        /// Shows the reference canvas in place of the live and defect canvases, then re-runs layout
        /// for the new content.
        /// </summary>
        private void ShowStaticImage(ImageSource source)
        {
            ReferenceImage.Source = source;
            Canvas_ReferenceImage.Visibility = Visibility.Visible;
            Canvas_StrobeImage.Visibility = Visibility.Hidden;
            Canvas_StrobeDefectImage.Visibility = Visibility.Hidden;
            LayoutImageComponents(false);
        }

        /// <summary>
        /// Reverses ShowStaticImage and releases the reference bitmap, so the next reference
        /// display builds a fresh one.
        /// </summary>
        public void HideReferenceImageOnLiveImage()
        {
            Canvas_ReferenceImage.Visibility = Visibility.Hidden;
            Canvas_StrobeImage.Visibility = Visibility.Visible;
            Canvas_StrobeDefectImage.Visibility = Visibility.Visible;
            this.ReferenceImageWritableBitmap = null;
            LayoutImageComponents(false);
        }

        /// <summary>
        /// Recomputes the on-screen placement and shader parameters for whichever view is active.
        /// Live-frame callers pass true so the layout can be disabled for them alone. Calls from
        /// other threads are forwarded synchronously to the UI thread.
        /// </summary>
        public void LayoutImageComponents(bool isLiveViewEvent)
        {
            if (isLiveViewEvent && GD.Production.DisableLiveImageLayout) { return; }

            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(() => LayoutImageComponents(isLiveViewEvent));
                return;
            }

            if (!GD.Production.ReplaceLiveViewByReferenceImage)
            {
                // The first call sets only the zoom shader, the second positions the canvas and
                // sets the sharpen shader, and the third sizes the defect canvas so it overlays
                // the live image.
                LayoutImageComponent(StrobeImageWritableBitmap, null, StrobeImageZoomShaderEffect, null);
                LayoutImageComponent(StrobeImageWritableBitmap, Canvas_StrobeImage, null, StrobeImageSharpenShaderEffect);

                LayoutImageComponent(StrobeDefectImageWriteableBitmap, Canvas_StrobeDefectImage, null, null);
            }
            else
            {
                if (GD.Production.ReplaceLiveViewByReferenceImage)
                {
                    // In reference mode the image source is rebuilt on every layout. The average
                    // overlay is used only when averaging is active, its creator is ready and a
                    // min or max overlay is enabled.
                    if (m_AveragingSettings.Active && AveragingMinMaxCreator.Instance.Ready &&
                        (m_AveragingSettings.MinImageOverlay || m_AveragingSettings.MaxImageOverlay))
                    {
                        var image = CropAverageOverlay();
                        if (image != null)
                        {
                            ReferenceImage.Source = image.ToBitmapSource();
                            image.Dispose();
                        }
                        else
                        {
                            GenerateWriteableBitmapFromReferenceImage();
                            ReferenceImage.Source = this.ReferenceImageWritableBitmap.Source;
                        }
                    }
                    else
                    {
                        GenerateWriteableBitmapFromReferenceImage();
                        ReferenceImage.Source = this.ReferenceImageWritableBitmap.Source;
                    }

                    LayoutImageComponent(ReferenceImageWritableBitmap, null, ReferenceImageZoomShaderEffect, null);
                    LayoutImageComponent(ReferenceImageWritableBitmap, Canvas_ReferenceImage, null, ReferenceImageSharpenShaderEffect);
                }
            }
        }
        /// <summary>
        /// Shared layout step for one image path; the element, zoom effect and sharpen effect are
        /// each optional. An image without a bitmap or with zero used size still gets its canvas
        /// positioned, but no waste markers and image sizes of 0.
        /// </summary>
        private void LayoutImageComponent(nqDynamicWriteableBitmap aWriteableBitmap, FrameworkElement aFrameworkElement, nqZoomShaderEffect aZoomShaderEffect, nqSharpenShaderEffect aSharpenShaderEffect)
        {
            bool imageLayoutValid   = aWriteableBitmap != null && aWriteableBitmap.UsedPixelWidth > 0 && aWriteableBitmap.UsedPixelHeight > 0;
            var  imageUsedPixelHeight = imageLayoutValid ? aWriteableBitmap.UsedPixelHeight : 0;
            int  imageSizeX = 0;
            int  imageSizeY = 0;
            
            if (imageLayoutValid)
            {
                imageSizeX = aWriteableBitmap.PixelWidth;
                imageSizeY = aWriteableBitmap.PixelHeight;
            }

            // The screen size handed to the cropping is the grid width and the height of its first
            // row only.
            cropping.UpdateScreen(new Size(MainGrid.ActualWidth, MainGrid.RowDefinitions[0].ActualHeight));

            var sourceSize      = cropping.SourceSize;

            // A source width of 0 means no frame or reference geometry has been set yet, so there
            // is nothing to lay out.
            if (sourceSize.Width == 0)
            {
                return;
            }

            var destinationRect = cropping.DestinationRect;

            if ( !destinationRect.IsValid() )
            {
                return;
            }

            if (aFrameworkElement != null)
            {
                // The element is placed by margin at the destination rectangle and sized to it.
                // Waste markers are redrawn because their screen positions depend on this layout.
                aFrameworkElement.Margin = new Thickness(destinationRect.Left, destinationRect.Top, 0, 0);
                aFrameworkElement.Width     = destinationRect.Width;
                aFrameworkElement.Height    = destinationRect.Height;

                if (imageLayoutValid)
                {
                    var sourceRect = cropping.SourceRect;
                    var size = cropping.SourceSize;

                    ShowWasteOverlay((int)size.Width, sourceRect.Left, sourceRect.Top, cropping.Zoom);
                }
            }

            if (aZoomShaderEffect != null)
            {
                aZoomShaderEffect.TextureSize2D = new Size( destinationRect.Width, destinationRect.Height);

                // Padding is the destination space beyond the bitmap size, clamped to zero. A
                // destination 1200 wide with a 1000-pixel image gives padding 200; an image wider
                // than the destination gives 0.
                double paddingX = Math.Max(destinationRect.Width - imageSizeX, 0);
                double paddingY = Math.Max(destinationRect.Height - imageSizeY, 0);

                aZoomShaderEffect.SetPaddings(0, 0, paddingX, paddingY);

                aZoomShaderEffect.Zoom = cropping.Zoom;

                double offsetXFactor = 0;
                double offsetYFactor = 0;

                if (imageLayoutValid)
                {
                    offsetXFactor = (destinationRect.Width - destinationRect.Width)
                                    * imageSizeX
                                    * Math.Min(destinationRect.Width / (double) imageSizeX, 1)
                                  / (destinationRect.Width * destinationRect.Width);

                    offsetYFactor = (destinationRect.Height - destinationRect.Height)
                                    * imageUsedPixelHeight
                                    * Math.Min(destinationRect.Height / (double) imageUsedPixelHeight, 1)
                                  / (destinationRect.Height * destinationRect.Height);
                }

                aZoomShaderEffect.OffsetX = cropping.ViewCenterX * offsetXFactor;
                aZoomShaderEffect.OffsetY = cropping.ViewCenterY * offsetYFactor;
            }

            if (aSharpenShaderEffect != null)
            {
                aSharpenShaderEffect.TextureSize2D = new Size( destinationRect.Width, destinationRect.Height);
                // Sharpen width grows linearly with zoom and amount with the square root of zoom.
                // At zoom 4, width is multiplied by 4 and amount by 2.
                aSharpenShaderEffect.Width = GD.Settings.SharpenVisualSetting.Width * cropping.Zoom;

                // Amount gets applied scale-dependent. This is a workaround.
                aSharpenShaderEffect.Amount = GD.Settings.SharpenVisualSetting.Amount * Math.Sqrt(cropping.Zoom);
            }
        }

        /// <summary>
        /// Copies the live buffer, and for sdtNew also the defect buffer, into the writeable
        /// bitmaps, then updates sources and blinking. Relayout runs only when a bitmap was created
        /// or resized, its used height changed, or reference mode is on.
        /// </summary>
        private void ShowImageFromBuffer(ExclusiveNativeBuffer aLiveBuffer, ExclusiveNativeBuffer aDefectBuffer, 
            ShowDefectType aShowDefect, int aRegistrationX, int aRegistrationY, int aLeft, int aTop, int aDefectTop, System.Windows.Media.PixelFormat aLiveImagePixelFormat, int aCropLeft, int aCropTop, int aCropHeight, int aVisibleWidth, int aVisibleHeight)
        {
            if (suppressShowImageBuffer) { return; }

            bool layoutHasChanged = false;
            
            if (StrobeImageWritableBitmap == null)
            {
                StrobeImageWritableBitmap            = new nqDynamicWriteableBitmap(aVisibleWidth, aVisibleHeight, DPI_X, DPI_Y, aLiveImagePixelFormat);

                layoutHasChanged = true;
            }
            else
            {
                // When the existing bitmap can keep its size within tolerance, it is cleared to
                // zero instead of re-created, so no pixels from the previous frame stay in the
                // unused part.
                if (StrobeImageWritableBitmap.ReArrangeWithTolerance(aVisibleWidth, aVisibleHeight, DPI_X, DPI_Y, aLiveImagePixelFormat))
                {
                    layoutHasChanged = true;
                }
                else
                {
                    StrobeImageWritableBitmap.FillWithZero();
                }
            }

            if (layoutHasChanged || GD.Production.ReplaceLiveViewByReferenceImage)
            {
                LayoutImageComponents(true);
            }
            
            aLiveBuffer.Lock();
            // The live source X adds the registration shift to the left bound and crop. The Y
            // registration is passed separately as the last argument.
            aLiveBuffer.WritePixels4Bpp(ref StrobeImageWritableBitmap, aLeft + aRegistrationX + aCropLeft, aTop + aCropTop, aVisibleWidth, aVisibleHeight, aRegistrationY);
            
            aLiveBuffer.Unlock();

            if ((aDefectBuffer != null) && (aShowDefect == ShowDefectType.sdtNew))
            {
                bool defectLayoutHasChanged = false;

                if (StrobeDefectImageWriteableBitmap == null)
                {
                    // The overlay bitmap takes its size from the live bitmap but uses Indexed8
                    // with the defect palette, so only the top three index values are visible.
                    StrobeDefectImageWriteableBitmap            = new nqDynamicWriteableBitmap(StrobeImageWritableBitmap, PixelFormats.Indexed8, defectOverlayBitmapBitmapPalette);

                    defectLayoutHasChanged = true;
                }
                else
                {
                    defectLayoutHasChanged = StrobeDefectImageWriteableBitmap.ReArrangeToSize(StrobeImageWritableBitmap, PixelFormats.Indexed8, defectOverlayBitmapBitmapPalette);
                }

                if (defectLayoutHasChanged)
                {
                    LayoutImageComponents(true);
                }
                
                aDefectBuffer.Lock();
                // The defect source X has no registration shift, unlike the live copy, and its
                // rows start at the separate defect top.
                aDefectBuffer.WritePixels1Bpp(ref StrobeDefectImageWriteableBitmap, aLeft + aCropLeft, aDefectTop + aCropTop, aVisibleWidth, aVisibleHeight, 0);
                aDefectBuffer.Unlock();
            }

            // Both bitmaps are kept at the same used height so the overlay stays aligned with the
            // live image.
            if (StrobeImageWritableBitmap.UsedPixelHeight != aVisibleHeight)
            {
                StrobeImageWritableBitmap.UsedPixelHeight       = aVisibleHeight;
                if (StrobeDefectImageWriteableBitmap != null)
                {
                    StrobeDefectImageWriteableBitmap.UsedPixelHeight = aVisibleHeight;
                }

                LayoutImageComponents(true);
            }

            StrobeImage.Source = StrobeImageWritableBitmap.Source;

            // sdtLast falls through both cases, leaving the previous overlay and its blinking
            // untouched.
            switch (aShowDefect)
            {
                case ShowDefectType.sdtNew:
                {
                    defectImageBlinkingDispatcherTimer.Stop();
                    StrobeDefectImage.Source = StrobeDefectImageWriteableBitmap.Source;
                    StrobeDefectImage.Visibility = Visibility.Visible;
                    // The toggle time is reset before the timer restarts, so each new defect
                    // starts with a full on phase.
                    defectImageBlinkingDispatcherTimerLastToggleTime = DateTime.UtcNow;
                    defectImageBlinkingDispatcherTimer.Start();

                    break;
                }
                case ShowDefectType.sdtHide:
                {
                    defectImageBlinkingDispatcherTimer.Stop();
                    StrobeDefectImage.Visibility = Visibility.Hidden;
                    // When the defect layer is hidden, any zoom applied for a defect is put back.
                    RestoreZoom();
                    break;
                }
            }
        }

        /// <summary>
        /// Toggles the overlay according to separate on and off durations measured from the last
        /// toggle. For example, with 500 ms on and 250 ms off, it stays visible for just over 500
        /// ms, then hidden for just over 250 ms, with precision limited by the timer interval.
        /// </summary>
        private void defectImageBlinkingDispatcherTimer_Tick(object sender, EventArgs e)
        {
            DateTime now = DateTime.UtcNow;
            
            double elapsedMilliseconds  = (now - defectImageBlinkingDispatcherTimerLastToggleTime).TotalMilliseconds;
            
            if (StrobeDefectImage.Visibility == Visibility.Visible)
            {
                if (elapsedMilliseconds > Brilato.Core.GD.Settings.DefectBlinkingOnTime)
                {
                    StrobeDefectImage.Visibility    = Visibility.Hidden;
                    defectImageBlinkingDispatcherTimerLastToggleTime = now;
                }
            }
            else
            {
                if (elapsedMilliseconds > Brilato.Core.GD.Settings.DefectBlinkingOffTime)
                {
                    StrobeDefectImage.Visibility    = Visibility.Visible;
                    defectImageBlinkingDispatcherTimerLastToggleTime = now;
                }
            }
        }
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ArrangeBackgroundImage(e.NewSize);

            LayoutImageComponents(false);
        }

        /// <summary>
        /// Tiles the logo across the window. The viewport is relative to the window size: a
        /// 200-pixel logo in a 1000-pixel window gives 0.2, which is five tiles across.
        /// </summary>
        private void ArrangeBackgroundImage(Size newSize)
        {
            var brush = new VisualBrush(new System.Windows.Controls.Image { Source = logo });
            brush.TileMode = TileMode.Tile;
            brush.Viewport = new System.Windows.Rect(0, 0, logo.Width / newSize.Width, logo.Height / newSize.Height);
            this.Background = brush;
        }

        /// <summary>
        /// Detaches the zoom and settings handlers registered in the constructor.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GD.SystemProvider.StrobeWindowZoomChangedEvent -= new Brilato.Core.StrobeWindowZoomChangedEventHandler(SystemProvider_StrobeWindowZoomChangedEvent);
            if (m_DefectViewSettings is INotifyPropertyChanged)
            {
                ((INotifyPropertyChanged)m_DefectViewSettings).PropertyChanged -= ((Invoker<object, PropertyChangedEventArgs>)new Action<object, PropertyChangedEventArgs>(DefectViewSettings_PropertyChanged)).As<PropertyChangedEventHandler>();
            }
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            // The background is set to white after SetBookmarksVisibility, so it ends white even
            // when bookmarks are hidden.
            SetBookmarksVisibility();
            Rectangle_WebMovementBackground.Background = Brushes.White;
        }

        public void NotifyUpdate(bool aReverseDirection, IDefectBookmarksData aDefectBookmarksData)
        {
            this.Rectangle_WebMovementBackground.NotifyUpdate(aReverseDirection, aDefectBookmarksData);
        }

        #region Zooming

        /// <summary>
        /// Copy of the zoom settings taken before the first defect zoom. It stays set until
        /// RestoreZoom writes it back, so repeated zooms keep the original values.
        /// </summary>
        private ZoomConfig zoomStore;

        /// <summary>
        /// Zooms onto a defect rectangle given in repeat coordinates. A null or empty rectangle, or
        /// no overlay bitmap yet, leaves the zoom unchanged.
        /// </summary>
        public void SetStrobeWindowZoom(Rectangle? r)
        {
            try
            {
                if (r.HasValue)
                {
                    if (!r.Value.IsEmpty && StrobeDefectImageWriteableBitmap != null)
                    {
                        if (Settings.RotateLiveImage)
                        {
                            // For a rotated image the rectangle is mirrored in both axes within
                            // the repeat. In a 1000×800 repeat, (100, 50, 200, 100) becomes (700,
                            // 650, 200, 100).
                            var rect = TubeScanMain.Instance.GetSingleRepeatRectangleFromReferenceImage();

                            r = new Rectangle(
                                rect.Width - r.Value.Left - r.Value.Width,
                                rect.Height - r.Value.Top - r.Value.Height,
                                r.Value.Width, r.Value.Height
                                );
                        }

                        if (zoomStore == null)
                        {
                            zoomStore = new ZoomConfig();
                            zoomStore.Assign(ServiceExtensions.Settings[SettingsType.Zoom]);
                        }

                        // Only the cropping is updated here; the new zoom reaches the screen at
                        // the next layout.
                        cropping.CalculateZoom(r.Value.ToWpfRectangle());
                    }
                }
            }
            catch (Exception e)
            {
                if (!r.HasValue) log.Error(e, "Failed to set zoom in strobe window!");
                else log.Error(e, $"Failed to set zoom in strobe window with r = {r.Value}!");
            }
        }

        /// <summary>
        /// Writes the saved zoom back to the zoom settings and clears the copy. It does nothing
        /// when no zoom was saved.
        /// </summary>
        public void RestoreZoom()
        {
            if (zoomStore != null)
            {
                (ServiceExtensions.Settings[SettingsType.Zoom] as IZoomConfig).Assign(zoomStore);
                zoomStore = null;
            }
        }

        #endregion
    }
}
