/*
 * Provides a borderless editor window where the user draws mask, matrix and secondary zones over a
 * reference image, using a hosted WPF zone editing control and Windows Forms button strips and
 * slider. Closing the window only hides it, and each time it becomes visible InitializeUI reloads
 * the zone pixel map, the saved shapes and a fresh undo history. Drawing callbacks from the WPF
 * control turn view coordinates into unrotated image coordinates: they add RoiRotated.Left and,
 * when the live image is rotated, mirror against ImageRect. They then record commands in the undo
 * history. The history is replayed onto a clone of the pixel map to rebuild the overlay, and on
 * Close that replayed map and the shapes are written back. When text or texture inspection is
 * enabled, secondary rectangles are also paired with inspection zones in two maps that are rebuilt
 * on every overlay refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ImageUI;
using ImageUI.WpfControls;
using ImageUI.WpfControls.Shapes;
using Native;
using Brilato.Core;
using TubeForms.Commands;
using Brilato.Core.Inspection;
using Brilato.Core.ImageProcessing;
using Brilato.Core.TextInspection;
using Brilato.Core.TextureInspection;
using Brilato.Licensing;
using JalbeNix.ServiceRegistry;
using TubeContracts.Configuration;
using TubeContracts.Configuration.Inspection;
using TubeContracts.Enums;
using TubeContracts.Enums.Inspection;
using TubeContracts.Inspection;
using TubeContracts.Inspection.ReferenceImage;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeControls;
using TubeForms.Properties;
using Point = System.Windows.Point;
using Rectangle = System.Drawing.Rectangle;
using Image = Brilato.Core.ImageProcessing.Image;
using Region = Brilato.Core.ImageProcessing.Region;

namespace TubeForms
{
    public class nqZoneEditorWindow : System.Windows.Forms.Form
    {
        /// <summary>
        /// Every service and settings property here queries the registry on each access instead of
        /// caching, and the `as` cast yields null when the registered object is not of the expected
        /// type.
        /// </summary>
        private static ILicenseService LicenseService => ServiceExtensions.Services[ServiceType.Licensing] as ILicenseService;

        private static IClearLabelInspectionSettings ClearLabelInspectionSettings =>
            ServiceExtensions.Settings[SettingsType.ClearLabelInspection] as IClearLabelInspectionSettings;

        private static ZoneSettings ZoneSettings => ServiceExtensions.Settings[SettingsType.ZoneSettings] as ZoneSettings;

        private static IReferenceImageService ReferenceImageService =>
            ServiceExtensions.Services[ServiceType.ReferenceImageService] as IReferenceImageService;

        private static ZoneMapService ZoneMapService =>
            ServiceExtensions.Services[ServiceType.ZoneMapService] as ZoneMapService;

        private static IInspectionService InspectionService =>
            ServiceExtensions.Services[ServiceType.Inspection] as IInspectionService;

        private static IStorageService StorageService =>
            ServiceExtensions.Services[ServiceType.InspectionSampleDataStorageService] as IStorageService;

        private static IEnhancedZoneInspectionService EnhancedZoneInspectionService => ServiceExtensions.Services[ServiceType.EnhancedZoneInspection] as IEnhancedZoneInspectionService;

        private static ITextInspectionSettings TextInspectionSettings => ServiceExtensions.Settings[SettingsType.TextInspection] as ITextInspectionSettings;

        private static ITextureInspectionSettings TextureInspectionSettings => ServiceExtensions.Settings[SettingsType.TextureInspection] as ITextureInspectionSettings;

        private static IWebViewingSettings WebViewingSettings => ServiceExtensions.Settings[SettingsType.WebViewing] as IWebViewingSettings;

        private static ZoneProcessingSettings ZoneProcessingSettings => ServiceExtensions.Settings[SettingsType.ZoneAndMatrixSettings] as ZoneProcessingSettings;

        private static AutoMatrixDetectionSettings AutoMatrixDetectionSettings => ServiceExtensions.Settings[SettingsType.AutoMatrixDetection] as AutoMatrixDetectionSettings;

        private static AutoMatrixMagicWandToolSettings AutoMatrixMagicWandToolSettings =>
            ServiceExtensions.Settings[SettingsType.AutoMatrixMagicWandTool] as AutoMatrixMagicWandToolSettings;

        private static IScanModeInspectionSetting ScanModeInspectionSettings => ServiceExtensions.Settings[SettingsType.ScanModeInspection] as IScanModeInspectionSetting;

        private static ILaneService LaneService => ServiceExtensions.Services[ServiceType.LaneService] as ILaneService;

        private static IDistortionService DistortionService => ServiceExtensions.Services[ServiceType.DistortionService] as IDistortionService;

        /// <summary>
        /// Text inspection takes precedence: if both text and texture inspection are enabled the
        /// result is TextInspection, and if neither is enabled it is Secondary, the zero value of
        /// the flags enum.
        /// </summary>
        private EnhancedZoneType CurrentEnhancedZoneType
        {
            get
            {
                if (TextInspectionSettings.IsEnabled)
                {
                    return EnhancedZoneType.TextInspection;
                }

                if (TextureInspectionSettings.IsEnabled)
                {
                    return EnhancedZoneType.TextureInspection;
                }

                return EnhancedZoneType.Secondary;
            }
        }

        /// <summary>
        /// The getter above only ever returns a single value, so this is true exactly when the
        /// current type is not Secondary.
        /// </summary>
        private bool EnhancedInspectionEnabled =>
            CurrentEnhancedZoneType.HasFlag(EnhancedZoneType.TextInspection) ||
            CurrentEnhancedZoneType.HasFlag(EnhancedZoneType.TextureInspection);

        /// <summary>
        /// Resolved through the production data singleton on each access, so calls always reach
        /// whatever instance it currently holds.
        /// </summary>
        private nqZoneProcessing ZoneProcessing => tsProductionData.Instance.ZoneProcessing;

        /// <summary>
        /// Field initializers run once per window instance, so these colours are read from the
        /// settings at construction and later settings changes are not reflected; the map is handed
        /// to the reference validation service when a mask is created from a PDF.
        /// </summary>
        private readonly Dictionary<ZoneType, System.Drawing.Color> zoneToColorMapping = new Dictionary<ZoneType, System.Drawing.Color>
        {
            {ZoneType.Mask, ZoneProcessingSettings.MaskColor},
            {ZoneType.Matrix, ZoneProcessingSettings.MatrixColor},
            {ZoneType.Secondary, ZoneProcessingSettings.SecondaryZoneColor}
        };

        /// <summary>
        /// Gives the pen colour for each zone type; inverting zones paints the new pixel zone in
        /// the colour of the currently selected zone type.
        /// </summary>
        private readonly Dictionary<ZoneType, System.Drawing.Color> zoneToPenColorMapping =
            new Dictionary<ZoneType, System.Drawing.Color>
            {
                {ZoneType.Mask, DrawPenCommand.PenColorMask},
                {ZoneType.Matrix, DrawPenCommand.PenColorMatrix},
                {ZoneType.Secondary, DrawPenCommand.PenColorSecondary},
            };

        /// <summary>
        /// Keys are secondary rectangle shapes in the editor and values are their text inspection
        /// zones; the map is rebuilt by position each time the overlay is regenerated in text
        /// inspection mode.
        /// </summary>
        private readonly Dictionary<FrameworkElementBase, TextInspectionZone> m_textInspectionZoneMap =
            new Dictionary<FrameworkElementBase, TextInspectionZone>();

        /// <summary>
        /// Same pairing as the text map, used while texture inspection is the active mode.
        /// </summary>
        private readonly Dictionary<FrameworkElementBase, TextureInspectionZone> m_textureInspectionZoneMap =
            new Dictionary<FrameworkElementBase, TextureInspectionZone>();

        /// <summary>
        /// Created in the Load handler, so it is null before the form is first shown; index 0 is
        /// the zone type strip and index 1 the tool strip.
        /// </summary>
        private List<ButtonStrip> strips;
        private ButtonSlider slider;
        private System.Drawing.Size controlSizeRegular; // normal size of wpf control to restore after full screen view

        /// <summary>
        /// Origin-based rectangle sized to the reference image's current selection, set in
        /// InitializeUI; its Width and Height are the extents used to mirror coordinates when the
        /// view is rotated.
        /// </summary>
        public Rectangle ImageRect { get; private set; }
        /// <summary>
        /// Visible part of the overlay in unrotated image coordinates, as returned by
        /// FillOverlayBuffer.
        /// </summary>
        public Rectangle Roi { get; private set; }
        /// <summary>
        /// Equals Roi when not rotated; when rotated its X is mirrored, for example an overlay 1000
        /// wide and Roi spanning X 100 to 400 gives RoiRotated.Left 600 with the same width.
        /// View-to-image conversions add its Left.
        /// </summary>
        public Rectangle RoiRotated { get; private set; }
        /// <summary>
        /// Recomputed on every overlay rebuild from the RotateLiveImage setting, so it reflects the
        /// state of the most recent rebuild.
        /// </summary>
        public bool Rotated { get; private set; }

        /// <summary>
        /// Buffer returned by FillOverlayBuffer and passed back into it on the next rebuild;
        /// setting it to null makes the next rebuild start from a fresh buffer.
        /// </summary>
        private WpfImage m_overlayImage;
        /// <summary>
        /// Separate transparent layer of the same size as the overlay, into which the text or
        /// texture inspection control draws its zones.
        /// </summary>
        private WpfImage m_overlayImageEnhancedInspectionZones;
        /// <summary>
        /// Set while an inspection zone is being resized and consumed on the next left button
        /// release, so the costly zone regeneration runs once per resize instead of on every resize
        /// step.
        /// </summary>
        private bool m_enhancedInspectionZoneResized;
        /// <summary>
        /// True between the start and stop of an inspection zone move; during that time the overlay
        /// layer is removed instead of regenerated.
        /// </summary>
        private bool m_suppressEnhancedOverlay;

        /// <summary>
        /// Set for the duration of InitializeUI so zoom changes during setup do not trigger an
        /// overlay rebuild.
        /// </summary>
        private bool m_isInitializing;

        /// <summary>
        /// Start and end of a move-all drag in unrotated image coordinates; Movement is their
        /// difference and both are reset to the default point after each use.
        /// </summary>
        private Point m_MoveStartPoint;
        private Point m_MoveEndPoint;
        /// <summary>
        /// Non-null only while a lane multiplication is in effect; it holds everything needed for
        /// the next multiply click to restore the previous state.
        /// </summary>
        private UndoMultiplication m_UndoMultiplication;
        /// <summary>
        /// Base zone bitmap; commands in the undo history are drawn onto a clone of it, so the base
        /// only changes on multiply, invert, move-all or delete-all.
        /// </summary>
        private Bitmap m_CurrentZonePixelMap;
        /// <summary>
        /// Mirrors the move-all toggle; while true the overlay is built in selection mode and no
        /// inspection zones are generated.
        /// </summary>
        private bool m_IsSelectionMode;
        /// <summary>
        /// Replace only through UpdateUndoRedo so the command callback moves with the instance.
        /// </summary>
        private ZoneEditorUndoRedo m_ZoneEditorUndoRedo;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button button_Close;
        private System.Windows.Forms.Button button_DeleteShape;
        private nqToggleButton button_MoveAllShapes;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private System.Windows.Forms.Panel panel_ZoneTypeSelect;
        private System.Windows.Forms.Button buttonZoneTypeMatrix;
        private System.Windows.Forms.PictureBox pbArrowUpZoneType;
        private System.Windows.Forms.Button buttonZoneTypeSecondary;
        private System.Windows.Forms.Button buttonZoneTypeMask;
        private System.Windows.Forms.Button button_ZoneTypeSelect;
        private System.Windows.Forms.Panel panel_ToolSelect;
        private System.Windows.Forms.Button buttonToolPen;
        private System.Windows.Forms.Button buttonToolEraser;
        private System.Windows.Forms.Button buttonToolRectangle;
        private System.Windows.Forms.PictureBox pbArrowUpDrawingMode;
        private System.Windows.Forms.Button buttonToolEllipse;
        private System.Windows.Forms.Button buttonToolPolygon;
        private System.Windows.Forms.Button button_ToolSelect;
        private System.Windows.Forms.PictureBox pbArrowDownDrawingMode;
        private System.Windows.Forms.PictureBox pbArrowDownZoneType;
        private ZoneEditingControl zoneEditingControl1;
        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.Button button_Redo;
        private System.Windows.Forms.Button button_Undo;
        private System.Windows.Forms.Panel panel_Slider;
        private System.Windows.Forms.Label label_SliderValue;
        private System.Windows.Forms.Panel panel_SliderLine;
        private System.Windows.Forms.Panel panel1;
        internal System.Windows.Forms.Label label_Threshold;
        internal System.Windows.Forms.Label label_StrokeSize;
        private System.Windows.Forms.PictureBox pictureBox_SliderBar;
        internal nqCheckBox nqCheckBox_EnableAutoMatrixDetection;
        private System.Windows.Forms.Panel panel_Control;
        private System.Windows.Forms.Button buttonToolMagicWand;
        private System.Windows.Forms.Button buttonToolDrag;
        private System.Windows.Forms.Label labelDebug;
        private System.Windows.Forms.Button buttonPDF;
        internal nqCheckBox nqCheckBox_InvertZones;
        private System.Windows.Forms.Panel panel_ControlRight;
        private System.Windows.Forms.Button btnMultiplyMask;
        private System.Windows.Forms.Panel panelTextureView;
        private nqComboBox nqComboBoxTextureView;
        internal System.Windows.Forms.Label labelTextureView;
        internal System.Windows.Forms.Label labelTextureTolerance;
        private nqNumericTextBox nqNumericTextBoxTextureTolerance;

        #region SlidingPanel

        /// <summary>
        /// One slider control is shared by three settings; the mode decides which setting it reads
        /// and writes and which range it uses.
        /// </summary>
        private enum SliderMode
        {
            AutoMatrixThreshold,
            MagicWandThreshold,
            PenSize,
        }

        /// <summary>
        /// Holds three values in a fixed order, auto matrix threshold, magic wand threshold and pen
        /// size, captured in InitializeSlider and written back by Cancel; indexes 0, 1 and 2 must
        /// stay in that order.
        /// </summary>
        private readonly List<int> sliderValuesRestore = new List<int>();

        /// <summary>
        /// Starts as AutoMatrixThreshold, the first enum member, until ChangeSliderMode sets
        /// another mode.
        /// </summary>
        private SliderMode sliderMode;

        #endregion

        /// <summary>
        /// Secondary is zero, so HasFlag(Secondary) is true for any value; comparisons against it
        /// use equality instead.
        /// </summary>
        [Flags]
        private enum EnhancedZoneType
        {
            Secondary = 0,
            TextInspection = 1,
            TextureInspection = 2,
        }

        private class EnhancedInspectionZoneMap<TZone> where TZone : EnhancedInspectionZoneBase
        {
            public EnhancedInspectionZoneMap()
            {
            }
        }

        /// <summary>
        /// Snapshot taken before multiplying zones to lanes: shape lists of each zone type, the
        /// base pixel map and the undo history that were active before.
        /// </summary>
        private class UndoMultiplication
        {
            public IEnumerable<nqShape> Mask;
            public IEnumerable<nqShape> Secondary;
            public IEnumerable<nqShape> Matrix;
            public Bitmap ZonePixelMap;
            public ZoneEditorUndoRedo UndoRedo;
        }

        /// <summary>
        /// InitializeComponent must run first because every later step uses the controls it
        /// creates; the editor callbacks and service subscriptions follow, then the initial undo
        /// history.
        /// </summary>
        public nqZoneEditorWindow()
        {
            InitializeComponent();
            ZoneEditingControl.ApplySettings(ZoneProcessingSettings);
            InitializeButtons();
            zoneEditingControl1.NewEdgeDrawnAction = OnNewEdgeDrawn;
            zoneEditingControl1.NewPixelBasedStrokeDrawnAction = OnNewPixelBasedStrokeDrawn;
            zoneEditingControl1.PixelBasedDrawingFinishedAction = OnPixelBasedDrawingFinished;
            zoneEditingControl1.ZoneTypeChangedAction = OnZoneTypeChangedAction;
            zoneEditingControl1.AllZonesMovingAction = OnAllZonesMoving;
            zoneEditingControl1.StartPointSetAction = OnStartPointSet;
            zoneEditingControl1.ShapeBasedZoneCreatedAction = OnShapeBasedZoneCreated;
            zoneEditingControl1.MouseLeftButtonUp += OnZoneEditingControl1MouseLeftButtonUp;
            EnhancedZoneInspectionService.EnhancedZoneTypeChanged +=
                OnEnhancedZoneInspectionServiceZoneTypeChanged;
            // The pixel map is still null here, so UpdateUndoRedo only attaches its callback and
            // does not rebuild the overlay.
            UpdateUndoRedo(new ZoneEditorUndoRedo());
            zoneEditingControl1.ControlResizeAction = OnWpfControlSizeChanged;
            TextureInspectionSettings.PropertyChanged += OnTextureInspectionSettingsPropertyChanged;
            TextInspectionSettings.PropertyChanged += OnTextInspectionSettingsPropertyChanged;
            // Runs before Load, while strips is still null; the null check inside skips the strip
            // selection in that case.
            CheckButtonsEnabledState();
            SetTextureTolerance();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Detaches the callback from the previous history before attaching it to the new one, so a
        /// history kept aside in a multiplication snapshot no longer drives button states or
        /// overlay refreshes.
        /// </summary>
        private void UpdateUndoRedo(ZoneEditorUndoRedo undoRedo)
        {
            if (m_ZoneEditorUndoRedo != null)
            {
                m_ZoneEditorUndoRedo.UpdateAfterCommandAction -= OnUpdateAfterCommand;
            }

            undoRedo.UpdateAfterCommandAction += OnUpdateAfterCommand;
            m_ZoneEditorUndoRedo = undoRedo;
            // The overlay replays the history onto a clone of the pixel map, so the immediate
            // refresh is only done once a pixel map exists.
            if (m_CurrentZonePixelMap != null)
            {
                OnUpdateAfterCommand(undoRedo.CanUndo, undoRedo.CanRedo);
            }
        }

        /// <summary>
        /// Only the enable flag matters here, because it decides which image the rectangle tool
        /// button shows.
        /// </summary>
        private void OnTextInspectionSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                UpdateRectangleToolButtonImage();
            }
        }

        private void OnTextureInspectionSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs for every texture setting change while the window is visible and texture
            // inspection is on, before the specific property is examined, so any change rebuilds
            // the overlay and the secondary zones.
            if (Visible && TextureInspectionSettings.IsEnabled)
            {
                RefreshEnhancedInspectionZones(true);
                zoneEditingControl1.UpdateSecondaryZones();
            }

            switch (e.PropertyName)
            {
                case "SelectedOverlayImage":
                    HandleTextureView();
                    break;
                case "IsEnabled":
                    UpdateRectangleToolButtonImage();
                    break;
                case "BlobsLightTolerancePercentage":
                    SetTextureTolerance();
                    break;
            }
        }

        /// <summary>
        /// Sets the Textures the tolerance by binding the settings to the ui. (Backup of Setter)
        /// </summary>
        private void SetTextureTolerance()
        {
            // Writes the current setting into the box using the double's default ToString, so the
            // display follows the current culture.
            nqNumericTextBoxTextureTolerance.Text = TextureInspectionSettings.BlobsLightTolerancePercentage.ToString();
        }

        /// <summary>
        /// Handles the visibility of the Texture View
        /// </summary>
        private void HandleTextureView()
        {
            // The texture panel is shown only when the editor control reports an active texture
            // rectangle.
            panelTextureView.Visible =
                zoneEditingControl1.TextureRectangleIsActive;
            // The combo index is the integer value of the overlay image setting, so the item order
            // in the combo must match the enum order; the reverse cast happens in the combo's
            // change handler.
            VisualHelper.SetIndexProgrammatically(nqComboBoxTextureView, nqComboBoxTextureView_SelectedIndexChanged,
                (int)TextureInspectionSettings.SelectedOverlayImage);
        }

        private void CheckButtonsEnabledState()
        {
            // The PDF button needs both a registered license service and the PDFImport feature.
            buttonPDF.Enabled = LicenseService != null && LicenseService.IsLicenseFeatureEnabled(Licenses.PDFImport);
            // When clear label inspection is enabled, only mask zones may be edited: the current
            // type is forced to Mask and the matrix and secondary buttons are disabled.
            bool enabled = !ClearLabelInspectionSettings.IsEnabled;
            if (!enabled)
            {
                zoneEditingControl1.CurrentZoneType = ZoneType.Mask;
            }

            buttonZoneTypeMatrix.Enabled = enabled;
            buttonZoneTypeSecondary.Enabled = enabled;
            // The strip is only touched once Load has created it.
            if (!enabled && strips != null)
            {
                StripZoneType.SelectNew(buttonZoneTypeMask);
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Cancelling the close keeps the form instance alive; it is only hidden, and the next
            // show runs InitializeUI again.
            e.Cancel = true;
            Hide();
        }

        private void OnZoneEditingControl1MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Consumes the flag set by OnEnhancedInspectionZoneResize so the full rebuild happens
            // once, on release.
            if (m_enhancedInspectionZoneResized)
            {
                m_enhancedInspectionZoneResized = false;
                RefreshEnhancedInspectionZones(true);
            }
        }

        private void SubscribeEnhancedInspectionZoneHandling()
        {
            // In plain Secondary mode no inspection zone callbacks are installed. The assignments
            // replace any earlier delegates, so repeated calls do not stack handlers.
            if (CurrentEnhancedZoneType == EnhancedZoneType.Secondary)
            {
                return;
            }

            zoneEditingControl1.EnhancedInspectionZoneStartMove =
                OnEnhancedInspectionZoneStartMove;
            zoneEditingControl1.EnhancedInspectionZoneStopMove = OnEnhancedInspectionZoneStopMove;
            zoneEditingControl1.EnhancedInspectionZoneResize = OnEnhancedInspectionZoneResize;
        }

        private void OnEnhancedZoneInspectionServiceZoneTypeChanged()
        {
            // Switching into text or texture mode redraws the secondary zones and installs the
            // move and resize callbacks; switching back to Secondary empties both maps and
            // rebuilds the overlay without inspection zones.
            var setSecondaryZones = CurrentEnhancedZoneType != EnhancedZoneType.Secondary;

            if (setSecondaryZones)
            {
                zoneEditingControl1.UpdateSecondaryZones();
                SubscribeEnhancedInspectionZoneHandling();
            }
            else
            {
                ClearEnhancedInspection();
                ClearOverlay();
            }

            UpdateRectangleToolButton();

            // The full inspection zone regeneration is skipped while the window is hidden;
            // InitializeUI rebuilds the overlay on the next show.
            if (Visible && setSecondaryZones)
            {
                RefreshEnhancedInspectionZones();
            }
        }

        private void UpdateRectangleToolButton()
        {
            // The image is updated first, then the rectangle button is reselected in the tool
            // strip if it is the active tool.
            UpdateRectangleToolButtonImage();
            if (zoneEditingControl1.DrawingMode == ZoneEditorDrawingMode.Rectangle)
            {
                StripTools.SelectNew(buttonToolRectangle);
            }
        }

        private void ClearEnhancedInspection()
        {
            // Both maps are emptied regardless of the current mode, then the editor redraws its
            // secondary zones.
            ClearTextInspectionMap();
            ClearTextureInspectionMap();
            zoneEditingControl1.UpdateSecondaryZones();
        }

        private void UpdateEnhancedInspectionOverlayImage()
        {
            // While an inspection zone is being moved only the inspection layer is removed; the
            // base image stays as it was.
            if (m_suppressEnhancedOverlay)
            {
                zoneEditingControl1.OverlaySource = null;
                return;
            }

            // With no reference image the base image and buffer are dropped; the inspection layer
            // is left unchanged.
            if (ReferenceImageService.ReferenceImageInfo.IsEmpty)
            {
                zoneEditingControl1.Source = null;
                m_overlayImage = null;
                return;
            }

            // FillOverlayBuffer receives the pending move-all vector, the selection flag, the
            // replayed drawing history and the previous buffer for reuse, and returns the buffer
            // together with the region to display.
            Rect roiRotated;
            (m_overlayImage, roiRotated) = ZoneProcessing.FillOverlayBuffer(Movement,
                m_IsSelectionMode, GetDrawnObjectsInZoneEditor(), m_overlayImage);

            RoiRotated = Roi = roiRotated.ToGdiRectangle();
            Rotated = false;
            if (WebViewingSettings.RotateLiveImage)
            {
                // Mirrors the region horizontally for the 180 degree rotated buffer; Y becomes 0
                // and the size is kept.
                roiRotated = new Rect(m_overlayImage.Width - roiRotated.Right, 0, roiRotated.Width, roiRotated.Height);
                RoiRotated = roiRotated.ToGdiRectangle();
                m_overlayImage = m_overlayImage.Rotate180();
                Rotated = true;
            }

            // A new blank inspection layer is created on every rebuild, so zones are never drawn
            // over stale ones.
            m_overlayImageEnhancedInspectionZones = new WpfImage(m_overlayImage.Width, m_overlayImage.Height);

            // Selection mode (move-all) shows no inspection zones and leaves the maps untouched.
            if (!m_IsSelectionMode)
            {
                switch (CurrentEnhancedZoneType)
                {
                    case EnhancedZoneType.TextInspection:
                        // The current keys are copied before generation because
                        // CreateTextInspectionZoneMap clears the map before refilling it.
                        var shapesTextInspection = m_textInspectionZoneMap.Keys.ToList();
                        TextInspectionControl.Instance.GenerateInspectionZones(ReferenceImageService.ReferenceImage,
                            GetShapes(ZoneType.Secondary), m_overlayImageEnhancedInspectionZones);
                        // Pairing is positional: the n-th qualifying old key gets the n-th
                        // generated zone, so the generator must return at least as many zones as
                        // there are qualifying keys, in the same order.
                        CreateTextInspectionZoneMap(shapesTextInspection, TextInspectionControl.Instance.GetZones());
                        break;
                    case EnhancedZoneType.TextureInspection:
                        var shapesTextureInspection = m_textureInspectionZoneMap.Keys.ToList();
                        TextureInspectionControl.Instance.GenerateInspectionZones(ReferenceImageService.ReferenceImage,
                            GetShapes(ZoneType.Secondary), m_overlayImageEnhancedInspectionZones);
                        CreateTextureInspectionZoneMap(shapesTextureInspection,
                            TextureInspectionControl.Instance.GetZones());
                        break;
                }
            }

            // Zones are drawn in unrotated coordinates, so the layer is rotated afterwards to line
            // up with the already rotated base buffer.
            if (Rotated)
            {
                m_overlayImageEnhancedInspectionZones =
                    m_overlayImageEnhancedInspectionZones.Rotate180();
            }

            // Both layers are cropped with the same region, which is in rotated coordinates when
            // the view is rotated, so the editor receives two images of equal size.
            var cropped = m_overlayImageEnhancedInspectionZones.Crop(roiRotated);
            var croppedImage = m_overlayImage.Crop(roiRotated);
            zoneEditingControl1.OverlaySource = cropped.Writeable;
            zoneEditingControl1.Source = croppedImage.Writeable;
        }


        /// <summary>
        /// Clones the base pixel map and replays the whole undo history onto the clone, leaving the
        /// base untouched so undone commands simply drop out. Every call allocates a new image, and
        /// the base map must already be set, which InitializeUI does.
        /// </summary>
        public Image GetDrawnObjectsInZoneEditor()
        {
            Image drawnObjects = new Image(((Bitmap)m_CurrentZonePixelMap.Clone()), "temp");

            using (Graphics g = Graphics.FromImage(drawnObjects.Bitmap))
            {
                m_ZoneEditorUndoRedo.Do(g);
            }

            return drawnObjects;
        }

        /// <summary>
        /// Create Text Inspection Map from interface for user.
        /// </summary>
        private void CreateTextInspectionZoneMap(List<FrameworkElementBase> enhancedInspectionShapes,
            IList<TextInspectionZone> textInspectionZones)
        {
            // Starts from an empty map, which also makes the editor redraw its secondary zones.
            ClearEnhancedInspection();
            // The counter is separate from the loop index because only secondary rectangles
            // consume a zone; other shapes are skipped without advancing it.
            var counter = 0;
            for (var i = 0; i < enhancedInspectionShapes.Count; i++)
            {
                var shape = enhancedInspectionShapes[i];
                if (shape.Layout is ShapeSecondaryLayout && shape is ImageUI.WpfControls.Shapes.Rectangle)
                {
                    m_textInspectionZoneMap.Add(shape, textInspectionZones[counter++]);
                }
            }
        }

        /// <summary>
        /// Create Texture Inspection Map from interface for user.
        /// </summary>
        private void CreateTextureInspectionZoneMap(List<FrameworkElementBase> enhancedInspectionShapes,
            IList<TextureInspectionZone> textureInspectionZones)
        {
            // Same positional pairing as the text map, using the texture inspection zones.
            ClearEnhancedInspection();
            var counter = 0;
            for (var i = 0; i < enhancedInspectionShapes.Count; i++)
            {
                var shape = enhancedInspectionShapes[i];
                if (shape.Layout is ShapeSecondaryLayout && shape is ImageUI.WpfControls.Shapes.Rectangle)
                {
                    m_textureInspectionZoneMap.Add(shape, textureInspectionZones[counter++]);
                }
            }
        }

        /// <summary>
        /// Clears the text inspection map by removing all _user_ zone info.
        /// </summary>
        private void ClearTextInspectionMap()
        {
            m_textInspectionZoneMap.Clear();
        }

        /// <summary>
        /// Clears the texture inspection map by removing all _user_ zone info.
        /// </summary>
        private void ClearTextureInspectionMap()
        {
            m_textureInspectionZoneMap.Clear();
        }

        /// <summary>
        /// Removes the user shape from the mapping.
        /// </summary>
        private void RemoveFromEnhancedInspectionMap(FrameworkElementBase element)
        {
            // A null element is ignored, and in Secondary mode neither map is touched.
            if (element != null)
            {
                if (CurrentEnhancedZoneType == EnhancedZoneType.TextInspection)
                {
                    RemoveFromTextInspectionMap(element);
                }
                else if (CurrentEnhancedZoneType == EnhancedZoneType.TextureInspection)
                {
                    RemoveFromTextureInspectionMap(element);
                }
            }
        }

        /// <summary>
        /// Removes the user shape from the text inspection mapping.
        /// </summary>
        private void RemoveFromTextInspectionMap(FrameworkElementBase element)
        {
            m_textInspectionZoneMap.Remove(element);
        }

        /// <summary>
        /// Removes the user shape from the texture inspection mapping.
        /// </summary>
        private void RemoveFromTextureInspectionMap(FrameworkElementBase element)
        {
            m_textureInspectionZoneMap.Remove(element);
        }

        /// <summary>
        /// With false nothing happens; with true the buffer is dropped so FillOverlayBuffer starts
        /// fresh rather than reusing the old one.
        /// </summary>
        private void RefreshEnhancedInspectionZones(bool createNewOverlay = true)
        {
            if (createNewOverlay)
            {
                m_overlayImage = null;
                UpdateEnhancedInspectionOverlayImage();
            }
        }

        private void OnShapeBasedZoneCreated(ShapeBase shape)
        {
            // The editor decides whether the new shape counts as an inspection zone; other shapes
            // need no map entry.
            if (zoneEditingControl1.TreatAsEnhancedInspectionZone(shape))
            {
                // Only X is moved into image coordinates: for example a box at X 50 with
                // RoiRotated.Left 200 becomes X 250.
                var inspectionZoneRect = shape.BoundingBox.Value.ToGdiRectangle();
                inspectionZoneRect.Offset(RoiRotated.Left, 0);

                // Any mode other than texture, including the default branch, puts the zone into
                // the text map.
                switch (CurrentEnhancedZoneType)
                {
                    case EnhancedZoneType.TextureInspection:
                        m_textureInspectionZoneMap.Add(shape,
                            new TextureInspectionZone(ReferenceImageService.ReferenceImage, inspectionZoneRect,
                                (WpfImage)null));
                        break;
                    default:
                        m_textInspectionZoneMap.Add(shape,
                            new TextInspectionZone(ReferenceImageService.ReferenceImage, inspectionZoneRect,
                                (WpfImage)null));
                        break;
                }

                // The zone starts without an image; the rebuild that follows regenerates all zones
                // and re-pairs them with their shapes.
                RefreshEnhancedInspectionZones();
            }
        }

        private void OnEnhancedInspectionZoneStartMove()
        {
            // The flag must be set before ClearOverlay so its rebuild only removes the inspection
            // layer.
            m_suppressEnhancedOverlay = true;
            ClearOverlay();
        }

        private void OnEnhancedInspectionZoneResize()
        {
            // The overlay is cleared on every resize step, but the costly regeneration waits until
            // the left button is released.
            ClearOverlay();
            m_enhancedInspectionZoneResized = true;
        }

        /// <summary>
        /// Drops the buffer and rebuilds: while suppression is set this only removes the inspection
        /// layer, otherwise the overlay is recomputed from a fresh buffer.
        /// </summary>
        private void ClearOverlay()
        {
            m_overlayImage = null;
            UpdateEnhancedInspectionOverlayImage();
        }

        private void OnEnhancedInspectionZoneStopMove()
        {
            // Suppression is lifted first so the following refresh regenerates the zones at their
            // new positions.
            m_suppressEnhancedOverlay = false;
            RefreshEnhancedInspectionZones();
        }

        #region ButtonStrips

        /// <summary>
        /// ZoneTypeSelect panel - strip element.
        /// </summary>
        private ButtonStrip StripZoneType
        {
            // Valid only after the Load handler has filled the strips list; the index follows the
            // order used there.
            get => strips[0];
        }

        /// <summary>
        /// ToolSelect panel - strip element.
        /// </summary>
        private ButtonStrip StripTools
        {
            get => strips[1];
        }

        private void InitializeButtons()
        {
            // These tags are read back and cast to ZoneType in buttonZoneType_Click.
            buttonZoneTypeSecondary.Tag = ZoneType.Secondary;
            buttonZoneTypeMask.Tag = ZoneType.Mask;
            buttonZoneTypeMatrix.Tag = ZoneType.Matrix;
        }

        private void SettingsShapesToDisplayShapes(ZoneSettings settings)
        {
            // The settings lists are cloned because ValidateSettingsShape writes location, size
            // and polygon points into the shape it receives, which would otherwise be the stored
            // settings object.
            AddShapesFromList(CloneShapeList(settings.NoInspectionZones), ZoneType.Mask);
            AddShapesFromList(CloneShapeList(settings.SecondaryZones), ZoneType.Secondary);
            AddShapesFromList(CloneShapeList(settings.MatrixZones), ZoneType.Matrix);
        }

        private void MultiplyShapesToDisplayShapes(UndoMultiplication shapes)
        {
            // Each shape from the snapshot is replicated once per web lane before being placed
            // into the editor.
            AddShapesFromList(MultiplyShapeList(shapes.Mask), ZoneType.Mask);
            AddShapesFromList(MultiplyShapeList(shapes.Secondary), ZoneType.Secondary);
            AddShapesFromList(MultiplyShapeList(shapes.Matrix), ZoneType.Matrix);
        }

        private void btnMultiplyMask_Click(object sender, EventArgs e)
        {
            // The button toggles: the first click multiplies zones to all lanes, the next one
            // restores the snapshot.
            if (m_UndoMultiplication == null)
            {
                m_UndoMultiplication = new UndoMultiplication
                {
                    Mask = GetShapes(ZoneType.Mask),
                    Secondary = GetShapes(ZoneType.Secondary),
                    Matrix = GetShapes(ZoneType.Matrix),
                    ZonePixelMap = m_CurrentZonePixelMap,
                    UndoRedo = m_ZoneEditorUndoRedo
                };

                // The multiplied map is built from the current history, so this must run before
                // the history is replaced below.
                m_CurrentZonePixelMap = MultiplyZoneMapToLanes();
                zoneEditingControl1.DeleteAllShapes();
                // The multiplied state starts with an empty history; the old one is kept in the
                // snapshot.
                UpdateUndoRedo(new ZoneEditorUndoRedo());
                ClearTextInspectionMap();
                ClearTextureInspectionMap();
                MultiplyShapesToDisplayShapes(m_UndoMultiplication);
                zoneEditingControl1.UpdateSecondaryZones();
            }
            else
            {
                // Restoring reattaches the saved history, so undo continues from the state before
                // multiplying.
                ClearEnhancedInspection();
                zoneEditingControl1.DeleteAllShapes();
                AddShapesFromList(m_UndoMultiplication.Mask, ZoneType.Mask);
                AddShapesFromList(m_UndoMultiplication.Secondary, ZoneType.Secondary);
                AddShapesFromList(m_UndoMultiplication.Matrix, ZoneType.Matrix);
                m_CurrentZonePixelMap = m_UndoMultiplication.ZonePixelMap;
                UpdateUndoRedo(m_UndoMultiplication.UndoRedo);
                m_UndoMultiplication = null;
            }

            // Both branches end with no selection and no pending move, then rebuild the overlay.
            zoneEditingControl1.UnselectAllShapes();
            m_IsSelectionMode = false;
            m_MoveEndPoint = m_MoveStartPoint = default;
            UpdateOverlay();
        }

        /// <summary>
        /// Replays the history, keeps only the first ColumnsInUse columns over the full height, and
        /// has the distortion service replicate that part across the web lanes. The result is
        /// copied into a native buffer the size of the whole drawn image, with ColumnsInUse set to
        /// the full width, so the returned bitmap has the same size as the original pixel map.
        /// </summary>
        public Bitmap MultiplyZoneMapToLanes()
        {
            Image drawnObjects = GetDrawnObjectsInZoneEditor();
            IReferenceRepeatInfo repeatInfo = ReferenceImageService.ReferenceImageInfo;
            Bitmap cropped = drawnObjects.Bitmap.Clone(Rectangle.FromLTRB(0, 0, repeatInfo.ColumnsInUse, drawnObjects.Height), drawnObjects.Bitmap.PixelFormat);
            
            Bitmap mirrored = DistortionService.MultiplyMask(cropped, LaneService.GetWebLanes());

            ExclusiveNativeBuffer temp = new ExclusiveNativeBuffer("MultiplyZoneMapToLanes", drawnObjects.Width, drawnObjects.Height, 4, false, false, true);
            temp.FromBitmap(mirrored, true);
            temp.ColumnsInUse = drawnObjects.Width;

            return temp.ToBitmap(false);
        }

        private List<nqShape> CloneShapeList(IEnumerable<nqShape> shapeList)
        {
            // Copies each shape so later edits do not change the source list.
            return new List<nqShape>(shapeList.Select(x => x.Copy()));
        }

        private List<nqShape> MultiplyShapeList(IEnumerable<nqShape> shapeList)
        {
            List<nqShape> shapes = new List<nqShape>();
            IWebLane[] webLanes = (ServiceExtensions.Services[ServiceType.LaneService] as ILaneService).GetWebLanes();
            foreach (nqShape shape in shapeList)
            {
                // One input shape may yield several shapes, one per lane, so the results are
                // appended instead of mapped one to one.
                shapes.AddRange(shape.Multiply(webLanes));
            }

            return shapes;
        }

        /// <summary>
        /// Converts shapes stored in unrotated image coordinates into editor coordinates: rotate
        /// them for a rotated view, shift them by minus RoiRotated.Left, and clip them to
        /// ImageRect. For example a shape at X 250 with RoiRotated.Left 200 lands at editor X 50.
        /// </summary>
        private void AddShapesFromList(IEnumerable<nqShape> shapeList, ZoneType zoneType)
        {
            Rectangle roi = RoiRotated;
            foreach (nqShape shape in shapeList)
            {
                nqShape toCheck = shape;
                if (Rotated)
                {
                    toCheck = toCheck.Rotate(ImageRect.Width, ImageRect.Height);
                }

                // Shapes that end up smaller than 10 by 10 pixels after clipping are dropped
                // without notice.
                nqShape validShape = ValidateSettingsShape(toCheck, -roi.Left, ImageRect.Right, ImageRect.Bottom, 10);
                if (validShape != null)
                {
                    System.Windows.Rect r = new System.Windows.Rect(validShape.Location.ToWpfPoint(),
                        validShape.Size.ToWpfSize());

                    // Only rectangle, ellipse and polygon shape types are added; any other type is
                    // skipped.
                    switch (validShape.ShapeType)
                    {
                        case nqShapeType.Rectangle:
                            zoneEditingControl1.AddRectangle(r, zoneType);
                            break;
                        case nqShapeType.Ellipse:
                            zoneEditingControl1.AddEllipse(r, zoneType);
                            break;
                        case nqShapeType.Polygon:
                            zoneEditingControl1.AddPolygon(validShape.PolygonPoints.ToWpfPointList(), zoneType);
                            break;
                    }
                }
            }
        }

        

        /// <summary>
        /// Clips the shape so that it is contained within the image and is its minSize x minSize or larger.
        /// </summary>
        private nqShape ValidateSettingsShape(nqShape shape, int xOffset, int lastColumn, int lastRow, int minSize)
        {
            // The offset is applied before clipping: with xOffset -200, a shape at X 150 that is
            // 100 wide spans -50 to 50 and is clipped to 0 to 50.
            System.Drawing.Rectangle r = new System.Drawing.Rectangle(shape.Location, shape.Size);
            r.X += xOffset;

            // clip rect completely within lane
            // note Right, Bottom are the bounds of the rectangle and are OUTSIDE the rect
            var clipped = Rectangle.FromLTRB(Math.Max(0, Math.Min(lastColumn, r.Left)),
                Math.Max(0, Math.Min(lastRow, r.Top)),
                Math.Max(0, Math.Min(lastColumn, r.Right)),
                Math.Max(0, Math.Min(lastRow, r.Bottom)));

            // if this results in a size too small, don't add the rectangle
            if (clipped.Width < minSize || clipped.Height < minSize)
            {
                // In the example above the clipped width is 50, so the shape stays; a clipped
                // width of 8 with minSize 10 would return null here.
                return null;
            }

            // Polygon points are clamped one by one to the same bounds; the minimum size test
            // applies only to the bounding rectangle.
            if (shape.PolygonPoints != null)
            {
                List<System.Drawing.Point> pointList = new List<System.Drawing.Point>();
                foreach (System.Drawing.Point p in shape.PolygonPoints)
                {
                    pointList.Add(new System.Drawing.Point(Math.Max(0, Math.Min(lastColumn, p.X + xOffset)),
                        Math.Max(0, Math.Min(lastRow, p.Y))));
                }

                // The passed shape is modified in place and also returned, which is why callers
                // pass copies.
                shape.PolygonPoints = pointList;
            }

            // Location and size come from the clipped rectangle, so the shape is moved to the
            // clipped position as well as resized.
            shape.Location = clipped.Location;
            shape.Size = clipped.Size;

            return shape;
        }

        /// <summary>
        /// Inverse of AddShapesFromList: takes editor bounding boxes, adds RoiRotated.Left and
        /// mirrors them for a rotated view, giving shapes in unrotated image coordinates.
        /// </summary>
        private List<nqShape> GetShapes(ZoneType zoneType)
        {
            Rectangle roi = RoiRotated;


            List<nqShape> shapes = new List<nqShape>();
            // Shapes are chosen by layout class; any zone type other than Secondary or Mask
            // selects the matrix layout.
            List<FrameworkElementBase> wpfShapes = zoneType == ZoneType.Secondary
                ? zoneEditingControl1.Shapes.Where(x => x.Layout is ShapeSecondaryLayout)
                    .ToList()
                : zoneType == ZoneType.Mask
                    ? zoneEditingControl1.Shapes.Where(x => x.Layout is ShapeMaskLayout).ToList()
                    : zoneEditingControl1.Shapes.Where(x => x.Layout is ShapeMatrixLayout).ToList();
            foreach (FrameworkElementBase shape in wpfShapes)
            {
                Rectangle r = shape.BoundingBox.Value.ToGdiRectangle();
                r.Offset(roi.Left, 0);
                // The size is taken before mirroring; mirroring changes only the position.
                System.Drawing.Size originalSize = r.Size;

                if (Rotated)
                {
                    // Mirrors the rectangle around the image: with ImageRect 1000 by 500, a box at
                    // X 600, Y 20, size 100 by 50 becomes X 300, Y 430.
                    r = new Rectangle(ImageRect.Width - r.Right, ImageRect.Height - r.Bottom, r.Width, r.Height);
                }

                if (shape is ImageUI.WpfControls.Shapes.Rectangle)
                {
                    shapes.Add(new nqShapeRectangle(r.Location, originalSize));
                }
                else if (shape is Ellipse)
                {
                    shapes.Add(new nqShapeEllipse(r.Location, originalSize));
                }
                else if (shape is Polygon poly)
                {
                    // Polygon points are shifted and mirrored individually, while the shape's
                    // location comes from the bounding box.
                    IEnumerable<System.Drawing.Point> p = poly.Points.Select(point => new System.Drawing.Point(roi.Left + (int)point.X, (int)point.Y));
                    if (Rotated)
                    {
                        p = p.Select(x => new System.Drawing.Point(ImageRect.Width - x.X, ImageRect.Height - x.Y));
                    }

                    shapes.Add(new nqShapePolygon(r.Location, originalSize, p.ToList()));
                }
            }

            return shapes;
        }

        #endregion

        private void nqZoneEditorWindow_Load(object sender, EventArgs e)
        {
            // The strips are built here rather than in the constructor; WinForms raises Load
            // before the first VisibleChanged, so they exist when InitializeUI runs.
            strips = new List<ButtonStrip>
            {
                new ButtonStrip(panel_ZoneTypeSelect, GetDefaultSelectedZoneTypeButtonName(), this),
                new ButtonStrip(panel_ToolSelect, nameof(buttonToolDrag), this)
            };
            strips.ForEach(x => x.Collapse());

            zoneEditingControl1.ControlTouchedAction = OnZoneEditorControlTouched;
            zoneEditingControl1.DebugStartAndMovePointAction = OnDebugStartAndMovePoint;
            zoneEditingControl1.MagicWandImageTouchDownAction = OnMagicWandImageTouchDown;
            zoneEditingControl1.ZoomChangedAction = OnZoomChanged;
            // The editor always starts in drag mode, matching the default selection of the tool
            // strip.
            zoneEditingControl1.SetDrawingMode(ZoneEditorDrawingMode.Drag);
        }

        private string GetDefaultSelectedZoneTypeButtonName()
        {
            // Case-insensitive match on the setting: "secondary" and "matrix" pick those types,
            // and any other value falls back to Mask. The current zone type is set as a side
            // effect.
            if (ZoneProcessingSettings.DefaultZoneTypeSelected.ToLower() == "secondary")
            {
                zoneEditingControl1.CurrentZoneType = ZoneType.Secondary;
                return nameof(buttonZoneTypeSecondary);
            }
            else if (ZoneProcessingSettings.DefaultZoneTypeSelected.ToLower() == "matrix")
            {
                zoneEditingControl1.CurrentZoneType = ZoneType.Matrix;
                return nameof(buttonZoneTypeMatrix);
            }

            zoneEditingControl1.CurrentZoneType = ZoneType.Mask;
            return nameof(buttonZoneTypeMask);
        }

        private void OnZoomChanged()
        {
            // Grid lines are adjusted only for text inspection, and not during InitializeUI.
            if (TextInspectionControl.Instance.Settings.IsEnabled && !m_isInitializing)
            {
                // The thickness is the inverse of the larger scale factor, rounded up to at least
                // 1: a scale of 0.3 gives 3.33 and therefore 4, while a scale of 2 gives 0.5 and
                // therefore 1.
                var newThickness =
                    1.0 / Math.Max(zoneEditingControl1.GridToCanvasScaling.X, zoneEditingControl1.GridToCanvasScaling.Y);

                FeatureDetection.GridLineThickness =
                    newThickness > 1 ? ((int)Math.Ceiling(newThickness)) : 1;
                RefreshEnhancedInspectionZones();
            }
        }

        /// <summary>
        /// Touch and move event of imageViewer.
        /// </summary>
        /// <param name="imagePoint">point in image coordinates</param>
        private void OnMagicWandImageTouchDown(System.Windows.Point imagePoint)
        {
            // Turns the view point into unrotated image coordinates: shift by RoiRotated.Left,
            // then mirror both axes when rotated, so for a 1000 by 500 image, X 100 and Y 50
            // become X 900 and Y 450.
            imagePoint.Offset(RoiRotated.Left, 0);
            if (Rotated)
            {
                imagePoint = new System.Windows.Point(ImageRect.Width - imagePoint.X, ImageRect.Height - imagePoint.Y);
            }
            Region region = ZoneProcessing.MagicWandProcessing(GetDrawnObjectsInZoneEditor(), imagePoint,
                zoneEditingControl1.CurrentZoneType, ImageRect);
            // A non-empty region is recorded as an undoable command; an empty one adds nothing, so
            // the overlay is only refreshed.
            if (!region.IsEmpty)
            {
                m_ZoneEditorUndoRedo.AddCommand(new DrawRegionCommand(region,
                    zoneEditingControl1.CurrentZoneType));
            }
            else
            {
                UpdateOverlay();
            }
        }

        /// <summary>
        /// Touch and move event of imageViewer.
        /// </summary>
        /// <param name="startPoint">point in image coordinates</param>
        /// <param name="movePoint">point in image coordinates</param>
        private void OnDebugStartAndMovePoint(Point startPoint, Point movePoint)
        {
            labelDebug.Text = $"start: {startPoint:0}, move: {movePoint:0}";
        }

        private void OnUpdateAfterCommand(bool canUndo, bool canRedo)
        {
            // Called by the undo history after commands; besides updating the buttons it rebuilds
            // the overlay so the replayed history shows.
            button_Undo.Enabled = canUndo;
            button_Redo.Enabled = canRedo;
            UpdateOverlay();
        }

        private void OnNewEdgeDrawn(LineStruct line)
        {
            DrawingLineInfo info = new DrawingLineInfo(line);
            // The line is moved into image coordinates and mirrored like every other input before
            // it is post-processed.
            info.AddOffsetToLine(new System.Drawing.Point(RoiRotated.Left, 0));

            if (Rotated)
            {
                info = info.Rotate(ImageRect.Width, ImageRect.Height);
            }

            // Post-processing sees the contour strokes already in the history before the result is
            // added as one command.
            LineStruct lineStruct =
                ZoneProcessing.PostProcessDrawnContour(info.Line, m_ZoneEditorUndoRedo.EdgeStrokes);
            m_ZoneEditorUndoRedo.AddCommand(new DrawContourCommand(new DrawingLineInfo(lineStruct)));
        }

        private void OnNewPixelBasedStrokeDrawn(DrawingLineInfo info, bool isFromEraser, ZoneType zoneType)
        {
            // Each stroke segment becomes part of one combined command that stays open until
            // OnPixelBasedDrawingFinished calls FinishCommand.
            info.AddOffsetToLine(new System.Drawing.Point(RoiRotated.Left, 0));

            if (Rotated)
            {
                info = info.Rotate(ImageRect.Width, ImageRect.Height);
            }

            m_ZoneEditorUndoRedo.AddLineInfoForCombinedCommand(info, isFromEraser, zoneType);
            UpdateOverlay();
        }

        private void OnPixelBasedDrawingFinished()
        {
            m_ZoneEditorUndoRedo.FinishCommand();
        }

        private void OnZoneTypeChangedAction(ZoneType zoneType)
        {
            // Keeps the zone type strip in step when the editor changes the type itself.
            StripZoneType.SelectNew(ZoneButtonFromZoneType(zoneType));
        }

        private void OnStartPointSet(System.Windows.Point startPos)
        {
            // Converted the same way as the points in OnAllZonesMoving, so both lie in one
            // coordinate space and Movement is their difference.
            startPos.Offset(Roi.Left, 0);

            if (Rotated)
            {
                startPos = new System.Windows.Point(ImageRect.Width - startPos.X, ImageRect.Height - startPos.Y);
            }

            m_MoveStartPoint = startPos;
        }

        private void OnAllZonesMoving(System.Windows.Point currentPos)
        {
            currentPos.Offset(Roi.Left, 0);

            if (Rotated)
            {
                currentPos = new System.Windows.Point(ImageRect.Width - currentPos.X, ImageRect.Height - currentPos.Y);
            }

            // Each move rebuilds the overlay with the new Movement, so the preview follows the
            // drag before the shift is applied.
            m_MoveEndPoint = currentPos;

            UpdateEnhancedInspectionOverlayImage();
        }

        private System.Windows.Forms.Button ZoneButtonFromZoneType(ZoneType zoneType)
        {
            switch (zoneType)
            {
                case ZoneType.Mask:
                    return buttonZoneTypeMask;
                case ZoneType.Secondary:
                    return buttonZoneTypeSecondary;
                // Every value other than Mask and Secondary maps to the matrix button.
                default: //ZoneType.Matrix:
                    return buttonZoneTypeMatrix;
            }
        }

        private void RefreshZones()
        {
            zoneEditingControl1.Redraw();
        }

        private void ExtractLabels()
        {
            // Without a reference image there is nothing to extract, so neither the labels nor the
            // overlay are touched.
            if (!ReferenceImageService.ReferenceImageInfo.IsEmpty)
            {
                ZoneProcessing.ExtractLabels(Roi, Rotated, false);
                // The buffer is dropped so the overlay is rebuilt with the new labels instead of
                // reusing the old buffer.
                m_overlayImage = null;
                UpdateOverlay();
            }
        }

        private void UpdateOverlay()
        {
            // The overlay images are rebuilt first, then the editor redraws its shapes on top.
            UpdateEnhancedInspectionOverlayImage();
            RefreshZones();
        }

        private void button_Close_Click(object sender, EventArgs e)
        {
            // The replayed pixel map is handed over before the history is cleared; clearing first
            // would lose the drawn commands.
            ZoneProcessing.CompleteEditing(GetDrawnObjectsInZoneEditor());

            // The argument order is mask, matrix, secondary.
            ZoneSettings.SetZones(GetShapes(ZoneType.Mask), GetShapes(ZoneType.Matrix), GetShapes(ZoneType.Secondary));
            m_ZoneEditorUndoRedo.Clear();

            // Zooming out fully now means the next show starts from the whole image.
            zoneEditingControl1.ZoomFull();
            Hide();

            InspectionService?.InvalidateMinMaxImages();
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
            // Nothing is written to the zone settings; the history and inspection maps are
            // discarded and the slider settings are restored to their values at the last show.
            m_ZoneEditorUndoRedo.Clear();
            ClearTextInspectionMap();
            ClearTextureInspectionMap();
            UpdateOverlay();
            ApplyChangedSliderValues();
            zoneEditingControl1.ZoomFull();
            Hide();
        }

        private void ApplyChangedSliderValues()
        {
            // Indexes follow the order filled in InitializeSlider. In C#'s default unchecked
            // context a cast to byte keeps only the low 8 bits, so 300 would become 44.
            ZoneProcessing.AutoMatrixThreshold = (byte)sliderValuesRestore[0];
            nqZoneProcessing.MagicWandThreshold = (byte)sliderValuesRestore[1];
            ZoneProcessingSettings.PenSize = (byte)sliderValuesRestore[2];
        }

        private void button_DeleteShape_Click(object sender, EventArgs e)
        {
            // With move-all active, Delete removes every zone, pixel based ones included;
            // otherwise only the selected shape is deleted.
            if (zoneEditingControl1.MoveAllShapes)
            {
                zoneEditingControl1.DeleteAllShapes();
                DeleteAll();

                void DeleteAll()
                {
                    ZoneProcessing.ClearMagicWandBuffer();
                    ClearZones();
                    m_UndoMultiplication = null;
                }

                void ClearZones()
                {
                    // The pixel map is filled with 255 through an Image built on it, and the
                    // selection buffer is then refilled from that map with no shapes.
                    new Image(m_CurrentZonePixelMap, "temp").Clear(255);
                    ZoneProcessing.FillSelectionBuffer(new Image(m_CurrentZonePixelMap, "temp"), null, false);
                }

                // The inspection maps are emptied as well, because their keys were the deleted
                // shapes.
                ClearEnhancedInspection();
                RefreshEnhancedInspectionZones();
                button_MoveAllShapes.ToggleState = nqToggleState.Off;
                m_ZoneEditorUndoRedo.Clear();
                m_MoveEndPoint = m_MoveStartPoint = default;
                
                m_IsSelectionMode = false;
                UpdateOverlay();
            }
            else
            {
                // The selected shape is removed from the maps while it is still selected, since
                // deleting it from the editor comes next.
                RemoveFromEnhancedInspectionMap(zoneEditingControl1.SelectedShape);
                zoneEditingControl1.DeleteSelectedShape();
                RefreshEnhancedInspectionZones();
                UpdateOverlay();
            }
        }

        private void button_MoveAllShapes_Toggled(nqToggleState newState)
        {
            SetMoveButtonState(newState == nqToggleState.On);
        }

        private void SetMoveButtonState(bool doMoveAllZones)
        {
            // The invert flag is read once at the start, because leaving move-all mode may uncheck
            // the box further down.
            m_IsSelectionMode = doMoveAllZones;
            bool invertZones = nqCheckBox_InvertZones.Checked;
            zoneEditingControl1.MoveAllShapes = doMoveAllZones;
            if (doMoveAllZones)
            {
                m_MoveEndPoint = m_MoveStartPoint = default;
                // Entering move-all resets the drag vector and forces drag mode, since the other
                // tools are disabled meanwhile.
                zoneEditingControl1.SetDrawingMode(ZoneEditorDrawingMode.Drag);
                StripTools.SelectNew(buttonToolDrag);
            }

            // UpdateControls reads MoveAllShapes, so it must run after the flag above has been
            // set.
            UpdateControls();

            // Shapes of all three types are gathered into one list for the selection buffer and
            // for the boundary check.
            List<nqShape> currentZoneShapes = GetShapes(ZoneType.Secondary);
            currentZoneShapes.AddRange(GetShapes(ZoneType.Matrix));
            currentZoneShapes.AddRange(GetShapes(ZoneType.Mask));

            if (doMoveAllZones)
            {
                ZoneProcessing.FillSelectionBuffer(GetDrawnObjectsInZoneEditor(), currentZoneShapes, invertZones);
            }

            if (doMoveAllZones)
            {
                // If the zone boundaries cannot be determined, the toggle is switched back off and
                // the method returns without rebuilding the overlay.
                if (!ZoneProcessing.DetermineCurrentZoneBoundaries(currentZoneShapes))
                {
                    button_MoveAllShapes.ToggleState = nqToggleState.Off;
                    return;
                }
            }
            else if (invertZones)
            {
                // Leaving move-all with invert checked turns the inverted area into a new pixel
                // based zone instead of shifting anything, then clears the check box.
                InvertedZonesToNewPixelbasedZone();
                VisualHelper.SetCheckProgrammatically(nqCheckBox_InvertZones,nqCheckBox_InvertZones_CheckedChanged, false);
            }
            else
            {
                // Leaving move-all without invert applies the accumulated drag to every zone.
                ApplyShiftToAllZones(ZoneProcessing);
            }

            UpdateOverlay();
        }

        private void InvertedZonesToNewPixelbasedZone()
        {
            // The history is replayed before it is cleared, so the replayed image keeps all drawn
            // content.
            Image drawnObjects = GetDrawnObjectsInZoneEditor();
            m_ZoneEditorUndoRedo.Clear();

            zoneEditingControl1.DeleteAllShapes();
            ClearTextInspectionMap();
            ClearTextureInspectionMap();
            ZoneProcessing.ClearMagicWandBuffer();
            // The inverted pixels are painted in the pen colour of the currently selected zone
            // type, which is why the zone type strip stays enabled while inverting.
            ZoneProcessing.InvertedPixelFromLabelImageToNewZone(drawnObjects, zoneToPenColorMapping[zoneEditingControl1.CurrentZoneType]);
            // The replayed and inverted image becomes the new base map, so earlier commands
            // survive only as pixels.
            m_CurrentZonePixelMap = drawnObjects.Bitmap;
            ZoneProcessing.ClearLabelBitmap();

            RefreshZones();
        }

        /// <summary>
        /// End minus start; both points are reset to the default point after use, so the vector is
        /// zero until a new drag.
        /// </summary>
        private Vector Movement => m_MoveEndPoint.ToVector() - m_MoveStartPoint.ToVector();

        private void ApplyShiftToAllZones(nqZoneProcessing zoneProcessing)
        {
            // The points are in unrotated image coordinates, but in a rotated view the shapes move
            // opposite on screen: for example start (100,50) and end (130,40) give (30,-10), which
            // becomes (-30,10) when rotated.
            Vector movement = Movement;
            if (Rotated)
            {
                movement = movement.Invert();
            }

            // Reset before shifting so later overlay rebuilds no longer preview the move.
            m_MoveEndPoint = m_MoveStartPoint = default;

            System.Drawing.Point shift = movement.ToGdiPoint();

            // The on-screen shapes move by the screen-space vector. The undo history is stored
            // unrotated, so it moves by that vector as whole pixels, negated again in rotated view.
            zoneEditingControl1.MoveShapes(movement);
            m_ZoneEditorUndoRedo.Shift(Rotated ? new System.Drawing.Point(-shift.X, -shift.Y) : shift);

            // The moved map is built on a cleared copy filled with 255, and only the region that
            // zone processing reports for this shift is copied across.
            Image rawSource = new Image(m_CurrentZonePixelMap, "temp");
            Image taget = (Image)rawSource.Clone();
            taget.Clear(255);
            zoneProcessing.DebugSaveImageFromBuffer(rawSource.ToBuffer(), "ZE_SetMoveButtonState.zoneBuffer_BeforeCopyPart.bmp");

            // The region is computed from the shift before the rotation negation below; if it is
            // empty, the base map is left unchanged.
            Rectangle roi = zoneProcessing.GetRoiForMovingAllZones(shift);
            if (!roi.IsEmpty)
            {
                // Negating back restores the unrotated movement, so the pixel map moves like the
                // undo history.
                if (Rotated)
                {
                    shift = new System.Drawing.Point(-shift.X, -shift.Y);
                }

                CopyImagePart task = new CopyImagePart()
                {
                    Roi = roi,
                    TargetImageOffset = shift
                };

                // Both bitmaps stay locked while the native copy runs; the target is a clone of
                // the source, so the source's stride, width and height describe both.
                BitmapData bmd = rawSource.Lock();
                BitmapData bmdTaget = taget.Lock();
                task.Run(bmd.Scan0, bmdTaget.Scan0, bmd.Stride, bmd.Width, bmd.Height);

                rawSource.Unlock(bmd);
                taget.Unlock(bmdTaget);

                zoneProcessing.DebugSaveImageFromBuffer(taget.ToBuffer(), "ZE_SetMoveButtonState.zoneBuffer_AfterCopyPart.bmp");
                m_CurrentZonePixelMap = taget.Bitmap;
            }
        }

        private void buttonToolContour_Click(object sender, EventArgs e)
        {
            zoneEditingControl1.SetDrawingMode(ZoneEditorDrawingMode.Contour);
            UpdateControls();
        }

        /// <summary>
        /// Choosing the magic wand makes UpdateControls switch the slider to the magic wand
        /// threshold.
        /// </summary>
        private void buttonToolMagicWand_Click(object sender, EventArgs e)
        {
            zoneEditingControl1.SetDrawingMode(ZoneEditorDrawingMode.MagicWand);
            UpdateControls();
        }

        /// <summary>
        /// Pen and eraser both make UpdateControls switch the slider to pen size.
        /// </summary>
        private void buttonToolPen_Click(object sender, EventArgs e)
        {
            zoneEditingControl1.SetDrawingMode(ZoneEditorDrawingMode.Pen);
            UpdateControls();
        }

        private void buttonToolEraser_Click(object sender, EventArgs e)
        {
            zoneEditingControl1.SetDrawingMode(ZoneEditorDrawingMode.Eraser);
            UpdateControls();
        }

        /// <summary>
        /// Any tool other than pen, eraser and magic wand leaves the slider on the auto matrix
        /// threshold.
        /// </summary>
        private void buttonToolRectangle_Click(object sender, EventArgs e)
        {
            zoneEditingControl1.SetDrawingMode(ZoneEditorDrawingMode.Rectangle);
            UpdateControls();
        }

        private void buttonToolEllipse_Click(object sender, EventArgs e)
        {
            zoneEditingControl1.SetDrawingMode(ZoneEditorDrawingMode.Ellipse);
            UpdateControls();
        }

        private void buttonToolPolygon_Click(object sender, EventArgs e)
        {
            zoneEditingControl1.SetDrawingMode(ZoneEditorDrawingMode.Polygon);
            UpdateControls();
        }

        private void buttonToolDrag_Click(object sender, EventArgs e)
        {
            zoneEditingControl1.SetDrawingMode(ZoneEditorDrawingMode.Drag);
            UpdateControls();
        }

        private void UpdateControls(bool actionPending = false, SliderMode? sliderMode = null)
        {
            ZoneEditorDrawingMode mode = zoneEditingControl1.DrawingMode;
            bool sliderModeGiven = sliderMode.HasValue;
            // Without an explicit mode, pen and eraser choose pen size, the magic wand chooses its
            // threshold and every other mode chooses the auto matrix threshold.
            if (sliderMode == null) // then choose default
            {
                sliderMode = mode == ZoneEditorDrawingMode.Pen || mode == ZoneEditorDrawingMode.Eraser
                    ? SliderMode.PenSize
                    :
                    mode == ZoneEditorDrawingMode.MagicWand
                        ? SliderMode.MagicWandThreshold
                        : SliderMode.AutoMatrixThreshold;
            }

            // Strip, close, cancel, undo and redo are locked during move-all or a pending action;
            // delete and move-all are locked only by a pending action, so move-all can still be
            // ended.
            bool buttonsEnabled = !(zoneEditingControl1.MoveAllShapes | actionPending);
            strips[0].Enabled = buttonsEnabled || nqCheckBox_InvertZones.Checked; // divert from generic rule if inverting zones
            strips[1].Enabled = buttonsEnabled;
            button_Cancel.Enabled = buttonsEnabled;
            button_Close.Enabled = buttonsEnabled;
            button_DeleteShape.Enabled = !actionPending;
            button_MoveAllShapes.Enabled = !actionPending;
            button_Undo.Enabled = m_ZoneEditorUndoRedo.CanUndo & buttonsEnabled;
            button_Redo.Enabled = m_ZoneEditorUndoRedo.CanRedo & buttonsEnabled;
            nqCheckBox_EnableAutoMatrixDetection.Enabled =
                (sliderMode == SliderMode.AutoMatrixThreshold);
            nqCheckBox_InvertZones.Visible = zoneEditingControl1.MoveAllShapes;
            nqCheckBox_InvertZones.Enabled = zoneEditingControl1.MoveAllShapes;

            // When the caller passes a mode, the slider is reloaded even if the mode did not
            // change.
            ChangeSliderMode(sliderMode.Value, sliderModeGiven);
            // For the auto matrix threshold the slider panel is usable only if auto matrix
            // detection is enabled.
            SetSliderPanelLayout(sliderMode == SliderMode.AutoMatrixThreshold
                ? AutoMatrixDetectionSettings.Enabled & buttonsEnabled
                : buttonsEnabled);
            HandleTextureView();
        }

        private void buttonZoneType_Click(object sender, EventArgs e)
        {
            // The zone type comes from the Tag set in InitializeButtons, so each button wired here
            // needs a ZoneType tag.
            System.Windows.Forms.Button button = sender as System.Windows.Forms.Button;
            zoneEditingControl1.CurrentZoneType = (ZoneType)button.Tag;
            // The rectangle button image depends on the zone type, so it is refreshed when the
            // rectangle tool is active.
            if (zoneEditingControl1.DrawingMode == ZoneEditorDrawingMode.Rectangle)
            {
                UpdateRectangleToolButtonImage();
                StripTools.SelectNew(buttonToolRectangle);
            }
            HandleTextureView();
        }

        private void nqZoneEditorWindow_Shown(object sender, EventArgs e)
        {
            // WinForms raises Shown only on the first display, so mouse-down handlers are attached
            // once; controls added later are not covered.
            RecursiveAttachMouseDown(this);
        }

        private void ChangeSliderMode(SliderMode newSliderMode, bool force = false)
        {
            bool changed = sliderMode != newSliderMode;
            sliderMode = newSliderMode;

            // Both labels sit at the same position and exactly one of them is visible.
            label_StrokeSize.Top = label_Threshold.Top;
            label_Threshold.Visible = (sliderMode == SliderMode.AutoMatrixThreshold) ||
                                      (sliderMode == SliderMode.MagicWandThreshold);
            label_StrokeSize.Visible = !label_Threshold.Visible;

            // Unless forced, the slider range and value are only reloaded when the mode actually
            // changed.
            if (!force && !changed)
            {
                return;
            }

            SetSliderMode(newSliderMode);
        }

        private void SetSliderMode(SliderMode sliderModeToSet)
        {
            // Range and value come from the settings of the chosen mode, so a slider change is
            // immediately applied, and in auto matrix mode it triggers label extraction.
            int value = 0;
            switch (sliderModeToSet)
            {
                case SliderMode.MagicWandThreshold:
                    slider.Minimum = AutoMatrixMagicWandToolSettings.MinimumThresholdInGrayValues;
                    slider.Maximum = AutoMatrixMagicWandToolSettings.MaximumThresholdInGrayValues;
                    value = AutoMatrixMagicWandToolSettings.ThresholdAsGrayValue;
                    break;
                case SliderMode.PenSize:
                    slider.Minimum = ZoneProcessingSettings.MinimumPenSize;
                    slider.Maximum = ZoneProcessingSettings.MaximumPenSize;
                    value = ZoneProcessingSettings.PenSize;
                    break;
                case SliderMode.AutoMatrixThreshold:
                default:
                    slider.Minimum = AutoMatrixDetectionSettings.MinimumMatrixDetectionThresholdInGrayValues;
                    slider.Maximum = AutoMatrixDetectionSettings.MaximumMatrixDetectionThresholdInGrayValues;
                    value = AutoMatrixDetectionSettings.ThresholdAsGrayValue;
                    break;
            }

            slider.Value = value;
            OnSliderValueChangeReady(value);
        }

        private void SetSliderPanelLayout(bool isEnabled)
        {
            // The blue matches the label colour set in InitializeComponent; disabled elements turn
            // grey and the panel background light grey.
            var blueColor = System.Drawing.Color.FromArgb(36, 109, 183);
            var blackColor =
                System.Drawing.Color.Black;
            var greyColor = System.Drawing.Color.DarkGray;

            var valueColor = isEnabled ? blackColor : greyColor;

            label_Threshold.ForeColor = isEnabled ? blueColor : greyColor;
            label_SliderValue.ForeColor = valueColor;
            panel_SliderLine.BackColor = valueColor;

            panel_Slider.BackColor = isEnabled ? System.Drawing.Color.White : System.Drawing.Color.LightGray;
            panel_Slider.Enabled = isEnabled;
        }

        /// <summary>
        /// Called by general Slider framework and specific up-date-able settings when slider is in and value changes.
        /// </summary>
        /// <param name="value">New value of the slider.</param>
        private void OnSliderValueChangeReady(int value)
        {
            // The whole form is disabled while the value is applied, because the auto matrix case
            // runs label extraction and an overlay rebuild.
            Enabled = false;
            label_SliderValue.Text = $"{value}";
            switch (sliderMode)
            {
                case SliderMode.PenSize:
                    SetPenSize(value);
                    break;
                case SliderMode.MagicWandThreshold:
                    // The magic wand threshold is stored statically on the processing type; it is
                    // read when the wand is used.
                    nqZoneProcessing.MagicWandThreshold = (byte)value;
                    break;
                case SliderMode.AutoMatrixThreshold:
                default:
                    ZoneProcessing.AutoMatrixThreshold = (byte)value;
                    ExtractLabels(); // only these execute expensive actions
                    break;
            }

            Enabled = true;
        }

        /// <summary>
        /// Called by general Slider framework and specific -not- up-date-able settings when slider is in and changes.
        /// </summary>
        private void OnSliderValueChanged(int value)
        {
            // While the slider is moving only pen size is applied live; thresholds wait for
            // OnSliderValueChangeReady.
            label_SliderValue.Text = $"{value}";
            if (sliderMode == SliderMode.PenSize)
            {
                SetPenSize(value);
            }
        }

        /// <summary>
        /// Called by slider callbacks to update settings and ui element
        /// </summary>
        private void SetPenSize(int value)
        {
            // The setting and the editor's drawing cursor size are updated together so the cursor
            // matches the stroke width.
            ZoneProcessingSettings.PenSize = value;
            zoneEditingControl1.DrawingIndicatorSize = value;
        }

        private void RecursiveAttachMouseDown(System.Windows.Forms.Control control)
        {
            // Attaches to the given control and every descendant, so a click anywhere in the form
            // can collapse the strips.
            control.MouseDown += Control_MouseDown;

            foreach (var c in control.Controls)
            {
                if (c is System.Windows.Forms.Control)
                {
                    RecursiveAttachMouseDown(c as System.Windows.Forms.Control);
                }
            }
        }

        private void OnZoneEditorControlTouched()
        {
            // Touches in the WPF editor come through this callback with no sender, and every strip
            // is then asked with null.
            HandleStripsAfterUserInteraction(null);
        }

        private void Control_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            HandleStripsAfterUserInteraction(sender);
        }

        private void HandleStripsAfterUserInteraction(object sender)
        {
            // Every strip that does not own the clicked control is collapsed, so only the strip
            // being used stays open; the `as` cast also yields null for senders that are not
            // controls.
            foreach (var strip in strips)
            {
                if (!strip.ItsMe(sender as System.Windows.Forms.Control))
                {
                    strip.Collapse();
                }
            }
        }

        private void button_Redo_Click(object sender, EventArgs e)
        {
            VisualizeLongerLastingAction(m_ZoneEditorUndoRedo.Redo);
        }

        private void button_Undo_Click(object sender, EventArgs e)
        {
            VisualizeLongerLastingAction(m_ZoneEditorUndoRedo.Undo);
        }

        /// <summary>
        /// Disable all buttons of Zone edit window while the overlay is updated.
        /// All buttons 'all or none', so better sticking to Undo/Redo.
        /// </summary>
        private void VisualizeLongerLastingAction(Action action)
        {
            // Controls are locked with a pending action, the action runs on the UI thread, and the
            // normal state is then restored.
            UpdateControls(true);
            action?.Invoke();
            UpdateControls();
        }

        private void nqCheckBox_EnableAutoMatrixDetection_CheckedChanged(object sender, EventArgs e)
        {
            bool isEnabled = nqCheckBox_EnableAutoMatrixDetection.Checked;
            // The setting is written before CheckButtonsEnabledState and UpdateControls, which
            // both read it.
            AutoMatrixDetectionSettings.Enabled = isEnabled;
            CheckButtonsEnabledState();
            UpdateControls();
            // Labels are extracted only with a reference image present and detection enabled; in
            // every other case the auto matrix data is reset.
            if (!ReferenceImageService.ReferenceImageInfo.IsEmpty & isEnabled)
            {
                ZoneProcessing.ExtractLabels(Roi, Rotated, false);
            }
            else
            {
                ZoneProcessing.ResetAutoMatrixData();
            }

            UpdateOverlay();
        }

        /// <summary>
        /// Called by WPF control when it changes size - from regular to fullscreen and vice versa.
        /// </summary>
        /// <param name="isFullSize">The size mode changes.</param>
        private void OnWpfControlSizeChanged(bool isFullSize)
        {
            // The regular host size is stored just before going full size; restoring uses that
            // stored value, so it assumes a full-size call came first.
            if (isFullSize)
            { // hide all wf controls while wpf control in full-screen
                panel_Control.Visible = false;
                panel_ControlRight.Visible = false;
                panel_ToolSelect.Visible = false;
                panel_ZoneTypeSelect.Visible = false;
                controlSizeRegular = elementHost1.Size;
                elementHost1.Size = ClientRectangle.Size;
            }
            else
            {
                panel_Control.Visible = true;
                panel_ControlRight.Visible = true;
                panel_ToolSelect.Visible = true;
                panel_ZoneTypeSelect.Visible = true;
                elementHost1.Size = controlSizeRegular;
            }
        }

        private void nqZoneEditorWindow_VisibleChanged(object sender, EventArgs e)
        {
            // Runs on every show; hiding does nothing here.
            if (Visible)
            {
                InitializeUI();
            }
        }

        private void InitializeUI()
        {
            // Blocks zoom-triggered rebuilds until setup finishes; the single rebuild at the end
            // replaces them.
            m_isInitializing = true;

            m_IsSelectionMode = false;
            m_MoveEndPoint = m_MoveStartPoint = default;
            m_UndoMultiplication = null;
            // The base map comes fresh from the zone map service, discarding any unsaved edits
            // from the previous session.
            m_CurrentZonePixelMap = ZoneMapService.ZonePixelMap.ToBitmap(false);
            // The pixel map is already assigned, so this already rebuilds the overlay, setting
            // Roi, RoiRotated and Rotated before UpdateSingleRepeat runs.
            UpdateUndoRedo(new ZoneEditorUndoRedo());
            IReferenceRepeatInfo info = ReferenceImageService.ReferenceImageInfo;
            // The size is set before shapes are added, because AddShapesFromList clips against it.
            ImageRect = new Rectangle(System.Drawing.Point.Empty,
                new System.Drawing.Size(info.CurrentSelection.Width, info.CurrentSelection.Height));
            ZoneProcessing.UpdateSingleRepeat(info.CurrentSelection);

            ClearEnhancedInspection();
            zoneEditingControl1.DeleteAllShapes();
            nqCheckBox_EnableAutoMatrixDetection.Checked = AutoMatrixDetectionSettings.Enabled;

            SubscribeEnhancedInspectionZoneHandling();

            // Shapes are placed using RoiRotated and Rotated from the most recent overlay rebuild.
            SettingsShapesToDisplayShapes(ZoneSettings);
            InitializeSlider();
            CheckButtonsEnabledState();
            // The strips exist here because Load runs before the first VisibleChanged.
            strips.ForEach(s => s.CheckEnabledState());
            zoneEditingControl1.UnselectAllShapes();
            m_isInitializing = false;
            UpdateOverlay();
        }

        private void InitializeSlider()
        {
            // The value follows the slider mode left from the previous session, so the slider
            // reopens on the last used setting.
            int value = 1;
            switch (sliderMode)
            {
                case SliderMode.PenSize:
                    value = ZoneProcessingSettings.PenSize;
                    break;
                case SliderMode.MagicWandThreshold:
                    value = AutoMatrixMagicWandToolSettings.ThresholdAsGrayValue;
                    break;
                case SliderMode.AutoMatrixThreshold:
                default:
                    value = AutoMatrixDetectionSettings.ThresholdAsGrayValue;
                    break;
            }

            // All three current settings are captured for Cancel, whichever mode is active.
            sliderValuesRestore.Clear();
            sliderValuesRestore.Add(AutoMatrixDetectionSettings.ThresholdAsGrayValue);
            sliderValuesRestore.Add(AutoMatrixMagicWandToolSettings.ThresholdAsGrayValue);
            sliderValuesRestore.Add(ZoneProcessingSettings.PenSize);
            // The previous slider is disposed before a new one is bound to the same controls.
            slider?.Dispose();
            slider = new ButtonSlider(pictureBox_SliderBar, panel_Slider, panel_SliderLine, value,
                OnSliderValueChanged, OnSliderValueChangeReady);
            // Both callbacks run once so the label, pen size and threshold match the new slider;
            // in auto matrix mode this already extracts labels.
            OnSliderValueChanged(value);
            OnSliderValueChangeReady(value);
            UpdateControls(false, sliderMode);
        }

        private void buttonPDF_Click(object sender, EventArgs e)
        {
            // Uses the service name exactly as the enum spells it.
            IReferenceValidationService validationService =
                ServiceExtensions.Services[ServiceType.RefernceValidationService] as IReferenceValidationService;
            // The single repeat image is cropped to the used stripe width across its full height
            // before mask creation.
            Image sourceCropped = ZoneProcessing.SingleRepeatImage.Crop(new Rectangle(0, 0, ScanModeInspectionSettings.StripeWidthTotalNumberOfUsedPixels, ZoneProcessing.SingleRepeatImage.Height), "temp");
            // The orientation flag is true when exactly one of the two settings is set, because of
            // the exclusive or.
            if (validationService.CreateMask(sourceCropped.Bitmap, GD.Settings.MirrorLeftRight ^ GD.Settings.RotateLiveImage, zoneEditingControl1.CurrentZoneType,
                zoneToColorMapping))
            {
                var temp = validationService.Mask;
                if (temp != null)
                {
                    // A created mask is added as one undoable command coloured through the zone
                    // colour map.
                    m_ZoneEditorUndoRedo.AddCommand(new DrawRegionCommand(temp as Image, zoneToColorMapping));
                }
            }
            // The cropped copy is disposed once the mask has been consumed.
            sourceCropped.Dispose();
            zoneEditingControl1.SetDrawingMode(ZoneEditorDrawingMode.Drag);
            UpdateControls();
        }
        
        private void nqCheckBox_InvertZones_CheckedChanged(object sender, EventArgs e)
        {
            // Toggling invert re-enters move-all mode, so the selection buffer is refilled with
            // the new invert flag.
            SetMoveButtonState(true);
        }

        private void buttonToolRectangle_VisibleChanged(object sender, EventArgs e)
        {
            // The image is refreshed when the strip shows the button, since settings may have
            // changed while it was hidden.
            if (buttonToolRectangle.Visible)
            {
                UpdateRectangleToolButtonImage();
            }
        }

        private void nqComboBoxTextureView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo index becomes the enum value directly, the reverse of HandleTextureView.
            TextureInspectionSettings.SelectedOverlayImage =
                (SelectedTextureInspectionOverlayImage)nqComboBoxTextureView.SelectedIndex;
        }

        private void nqNumericTextBoxTextureTolerance_ValueChanged(object sender, object value, out object acceptedValue)
        {
            TextureInspectionSettings.BlobsLightTolerancePercentage = (double)value;
            // The accepted value is read back from the settings instead of echoing the input.
            acceptedValue = TextureInspectionSettings.BlobsLightTolerancePercentage;
        }

        private void UpdateRectangleToolButtonImage()
        {
            // Only the secondary type has special images, with text inspection taking precedence
            // over texture as in CurrentEnhancedZoneType.
            if (zoneEditingControl1.CurrentZoneType == ZoneType.Secondary)
            {
                if (TextInspectionSettings.IsEnabled)
                {
                    buttonToolRectangle.BackgroundImage = Resources.butTextInspection70x70;
                }
                else if (TextureInspectionSettings.IsEnabled)
                {
                    buttonToolRectangle.BackgroundImage = Resources.butTexture;
                }
                else
                {
                    buttonToolRectangle.BackgroundImage = Resources.butRectangle;
                }
            }
            else
            {
                buttonToolRectangle.BackgroundImage = Resources.butRectangle;
            }
        }

        /// <summary>
        /// Builds the control tree; positions and texts mostly come from the form's resource file
        /// through ApplyResources, the WPF editor is hosted through elementHost1, and the click,
        /// toggle, change and visibility handlers used above are attached here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(nqZoneEditorWindow));
            this.panel_ZoneTypeSelect = new System.Windows.Forms.Panel();
            this.pbArrowDownZoneType = new System.Windows.Forms.PictureBox();
            this.buttonZoneTypeMatrix = new System.Windows.Forms.Button();
            this.pbArrowUpZoneType = new System.Windows.Forms.PictureBox();
            this.buttonZoneTypeSecondary = new System.Windows.Forms.Button();
            this.buttonZoneTypeMask = new System.Windows.Forms.Button();
            this.button_ZoneTypeSelect = new System.Windows.Forms.Button();
            this.panel_ToolSelect = new System.Windows.Forms.Panel();
            this.buttonPDF = new System.Windows.Forms.Button();
            this.buttonToolMagicWand = new System.Windows.Forms.Button();
            this.buttonToolDrag = new System.Windows.Forms.Button();
            this.pbArrowDownDrawingMode = new System.Windows.Forms.PictureBox();
            this.buttonToolPen = new System.Windows.Forms.Button();
            this.buttonToolEraser = new System.Windows.Forms.Button();
            this.buttonToolRectangle = new System.Windows.Forms.Button();
            this.pbArrowUpDrawingMode = new System.Windows.Forms.PictureBox();
            this.buttonToolEllipse = new System.Windows.Forms.Button();
            this.buttonToolPolygon = new System.Windows.Forms.Button();
            this.button_ToolSelect = new System.Windows.Forms.Button();
            this.panel_Slider = new System.Windows.Forms.Panel();
            this.pictureBox_SliderBar = new System.Windows.Forms.PictureBox();
            this.label_StrokeSize = new System.Windows.Forms.Label();
            this.panel_SliderLine = new System.Windows.Forms.Panel();
            this.label_Threshold = new System.Windows.Forms.Label();
            this.label_SliderValue = new System.Windows.Forms.Label();
            this.panelTextureView = new System.Windows.Forms.Panel();
            this.nqNumericTextBoxTextureTolerance = new TubeControls.nqNumericTextBox();
            this.labelTextureTolerance = new System.Windows.Forms.Label();
            this.labelTextureView = new System.Windows.Forms.Label();
            this.nqComboBoxTextureView = new TubeControls.nqComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel_Control = new System.Windows.Forms.Panel();
            this.labelDebug = new System.Windows.Forms.Label();
            this.nqCheckBox_InvertZones = new TubeControls.nqCheckBox();
            this.button_MoveAllShapes = new TubeControls.nqToggleButton();
            this.btnMultiplyMask = new System.Windows.Forms.Button();
            this.button_DeleteShape = new System.Windows.Forms.Button();
            this.nqCheckBox_EnableAutoMatrixDetection = new TubeControls.nqCheckBox();
            this.panel_ControlRight = new System.Windows.Forms.Panel();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.button_Redo = new System.Windows.Forms.Button();
            this.button_Undo = new System.Windows.Forms.Button();
            this.button_Close = new System.Windows.Forms.Button();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.zoneEditingControl1 = new ImageUI.WpfControls.ZoneEditingControl();
            this.panel_ZoneTypeSelect.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbArrowDownZoneType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbArrowUpZoneType)).BeginInit();
            this.panel_ToolSelect.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbArrowDownDrawingMode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbArrowUpDrawingMode)).BeginInit();
            this.panel_Slider.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_SliderBar)).BeginInit();
            this.panelTextureView.SuspendLayout();
            this.panel_Control.SuspendLayout();
            this.panel_ControlRight.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_ZoneTypeSelect
            // 
            resources.ApplyResources(this.panel_ZoneTypeSelect, "panel_ZoneTypeSelect");
            this.panel_ZoneTypeSelect.BackColor = System.Drawing.Color.White;
            this.panel_ZoneTypeSelect.Controls.Add(this.pbArrowDownZoneType);
            this.panel_ZoneTypeSelect.Controls.Add(this.buttonZoneTypeMatrix);
            this.panel_ZoneTypeSelect.Controls.Add(this.pbArrowUpZoneType);
            this.panel_ZoneTypeSelect.Controls.Add(this.buttonZoneTypeSecondary);
            this.panel_ZoneTypeSelect.Controls.Add(this.buttonZoneTypeMask);
            this.panel_ZoneTypeSelect.Controls.Add(this.button_ZoneTypeSelect);
            this.panel_ZoneTypeSelect.Name = "panel_ZoneTypeSelect";
            // 
            // pbArrowDownZoneType
            // 
            resources.ApplyResources(this.pbArrowDownZoneType, "pbArrowDownZoneType");
            this.pbArrowDownZoneType.BackColor = System.Drawing.Color.Transparent;
            this.pbArrowDownZoneType.Name = "pbArrowDownZoneType";
            this.pbArrowDownZoneType.TabStop = false;
            // 
            // buttonZoneTypeMatrix
            // 
            resources.ApplyResources(this.buttonZoneTypeMatrix, "buttonZoneTypeMatrix");
            this.buttonZoneTypeMatrix.BackColor = System.Drawing.Color.Transparent;
            this.buttonZoneTypeMatrix.BackgroundImage = Resources.butMatrix;
            this.buttonZoneTypeMatrix.FlatAppearance.BorderSize = 0;
            this.buttonZoneTypeMatrix.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonZoneTypeMatrix.Name = "buttonZoneTypeMatrix";
            this.buttonZoneTypeMatrix.UseVisualStyleBackColor = false;
            this.buttonZoneTypeMatrix.Click += new System.EventHandler(this.buttonZoneType_Click);
            // 
            // pbArrowUpZoneType
            // 
            resources.ApplyResources(this.pbArrowUpZoneType, "pbArrowUpZoneType");
            this.pbArrowUpZoneType.BackColor = System.Drawing.Color.Transparent;
            this.pbArrowUpZoneType.Name = "pbArrowUpZoneType";
            this.pbArrowUpZoneType.TabStop = false;
            // 
            // buttonZoneTypeSecondary
            // 
            resources.ApplyResources(this.buttonZoneTypeSecondary, "buttonZoneTypeSecondary");
            this.buttonZoneTypeSecondary.BackColor = System.Drawing.Color.Transparent;
            this.buttonZoneTypeSecondary.BackgroundImage = Resources.butSecondaryZone;
            this.buttonZoneTypeSecondary.FlatAppearance.BorderSize = 0;
            this.buttonZoneTypeSecondary.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonZoneTypeSecondary.Name = "buttonZoneTypeSecondary";
            this.buttonZoneTypeSecondary.UseVisualStyleBackColor = false;
            this.buttonZoneTypeSecondary.Click += new System.EventHandler(this.buttonZoneType_Click);
            // 
            // buttonZoneTypeMask
            // 
            resources.ApplyResources(this.buttonZoneTypeMask, "buttonZoneTypeMask");
            this.buttonZoneTypeMask.BackColor = System.Drawing.Color.Transparent;
            this.buttonZoneTypeMask.BackgroundImage = Resources.butMask;
            this.buttonZoneTypeMask.FlatAppearance.BorderSize = 0;
            this.buttonZoneTypeMask.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonZoneTypeMask.Name = "buttonZoneTypeMask";
            this.buttonZoneTypeMask.UseVisualStyleBackColor = false;
            this.buttonZoneTypeMask.Click += new System.EventHandler(this.buttonZoneType_Click);
            // 
            // button_ZoneTypeSelect
            // 
            resources.ApplyResources(this.button_ZoneTypeSelect, "button_ZoneTypeSelect");
            this.button_ZoneTypeSelect.BackColor = System.Drawing.Color.Transparent;
            this.button_ZoneTypeSelect.FlatAppearance.BorderSize = 0;
            this.button_ZoneTypeSelect.Name = "button_ZoneTypeSelect";
            this.button_ZoneTypeSelect.UseVisualStyleBackColor = false;
            // 
            // panel_ToolSelect
            // 
            resources.ApplyResources(this.panel_ToolSelect, "panel_ToolSelect");
            this.panel_ToolSelect.BackColor = System.Drawing.Color.White;
            this.panel_ToolSelect.Controls.Add(this.buttonPDF);
            this.panel_ToolSelect.Controls.Add(this.buttonToolMagicWand);
            this.panel_ToolSelect.Controls.Add(this.buttonToolDrag);
            this.panel_ToolSelect.Controls.Add(this.pbArrowDownDrawingMode);
            this.panel_ToolSelect.Controls.Add(this.buttonToolPen);
            this.panel_ToolSelect.Controls.Add(this.buttonToolEraser);
            this.panel_ToolSelect.Controls.Add(this.buttonToolRectangle);
            this.panel_ToolSelect.Controls.Add(this.pbArrowUpDrawingMode);
            this.panel_ToolSelect.Controls.Add(this.buttonToolEllipse);
            this.panel_ToolSelect.Controls.Add(this.buttonToolPolygon);
            this.panel_ToolSelect.Controls.Add(this.button_ToolSelect);
            this.panel_ToolSelect.Name = "panel_ToolSelect";
            // 
            // buttonPDF
            // 
            resources.ApplyResources(this.buttonPDF, "buttonPDF");
            this.buttonPDF.BackColor = System.Drawing.Color.White;
            this.buttonPDF.BackgroundImage = Resources.butPDFCompare;
            this.buttonPDF.FlatAppearance.BorderSize = 0;
            this.buttonPDF.Name = "buttonPDF";
            this.buttonPDF.Tag = "UseDefault";
            this.buttonPDF.UseVisualStyleBackColor = false;
            this.buttonPDF.Click += new System.EventHandler(this.buttonPDF_Click);
            // 
            // buttonToolMagicWand
            // 
            resources.ApplyResources(this.buttonToolMagicWand, "buttonToolMagicWand");
            this.buttonToolMagicWand.BackColor = System.Drawing.Color.Transparent;
            this.buttonToolMagicWand.BackgroundImage = Resources.butMagicWand;
            this.buttonToolMagicWand.FlatAppearance.BorderSize = 0;
            this.buttonToolMagicWand.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonToolMagicWand.Name = "buttonToolMagicWand";
            this.buttonToolMagicWand.UseVisualStyleBackColor = false;
            this.buttonToolMagicWand.Click += new System.EventHandler(this.buttonToolMagicWand_Click);
            // 
            // buttonToolDrag
            // 
            resources.ApplyResources(this.buttonToolDrag, "buttonToolDrag");
            this.buttonToolDrag.BackColor = System.Drawing.Color.Transparent;
            this.buttonToolDrag.BackgroundImage = Resources.butDrag;
            this.buttonToolDrag.FlatAppearance.BorderSize = 0;
            this.buttonToolDrag.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonToolDrag.Name = "buttonToolDrag";
            this.buttonToolDrag.Tag = "";
            this.buttonToolDrag.UseVisualStyleBackColor = false;
            this.buttonToolDrag.Click += new System.EventHandler(this.buttonToolDrag_Click);
            // 
            // pbArrowDownDrawingMode
            // 
            resources.ApplyResources(this.pbArrowDownDrawingMode, "pbArrowDownDrawingMode");
            this.pbArrowDownDrawingMode.BackColor = System.Drawing.Color.Transparent;
            this.pbArrowDownDrawingMode.Name = "pbArrowDownDrawingMode";
            this.pbArrowDownDrawingMode.TabStop = false;
            // 
            // buttonToolPen
            // 
            resources.ApplyResources(this.buttonToolPen, "buttonToolPen");
            this.buttonToolPen.BackColor = System.Drawing.Color.Transparent;
            this.buttonToolPen.BackgroundImage = Resources.butPen;
            this.buttonToolPen.FlatAppearance.BorderSize = 0;
            this.buttonToolPen.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonToolPen.Name = "buttonToolPen";
            this.buttonToolPen.UseVisualStyleBackColor = false;
            this.buttonToolPen.Click += new System.EventHandler(this.buttonToolPen_Click);
            // 
            // buttonToolEraser
            // 
            resources.ApplyResources(this.buttonToolEraser, "buttonToolEraser");
            this.buttonToolEraser.BackColor = System.Drawing.Color.Transparent;
            this.buttonToolEraser.BackgroundImage = Resources.butEraser;
            this.buttonToolEraser.FlatAppearance.BorderSize = 0;
            this.buttonToolEraser.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonToolEraser.Name = "buttonToolEraser";
            this.buttonToolEraser.UseVisualStyleBackColor = false;
            this.buttonToolEraser.Click += new System.EventHandler(this.buttonToolEraser_Click);
            // 
            // buttonToolRectangle
            // 
            resources.ApplyResources(this.buttonToolRectangle, "buttonToolRectangle");
            this.buttonToolRectangle.BackColor = System.Drawing.Color.Transparent;
            this.buttonToolRectangle.BackgroundImage = Resources.butRectangle;
            this.buttonToolRectangle.FlatAppearance.BorderSize = 0;
            this.buttonToolRectangle.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonToolRectangle.Name = "buttonToolRectangle";
            this.buttonToolRectangle.UseVisualStyleBackColor = false;
            this.buttonToolRectangle.VisibleChanged += new System.EventHandler(this.buttonToolRectangle_VisibleChanged);
            this.buttonToolRectangle.Click += new System.EventHandler(this.buttonToolRectangle_Click);
            // 
            // pbArrowUpDrawingMode
            // 
            resources.ApplyResources(this.pbArrowUpDrawingMode, "pbArrowUpDrawingMode");
            this.pbArrowUpDrawingMode.BackColor = System.Drawing.Color.Transparent;
            this.pbArrowUpDrawingMode.Name = "pbArrowUpDrawingMode";
            this.pbArrowUpDrawingMode.TabStop = false;
            // 
            // buttonToolEllipse
            // 
            resources.ApplyResources(this.buttonToolEllipse, "buttonToolEllipse");
            this.buttonToolEllipse.BackColor = System.Drawing.Color.Transparent;
            this.buttonToolEllipse.BackgroundImage = Resources.butCircle;
            this.buttonToolEllipse.FlatAppearance.BorderSize = 0;
            this.buttonToolEllipse.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonToolEllipse.Name = "buttonToolEllipse";
            this.buttonToolEllipse.UseVisualStyleBackColor = false;
            this.buttonToolEllipse.Click += new System.EventHandler(this.buttonToolEllipse_Click);
            // 
            // buttonToolPolygon
            // 
            resources.ApplyResources(this.buttonToolPolygon, "buttonToolPolygon");
            this.buttonToolPolygon.BackColor = System.Drawing.Color.Transparent;
            this.buttonToolPolygon.BackgroundImage = Resources.butPolygon;
            this.buttonToolPolygon.FlatAppearance.BorderSize = 0;
            this.buttonToolPolygon.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonToolPolygon.Name = "buttonToolPolygon";
            this.buttonToolPolygon.UseVisualStyleBackColor = false;
            this.buttonToolPolygon.Click += new System.EventHandler(this.buttonToolPolygon_Click);
            // 
            // button_ToolSelect
            // 
            resources.ApplyResources(this.button_ToolSelect, "button_ToolSelect");
            this.button_ToolSelect.BackColor = System.Drawing.Color.Transparent;
            this.button_ToolSelect.FlatAppearance.BorderSize = 0;
            this.button_ToolSelect.Name = "button_ToolSelect";
            this.button_ToolSelect.UseVisualStyleBackColor = false;
            // 
            // panel_Slider
            // 
            this.panel_Slider.BackColor = System.Drawing.Color.White;
            this.panel_Slider.Controls.Add(this.pictureBox_SliderBar);
            this.panel_Slider.Controls.Add(this.label_StrokeSize);
            this.panel_Slider.Controls.Add(this.panel_SliderLine);
            this.panel_Slider.Controls.Add(this.label_Threshold);
            this.panel_Slider.Controls.Add(this.label_SliderValue);
            resources.ApplyResources(this.panel_Slider, "panel_Slider");
            this.panel_Slider.Name = "panel_Slider";
            // 
            // pictureBox_SliderBar
            // 
            this.pictureBox_SliderBar.BackgroundImage = Resources.butEmpty40x40;
            resources.ApplyResources(this.pictureBox_SliderBar, "pictureBox_SliderBar");
            this.pictureBox_SliderBar.Name = "pictureBox_SliderBar";
            this.pictureBox_SliderBar.TabStop = false;
            // 
            // label_StrokeSize
            // 
            resources.ApplyResources(this.label_StrokeSize, "label_StrokeSize");
            this.label_StrokeSize.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
            this.label_StrokeSize.Name = "label_StrokeSize";
            // 
            // panel_SliderLine
            // 
            this.panel_SliderLine.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.panel_SliderLine, "panel_SliderLine");
            this.panel_SliderLine.Name = "panel_SliderLine";
            // 
            // label_Threshold
            // 
            resources.ApplyResources(this.label_Threshold, "label_Threshold");
            this.label_Threshold.BackColor = System.Drawing.Color.Transparent;
            this.label_Threshold.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
            this.label_Threshold.Name = "label_Threshold";
            // 
            // label_SliderValue
            // 
            this.label_SliderValue.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_SliderValue, "label_SliderValue");
            this.label_SliderValue.ForeColor = System.Drawing.Color.Black;
            this.label_SliderValue.Name = "label_SliderValue";
            // 
            // panelTextureView
            // 
            this.panelTextureView.Controls.Add(this.nqNumericTextBoxTextureTolerance);
            this.panelTextureView.Controls.Add(this.labelTextureTolerance);
            this.panelTextureView.Controls.Add(this.labelTextureView);
            this.panelTextureView.Controls.Add(this.nqComboBoxTextureView);
            resources.ApplyResources(this.panelTextureView, "panelTextureView");
            this.panelTextureView.Name = "panelTextureView";
            // 
            // nqNumericTextBoxTextureTolerance
            // 
            this.nqNumericTextBoxTextureTolerance.BackColor = System.Drawing.Color.White;
            this.nqNumericTextBoxTextureTolerance.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.nqNumericTextBoxTextureTolerance.Cursor = System.Windows.Forms.Cursors.Hand;
            this.nqNumericTextBoxTextureTolerance.FloatingPointFormat = "0";
            resources.ApplyResources(this.nqNumericTextBoxTextureTolerance, "nqNumericTextBoxTextureTolerance");
            this.nqNumericTextBoxTextureTolerance.MaximumValue = "0";
            this.nqNumericTextBoxTextureTolerance.MinimumValue = "0";
            this.nqNumericTextBoxTextureTolerance.Name = "nqNumericTextBoxTextureTolerance";
            this.nqNumericTextBoxTextureTolerance.ReadOnly = true;
            this.nqNumericTextBoxTextureTolerance.ValueType = TubeControls.nqValueType.Double;
            this.nqNumericTextBoxTextureTolerance.ValueChanged += new TubeControls.ValueEventHandler(this.nqNumericTextBoxTextureTolerance_ValueChanged);
            // 
            // labelTextureTolerance
            // 
            resources.ApplyResources(this.labelTextureTolerance, "labelTextureTolerance");
            this.labelTextureTolerance.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
            this.labelTextureTolerance.Name = "labelTextureTolerance";
            // 
            // labelTextureView
            // 
            resources.ApplyResources(this.labelTextureView, "labelTextureView");
            this.labelTextureView.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
            this.labelTextureView.Name = "labelTextureView";
            // 
            // nqComboBoxTextureView
            // 
            this.nqComboBoxTextureView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.nqComboBoxTextureView, "nqComboBoxTextureView");
            this.nqComboBoxTextureView.FormattingEnabled = true;
            this.nqComboBoxTextureView.Items.AddRange(new object[] {
            resources.GetString("nqComboBoxTextureView.Items"),
            resources.GetString("nqComboBoxTextureView.Items1"),
            resources.GetString("nqComboBoxTextureView.Items2"),
            resources.GetString("nqComboBoxTextureView.Items3"),
            resources.GetString("nqComboBoxTextureView.Items4"),
            resources.GetString("nqComboBoxTextureView.Items5")});
            this.nqComboBoxTextureView.Name = "nqComboBoxTextureView";
            this.nqComboBoxTextureView.SelectedIndexChanged += new System.EventHandler(this.nqComboBoxTextureView_SelectedIndexChanged);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panel_Control
            // 
            resources.ApplyResources(this.panel_Control, "panel_Control");
            this.panel_Control.Controls.Add(this.panelTextureView);
            this.panel_Control.Controls.Add(this.labelDebug);
            this.panel_Control.Controls.Add(this.nqCheckBox_InvertZones);
            this.panel_Control.Controls.Add(this.button_MoveAllShapes);
            this.panel_Control.Controls.Add(this.btnMultiplyMask);
            this.panel_Control.Controls.Add(this.button_DeleteShape);
            this.panel_Control.Controls.Add(this.panel_Slider);
            this.panel_Control.Controls.Add(this.nqCheckBox_EnableAutoMatrixDetection);
            this.panel_Control.Name = "panel_Control";
            // 
            // labelDebug
            // 
            resources.ApplyResources(this.labelDebug, "labelDebug");
            this.labelDebug.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelDebug.ForeColor = System.Drawing.Color.DarkBlue;
            this.labelDebug.Name = "labelDebug";
            // 
            // nqCheckBox_InvertZones
            // 
            this.nqCheckBox_InvertZones.BackColor = System.Drawing.Color.White;
            this.nqCheckBox_InvertZones.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.nqCheckBox_InvertZones, "nqCheckBox_InvertZones");
            this.nqCheckBox_InvertZones.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
            this.nqCheckBox_InvertZones.Name = "nqCheckBox_InvertZones";
            this.nqCheckBox_InvertZones.TabStop = false;
            this.nqCheckBox_InvertZones.UseVisualStyleBackColor = false;
            this.nqCheckBox_InvertZones.CheckedChanged += new System.EventHandler(this.nqCheckBox_InvertZones_CheckedChanged);
            // 
            // button_MoveAllShapes
            // 
            this.button_MoveAllShapes.BackColor = System.Drawing.Color.Transparent;
            this.button_MoveAllShapes.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_MoveAllShapes.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.button_MoveAllShapes, "button_MoveAllShapes");
            this.button_MoveAllShapes.ImageOff = Resources.butMoveSingleZone;
            this.button_MoveAllShapes.ImageOn = Resources.butMoveZones;
            this.button_MoveAllShapes.Name = "button_MoveAllShapes";
            this.button_MoveAllShapes.ToggleState = TubeControls.nqToggleState.Off;
            this.button_MoveAllShapes.UseVisualStyleBackColor = false;
            this.button_MoveAllShapes.Toggled += new TubeControls.ToggleEventHandler(this.button_MoveAllShapes_Toggled);
            // 
            // btnMultiplyMask
            // 
            this.btnMultiplyMask.BackColor = System.Drawing.Color.Transparent;
            this.btnMultiplyMask.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnMultiplyMask.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.btnMultiplyMask, "btnMultiplyMask");
            this.btnMultiplyMask.Image = Resources.butMultiply70x70;
            this.btnMultiplyMask.Name = "btnMultiplyMask";
            this.btnMultiplyMask.UseVisualStyleBackColor = false;
            this.btnMultiplyMask.Click += new System.EventHandler(this.btnMultiplyMask_Click);
            // 
            // button_DeleteShape
            // 
            this.button_DeleteShape.BackColor = System.Drawing.Color.Transparent;
            this.button_DeleteShape.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_DeleteShape.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.button_DeleteShape, "button_DeleteShape");
            this.button_DeleteShape.Image = Resources.butDeleteShape;
            this.button_DeleteShape.Name = "button_DeleteShape";
            this.button_DeleteShape.UseVisualStyleBackColor = false;
            this.button_DeleteShape.Click += new System.EventHandler(this.button_DeleteShape_Click);
            // 
            // nqCheckBox_EnableAutoMatrixDetection
            // 
            this.nqCheckBox_EnableAutoMatrixDetection.BackColor = System.Drawing.Color.White;
            this.nqCheckBox_EnableAutoMatrixDetection.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.nqCheckBox_EnableAutoMatrixDetection, "nqCheckBox_EnableAutoMatrixDetection");
            this.nqCheckBox_EnableAutoMatrixDetection.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
            this.nqCheckBox_EnableAutoMatrixDetection.Name = "nqCheckBox_EnableAutoMatrixDetection";
            this.nqCheckBox_EnableAutoMatrixDetection.TabStop = false;
            this.nqCheckBox_EnableAutoMatrixDetection.UseVisualStyleBackColor = false;
            this.nqCheckBox_EnableAutoMatrixDetection.CheckedChanged += new System.EventHandler(this.nqCheckBox_EnableAutoMatrixDetection_CheckedChanged);
            // 
            // panel_ControlRight
            // 
            resources.ApplyResources(this.panel_ControlRight, "panel_ControlRight");
            this.panel_ControlRight.Controls.Add(this.button_Cancel);
            this.panel_ControlRight.Controls.Add(this.button_Redo);
            this.panel_ControlRight.Controls.Add(this.button_Undo);
            this.panel_ControlRight.Controls.Add(this.button_Close);
            this.panel_ControlRight.Name = "panel_ControlRight";
            // 
            // button_Cancel
            // 
            resources.ApplyResources(this.button_Cancel, "button_Cancel");
            this.button_Cancel.BackColor = System.Drawing.Color.White;
            this.button_Cancel.FlatAppearance.BorderSize = 0;
            this.button_Cancel.Image = Resources.butCancel;
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.UseVisualStyleBackColor = false;
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // button_Redo
            // 
            resources.ApplyResources(this.button_Redo, "button_Redo");
            this.button_Redo.BackColor = System.Drawing.Color.White;
            this.button_Redo.FlatAppearance.BorderSize = 0;
            this.button_Redo.Image = Resources.butRedo;
            this.button_Redo.Name = "button_Redo";
            this.button_Redo.UseVisualStyleBackColor = false;
            this.button_Redo.Click += new System.EventHandler(this.button_Redo_Click);
            // 
            // button_Undo
            // 
            resources.ApplyResources(this.button_Undo, "button_Undo");
            this.button_Undo.BackColor = System.Drawing.Color.White;
            this.button_Undo.FlatAppearance.BorderSize = 0;
            this.button_Undo.Image = Resources.butUndo;
            this.button_Undo.Name = "button_Undo";
            this.button_Undo.UseVisualStyleBackColor = false;
            this.button_Undo.Click += new System.EventHandler(this.button_Undo_Click);
            // 
            // button_Close
            // 
            resources.ApplyResources(this.button_Close, "button_Close");
            this.button_Close.BackColor = System.Drawing.Color.Transparent;
            this.button_Close.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_Close.FlatAppearance.BorderSize = 0;
            this.button_Close.Image = Resources.butOk;
            this.button_Close.Name = "button_Close";
            this.button_Close.UseVisualStyleBackColor = false;
            this.button_Close.Click += new System.EventHandler(this.button_Close_Click);
            // 
            // elementHost1
            // 
            resources.ApplyResources(this.elementHost1, "elementHost1");
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Child = this.zoneEditingControl1;
            // 
            // nqZoneEditorWindow
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panel_ControlRight);
            this.Controls.Add(this.panel_Control);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel_ToolSelect);
            this.Controls.Add(this.panel_ZoneTypeSelect);
            this.Controls.Add(this.elementHost1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "nqZoneEditorWindow";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.nqZoneEditorWindow_Load);
            this.Shown += new System.EventHandler(this.nqZoneEditorWindow_Shown);
            this.VisibleChanged += new System.EventHandler(this.nqZoneEditorWindow_VisibleChanged);
            this.panel_ZoneTypeSelect.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbArrowDownZoneType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbArrowUpZoneType)).EndInit();
            this.panel_ToolSelect.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbArrowDownDrawingMode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbArrowUpDrawingMode)).EndInit();
            this.panel_Slider.ResumeLayout(false);
            this.panel_Slider.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_SliderBar)).EndInit();
            this.panelTextureView.ResumeLayout(false);
            this.panelTextureView.PerformLayout();
            this.panel_Control.ResumeLayout(false);
            this.panel_Control.PerformLayout();
            this.panel_ControlRight.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
