/*
 * Shows rendered PDF pages as an overlay on an undistorted camera reference image and lets the
 * user align, inspect and mask them in calibration, validation, review or mask mode. Documents are
 * loaded with the shared transformation settings and die cut, registered in the tree, given the
 * stored layer and separation choices for the current mode, and hooked so that document or page
 * changes re-render through UpdateOverlay. UpdateOverlay draws all page images into one overlay;
 * in mask mode it also builds a colored mask and replays recorded magic-wand and eraser clicks.
 * The overlay or mask is then merged with the reference image and shown in the viewing control.
 * The reference image should be set before merging can produce a view. Closing only hides the
 * window, so one instance is reused, and ShowDialog reports whether the user accepted.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using ImageUI.WpfControls;
using NLog;
using Brilato.Core;
using Brilato.Core.Converter;
using static Brilato.Core.GD;
using Brilato.Core.ImageProcessing;
using JalbeNix.PdfValidation.BitmapMerge;
using JalbeNix.PdfValidation.PdfHandling;
using JalbeNix.PdfValidation.PdfPageImageHandling;
using JalbeNix.PdfValidation.Resources;
using JalbeNix.PdfValidation.UI.ViewControl;
using JalbeNix.PdfValidation.Validation;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeContracts.Imaging;
using TubeWpfControls.Utilities;
using System.Windows.Controls;
using System.ComponentModel;
using TubeWpfControls;
using MessageBox = Brilato.Core.nqMessageBox;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;
using Size = System.Drawing.Size;
using Image = Brilato.Core.ImageProcessing.Image;
using Color = System.Drawing.Color;
using System.Reflection;
using JalbeNix.PdfValidation.UI.TreeView;
using ZoneType = TubeContracts.Enums.ZoneType;

namespace JalbeNix.PdfValidation.UI.Windows
{
    /// <summary>
    /// Interaction logic for ValidationWindow.xaml
    /// </summary>
    public partial class ValidationWindow
    {
        /// <summary>
        /// A recorded magic-wand or eraser click in overlay pixel coordinates, with the tool and
        /// zone active at that moment. CreateMask replays the whole list in order on every rebuild,
        /// so a later click paints over an earlier one. Image moves shift these points along with
        /// the content under them.
        /// </summary>
        private class FillPoint
        {
            public System.Drawing.Point Point;
            public MaskMode Mode;
            public ZoneType Zone;
        }

        /// <summary>
        /// Used in using blocks around slow work: the constructor shows the wait cursor and Dispose
        /// restores whatever override was active before, so nested instances unwind in order.
        /// </summary>
        private class WaitCursor : IDisposable
        {
            /// <summary>
            /// Win32 message range that covers the mouse messages, used to drain queued mouse input
            /// after busy work.
            /// </summary>
            private const uint WM_MOUSEFIRST = 0x0200;
            private const uint WM_MOUSELAST = 0x020D;
            private const uint PM_REMOVE = 1;

            /// <summary>
            /// The override cursor in effect before this instance took over, restored on Dispose.
            /// </summary>
            private Cursor _previousCursor;
            private bool _clearMouseEvents;

            /// <summary>
            /// With a null window handle, PeekMessage looks at messages for any window that belongs
            /// to the calling thread.
            /// </summary>
            [DllImport("user32.dll", EntryPoint = "PeekMessage")]
            private static extern int PeekMessage(out System.Windows.Forms.Message lpMsg, IntPtr window, uint wMsgFilterMin, uint wMsgFilterMax, uint wRemoveMsg);

            public WaitCursor(bool clearMouseEvents = false)
            {
                _previousCursor = Mouse.OverrideCursor;
                _clearMouseEvents = clearMouseEvents;
                Mouse.OverrideCursor = Cursors.Wait;
            }

            /// <summary>
            /// With clearMouseEvents set, every mouse message queued while the cursor was busy is
            /// removed, so clicks made during slow work are dropped rather than handled afterwards.
            /// The stretch buttons use this so repeated clicks do not pile up.
            /// </summary>
            public void Dispose()
            {
                Mouse.OverrideCursor = _previousCursor;

                if (_clearMouseEvents)
                {
                    System.Windows.Forms.Message message;
                    // PeekMessage returns zero once no message in the range is left, which ends
                    // the loop. The body is empty because removing the message is the whole job.
                    while (PeekMessage(out message, IntPtr.Zero, WM_MOUSEFIRST, WM_MOUSELAST, PM_REMOVE) != 0)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// None lets drags move images; MagicWand and Eraser, in Mask mode only, turn a mouse press
        /// into a fill point and suppress dragging.
        /// </summary>
        private enum MaskMode
        {
            None,
            MagicWand,
            Eraser,
        }

        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Starts as an empty delegate so buttonRef_Click can raise it without a null check.
        /// </summary>
        public event Action CalibrationImageRequested = delegate
        {
        };

        /// <summary>
        /// Its TransformationSettings object is passed to every PdfDocument created here and to the
        /// image container, and the stretch, flip, rotate and resolution code writes into it.
        /// </summary>
        public readonly LocationSettings OverlaySettings =
            new LocationSettings(0.111, 0, false, 1, 1, 0);

        /// <summary>
        /// Backs ColoredPdf; defaults to Binary and is read by CreateMask to choose how the
        /// rendered pages become a mask.
        /// </summary>
        public static readonly DependencyProperty ColoredPdfProperty = DependencyProperty.Register("ColoredPdf",
            typeof(PdfMaskColorMode), typeof(ValidationWindow), new PropertyMetadata(PdfMaskColorMode.Binary));

        /// <summary>
        /// File names that failed in AddFiles or LoadFile. The list grows across calls and is
        /// emptied only by Clear, so AddFiles also reports failures from earlier loads.
        /// </summary>
        List<string> brokenPdfFiles = new List<string>();
        /// <summary>
        /// Cleared whenever a page or document changes, because the mask content those clicks
        /// referred to may have changed.
        /// </summary>
        List<FillPoint> m_FillPoints = new List<FillPoint>();
        /// <summary>
        /// The image last picked by a drag start. The setter enables the scissor button only while
        /// an image is selected and leaves scissor mode once none is, because the crop code in
        /// OnStopDrag works relative to this image. The null check on the button skips this while
        /// the XAML controls are not yet present.
        /// </summary>
        PdfPageImageHandling.ImageContainerPdf LastDraggedImage
        {
            get { return lastDraggedImage; }
            set
            {
                lastDraggedImage = value;
                if (buttonScissors != null)
                {
                    buttonScissors.IsEnabled = lastDraggedImage != null;

                    if (!buttonScissors.IsEnabled)
                    {
                        ScissorMode = false;
                    }
                }
            }
        }

        /// <summary>
        /// When false, the merge hides the error markers. The blink timer flips it; drags, accept
        /// and any blink interval change force it back to true.
        /// </summary>
        private bool doShowErrors = true;
        DispatcherTimer blinkTimer = new DispatcherTimer();
        /// <summary>
        /// The most recent full overlay render. UpdateOverlay disposes it when it replaces it, and
        /// PdfReference hands out this same instance.
        /// </summary>
        private Image lastOverlay;
        /// <summary>
        /// Built only in Mask mode, in reference-image coordinates; PdfMask returns a distorted
        /// copy for callers.
        /// </summary>
        private Image pdfMask;
        /// <summary>
        /// The image under the pointer when a drag started. Null means a drag moves all images. It
        /// is cleared after the drop once the image has been docked.
        /// </summary>
        private PdfPageImageHandling.ImageContainerPdf draggedImage;
        private ValidationWindow.MaskMode m_maskMode = ValidationWindow.MaskMode.None;
        private PdfPageImageHandling.ImageContainerPdf lastDraggedImage;
        /// <summary>
        /// Remembered so the ValidationMode setter can restore the open and remove buttons after a
        /// mode hid them.
        /// </summary>
        bool openPdfButtonVisible = true;
        /// <summary>
        /// The undistorted reference before the rotation correction is applied.
        /// </summary>
        Bitmap m_referenceOriginal;
        /// <summary>
        /// Orientation flag passed to Undistort for the reference and reused in Distort for the
        /// mask, so both conversions use the same orientation.
        /// </summary>
        private bool m_rotated;

        public PdfMaskColorMode ColoredPdf
        {
            get { return (PdfMaskColorMode)GetValue(ColoredPdfProperty); }
            set { SetValue(ColoredPdfProperty, value); }
        }

        public Dictionary<ZoneType, Color> ZoneToColorMapping { get; set; } = new Dictionary<ZoneType, Color>();

        /// <summary>
        /// Null assignments are ignored. Otherwise the settings object is replaced and its values
        /// are pushed into the controls; control change handlers write values back into settings
        /// and re-render.
        /// </summary>
        public DifferenceMarkerSettings DifferenceMarkerSettings
        {
            get
            {
                return settings;
            }
            set
            {
                if (value == null)
                    return;

                settings = value;

                sliderOpacity.Value = SelectedOpacity;
                sliderTolerance.Value = settings.ColorTolerance;
                sliderTolerance.Minimum = settings.MinColorTolerance;
                sliderTolerance.Maximum = settings.MaxColorTolerance;
                sliderBrightness.Value = settings.LightTolerance;
                checkBoxIgnoreGaps.IsChecked = settings.IgnoreGaps;
                checkBoxOnWhite.IsChecked = settings.ErrorsOnWhite;
                colorPickerErrorMarker.SelectedColor = settings.ErrorColor.ToWpfColor();
                // Index 1 means grey comparison, matching comboBoxColorMode_SelectionChanged.
                comboBoxColorMode.SelectedIndex = settings.CompareGrey ? 1 : 0;

                toggleButtonInspection.IsChecked = settings.InspectionEnabled;
                EnableInspectionSettings(settings.InspectionEnabled);
            }
        }

        /// <summary>
        /// Mask mode keeps its own opacity in Opacity while the other modes share SelectedOpacity,
        /// so switching modes restores each slider position.
        /// </summary>
        private double SelectedOpacity
        {
            get { return mode == ValidationMode.Mask ? settings.Opacity : settings.SelectedOpacity; }
            set
            {
                if (mode == ValidationMode.Mask)
                {
                    settings.Opacity = value;
                }
                else
                {
                    settings.SelectedOpacity = value;
                }
            }
        }

        /// <summary>
        /// Index into the blink combo box: 0 disables blinking, 2, 3 and 4 select 500, 750 and 1000
        /// ms, and any other positive index uses 250 ms.
        /// </summary>
        public int BlinkTimerIndex
        {
            get
            {
                return comboBoxBlink.SelectedIndex;
            }
            set
            {
                comboBoxBlink.SelectedIndex = value;
            }
        }

        /// <summary>
        /// Replaced in the constructor by the merge context's defaults.
        /// </summary>
        private DifferenceMarkerSettings settings = new DifferenceMarkerSettings();
        /// <summary>
        /// Path of the current die cut; m_DieCutPdf is the loaded document that is attached to
        /// every page document.
        /// </summary>
        private string m_DieCut;
        private PdfDocument m_DieCutPdf;
        /// <summary>
        /// Per-mode layer and separation choices, captured on accept, saved and loaded with the
        /// job, and applied when documents are added or the mode crosses into or out of Mask.
        /// </summary>
        private DocumentStorage m_ValidationSeparationsAndLayers;
        private DocumentStorage m_MaskSeparationsAndLayers;
        public string PdfPath { get; set; }
        private readonly IDistortionService distortion;
        private PdfPageImageHandling.ImageContainerList images;
        private BitmapMergeContext bitmapMerge;
        private IUserIOConversionService conversionService;
        private ValidationMode mode;
        private bool accepted;
        /// <summary>
        /// When true, drags and moves act on all images instead of the one under the pointer.
        /// </summary>
        private bool labelGridLocked;
        /// <summary>
        /// While true, UpdateOverlay returns immediately; set around the loop in
        /// SetLayerAndSeparationVisibility so a single render follows all the documents.
        /// </summary>
        private bool dontUpdate;
        private bool fullScreen;
        /// <summary>
        /// Starts at Matrix, which is also the fallback in SelectToolZone.
        /// </summary>
        private TubeContracts.Enums.ZoneType currentZoneType = ZoneType.Matrix;

        /// <summary>
        /// Services are fetched by direct cast from the registry, so the distortion and conversion
        /// services must be registered before the window is created.
        /// </summary>
        public ValidationWindow()
        {
            DataContext = this;
            distortion = (IDistortionService)ServiceExtensions.Services[ServiceType.Distortion];
            conversionService = (IUserIOConversionService)ServiceExtensions.Services[ServiceType.UserIOConversion];
            conversionService.UserFormatChanged += OnUserFormatChanged;

            // The horizontal resolution is set before the image container is built from
            // OverlaySettings; Window_Activated refreshes it later if the distortion calibration
            // changes.
            OverlaySettings.TransformationSettings.ResolutionX = distortion.ResolutionInMillimeterPerPixel;
            images = new PdfPageImageHandling.ImageContainerList(OverlaySettings);

            bitmapMerge = new BitmapMergeContext();
            // settings is assigned before InitializeComponent because the value-changed handlers
            // wired in XAML read it if they fire while the XAML loads.
            settings = (DifferenceMarkerSettings)bitmapMerge.GetDefaults();

            // Keeps the window above the main application window.
            Topmost = true;

            InitializeComponent();

            // The viewing control reports mouse drags and the full-screen toggle back to this
            // window.
            pdfValidatingControl.Drag += OnDrag;
            pdfValidatingControl.StartDrag += OnStartDrag;
            pdfValidatingControl.StopDrag += OnStopDrag;
            pdfValidatingControl.ToggleSize += OnToggleFullScreen;

            blinkTimer.Tick += OnBlink;

            var store = ServiceExtensions.Services[ServiceType.Storage] as IStorageService;
            // Job load and save carry the per-mode layer and separation selections.
            store.JobLoad += OnArticleLoad;
            store.JobSave += OnArticleSave;

        }

        /// <summary>
        /// Captures the layer and separation state of the first document that has an enabled page
        /// with a copy count above zero. Only that one document is captured; null comes back when
        /// no page qualifies.
        /// </summary>
        private DocumentStorage GetCurrentSeparationsAndLayers()
        {     // find first document with visible layers or separations
            foreach (var doc in treeViewPDF.Documents)
            {
                foreach (var page in doc.Pages)
                {
                    if (page.Enabled && page.CopyCount > 0)
                        return new DocumentStorage(doc);
                }
            }

            return null;
        }

        /// <summary>
        /// Each selection is written under its own key with version 1, and only when one has been
        /// captured.
        /// </summary>
        private void OnArticleSave(IStorage obj)
        {
            if (m_MaskSeparationsAndLayers != null)
                obj.Save("MaskSeparationsAndLayers", 1, m_MaskSeparationsAndLayers);
            if (m_ValidationSeparationsAndLayers != null)
                obj.Save("ValidationSeparationsAndLayers", 1, m_ValidationSeparationsAndLayers);
        }

        /// <summary>
        /// Replaces both captures; they take effect for documents added later or on the next switch
        /// into or out of Mask mode.
        /// </summary>
        private void OnArticleLoad(IStorage obj)
        {
            m_MaskSeparationsAndLayers = obj.Load<DocumentStorage>("MaskSeparationsAndLayers", 1);
            m_ValidationSeparationsAndLayers = obj.Load<DocumentStorage>("ValidationSeparationsAndLayers", 1);
        }

        /// <summary>
        /// Full screen collapses the tree, its separator and the settings row. Leaving full screen
        /// restores the 290 and 10 pixel columns except in Calibration, where the tree stays hidden
        /// as the mode setter left it.
        /// </summary>
        private void OnToggleFullScreen()
        {
            fullScreen = !fullScreen;

            if (fullScreen)
            {
                TreeColumn.Width = new GridLength(0);
                SeparatorColumn.Width = new GridLength(0);
                SettingRow.Height = new GridLength(0);
            }
            else
            {
                if (mode != ValidationMode.Calibration)
                {
                    TreeColumn.Width = new GridLength(290);
                    SeparatorColumn.Width = new GridLength(10);
                }
                SettingRow.Height = GridLength.Auto;
            }
        }

        private void OnUserFormatChanged()
        {
            // The user unit change may be raised off the UI thread, so the combo box is rebuilt
            // through the dispatcher in the new unit.
            this.Dispatcher.Invoke(() => { FillDefectFilterComboBox(); });
        }

        public string[] BrokenPdfFiles
        {
            // Returns a copy, so callers cannot change the internal list.
            get { return brokenPdfFiles.ToArray(); }
        }

        public string[] PdfFiles
        {
            get { return treeViewPDF.Documents.Select(doc => doc.FileName).ToArray(); }
        }

        public string[] VisiblePdfFiles
        {
            // A HashSet removes duplicate names when a document has several rendered pages.
            get { return new HashSet<string>(images.Images.Select(img => img.Page.Document.FileName)).ToArray(); }
        }

        /// <summary>
        /// An empty or whitespace value removes the die cut. A new die cut is loaded first; only
        /// then is it attached to every document, the previous one disposed and the path stored. If
        /// loading throws, the message is shown, the path is left as it was and the previous die
        /// cut stays attached.
        /// </summary>
        public string DieCut
        {
            get { return m_DieCut; }
            set
            {
                try
                {
                    PdfDocument oldDocument = m_DieCutPdf;

                    if (!String.IsNullOrWhiteSpace(value))
                    {
                        using (new WaitCursor(false))
                        {
                            m_DieCutPdf = new PdfDocument(value, OverlaySettings.TransformationSettings);
                        }

                        // A transparent background lets the die cut lines sit on top of page
                        // content without hiding it.
                        m_DieCutPdf.BackgroundColor = Color.Transparent;
                    }
                    else
                    {
                        m_DieCutPdf = null;
                    }

                    foreach (PdfDocument document in treeViewPDF.Documents)
                    {
                        document.SetDieCut(m_DieCutPdf);
                    }
                    // The old die cut is disposed only after every document has been switched to
                    // the new one.
                    oldDocument?.Dispose();
                    m_DieCut = value;
                }
                catch (Exception e)
                {
                    MessageBox.Show(string.Format(Translations.MESSAGE_BAD_DIE_CUT, value, e.Message));
                    logger.Warn(e, "Couldn't load diecut {0} keep old one {1}", value, m_DieCut);
                }
            }
        }

        /// <summary>
        /// Disposes every loaded document, empties the tree, the broken-file list and the image
        /// container, and clears the die cut path, then renders. With no images CreateOverlay
        /// returns null, so the view shows no overlay.
        /// </summary>
        public void Clear()
        {
            foreach (var doc in treeViewPDF.Documents.Select(doc => doc))
            {
                doc.Dispose();
            }

            treeViewPDF.Items.Clear();
            brokenPdfFiles.Clear();
            images.Clear();
            m_DieCut = string.Empty;

            UpdateOverlay();
        }

        /// <summary>
        /// A null array counts as success. Each file is loaded on its own: a failure is shown,
        /// recorded in brokenPdfFiles and logged, and the loop continues. A single render follows
        /// all files. The result is false if brokenPdfFiles holds any entry, including ones from
        /// earlier calls.
        /// </summary>
        public bool AddFiles(string[] fileNames)
        {
            if (fileNames == null)
                return true;

            // A progress window without an OK button; its message is updated for each file and it
            // is closed after the loop.
            var wait = new TubeWpfControls.Utilities.InteractionWindow("")
            {
                OkBtn = false
            };

            foreach (var fileName in fileNames)
            {
                try
                {
                    using (new WaitCursor(false))
                    {
                        wait.Message = string.Format(Translations.MESSAGE_LOADING_PDF, fileName);
                        wait.Show();
                        var pdfDocument = new PdfDocument(fileName, OverlaySettings.TransformationSettings);
                        pdfDocument.SetDieCut(m_DieCutPdf);

                        AddDocument(pdfDocument);
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show(string.Format(Translations.MESSAGE_BAD_PDF, fileName, e.Message));
                    brokenPdfFiles.Add(fileName);
                    logger.Warn(e, "Error loading file {0}", fileName);
                }
            }

            UpdateOverlay();
            wait.Close();

            return brokenPdfFiles.Count == 0;
        }

        /// <summary>
        /// Mask mode applies the mask selection with unknown layers disabled, Validation applies
        /// the validation selection with unknown layers enabled, and Calibration and Review apply
        /// nothing. The direct OnDocumentChanged call renders the new document's images straight
        /// away.
        /// </summary>
        private void AddDocument(PdfDocument document)
        {
            treeViewPDF.AddDocument(document);
            if (mode == ValidationMode.Mask)
            {
                m_MaskSeparationsAndLayers?.Apply(document, StorageApplicationType.UnknownDisabled);
            }
            else if (mode == ValidationMode.Validation)
            {
                m_ValidationSeparationsAndLayers?.Apply(document, StorageApplicationType.UnknownEnabled);
            }

            document.DocumentChanged += OnDocumentChanged;
            document.PageChanged += OnPageChanged;
            OnDocumentChanged(document);
        }

        /// <summary>
        /// The selection is cleared first because the selected image may belong to this document.
        /// Handlers are removed before disposal so the disposed document no longer calls into this
        /// window.
        /// </summary>
        private void RemoveDocument(PdfDocument document)
        {
            LastDraggedImage = null;

            document.DocumentChanged -= OnDocumentChanged;
            document.PageChanged -= OnPageChanged;

            images.RemoveDocument(document);
            treeViewPDF.RemoveDocument(document);
            document.Dispose();
        }

        /// <summary>
        /// Page selection changes what is rendered, so recorded mask clicks and the image selection
        /// are dropped before re-rendering.
        /// </summary>
        private void OnPageChanged(PdfDocument arg1, PdfPage arg2)
        {
            using (new WaitCursor(false))
            {
                m_FillPoints.Clear();
                LastDraggedImage = null;
                UpdateOverlay();
            }
        }

        /// <summary>
        /// Re-renders this document's page images against the current reference image, then redraws
        /// everything.
        /// </summary>
        private void OnDocumentChanged(PdfDocument obj)
        {
            using (new WaitCursor(false))
            {
                m_FillPoints.Clear();
                images.UpdateDocument(obj, bitmapMerge.ReferenceImage);
                UpdateOverlay();
            }
        }

        /// <summary>
        /// Three cases: in scissor mode the crop rectangle starts at the pointer with zero size; in
        /// Mask mode with a wand or eraser the press becomes a fill point and no drag follows;
        /// otherwise the image under the pointer is picked for dragging.
        /// </summary>
        private void OnStartDrag(Point pt)
        {
            if (ScissorMode)
            {
                m_CropPoint = pt;
                m_CropDelta = new System.Windows.Vector();
                SetRect(m_CropPoint, m_CropDelta);
                pdfValidatingControl.cropRectangle.Visibility = Visibility.Visible;
            }
            else
            {
                if (mode == ValidationMode.Mask)
                {
                    switch (m_maskMode)
                    {
                        case MaskMode.MagicWand:
                        case MaskMode.Eraser:
                            using (new WaitCursor(false))
                            {
                                m_FillPoints.Add(new FillPoint()
                                {
                                    Point = pt.ToGdiPoint(),
                                    Mode = m_maskMode,
                                    Zone = MagicWandZoneType
                                });
                                UpdateOverlay();
                            }
                            return;
                    }
                }

                // A locked grid leaves draggedImage null so the whole layout moves as one.
                draggedImage = labelGridLocked ? null : images.GetImageFromPoint(pt.ToGdiPoint());
                LastDraggedImage = draggedImage;
            }
        }
        /// <summary>
        /// While the crop rectangle is visible a drag grows it from the start point by the
        /// accumulated movement. Mask tools ignore drags. Otherwise the images move; when the move
        /// rounds to at least one pixel, blinking stops, errors are shown and the view re-renders.
        /// OnStopDrag restarts the timer.
        /// </summary>
        private void OnDrag(System.Windows.Vector move)
        {
            if (pdfValidatingControl.cropRectangle.Visibility == Visibility.Visible)
            {
                m_CropDelta.X += move.X;
                m_CropDelta.Y += move.Y;
                SetRect(m_CropPoint, m_CropDelta);
            }
            else
            {
                if (mode == ValidationMode.Mask)
                {
                    switch (m_maskMode)
                    {
                        case MaskMode.MagicWand:
                        case MaskMode.Eraser:
                            return;
                    }
                }

                if (MoveImage_new(move))
                {
                    blinkTimer.IsEnabled = false;
                    doShowErrors = true;
                    UpdateOverlay();
                }
            } 
        }

        /// <summary>
        /// Rect built from a point and a vector spans both corners, so dragging up or left still
        /// gives a positive size: start (100, 50) with delta (-30, 20) gives left 70, top 50, width
        /// 30, height 20.
        /// </summary>
        private Rect SetRect(Point pt, System.Windows.Vector delta)
        {
            var rect = new Rect(pt, delta);
            this.pdfValidatingControl.cropRectangle.SetValue(Canvas.LeftProperty, rect.Left);
            this.pdfValidatingControl.cropRectangle.SetValue(Canvas.TopProperty, rect.Top);
            this.pdfValidatingControl.cropRectangle.Width = rect.Width;
            this.pdfValidatingControl.cropRectangle.Height = rect.Height;
            return rect;
        }

        /// <summary>
        /// On a crop drag the final rectangle is hidden and stored on the selected image's document
        /// as its label rectangle. Otherwise the last move is applied, a dragged image is docked
        /// against the reference, blinking is restarted and the view re-renders.
        /// </summary>
        private void OnStopDrag(System.Windows.Vector move)
        {
            if (pdfValidatingControl.cropRectangle.Visibility == Visibility.Visible)
            {
                m_CropDelta.X += move.X;
                m_CropDelta.Y += move.Y;
                var rect = SetRect(m_CropPoint, m_CropDelta);
                var oldPoint = rect.Location;

                pdfValidatingControl.cropRectangle.Visibility = Visibility.Hidden;

                // Shifting by the negated absolute offset turns window coordinates into
                // coordinates relative to the selected image.
                var wpfPoint = LastDraggedImage.AbsoluteOffset.ToWpfPoint().ToVector();
                wpfPoint.Negate();
                rect.Offset(wpfPoint);

                var doc = LastDraggedImage.Page.Document;
                doc.labelDeltaPX = new System.Drawing.Point((int)(oldPoint.X - LastDraggedImage.AbsoluteOffset.X), (int)(oldPoint.Y - LastDraggedImage.AbsoluteOffset.Y));

                // Worked case: image at absolute offset (200, 100) and a crop from (250, 130) of
                // 40 by 20 gives (50, 30, 40, 20). If a label rectangle at (10, 5) already exists,
                // the new one is shifted by that origin to (60, 35, 40, 20).
                if (doc.LabelRectPX.IsAreaEmpty())
                {
                    doc.LabelRectPX = rect.ToGdiRectangle();
                }
                else
                {
                    rect.Offset(doc.LabelRectPX.X, doc.LabelRectPX.Y);
                    doc.LabelRectPX = rect.ToGdiRectangle();
                }
                doc.labelDeltaPX = new System.Drawing.Point();
            }
            else
            {
                if (mode == ValidationMode.Mask)
                {
                    switch (m_maskMode)
                    {
                        case MaskMode.MagicWand:
                        case MaskMode.Eraser:
                            return;
                    }
                }

                MoveImage(move);
                if (draggedImage != null)
                {
                    // Applies the docking correction the image computes against the reference,
                    // then ends the drag.
                    MoveImage(draggedImage.GetDockImageVector(bitmapMerge.ReferenceImage));
                    draggedImage = null;
                }

                SetBlinkTimerInterval();
                UpdateOverlay();
            }
        }

        /// <summary>
        /// The vertical resolution is the physical repeat height divided by the pixel rows, for
        /// example 300 mm over 3000 rows gives 0.1 mm per pixel. The image is undistorted, rotated
        /// by the configured pixel shift, becomes the merge reference and is shown before the
        /// overlay is rebuilt on it.
        /// </summary>
        public void SetReferenceImageUndistort(Bitmap orig, double imageHeightMM, bool rotated)
        {
            using (new WaitCursor(false))
            {
                OverlaySettings.TransformationSettings.ResolutionY = imageHeightMM / orig.Height;

                m_rotated = rotated;
                m_referenceOriginal = distortion.Undistort(orig, rotated, true);

                var bmp = RotateImage(m_referenceOriginal, OverlaySettings.TransformationSettings.ReferenceRotationPixels);
                bitmapMerge.ReferenceImage = new Image(bmp, "temp");

                pdfValidatingControl.Source = bitmapMerge.MergeResult.Writeable;
                UpdateOverlay();
            }
        }

        /// <summary>
        /// Converts a vertical shift across the image width into degrees: 10 pixels over a width of
        /// 1000 gives atan(0.01), about 0.573 degrees.
        /// </summary>
        private double PixelsToAngle(int imageWidth, double rotationPixels)
        {
            return 180.0 * System.Math.Atan(rotationPixels / imageWidth) / System.Math.PI;
        }

        /// <summary>
        /// Returns the input itself when there is no shift or no bitmap. Otherwise it draws onto a
        /// new bitmap of the same size, rotated about the centre, with white filling the corners
        /// the rotation uncovers.
        /// </summary>
        private Bitmap RotateImage(Bitmap bmp, double pixels)
        {
            if (pixels == 0 || bmp == null)
                return bmp;

            var angle = PixelsToAngle(bmp.Width, pixels);

            var yaw = new Bitmap(bmp.Width, bmp.Height);
            using (Graphics g = Graphics.FromImage(yaw))
            {
                g.Clear(Color.White);

                g.TranslateTransform(bmp.Width / 2, bmp.Height / 2);
                g.RotateTransform((float)angle);
                g.TranslateTransform(-bmp.Width / 2, -bmp.Height / 2);

                g.DrawImage(bmp, new System.Drawing.Point(0, 0));
            }

            return yaw;
        }

        /// <summary>
        /// Builds a new distorted image on every call, so each read of PdfMask yields a fresh
        /// image; null while no mask exists.
        /// </summary>
        private Image GetPdfMaskDistorted()
        {
            if (pdfMask == null)
                return null;

            return new Image(distortion.Distort(pdfMask.Bitmap, m_rotated, false), "temp");
        }

        /// <summary>
        /// The getter reports the button's actual visibility, which modes such as Review can
        /// change; the setter also stores the choice the mode setter restores from.
        /// </summary>
        public bool OpenPdfButtonVisible
        {
            get { return buttonPdf.Visibility == Visibility.Visible; }
            set
            {
                if (value)
                {
                    openPdfButtonVisible = true;
                    buttonPdf.Visibility = Visibility.Visible;
                }
                else
                {
                    openPdfButtonVisible = false;
                    buttonPdf.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// A clone of the merge result taken when validation is accepted; a validation cancel sets
        /// it back to null.
        /// </summary>
        public IImage ValidatedView { get { return validatedView; } }

        // aligned camera image
        public Image CameraReference { get { return bitmapMerge?.ReferenceImage; } }

        // the created pdf reference
        public Image PdfReference { get { return lastOverlay; } }

        // aligned mask
        public Image PdfMask { get { return GetPdfMaskDistorted(); } }

        /// <summary>
        /// The setter updates the tool zone and checks the matching toggle. Checking a toggle
        /// raises its Checked handler, which sets this property again and re-renders; that second
        /// pass finds the toggle already checked, so no further event follows.
        /// </summary>
        public ZoneType CurrentZoneType
        {
            get
            {
                return currentZoneType;
            }
            set
            {
                currentZoneType = value;

                SelectToolZone(currentZoneType);

                switch (currentZoneType)
                {
                    case ZoneType.Mask:
                        toggleButtonMask.IsChecked = true;
                        break;
                    case ZoneType.Matrix:
                        toggleButtonMatrix.IsChecked = true;
                        break;
                    case ZoneType.Secondary:
                        toggleButtonSecondary.IsChecked = true;
                        break;
                }
            }
        }

        /// <summary>
        /// The zone stamped into new magic-wand fill points; set by SelectToolZone.
        /// </summary>
        public ZoneType MagicWandZoneType { get; set; }

        /// <summary>
        /// Resets the window, shows the raw image, then replaces it with the undistorted reference
        /// at the configured repeat height and loads the calibration overlay PDF embedded in this
        /// assembly. The resolution is refreshed before undistorting so ResolutionY is paired with
        /// the current X resolution.
        /// </summary>
        public void ValidateCalibration(Bitmap orig, bool rotated)
        {
            Clear();
            buttonRef.IsEnabled = true;
            buttonAccept.IsEnabled = false;
            bitmapMerge.ReferenceImage = new Image(orig, "temp");
            pdfValidatingControl.Source = bitmapMerge.MergeResult.Writeable;
            buttonAccept.IsEnabled = true;
            OverlaySettings.TransformationSettings.ResolutionX = distortion.ResolutionInMillimeterPerPixel;
            SetReferenceImageUndistort(orig, Settings.PhysicalRepeatHeight_mm, rotated);

            // The name must match the embedded resource exactly; GetManifestResourceStream returns
            // null when it does not.
            Stream pdfStrm = Assembly.GetExecutingAssembly()
                .GetManifestResourceStream("JalbeNix.PdfValidation.Resources.CalibrationOverlay.pdf");

            using (new WaitCursor(false))
            {
               
                AddDocument(new PdfDocument(pdfStrm, "Calibration Overlay", OverlaySettings.TransformationSettings));
            }
        }

        /// <summary>
        /// True only when the mode crosses between Mask and a non-mask mode, using the enum order
        /// in which every mode up to Review is non-mask. Review to Mask gives true, Validation to
        /// Review false, Mask to Calibration true.
        /// </summary>
        private static bool HasMaskModeChanged(ValidationMode old, ValidationMode @new)
        {
            if (old == @new)
                return false;

            if (old <= ValidationMode.Review) // old is Calibration or Validation or Review
                return @new == ValidationMode.Mask;

            if (old == ValidationMode.Mask)
                return @new != ValidationMode.Mask;

            return false; // can't happen, old doesn't exist
        }

        /// <summary>
        /// Mask panels are hidden first and shown again only for Mask. The crossing test runs
        /// before mode is overwritten. Values not named in the switch fall to default and are
        /// turned into Validation.
        /// </summary>
        public ValidationMode ValidationMode
        {
            get { return mode; }
            set
            {
                panelMask.Visibility = Visibility.Collapsed;
                groupBoxMaskSelection.Visibility = Visibility.Collapsed;
                groupBoxMaskColorModeSelection.Visibility = Visibility.Collapsed;

                var changedMaskMode = HasMaskModeChanged(mode, value);
                mode = value;
                switch (mode)
                {
                    case ValidationMode.Calibration:
                        pdfValidatingControl.Locked = false;
                        pdfValidatingControl.LockingButtonIsEnabled = true;
                        buttonRef.Visibility = Visibility.Visible;
                        buttonPdf.Visibility = Visibility.Collapsed;
                        buttonRemovePdf.Visibility = Visibility.Collapsed;
                        buttonCancel.Visibility = Visibility.Collapsed;
                        buttonAccept.Visibility = Visibility.Visible;
                        treeViewPDF.Visibility = Visibility.Collapsed;
                        groupBoxTransformations.IsEnabled = true;
                        EnableTransformationButtons(false);
                        SeparatorColumn.Width = new GridLength(0);
                        TreeColumn.Width = new GridLength(0);
                        labelCaption.Content = Translations.CALIBRATION_VALIDATION_MODE;
                        panelInspectionSettings.Visibility = Visibility.Visible;
                        panelTolerance.Visibility = Visibility.Visible;
                        break;
                    case ValidationMode.Validation:
                    case ValidationMode.Review:
                    case ValidationMode.Mask:
                    default:
                        // Only Review and Mask are kept as given; anything else in this branch
                        // becomes Validation.
                        if (mode != ValidationMode.Review && mode != ValidationMode.Mask)
                        {
                            mode = ValidationMode.Validation;
                        }

                        pdfValidatingControl.Locked = false;
                        pdfValidatingControl.LockingButtonIsEnabled = true;
                        buttonRef.Visibility = Visibility.Collapsed;

                        if (openPdfButtonVisible)
                        {
                            buttonPdf.Visibility = Visibility.Visible;
                            buttonRemovePdf.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            buttonPdf.Visibility = Visibility.Collapsed;
                            buttonRemovePdf.Visibility = Visibility.Collapsed;
                        }

                        buttonCancel.Visibility = Visibility.Visible;
                        // Accept makes sense only once at least one page image exists.
                        buttonAccept.IsEnabled = images.Images.Length != 0;
                        treeViewPDF.IsEnabled = true;
                        treeViewPDF.Visibility = Visibility.Visible;
                        treeViewPDF.IsReadOnly = false;
                        groupBoxTransformations.IsEnabled = true;
                        EnableTransformationButtons(true);

                        labelCaption.Content = Translations.VALIDATION_MODE;
                        panelInspectionSettings.Visibility = Visibility.Visible;
                        panelTolerance.Visibility = Visibility.Visible;

                        if (mode == ValidationMode.Mask)
                        {
                            labelCaption.Content = Translations.MASK_MODE;
                            panelInspectionSettings.Visibility = Visibility.Collapsed;
                            panelTolerance.Visibility = Visibility.Collapsed;
                            panelMask.Visibility = Visibility.Visible;
                            buttonAccept.Visibility = Visibility.Visible;
                            // The errors-on-white option is switched off whenever Mask mode is
                            // entered.
                            checkBoxOnWhite.IsChecked = false;
                        }
                        else if(mode == ValidationMode.Review)
                        {
                            buttonAccept.Visibility = Visibility.Collapsed;
                            buttonPdf.Visibility = Visibility.Collapsed;
                            buttonRemovePdf.Visibility = Visibility.Collapsed;
                            labelCaption.Content = Translations.REVIEW_MODE;
                        }
                        else if (mode == ValidationMode.Validation)
                        {
                            buttonAccept.Visibility = Visibility.Visible;
                        }

                        // Stored layer choices are reapplied only when crossing the mask boundary.
                        // The Calibration branch does not reach this call.
                        if (changedMaskMode)
                        {
                            SetLayerAndSeparationVisibility();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Applies the current mode's stored choices to every document. A null storage leaves the
        /// documents as they are. Updates are suppressed during the loop and one render follows.
        /// </summary>
        private void SetLayerAndSeparationVisibility()
        {
            dontUpdate = true;
            DocumentStorage storage = mode == ValidationMode.Mask ? m_MaskSeparationsAndLayers : m_ValidationSeparationsAndLayers;
            foreach (var document in treeViewPDF.Documents)
            {
                storage?.Apply(document, mode == ValidationMode.Mask ? StorageApplicationType.UnknownDisabled : StorageApplicationType.UnknownEnabled);
            }
            dontUpdate = false;
            UpdateOverlay();
        }

        private void EnableTransformationButtons(bool enabled)
        {
            buttonStretch.IsEnabled = enabled;
            buttonFlip.IsEnabled = enabled;
            buttonRotate.IsEnabled = enabled;
        }

        /// <summary>
        /// Returns null with an empty intersection when the target size is empty or no page images
        /// exist. Otherwise it refreshes every document against the reference, draws all images
        /// into a new image and returns it together with the area the images cover.
        /// </summary>
        Image CreateOverlay(Size size, out System.Drawing.Rectangle intersection)
        {
            if (size.IsEmpty || images.Images.Length == 0)
            {
                intersection = default(System.Drawing.Rectangle);
                return null;
            }

            foreach (var doc in treeViewPDF.Documents)
            {
                images.UpdateDocument(doc, bitmapMerge.ReferenceImage);
            }

            // Gaps are always ignored in Mask mode, whatever the setting says.
            bool ignoreGaps = settings.IgnoreGaps || mode == ValidationMode.Mask;
            Image overlay = new Image(size.Width, size.Height, false, "overlay", !ignoreGaps, true);

            // A failed draw still returns the partly drawn overlay; the flag and message tell the
            // user that some selected pages are missing.
            ErrorDuringRendering = !images.DrawTo(overlay.Bitmap, ignoreGaps, out intersection);

            if (ErrorDuringRendering)
            {
                MessageBox.Show(Translations.VALIDATION_RENDERING_ERROR);
                logger.Warn("Error occurred during pdf rendering. Not all selected pages are visible!");
            }

            return overlay;
        }
        /// <summary>
        /// Reflects the last completed draw; it is left unchanged when CreateOverlay returns early.
        /// </summary>
        public bool ErrorDuringRendering = false;

        /// <summary>
        /// Central render: places the anchor marker on the selected image, draws a new overlay, in
        /// Mask mode builds the mask, swaps both in after the new ones exist, merges with the
        /// reference when the merge context allows it, refreshes Accept and redraws the control.
        /// </summary>
        void UpdateOverlay()
        {
            if (dontUpdate)
                return;

            if (LastDraggedImage == null)
            {
                pdfValidatingControl.AnchorPointVisible = false;
            }
            else
            {
                // The marker sits at the selected image's absolute offset plus its own anchor
                // point.
                pdfValidatingControl.AnchorPoint = new Point(LastDraggedImage.AbsoluteOffset.X + LastDraggedImage.AnchorPoint.X, LastDraggedImage.AbsoluteOffset.Y + LastDraggedImage.AnchorPoint.Y);
                pdfValidatingControl.AnchorPointVisible = true;
            }

            System.Drawing.Rectangle intersection;
            var newOverlay = CreateOverlay(bitmapMerge.Size, out intersection);

            if (mode == ValidationMode.Mask)
            {
                var newMask = CreateMask(newOverlay);
                pdfMask?.Dispose();
                pdfMask = newMask;
                if (newMask != null)
                {
                    // The mask covers the full image, so the merge uses its whole area instead of
                    // the drawn intersection.
                    intersection = new System.Drawing.Rectangle(0, 0, newMask.Width, newMask.Height);
                }
            }

            lastOverlay?.Dispose();
            lastOverlay = newOverlay;

            if (bitmapMerge != null && bitmapMerge.CanMerge)
            {
                var forMerge = newOverlay;
                // In Mask mode the mask is merged instead of the overlay; if no mask could be
                // built, the overlay is used, which is null when nothing was drawn.
                if (mode == ValidationMode.Mask && pdfMask != null)
                {
                    forMerge = pdfMask;
                }
                pdfValidatingControl.Source = bitmapMerge.Merge(forMerge, intersection, settings, doShowErrors, mode == ValidationMode.Mask)
                    .Writeable;
            }

            if (mode == ValidationMode.Validation || mode == ValidationMode.Mask)
                if (buttonAccept != null)
                    buttonAccept.IsEnabled = images.Images.Length != 0;

            pdfValidatingControl.Redraw();
        }

        /// <summary>
        /// Builds colorImage as the flood-fill source and grayImage as the colored mask that is
        /// returned. ZoneType quantizes the render to the zone colors plus white. Binary and the
        /// other mode first convert to grey, then paint grey 0 in the current zone's color and 255
        /// as transparent. ZoneToColorMapping must contain every zone used, or the lookup throws.
        /// </summary>
        private Image CreateMask(Image pdfComposite)
        {
            if (pdfComposite == null)
                return null;

            Image colorImage;
            Image grayImage;

            if (ColoredPdf == PdfMaskColorMode.ZoneType)
            {
                var quantizer = new ColorDither();
                quantizer.AddColors(ZoneToColorMapping.Values);
                quantizer.AddColor(Color.White);

                quantizer.Roi = new System.Drawing.Rectangle(0, 0, pdfComposite.Width, pdfComposite.Height);
                colorImage = pdfComposite.RunImageTask(quantizer, "mask", pdfComposite.Width, pdfComposite.Height, false, false).ResultImage;

                // In ZoneType mode the source and the result start from the same quantized image.
                grayImage = (Image)colorImage.Clone();
            }
            else if (ColoredPdf == PdfMaskColorMode.Binary)
            {
                colorImage = pdfComposite.ToGray(ImageTask.ColorToGrayConversionMode.Original, false);

                var colorizer = new GrayToColor()
                {
                    ColorsToSet = new List<Color>() { ZoneToColorMapping[CurrentZoneType], Color.Transparent },
                    GrayValuesToCheck = new List<byte>() { 0, 255 }
                };

                colorizer.Roi = new System.Drawing.Rectangle(0, 0, pdfComposite.Width, pdfComposite.Height);
                grayImage = colorImage.RunImageTask(colorizer, "mask", pdfComposite.Width, pdfComposite.Height, false, false).ResultImage;
            }
            else
            {
                colorImage = pdfComposite.ToGray(new ColorToGrayConversion
                {
                    Mode = ImageTask.ColorToGrayConversionMode.Original,
                    Background = 0,
                    Foreground = 255,
                    TargetIsColorImage = false,         // do not convert to color
                });

                var colorizer = new GrayToColor()
                {
                    ColorsToSet = new List<Color>() { ZoneToColorMapping[CurrentZoneType], Color.Transparent },
                    GrayValuesToCheck = new List<byte>() { 0, 255 }
                };

                colorizer.Roi = new System.Drawing.Rectangle(0, 0, pdfComposite.Width, pdfComposite.Height);
                grayImage = colorImage.RunImageTask(colorizer, "mask", pdfComposite.Width, pdfComposite.Height, false, false).ResultImage;
            }

            // A scratch buffer shared by all flood fills; it is locked only while a fill runs and
            // released when the loop ends.
            using (var buffer = new Native.ExclusiveNativeBuffer(0, pdfComposite.Width / 4 + 1, pdfComposite.Height, false))
            {
                foreach (var point in m_FillPoints)
                {
                    // Points outside the image, for example after moving an image off the edge,
                    // are skipped without a message.
                    if (point.Point.X >= 0 && point.Point.Y >= 0 && point.Point.X < pdfComposite.Width && point.Point.Y < pdfComposite.Height)
                    {
                        var history = new FloodFillWithHistory()
                        {
                            Seed = point.Point,
                            Threshold = 0,
                            HandleTransparencyAsBackground = true,
                            ExpansionSize = SystemSettings.ZoneProcessingConfiguration.MagicWandToolSettings.ExpansionSizeInPixel,
                            FillingHoleSize = SystemSettings.ZoneProcessingConfiguration.MagicWandToolSettings.FillingHoleSizeInPixel,
                        };

                        buffer.Lock();
                        history.PostProcessingBuffer = buffer.MemoryPtr;
                        // The flood fill reads the source image from the seed and returns a mask
                        // of the filled region.
                        var filled = colorImage.RunImageTask(history, "mask", pdfComposite.Width, pdfComposite.Height, true, false).ResultImage;
                        buffer.Unlock();

                        var applyColor = new ColorFillMask();
                        var data = filled.Lock();
                        applyColor.MaskImagePtr = data.Scan0;
                        applyColor.MaskStride = data.Stride;
                        // The magic wand paints the clicked zone's color; the eraser paints fully
                        // transparent pixels, which clears the mask there.
                        if (point.Mode == MaskMode.MagicWand)
                        {
                            applyColor.FillColor = ZoneToColorMapping[point.Zone];
                        }
                        else // ValidationWindow.MaskMode.Eraser
                        {
                            applyColor.FillColor = Color.FromArgb(0, Color.White);
                        }

                        // The filled mask's pixels stay locked while the color is applied to the
                        // result, then the mask is released and disposed.
                        grayImage.RunImageTask(applyColor, "final", pdfComposite.Width, pdfComposite.Height, false, true);
                        filled.Unlock(data);
                        filled.Dispose();
                    }
                }
            }

            // The caller owns the returned image; UpdateOverlay disposes the previous mask when it
            // replaces it.
            colorImage.Dispose();
            return grayImage;
        }

        private void sliderOpacity_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SelectedOpacity = sliderOpacity.Value;

            // The label shows the opacity as a percentage, so 0.35 reads 35%.
            var val = System.Math.Round(SelectedOpacity * 100);
            labelOpacity.Content = $"{Translations.OPACITY} [{val}%]";
            UpdateOverlay();

        }

        private void sliderTolerance_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            settings.ColorTolerance = sliderTolerance.Value;
            // The label shows the tolerance times 100, rounded, so 0.123 reads 12.
            var val = System.Math.Round(settings.ColorTolerance * 100);
            labelTolerance.Content = $"{Translations.COLOR_TOLERANCE} [{val}]";
            UpdateOverlay();
        }

        /// <summary>
        /// Resets the flag before showing, so closing without accepting returns false.
        /// </summary>
        public bool ShowDialog()
        {
            accepted = false;
            base.ShowDialog();
            return accepted;
        }

        /// <summary>
        /// Picks up a distortion resolution that changed while the window was inactive, leaves
        /// scissor mode, hides the tool popups, and rebuilds the defect filter list in the current
        /// unit.
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {
            if (OverlaySettings.TransformationSettings.ResolutionX != distortion.ResolutionInMillimeterPerPixel)
            {
                OverlaySettings.TransformationSettings.ResolutionX = distortion.ResolutionInMillimeterPerPixel;
            }

            ScissorMode = false;

            groupBoxMove.Visibility = Visibility.Hidden;
            groupBoxStretch.Visibility = Visibility.Hidden;
            groupBoxEnhancedSettings.Visibility = Visibility.Hidden;
            if (mode == ValidationMode.Validation || mode == ValidationMode.Mask)
                if (buttonAccept != null)
                    buttonAccept.IsEnabled = images.Images.Length != 0;
            FillDefectFilterComboBox();
        }

        /// <summary>
        /// Lists "0" followed by the pixel sizes 3, 5, 7 and 9 converted to millimetres and then to
        /// the user unit, five entries in all. The selection is restored from the stored erosion
        /// size.
        /// </summary>
        private void FillDefectFilterComboBox()
        {
            // Clearing the items drops the selection, which can raise SelectionChanged with index
            // -1; that handler ignores it.
            comboBoxDefectFilter.Items.Clear();
            comboBoxDefectFilter.Items.Add(new Label { Content = "0" });
            for (int i = 3; i < 11; i += 2)
            {
                comboBoxDefectFilter.Items.Add(new Label
                { Content = conversionService.MMToUser(Converter<DistortionPixelToMillimeterConverter, int, double>.Instance.Convert(i), "{0:0.##}") });
            }

            int selectedIndex = Converter<PixelToSelectedIndexConverter, int, int>.Instance.Convert(settings.ErosionSizeInPixel);
            comboBoxDefectFilter.SelectedIndex = selectedIndex;
            labelDefectFilter.Content = string.Format(Translations.DEFECT_FILTER, conversionService.UserUnitMM);
        }

        /// <summary>
        /// Closing is turned into hiding so the same window, its documents and its event
        /// subscriptions stay alive for the next use.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }

        private void comboBoxColorMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 1 is grey comparison; any other index compares color.
            settings.CompareGrey = (comboBoxColorMode.SelectedIndex == 1);
            UpdateOverlay();
        }

        private void checkBoxIgnoreGaps_Checked(object sender, RoutedEventArgs e)
        {
            settings.IgnoreGaps = checkBoxIgnoreGaps.IsChecked.Value;
            UpdateOverlay();
        }

        private void checkBoxOnWhite_Checked(object sender, RoutedEventArgs e)
        {
            settings.ErrorsOnWhite = checkBoxOnWhite.IsChecked.Value;
            sliderOpacity.Value = SelectedOpacity;
            UpdateOverlay();
        }

        /// <summary>
        /// Blinking only toggles the error markers while the window is visible and not in Mask
        /// mode.
        /// </summary>
        private void OnBlink(object sender, EventArgs e)
        {
            if (IsVisible && mode != ValidationMode.Mask)
            {
                doShowErrors = !doShowErrors;
                UpdateOverlay();
            }
        }

        private void colorPickerErrorMarker_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<global::System.Nullable<global::System.Windows.Media.Color>> e)
        {
            var color = colorPickerErrorMarker.SelectedColor.Value;
            // Copies the WPF color into a drawing color, keeping its alpha.
            settings.ErrorColor = Color.FromArgb(color.A, color.R, color.G, color.B);
            UpdateOverlay();
        }

        private void comboBoxDefectFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int sel = comboBoxDefectFilter.SelectedIndex;

            // -1 appears while the list is being rebuilt; ignoring it keeps the stored erosion
            // size.
            if (sel == -1)
                return;

            // Maps the list position back to an erosion size in pixels.
            int erosion = (int)Converter<PixelToSelectedIndexConverter, int, int>.Instance.ConvertBack(sel);
            settings.ErosionSizeInPixel = erosion;

            UpdateOverlay();
        }

        private void buttonRef_Click(object sender, RoutedEventArgs e)
        {
            // Stays disabled until the requested image arrives through ValidateCalibration, which
            // enables it again.
            buttonRef.IsEnabled = false;
            CalibrationImageRequested();
        }

        private void buttonAccept_Click(object sender, RoutedEventArgs e)
        {
            // In Calibration, Accept only resets and hides; accepted stays false.
            if (ValidationMode == ValidationMode.Calibration)
            {
                Clear();
                Hide();
                return;
            }

            if (ValidationMode == ValidationMode.Validation && !distortion.Calibrated)
            {
                // Trim removes the trailing blank lines when the distortion service gives no
                // reasons.
                MessageBox.Show((Translations.VALIDATION_NOT_POSSIBLE_CALIBRATION + Environment.NewLine +
                                Environment.NewLine + distortion.NotCalibratedReasons).Trim());
                return;
            }

            if (ValidationMode == ValidationMode.Validation)
            {
                // Errors are forced visible and re-rendered so the stored view never catches a
                // blink phase with markers hidden.
                doShowErrors = true;
                UpdateOverlay();

                validatedView = bitmapMerge.MergeResult.Clone();

                m_ValidationSeparationsAndLayers = GetCurrentSeparationsAndLayers();
            }
            else if (ValidationMode == ValidationMode.Mask)
            {
                m_MaskSeparationsAndLayers = GetCurrentSeparationsAndLayers();
            }

            // Review never gets here, because its Accept button is hidden.
            accepted = true;
            DialogResult = true;
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            if (ValidationMode == ValidationMode.Calibration)
            {
                Clear();
                Hide();
                return;
            }

            // In Review the cancel button ends the dialog as accepted.
            if (ValidationMode == ValidationMode.Review)
            {
                accepted = true;
                DialogResult = true;
                return;
            }

            accepted = false;
            DialogResult = false;
            if (ValidationMode == ValidationMode.Validation)
            {
                // A cancelled validation drops any previously captured validated view.
                validatedView = null;
            }
        }

        /// <summary>
        /// When the comparison settings allow it, the file is found through a barcode lookup
        /// window; otherwise a file dialog opens in the last used folder if it still exists. The
        /// extension check ignores case.
        /// </summary>
        private void buttonPDF_Click(object sender, RoutedEventArgs e)
        {
            var settingsService = ServiceExtensions.Services[ServiceType.Settings] as ISettingsService;
            var option = settingsService[SettingsType.PdfComparison] as IPdfComparisonConfiguration;
            if (option.CanLoadFromBarcode)
            {
                var barcodeSearchWindow = new LoadFromBarcodeWindow();
                var result = barcodeSearchWindow.ShowDialog();

                if (result.Value)
                {
                    LoadFile(barcodeSearchWindow.ResolvedFileName);
                }
            }
            else
            {
                using (System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog())
                {
                    var path = this.PdfPath;
                    if (!String.IsNullOrEmpty(path) && Directory.Exists(path))
                    {
                        dialog.InitialDirectory = path;
                    }

                    dialog.Filter = "Pdf files (*.pdf)|*.pdf";
                    dialog.FilterIndex = 0;

                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && dialog.FileName.ToLower().EndsWith(".pdf"))
                    {
                        var window = new InteractionWindow(String.Format(Translations.MESSAGE_LOADING_PDF, dialog.FileName)) { OkBtn = false };
                        window.Show();
                        LoadFile(dialog.FileName);
                        window.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Remembers the folder for the next dialog. A document with the same file name is removed
        /// before the new one is added, so reloading replaces it. AddDocument triggers the render.
        /// Failures are logged, recorded as broken and shown.
        /// </summary>
        private void LoadFile(string filename)
        {
            try
            {
                PdfPath = Path.GetDirectoryName(filename);

                using (new WaitCursor(false))
                {
                    var doc = new PdfDocument(filename, OverlaySettings.TransformationSettings);
                    doc.SetDieCut(m_DieCutPdf);

                    var oldDoc = treeViewPDF.GetDocument(doc.FileName);
                    if (oldDoc != null)
                        RemoveDocument(oldDoc);
                    AddDocument(doc);
                }
            }
            catch (Exception ex)
            {
                logger.Info(ex, "Error loading PDF {0}", filename);
                brokenPdfFiles.Add(filename);
                MessageBox.Show("Error loading file " + filename + ": " + ex.Message);
            }
        }

        private void buttonRemovePDF_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing when no document is selected in the tree.
            PdfDocument doc = treeViewPDF.SelectedDocument;

            if (doc != null)
            {
                RemoveDocument(doc);
                UpdateOverlay();
            }
        }

        private void gridMain_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HideMenues();
        }

        private void GridTools_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HideMenues();
        }

        private void treeViewPDF_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HideMenues();
        }

        /// <summary>
        /// Clicks on the main grid, the tool grid or the tree close the settings and mask popups.
        /// </summary>
        private void HideMenues()
        {
            var visible = Visibility.Collapsed;
            groupBoxEnhancedSettings.Visibility = visible;
            groupBoxMaskColorModeSelection.Visibility = visible;
            groupBoxMaskSelection.Visibility = visible;
        }

        private void groupBoxEnhancedSettings_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the click handled keeps it from bubbling to the grid handler that would
            // close this popup.
            e.Handled = true;
        }

        private void buttonMinusV_Click(object sender, RoutedEventArgs e)
        {
            // Queued mouse clicks are discarded afterwards so fast repeated clicks on the stretch
            // buttons do not queue up more slow work.
            using (new WaitCursor(true))
            {
                OverlaySettings.TransformationSettings.VerticalStretch = GetVStretchValue(false);
            }
        }

        private void buttonPlusV_Click(object sender, RoutedEventArgs e)
        {
            using (new WaitCursor(true))
            {
                OverlaySettings.TransformationSettings.VerticalStretch = GetVStretchValue(true);
            }
        }

        private void buttonPlusH_Click(object sender, RoutedEventArgs e)
        {
            using (new WaitCursor(true))
            {
                OverlaySettings.TransformationSettings.HorizontalStretch = GetHStretchValue(true);
            }
        }

        private void buttonMinusH_Click(object sender, RoutedEventArgs e)
        {
            using (new WaitCursor(true))
            {
                OverlaySettings.TransformationSettings.HorizontalStretch = GetHStretchValue(false);
            }
        }

        private void buttonStretchReset_Click(object sender, RoutedEventArgs e)
        {
            // A stretch of 1 in both directions means no stretching.
            using (new WaitCursor(true))
            {
                OverlaySettings.TransformationSettings.HorizontalStretch = 1;
                OverlaySettings.TransformationSettings.VerticalStretch = 1;
            }
        }

        /// <summary>
        /// Adds or removes one screen pixel, which is 1/zoom image pixels, to the stretched height
        /// of the smaller of the visible height and the tallest image. Height 1000, stretch 1.0 and
        /// zoom 2 give (1000 + 0.5) / 1000 = 1.0005.
        /// </summary>
        double GetVStretchValue(bool ZoomIn)
        {
            double zoom = pdfValidatingControl.Zoom.Y;
            double imageHeight = Math.Min(pdfValidatingControl.VisibleSize.Height, images.MaxDimensions.Height);
            return (imageHeight * OverlaySettings.TransformationSettings.VerticalStretch + (ZoomIn ? 1 / zoom : -1 / zoom)) / imageHeight;
        }

        /// <summary>
        /// Same as the vertical case, using the visible width, the widest image and the horizontal
        /// zoom.
        /// </summary>
        double GetHStretchValue(bool ZoomIn)
        {
            double zoom = pdfValidatingControl.Zoom.X;
            double imageWidth = Math.Min(pdfValidatingControl.VisibleSize.Width, images.MaxDimensions.Width);
            var ret = (imageWidth * OverlaySettings.TransformationSettings.HorizontalStretch + (ZoomIn ? 1 / zoom : -1 / zoom)) / imageWidth;

            return ret;
        }

        /// <summary>
        /// The arrow buttons move by one image pixel in the given direction and re-render.
        /// </summary>
        private void buttonUp_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MoveImage(0, -1);
            UpdateOverlay();
        }

        private void buttonDown_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MoveImage(0, 1);
            UpdateOverlay();
        }

        private void buttonRight_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MoveImage(1, 0);
            UpdateOverlay();
        }

        private void buttonLeft_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MoveImage(-1, 0);
            UpdateOverlay();
        }

        /// <summary>
        /// A selected image gets the merge size as its target and its offset reset; with no
        /// selection all images are centred in the merge area.
        /// </summary>
        private void buttonMoveReset_Click(object sender, MouseButtonEventArgs e)
        {
            if (bitmapMerge != null)
            {
                if (LastDraggedImage != null)
                {
                    LastDraggedImage.TargetSize = bitmapMerge.Size;
                    LastDraggedImage.RelativeOffset = new System.Drawing.Point();
                }
                else
                {
                    images.CenterAll(bitmapMerge.Size);
                }
            }

            UpdateOverlay();
        }

        private void MoveImage(int deltaX, int deltaY)
        {
            MoveImage(new System.Windows.Vector(deltaX, deltaY));
        }

        /// <summary>
        /// Without a dragged image, or with the grid locked, all images move and every fill point
        /// moves with them. Otherwise only fill points inside the dragged image's current area
        /// move, which is why they are shifted before the image itself moves. With exactly one
        /// image its offset is copied into OverlaySettings.
        /// </summary>
        private void MoveImage(System.Windows.Vector move)
        {
            var point = move.ToGdiPoint();
            if (draggedImage == null || labelGridLocked)
            {
                images.MoveAllOffsets(point.X, point.Y);
                OffsetFillPoints(point);
            }
            else
            {
                 OffsetFillPoints(draggedImage.DestRect, point);
                 draggedImage.MoveOffset(point.X, point.Y);
            }

            if (images.Images.Count() == 1)
            {
                OverlaySettings.RelativeOffset = images.Images[0].RelativeOffset;
            }
        }

        /// <summary>
        /// Same movement as MoveImage, and it also reports whether the move rounded to at least one
        /// pixel, so OnDrag skips re-rendering for smaller moves.
        /// </summary>
        private bool MoveImage_new(System.Windows.Vector move)
        {
            var point = move.ToGdiPoint();
            if (draggedImage == null || labelGridLocked)
            {
                images.MoveAllOffsets(point.X, point.Y);
                OffsetFillPoints(point);
            }
            else
            {
                OffsetFillPoints(draggedImage.DestRect, point);
                draggedImage.MoveOffset(point.X, point.Y);
            }

            if (images.Images.Count() == 1)
            {
                OverlaySettings.RelativeOffset = images.Images[0].RelativeOffset;
            }

            if (point.X != 0 || point.Y != 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// FillPoint is a class, so the list entries are updated in place.
        /// </summary>
        private void OffsetFillPoints(System.Drawing.Point move)
        {
            foreach (var point in m_FillPoints)
            {
                point.Point = new System.Drawing.Point(point.Point.X + move.X, point.Point.Y + move.Y);
            }
        }

        private void OffsetFillPoints(System.Drawing.Rectangle area, System.Drawing.Point move)
        {
            foreach (var point in m_FillPoints)
            {
                if (area.Contains(point.Point))
                {
                    point.Point = new System.Drawing.Point(point.Point.X + move.X, point.Point.Y + move.Y);
                }
            }
        }

        private void buttonFlip_Click(object sender, RoutedEventArgs e)
        {
            // Each click toggles the horizontal flip.
            OverlaySettings.TransformationSettings.Flipped = !OverlaySettings.TransformationSettings.Flipped;
        }

        private void buttonRotate_Click(object sender, RoutedEventArgs e)
        {
            // Each click adds 90 degrees to the rotation.
            OverlaySettings.TransformationSettings.Rotation += 90;
        }

        /// <summary>
        /// The move and stretch groups toggle between Visible and Hidden; Window_Activated hides
        /// them again.
        /// </summary>
        private void buttonMove_Click(object sender, RoutedEventArgs e)
        {
            if (groupBoxMove.Visibility == Visibility.Visible)
            {
                groupBoxMove.Visibility = Visibility.Hidden;
            }
            else
            {
                groupBoxMove.Visibility = Visibility.Visible;
            }
        }

        private void buttonStretch_Click(object sender, RoutedEventArgs e)
        {
            if (groupBoxStretch.Visibility == Visibility.Visible)
            {
                groupBoxStretch.Visibility = Visibility.Hidden;
            }
            else
            {
                groupBoxStretch.Visibility = Visibility.Visible;
            }
        }

        private void buttonSettings_Click(object sender, RoutedEventArgs e)
        {
            // Opening the settings popup closes the mask color mode popup.
            if (groupBoxEnhancedSettings.Visibility == Visibility.Visible)
            {
                groupBoxEnhancedSettings.Visibility = Visibility.Collapsed;
            }
            else
            {
                groupBoxEnhancedSettings.Visibility = Visibility.Visible;
            }

            groupBoxMaskColorModeSelection.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Turning inspection on enables its controls, stores the flag and re-renders.
        /// </summary>
        private void toggleButtonInspection_Checked(object sender, RoutedEventArgs e)
        {
            EnableInspectionSettings(true);
            DifferenceMarkerSettings.InspectionEnabled = true;
            UpdateOverlay();            
        }

        private void EnableInspectionSettings(bool enabled)
        {
            sliderTolerance.IsEnabled = enabled;
            sliderBrightness.IsEnabled = enabled;
            checkBoxIgnoreGaps.IsEnabled = enabled;
            checkBoxOnWhite.IsEnabled = enabled;
            comboBoxBlink.IsEnabled = enabled;
            comboBoxColorMode.IsEnabled = enabled;
            comboBoxDefectFilter.IsEnabled = enabled;
            colorPickerErrorMarker.IsEnabled = enabled;
        }

        private void toggleButtonInspection_Unchecked(object sender, RoutedEventArgs e)
        {            
            EnableInspectionSettings(false);
            DifferenceMarkerSettings.InspectionEnabled = false;
            UpdateOverlay();
        }

        private void comboBoxBlink_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetBlinkTimerInterval();
        }

        /// <summary>
        /// Index 0 or -1 disables blinking. Errors are shown again; when blinking is off the view
        /// re-renders immediately, otherwise the next tick does it.
        /// </summary>
        private void SetBlinkTimerInterval()
        {
            blinkTimer.Interval = BlinkTimerIntervalFromIndex(comboBoxBlink.SelectedIndex);
            blinkTimer.IsEnabled = comboBoxBlink.SelectedIndex > 0;
            doShowErrors = true;
            if (!blinkTimer.IsEnabled)
                UpdateOverlay();
        }

        TimeSpan BlinkTimerIntervalFromIndex(int index)
        {
            switch (index)
            {
                case 2:
                    return TimeSpan.FromMilliseconds(500);
                case 3:
                    return TimeSpan.FromMilliseconds(750);
                case 4:
                    return TimeSpan.FromMilliseconds(1000);
                default:
                    return TimeSpan.FromMilliseconds(250);
            }
        }

        private void sliderBrightness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            settings.LightTolerance = sliderBrightness.Value;
            var val = System.Math.Round(settings.LightTolerance * 100);
            labelBrightness.Content = $"{Translations.LIGHT_TOLERANCE} [{val}]";
            UpdateOverlay();
        }

        string GetBrightnessText(double brightness)
        {
            return String.Format("{0:0.000}", brightness);
        }

        /// <summary>
        /// The magic wand and eraser exclude each other: turning one on hides the other's
        /// indicator, and clicking the active tool returns to None.
        /// </summary>
        private void buttonMagicWand_Click(object sender, RoutedEventArgs e)
        {
            m_maskMode = (m_maskMode == MaskMode.MagicWand) ? MaskMode.None : MaskMode.MagicWand;

            magicWandOverlay.Visibility = (m_maskMode == MaskMode.MagicWand) ? Visibility.Visible : Visibility.Collapsed;
            eraserOverlay.Visibility = Visibility.Collapsed;
        }

        private void buttonEraser_Click(object sender, RoutedEventArgs e)
        {
            m_maskMode = m_maskMode == ValidationWindow.MaskMode.Eraser ? MaskMode.None : MaskMode.Eraser;

            eraserOverlay.Visibility = m_maskMode == MaskMode.Eraser ? Visibility.Visible : Visibility.Collapsed;
            magicWandOverlay.Visibility = Visibility.Collapsed;
        }

        private void buttonMask_Click(object sender, RoutedEventArgs e)
        {
            SelectToolZone(ZoneType.Mask);
        }

        private void buttonMatrix_Click(object sender, RoutedEventArgs e)
        {
            SelectToolZone(ZoneType.Matrix);
        }

        private void buttonSecondary_Click(object sender, RoutedEventArgs e)
        {
            SelectToolZone(ZoneType.Secondary);
        }

        private void buttonMaskSelection_Click(object sender, RoutedEventArgs e)
        {
            if (groupBoxMaskSelection.Visibility == Visibility.Visible)
            {
                groupBoxMaskSelection.Visibility = Visibility.Collapsed;
            }
            else
            {
                groupBoxMaskSelection.Visibility = Visibility.Visible;

            }
            groupBoxEnhancedSettings.Visibility = Visibility.Collapsed;
            groupBoxMaskColorModeSelection.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Any zone other than Mask or Secondary shows the Matrix icon. The zone becomes the
        /// magic-wand zone, and its color at alpha 102 of 255, about 40 percent, tints the wand
        /// indicator.
        /// </summary>
        private void SelectToolZone(ZoneType type)
        {
            switch (type)
            {
                case ZoneType.Mask:
                    maskSelectionImage.Source = maskImage.Source;
                    break;
                default:
                case ZoneType.Matrix:
                    maskSelectionImage.Source = matrixImage.Source;
                    break;
                case ZoneType.Secondary:
                    maskSelectionImage.Source = secondaryImage.Source;
                    break;
            }
            MagicWandZoneType = type;
            var color = ZoneToColorMapping[MagicWandZoneType];
            magicWandOverlay.Fill = new SolidColorBrush(System.Windows.Media.Color.FromArgb(102, color.R, color.G, color.B));
            groupBoxMaskSelection.Visibility = Visibility.Collapsed;
        }

        private void buttonMaskModeSelection_Click(object sender, RoutedEventArgs e)
        {
            // In ZoneType color mode the mask colors come from quantization, not from the selected
            // zone, so the zone buttons are disabled.
            GridZoneTypeMask.IsEnabled = ColoredPdf != PdfMaskColorMode.ZoneType;

            var vis = groupBoxMaskColorModeSelection.Visibility == Visibility.Visible;

            groupBoxMaskColorModeSelection.Visibility = vis ? Visibility.Collapsed : Visibility.Visible;
            groupBoxEnhancedSettings.Visibility = Visibility.Collapsed;
            groupBoxMaskSelection.Visibility = Visibility.Collapsed;
        }

        private void comboBoxMaskColorMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            GridZoneTypeMask.IsEnabled = ColoredPdf != PdfMaskColorMode.ZoneType;
            UpdateOverlay();
        }

        private void toggleButtonMask_Checked(object sender, RoutedEventArgs e)
        {
            SetZoneType(ZoneType.Mask);
        }

        private void toggleButtonMatrix_Checked(object sender, RoutedEventArgs e)
        {
            SetZoneType(ZoneType.Matrix);
        }

        private void toggleButtonSecondary_Checked(object sender, RoutedEventArgs e)
        {
            SetZoneType(ZoneType.Secondary);
        }

        /// <summary>
        /// Changing the zone re-renders, because Binary and the other grey-based mask modes color
        /// the mask with the current zone.
        /// </summary>
        private void SetZoneType(ZoneType zone)
        {
            CurrentZoneType = zone;
            UpdateOverlay();
        }

        bool scissorMode = false;
        TubeContracts.Imaging.IImage validatedView;
        private System.Windows.Point m_CropPoint;
        private System.Windows.Vector m_CropDelta;

        /// <summary>
        /// Can only turn on while an image is selected, because a finished crop is stored on that
        /// image's document.
        /// </summary>
        public bool ScissorMode 
        { 
            get => scissorMode;
            set
            {
                scissorMode = value && LastDraggedImage != null;
                if (scissorMode)
                {
                    scissorsOverlay.Visibility = Visibility.Visible;
                }
                else
                {
                    scissorsOverlay.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Each click flips scissor mode; the property setter refuses to turn it on when no image
        /// is selected.
        /// </summary>
        private void buttonScissors_Click(object sender, RoutedEventArgs e)
        {
            ScissorMode = !ScissorMode;
        }
    }
}
