/*
 * Implements a tool window that edits how defects and the live view are shown, and lets the user
 * pick a manual zoom region on a scaled preview of the reference image. The settings objects come
 * from the ServiceExtensions registry, and each control's handler writes its value straight into
 * them; Reload copies the stored values back into the controls. The manual zoom is kept in
 * reference-image coordinates as the glow manager's ManualZoom, where null means the full image.
 * zoomArea holds the same region in picture-box pixels, and ReferenceToControl and
 * ControlToReference convert between the two, including the 180° rotation case. Zoom changes run
 * through ProcessAndUpdateStrobeWindow, which tells GD.SystemProvider to lay out and redraw the
 * live view. Load fills the colour list, subscribes to service events and calls Reload; closing
 * the window only hides it.
 */
using JalbeNix.ServiceRegistry;

using Brilato.Core;
using Brilato.Core.ImageProcessing;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using TubeContracts.Configuration;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeControls;
using System.Windows;
using AuxiliaryFunctions;
using AuxiliaryFunctions.Extensions;
using ImageUI.WpfControls;
using Drawing2D = System.Drawing.Drawing2D;
using System.ComponentModel;
using TubeContracts;
namespace TubeForms
{
    public class nqVisualSettingsWindow : nqForm
    {
        /// <summary>
        /// Factor applied to the zoom rectangle per button click: zoom out multiplies its size by
        /// 1.25, zoom in by 1/1.25 = 0.8, so a 400 px wide region becomes 500 or 320 px, kept about
        /// the same centre.
        /// </summary>
        const double zoomStep = 1.25;
        /// <summary>
        /// True only while a left-button drag that started inside zoomArea is in progress;
        /// OnZoomAreaMouseUp clears it.
        /// </summary>
        bool mouseDown;
        /// <summary>
        /// mouseDownOffset is the zoom rectangle's top-left minus the press point, so adding it to
        /// later mouse positions keeps the grabbed spot under the cursor. Example: rectangle at
        /// (50,40), press at (70,60), offset (-20,-20); moving to (100,90) puts the rectangle at
        /// (80,70).
        /// </summary>
        System.Drawing.Point mouseDownPosition, mouseDownOffset;
        /// <summary>
        /// The current zoom region in picture-box pixel coordinates; it is painted, hit-tested and
        /// dragged, and converted back to reference coordinates on mouse up.
        /// </summary>
        private Rect zoomArea;
        /// <summary>
        /// Clone of the last bitmap passed to UpdateReferenceImage; null until one arrives, and
        /// reset to null when the reference image service reports none.
        /// </summary>
        private Brilato.Core.ImageProcessing.Image m_referenceImage;
        private readonly Pen penZoom = new Pen(Color.Blue, 2);
        private Pen penZoomOnReference = new Pen(Color.Blue, 2);
        private readonly Pen penBorder = new Pen(Color.Red, 2);
        private readonly SolidBrush fillBrushZoom = new SolidBrush(Color.FromArgb(172, 177, 181));
        /// <summary>
        /// Colours offered for the zoom rectangle on the reference image; Reload appends the stored
        /// colour when its name is not among them.
        /// </summary>
        private readonly List<Color> zoomRectanglePossibleColors = new List<Color>() { Color.Red, Color.Blue, Color.Green, Color.Yellow, Color.Cyan, Color.Magenta, Color.GreenYellow, Color.LightGray, Color.LightYellow, Color.Orange };

        /// <summary>
        /// True once ScaleReferenceImage has put a scaled bitmap into the picture box; it chooses
        /// between the two drawing styles in the paint handler.
        /// </summary>
        private bool DoShowReferenceImage => pictureBoxReferenceImage.Image != null;

        /// <summary>
        /// Built from the colour name stored in the UI settings; Color.FromName gives a colour with
        /// all components zero for a name it does not know.
        /// </summary>
        private Color ZoomRectangleColorOnReferenceImage => Color.FromName(m_UISettings.ZoomRectangleColorName);

        /// <summary>
        /// These settings and services are looked up once when the form is constructed; the as
        /// casts yield null if a registry entry has another type.
        /// </summary>
        private DefectViewSettings m_DefectViewSettings =
           ServiceExtensions.Settings[SettingsType.Generic_DefectView_SettingsType1] as DefectViewSettings;

        private readonly IDefectViewEnhancementSettings m_DefectViewEnhancementSettings =
            ServiceExtensions.Settings[SettingsType.Generic_DefectViewEnhancement_SettingsType1] as IDefectViewEnhancementSettings;
        private IReferenceImageService m_ReferenceImageService =
            ServiceExtensions.Services[ServiceType.Feature_ReferenceImage_ServiceType2] as IReferenceImageService;
        private IGlowManagerService m_GlowManagerService =
            ServiceExtensions.Services[ServiceType.Generic_GlowManager_ServiceType1] as IGlowManagerService;
        private AveragingSettings m_AveragingSettings =
           ServiceExtensions.Settings[SettingsType.Generic_Averaging_SettingsType1] as AveragingSettings;
        private IInspectionSettings m_InspectionSettings =
           ServiceExtensions.Settings[SettingsType.Feature_Inspection_SettingsType1] as IInspectionSettings;
        private TubeContracts.Configuration.IScanModeInspectionSetting m_ScanModeInspectionSettings =
           ServiceExtensions.Settings[SettingsType.Generic_ScanModeSettings_SettingsType1] as TubeContracts.Configuration.IScanModeInspectionSetting;

        /// <summary>
        /// Inset alignment keeps each outline inside the rectangle it is drawn for, so borders at
        /// the picture box edge are not clipped. The format is set after InitializeComponent so it
        /// replaces the "0.000" set there.
        /// </summary>
        public nqVisualSettingsWindow()
        {
            penZoomOnReference.Alignment = Drawing2D.PenAlignment.Inset;
            penZoom.Alignment = Drawing2D.PenAlignment.Inset;
            penBorder.Alignment = Drawing2D.PenAlignment.Inset;
            InitializeComponent();
            nqTextBox_DefectsAfterGlowTime.FloatingPointFormat = "0.0";
        }

        #region Properties

        /// <summary>
        /// Exposes the stored afterglow time, held in milliseconds, in seconds: 2500 reads as 2.5.
        /// The setter multiplies by 1000, passes the result through AuxMath.LimitValue with bounds
        /// 0 and long.MaxValue, and casts to long, which drops any fractional millisecond.
        /// </summary>
        public double DefectsAfterGlowTimeInS
        {
            get
            {
                return m_DefectViewSettings.DefectsAfterGlowTime / 1000.0;
            }
            set
            {
                m_DefectViewSettings.DefectsAfterGlowTime = (long)(AuxMath.LimitValue(value * 1000, 0, long.MaxValue));
            }
        }

        #endregion

        /// <summary>
        /// Copies the stored settings into the controls and reapplies the dependent enable states;
        /// it runs on Load and can be called again whenever the settings change outside this form.
        /// </summary>
        public void Reload()
        {
            // The overlay list is filled only once; each item is the DescriptionAttribute text of
            // a LiveOverlay member, in the order Enum.GetValues returns them, and
            // cbLiveOverlay_SelectedIndexChanged casts the index straight back to LiveOverlay.
            if (cbLiveOverlay.Items.Count == 0)
            {
                foreach (LiveOverlay liveOverlay in Enum.GetValues(typeof(LiveOverlay)))
                {
                    var description = liveOverlay.GetType().GetField(liveOverlay.ToString()).GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false) as System.ComponentModel.DescriptionAttribute[];
                    // Every LiveOverlay member needs a DescriptionAttribute: First throws
                    // InvalidOperationException on an empty array.
                    cbLiveOverlay.Items.Add(description.First().Description);
                }
                cbLiveOverlay.SetIndexProgrammatically(cbLiveOverlay_SelectedIndexChanged, 0);
            }

            // The combo index is the repeat count minus one, so 3 repeats selects index 2; the
            // change handler adds the one back.
            nqComboBox_NumberOfRepeatsInLiveView.SetIndexProgrammatically(nqComboBox_NumberOfRepeatsInLiveView_SelectedIndexChanged, m_DefectViewSettings.NumberOfRepeatsToShowInLiveView - 1);
            // ScreenSplitting, AutoZoomMode and GalleryDisplay are stored as enums and shown by
            // index, so the designer's item order for cbSplit, cbZoom and cbGallery has to follow
            // the same order.
            cbSplit.SetIndexProgrammatically(cbSplit_SelectedIndexChanged, (int)m_DefectViewSettings.ScreenSplitting);
            nqCheckBox_ManualDefectConfirmation.SetCheckProgrammatically(nqCheckBox_ManualDefectConfirmation_CheckedChanged, m_DefectViewSettings.ManualDefectConfirmation);
            nqCheckBox_AlsoFreezeLiveVideo.SetCheckProgrammatically(nqCheckBox_AlsoFreezeLiveVideo_CheckedChanged, m_DefectViewSettings.FreezeLiveViewDuringDefectsAfterGlowTime);
            cbZoom.SetIndexProgrammatically(cbZoom_SelectedIndexChanged, (int)m_DefectViewSettings.AutoZoomMode);
            cbInspectedOnly.SetCheckProgrammatically(cbInspectedOnly_CheckedChanged, m_DefectViewSettings.DisplayInspectedAreaOnly);
            txtGalleryLength.SetText(m_DefectViewSettings.LiveGalleryLength);
            cbGallery.SetIndexProgrammatically(cbGallery_SelectedIndexChanged, (int)m_DefectViewSettings.LiveGalleryDisplay);
            cbxLiveViewOverlays.SetCheckProgrammatically(cbxLiveViewOverlays_CheckedChanged, m_DefectViewSettings.LaneOverlaysEnabled);
            txtZoomWidth_px.SetText(m_DefectViewSettings.DefectZoomFactor);
            nqTextBox_DefectsAfterGlowTime.SetText(DefectsAfterGlowTimeInS);

            // Runs after repeats and splitting are loaded, because it decides from both whether
            // the overlay choice is enabled.
            UpdateLiveOverlay();

            SizeGripStyle = SizeGripStyle.Show;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            // The colour chooser only matters when a reference image is shown, because only then
            // is the zoom rectangle drawn with the chosen colour.
            colorComboBoxZoomRectColor.Visible = DoShowReferenceImage;
            SetPenZoomOnReference();
            // IndexOf returns -1 when the stored name is not in the list.
            colorComboBoxZoomRectColor.SetIndexProgrammatically(colorComboBoxZoomRectColor_SelectedIndexChanged, colorComboBoxZoomRectColor.Items.IndexOf(m_UISettings.ZoomRectangleColorName));
            if (!zoomRectanglePossibleColors.Exists(c => c.Name == m_UISettings.ZoomRectangleColorName))
            {
                zoomRectanglePossibleColors.Add(ZoomRectangleColorOnReferenceImage);
            }
            ConfigureComponents();
            UpdateZoomAreaLocation();
        }

        /// <summary>
        /// Builds a new 3 px inset pen from the stored colour name; it replaces the previous pen
        /// object and is called whenever that colour changes.
        /// </summary>
        private void SetPenZoomOnReference()
        {
            penZoomOnReference = new Pen(ZoomRectangleColorOnReferenceImage, 3)
            { Alignment = Drawing2D.PenAlignment.Inset };
        }

        /// <summary>
        /// Wraps the bitmap in an Image, keeps a clone of it, rescales the preview to the new
        /// image's aspect ratio and makes the colour chooser visible.
        /// </summary>
        public void UpdateReferenceImage(Bitmap referenceBitmap)
        {
            m_referenceImage = new Brilato.Core.ImageProcessing.Image(referenceBitmap, "temp").Clone() as Brilato.Core.ImageProcessing.Image;
            ScaleReferenceImage();
            colorComboBoxZoomRectColor.Visible = true;
        }

        #region Event Handling

        /// <summary>
        /// The zoom panel is disabled and the live view draws no new images while the action runs,
        /// so the zoom buttons and drag cannot fire again mid-update; afterwards the live view lays
        /// out the new zoom and shows its last image again. With the suppress flag set, neither
        /// happens.
        /// </summary>
        private void ProcessAndUpdateStrobeWindow(Action action, bool suppressStrobeWindowUpdateRequest = false)
        {
            if (!suppressStrobeWindowUpdateRequest)
            {
                panel_StrobeWindowZoomControls.Enabled = false;
                GD.SystemProvider.RaiseStrobeWindowChangeSuppressShowImageBufferStateEvent(true);
            }
            action();

            if (!suppressStrobeWindowUpdateRequest)
            {
                GD.SystemProvider.RaiseStrobeWindowChangeSuppressShowImageBufferStateEvent(false);
                GD.SystemProvider.RaiseStrobeWindowZoomChangedEvent();
                GD.SystemProvider.RaiseRequestStrobeWindowUpdateEvent();
                panel_StrobeWindowZoomControls.Enabled = true;
            }
        }

        #region Form Events

        /// <summary>
        /// The colour names go into the combo before Reload runs, so Reload's IndexOf can find the
        /// stored colour; subscriptions are made before the first Reload.
        /// </summary>
        private void nqVisualSettingsWindow_Load(object sender, EventArgs e)
        {
            foreach (Color color in zoomRectanglePossibleColors)
            {
                colorComboBoxZoomRectColor.Items.Add(color.Name);
            }

            SubscribeAll();
            Reload();
        }

        /// <summary>
        /// Refreshes the enable states, preview size and zoom outline each time the window is
        /// activated, picking up reference image or zoom changes made while it was inactive.
        /// </summary>
        private void nqVisualSettingsWindow_Activated(object sender, EventArgs e)
        {
            ConfigureComponents();

            ScaleReferenceImage();
            UpdateZoomAreaLocation();

            // A window that cannot take focus is pushed behind other windows.
            if (!CanFocus) SendToBack();
        }

        /// <summary>
        /// Closing is cancelled and the window is only hidden, so the same instance can be shown
        /// again. Both overlays are reset to None first, and the overlay combo goes back to its
        /// first entry, which the handler maps to None.
        /// </summary>
        private void nqVisualSettingsWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            m_DefectViewSettings.BackgroundOverlay = BackgroundOverlay.None;
            m_DefectViewSettings.ForegroundOverlay = ForegroundOverlay.None;
            cbLiveOverlay.SetIndexProgrammatically(cbLiveOverlay_SelectedIndexChanged, 0);
            e.Cancel = true;
            Hide();
        }

        #endregion

        /// <summary>
        /// The overlay choice needs a reference image; zoom out is only enabled while a manual zoom
        /// is set, because with null the full image is already shown; zoom in is always enabled.
        /// </summary>
        public void ConfigureComponents()
        {
            cbLiveOverlay.Enabled = m_ReferenceImageService.ReferenceImagePresent;
            button_ZoomOut.Enabled = m_GlowManagerService.ManualZoom != null;
            button_ZoomIn.Enabled = true;
        }

        /// <summary>
        /// Toggling RotateLiveImage changes how reference coordinates map to the picture box, so
        /// the outline is recomputed.
        /// </summary>
        private void OnWebViewingSettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            if (nameof(WebViewingSettings.RotateLiveImage) == e.PropertyName)
            {
                UpdateZoomAreaLocation();
            }
        }

        /// <summary>
        /// Maps the chosen overlay onto a background and foreground overlay pair. The choice falls
        /// back to None when there is no reference image, when coarse inspection is used, when
        /// averaging is chosen but averaging is inactive, when features are chosen in edge-tolerant
        /// mode, or when the reference overlay is chosen while the screen is split.
        /// </summary>
        private void cbLiveOverlay_SelectedIndexChanged(object sender, EventArgs e)
        {
            LiveOverlay livesOverlay = (LiveOverlay)cbLiveOverlay.SelectedIndex;
            if (!m_ReferenceImageService.ReferenceImagePresent || (livesOverlay == LiveOverlay.Averaging && !m_AveragingSettings.Active)
                    || m_InspectionSettings.UseCoarseInspection || (livesOverlay == LiveOverlay.Features && m_InspectionSettings.EdgeTolerantMode)
                    || m_InspectionSettings.UseCoarseInspection || (livesOverlay == LiveOverlay.Reference && m_DefectViewSettings.ScreenSplitting != ScreenSplitting.NoSplitting))
            {
                // Resetting the index inside the handler raises SelectedIndexChanged again, and
                // that nested call also ends in the None branch.
                cbLiveOverlay.SelectedIndex = 0;
                livesOverlay = LiveOverlay.None;
            }

            switch (livesOverlay)
            {
                case LiveOverlay.None:
                default:
                    m_DefectViewSettings.BackgroundOverlay = BackgroundOverlay.None;
                    m_DefectViewSettings.ForegroundOverlay = ForegroundOverlay.None;
                    break;
                case LiveOverlay.Reference:
                    m_DefectViewSettings.BackgroundOverlay = BackgroundOverlay.None;
                    m_DefectViewSettings.ForegroundOverlay = ForegroundOverlay.ReferenceImage;
                    break;
                case LiveOverlay.Averaging:
                    m_DefectViewSettings.BackgroundOverlay = BackgroundOverlay.Averaging;
                    m_DefectViewSettings.ForegroundOverlay = ForegroundOverlay.None;
                    break;
                case LiveOverlay.Features:
                    m_DefectViewSettings.BackgroundOverlay = BackgroundOverlay.ReferenceImage;
                    m_DefectViewSettings.ForegroundOverlay = ForegroundOverlay.Features;
                    break;
            };
        }

        /// <summary>
        /// A new splitting mode can conflict with more than one repeat, which UpdateLiveOverlay
        /// resolves.
        /// </summary>
        private void cbSplit_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_DefectViewSettings.ScreenSplitting = (ScreenSplitting)cbSplit.SelectedIndex;
            UpdateLiveOverlay();
        }

        /// <summary>
        /// The picture box's display area, as a WPF Rect, used as the control-side frame for the
        /// coordinate conversions.
        /// </summary>
        public Rect GetControlRect()
        {
            return pictureBoxReferenceImage.DisplayRectangle.ToWpfRectangle();
        }

        /// <summary>
        /// Full reference image bounds: the local image's size when one is held, otherwise the
        /// rectangle part of the service's reference image tuple.
        /// </summary>
        public Rect GetRefRect()
        {
            if (m_referenceImage == null)
            {
                return m_ReferenceImageService.GetReferenceImageWithRect().Item2.ToWpfRectangle();
            }
            else
            {
                return new Rect (0, 0, m_referenceImage.Width, m_referenceImage.Height);
            }
        }

        /// <summary>
        /// Converts a picture-box rectangle to reference coordinates. It removes the control's
        /// origin, applies the 180° rotation within the control's size when the live image is
        /// rotated, then scales by reference width over control width. Example: reference 2000 px
        /// wide, control 400 px, factor 5, so (40,20,80,60) becomes (200,100,400,300). Only widths
        /// are used, which relies on ScaleReferenceImage keeping the preview at the image's aspect
        /// ratio.
        /// </summary>
        public Rect ControlToReference(Rect controlSelection)
        {
            Rect controlRect = GetControlRect();
            controlSelection.Offset(controlRect.Location.ToVector().Invert());
            if (WebViewingSettings.RotateLiveImage)
            {
                controlSelection = controlSelection.RotateInImage180(controlRect.Width, controlRect.Height);
            }
            double zoomfactor = (GetRefRect().Width) / controlRect.Width;
            controlSelection.Scale(zoomfactor, zoomfactor);
            return controlSelection;
        }

        /// <summary>
        /// Inverse of ControlToReference in reverse order: rotate in reference space, scale by
        /// control width over reference width (400/2000 = 0.2), then add the control's origin.
        /// </summary>
        public Rect ReferenceToControl(Rect referenceSelection)
        {
            Rect refRect = GetRefRect();
            Rect controlRect = GetControlRect();
            if (WebViewingSettings.RotateLiveImage)
            {
                referenceSelection = referenceSelection.RotateInImage180(refRect.Width, refRect.Height);
            }
            double zoomfactor = controlRect.Width / refRect.Width;
            referenceSelection.Scale(zoomfactor, zoomfactor);
            referenceSelection.Offset(controlRect.Location.ToVector());
            return referenceSelection;
        }

        /// <summary>
        /// Recomputes zoomArea from the manual zoom, or from the full reference rectangle when
        /// there is none. It invalidates the union of the old and new outlines, grown by 2 px, so
        /// that both the stale and the new rectangle are repainted.
        /// </summary>
        public void UpdateZoomAreaLocation()
        {
            Rect old = zoomArea;
            if (m_GlowManagerService.ManualZoom != null)
                zoomArea = ReferenceToControl(m_GlowManagerService.ManualZoom.Value);
            else
                zoomArea = ReferenceToControl(m_ReferenceImageService.GetReferenceImageWithRect().Item2.ToWpfRectangle());
            old.Union(zoomArea);
            old.Inflate(2, 2);
            pictureBoxReferenceImage.Invalidate(old.ToRoundedGdiRectangle());
        }

        /// <summary>
        /// Moves member inside container without changing its size where possible, then intersects
        /// it to cut off what still sticks out. Example: container 0..1000, member X=900 width 200
        /// gives right 1100, so X becomes 800. A member wider than the container ends up equal to
        /// the container's span.
        /// </summary>
        public Rect FitRect(Rect container, Rect member)
        {
            if (member.X < container.X)
                member.X = container.X;
            if (member.Y < container.Y)
                member.Y = container.Y;
            if (member.Right > container.Right)
                member.X -= (member.Right - container.Right) * 1;
            if (member.Bottom > container.Bottom)
                member.Y -= (member.Bottom - container.Bottom) * 1;

            member.Intersect(container);
            return member;
        }

        /// <summary>
        /// Stores index + 1 as the repeat count; more than one repeat forces splitting off, and
        /// UpdateLiveOverlay then disables the overlay choice.
        /// </summary>
        private void nqComboBox_NumberOfRepeatsInLiveView_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_DefectViewSettings.NumberOfRepeatsToShowInLiveView = nqComboBox_NumberOfRepeatsInLiveView.SelectedIndex + 1;
            if (m_DefectViewSettings.NumberOfRepeatsToShowInLiveView > 1)
            {
                m_DefectViewSettings.ScreenSplitting = ScreenSplitting.NoSplitting;
                cbSplit.SetIndexProgrammatically(cbSplit_SelectedIndexChanged, 0);
            }
            UpdateLiveOverlay();
        }

        /// <summary>
        /// With more than one repeat, the overlay is forced to its first entry and disabled; if the
        /// screen is split at the same time, repeats are reset to one. With a single repeat, the
        /// overlay choice is enabled again.
        /// </summary>
        private void UpdateLiveOverlay()
        {
            if (m_DefectViewSettings.NumberOfRepeatsToShowInLiveView > 1)
            {
                cbLiveOverlay.SelectedIndex = 0;
                cbLiveOverlay.Enabled = false;
                if (m_DefectViewSettings.ScreenSplitting != ScreenSplitting.NoSplitting)
                {
                    nqComboBox_NumberOfRepeatsInLiveView.SetIndexProgrammatically(nqComboBox_NumberOfRepeatsInLiveView_SelectedIndexChanged, 0);
                    m_DefectViewSettings.NumberOfRepeatsToShowInLiveView = 1;
                    return;
                }
            }
            else
            {
                cbLiveOverlay.Enabled = true;
            }
        }
        private void nqCheckBox_AlsoFreezeLiveVideo_CheckedChanged(object sender, EventArgs e)
        {
            m_DefectViewSettings.FreezeLiveViewDuringDefectsAfterGlowTime = nqCheckBox_AlsoFreezeLiveVideo.Checked;
        }

        private void nqCheckBox_ManualDefectConfirmation_CheckedChanged(object sender, EventArgs e)
        {
            m_DefectViewSettings.ManualDefectConfirmation = nqCheckBox_ManualDefectConfirmation.Checked;
        }

        /// <summary>
        /// Combo index 0, 1 or 2 selects None, OnAcceptance or OnDefect; any other index falls to
        /// the None default.
        /// </summary>
        private void cbGallery_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (cbGallery.SelectedIndex)
            {
                case 0:
                default:
                    m_DefectViewSettings.LiveGalleryDisplay = GalleryDisplay.None;
                    break;
                case 1:
                    m_DefectViewSettings.LiveGalleryDisplay = GalleryDisplay.OnAcceptance;
                    break;
                case 2:
                    m_DefectViewSettings.LiveGalleryDisplay = GalleryDisplay.OnDefect;
                    break;
            }
        }

        /// <summary>
        /// Same index mapping for auto zoom: 0 Off, 1 Contour, 2 Lane, anything else Off.
        /// </summary>
        private void cbZoom_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (cbZoom.SelectedIndex)
            {
                case 0:
                default:
                    m_DefectViewSettings.AutoZoomMode = AutoZoomMode.Off;
                    break;
                case 1:
                    m_DefectViewSettings.AutoZoomMode = AutoZoomMode.Contour;
                    break;
                case 2:
                    m_DefectViewSettings.AutoZoomMode = AutoZoomMode.Lane;
                    break;
            }
        }

        /// <summary>
        /// Reports back the value the settings object holds after the assignment, so the text box
        /// shows what was actually kept.
        /// </summary>
        private void txtGalleryLength_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_DefectViewSettings.LiveGalleryLength = (int)value;
            acceptedValue = m_DefectViewSettings.LiveGalleryLength;
        }

        private void cbInspectedOnly_CheckedChanged(object sender, EventArgs e)
        {
            m_DefectViewSettings.DisplayInspectedAreaOnly = cbInspectedOnly.Checked;
        }

        private void cbxLiveViewOverlays_CheckedChanged(object sender, EventArgs e)
        {
            m_DefectViewSettings.LaneOverlaysEnabled = cbxLiveViewOverlays.Checked;
        }

        /// <summary>
        /// Can be raised off the UI thread, so it re-enters itself through Invoke. When the image
        /// is gone, the local copy is disposed, the preview is cleared and the zoom is reset to the
        /// full view.
        /// </summary>
        private void OnReferenceImagePresentChanged()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => { OnReferenceImagePresentChanged(); }));
                return;
            }

            if (!m_ReferenceImageService.ReferenceImagePresent)
            {
                m_referenceImage?.Dispose();
                m_referenceImage = null;
            }

            ScaleReferenceImage();
            ConfigureComponents();
            ResetZoom();
        }

        /// <summary>
        /// Zoom out enlarges the zoom rectangle by zoomStep, so more of the reference image is
        /// shown.
        /// </summary>
        private void button_ZoomOut_Click(object sender, EventArgs e)
        {
            ProcessAndUpdateStrobeWindow(() =>
            {
                Zoom(zoomStep);
            });
        }

        /// <summary>
        /// Scales the current zoom (or the full reference when none is set) about its centre, fits
        /// it into the reference bounds, and lets the glow manager adjust it for ViewSize. Example:
        /// reference 2000x1000, zoom (800,400,400,200), factor 1.25: Scale gives
        /// (1000,500,500,250); moving it back to centre (1000,500) gives (750,375,500,250). A
        /// result that rounds to the full reference rectangle is stored as null. Zoom(1) only
        /// re-fits and re-optimises the current region.
        /// </summary>
        private void Zoom(double zoomFactor)
        {
            Rect refRect = GetRefRect();
            Rect zoom = m_GlowManagerService.ManualZoom ?? refRect;
            System.Windows.Point center1 = zoom.Center();
            zoom.Scale(zoomFactor, zoomFactor);
            System.Windows.Point center2 = zoom.Center();
            zoom.Offset(center1.X - center2.X, center1.Y - center2.Y);
            Rect newZoom = FitRect(refRect, zoom);
            newZoom = m_GlowManagerService.OptimizeZoom(refRect, m_GlowManagerService.ViewSize, newZoom);
            if (!newZoom.ToGdiRectangle().Equals(refRect.ToGdiRectangle()))
                m_GlowManagerService.ManualZoom = newZoom;
            else
                m_GlowManagerService.ManualZoom = null;
            ConfigureComponents();
            UpdateZoomAreaLocation();
        }

        private void button_Zoom1_Click(object sender, EventArgs e)
        {
            ResetZoom();
        }

        /// <summary>
        /// Clears the manual zoom inside ProcessAndUpdateStrobeWindow so the live view is told to
        /// show the full image again.
        /// </summary>
        private void ResetZoom()
        {
            ProcessAndUpdateStrobeWindow(() =>
            {
                m_GlowManagerService.ManualZoom = null;
                ConfigureComponents();
                UpdateZoomAreaLocation();
            });
        }

        /// <summary>
        /// Zoom in shrinks the zoom rectangle to 0.8 of its size, showing a smaller part of the
        /// image.
        /// </summary>
        private void button_ZoomIn_Click(object sender, EventArgs e)
        {
            ProcessAndUpdateStrobeWindow(() =>
            {
                const double reverseZoomStep = 1d / zoomStep;

                Zoom(reverseZoomStep);
            });
        }

        /// <summary>
        /// A drag is only possible while a manual zoom is set. zoomArea is recomputed from it first
        /// so the hit test uses the current position.
        /// </summary>
        private void OnZoomAreaMouseDown(object sender, MouseEventArgs e)
        {
            if (m_GlowManagerService.ManualZoom == null)
                return;
            zoomArea = ReferenceToControl(m_GlowManagerService.ManualZoom.Value);
            if (zoomArea.Contains(e.Location.ToWpfPoint()))
            {
                mouseDown = true;
                mouseDownPosition = e.Location;
                mouseDownOffset = zoomArea.ToRoundedGdiRectangle().Location.Subtract(mouseDownPosition);
            }
        }

        /// <summary>
        /// Refresh repaints at once, so the outline follows the cursor during the drag.
        /// </summary>
        private void OnZoomAreaMouseMove(object sender, MouseEventArgs e)
        {
            if (mouseDown)
            {
                MoveZoomArea(e.Location);
                pictureBoxReferenceImage.Refresh();
            }
        }

        /// <summary>
        /// The final position is converted back to reference coordinates and stored before the live
        /// view is told about the change.
        /// </summary>
        private void OnZoomAreaMouseUp(object sender, MouseEventArgs e)
        {
            if (mouseDown)
            {
                MoveZoomArea(e.Location);
                m_GlowManagerService.ManualZoom = ControlToReference(zoomArea);
                ProcessAndUpdateStrobeWindow(() =>
                {
                    mouseDown = false;
                });
            }
        }

        /// <summary>
        /// Places the rectangle at the cursor plus the grab offset, then keeps it inside the
        /// picture box.
        /// </summary>
        private void MoveZoomArea(System.Drawing.Point mousePoint)
        {
            zoomArea.Location = mousePoint.Add(mouseDownOffset).ToWpfPoint();
            CorrectZoomAreaBounds();
        }

        /// <summary>
        /// Shifts the rectangle back inside the picture box without resizing it: first left and
        /// top, then right and bottom. Example: box 300 px wide, X=250 width 100 gives right 350,
        /// so X becomes 200. When the rectangle is wider than the box, the second shift wins and
        /// Left goes negative.
        /// </summary>
        private void CorrectZoomAreaBounds()
        {
            zoomArea.Offset(
                zoomArea.Left < 0 ? -zoomArea.Left : 0,
                zoomArea.Top < 0 ? -zoomArea.Top : 0);

            zoomArea.Offset(
                zoomArea.Right > pictureBoxReferenceImage.Width ? -(zoomArea.Right - pictureBoxReferenceImage.Width) : 0,
                zoomArea.Bottom > pictureBoxReferenceImage.Height ? -(zoomArea.Bottom - pictureBoxReferenceImage.Height) : 0);
        }

        /// <summary>
        /// The outline is clipped to the display area. With a reference image, the picture box
        /// draws the image itself, and this adds the red border and the zoom rectangle in the
        /// chosen colour. Without one, a grey fill stands in for the image and the zoom rectangle
        /// is blue.
        /// </summary>
        private void OnPictureBoxReferenceImagePaint(object sender, PaintEventArgs e)
        {
            var zoomRect = zoomArea.ToRoundedGdiRectangle();
            zoomRect.Intersect(pictureBoxReferenceImage.DisplayRectangle);
            if (DoShowReferenceImage)
            {
                e.Graphics.DrawRectangle(penBorder, 0, 0, pictureBoxReferenceImage.Width, pictureBoxReferenceImage.Height);
                e.Graphics.DrawRectangle(penZoomOnReference, zoomRect);
            }
            else
            {
                e.Graphics.FillRectangle(fillBrushZoom, pictureBoxReferenceImage.DisplayRectangle);
                e.Graphics.DrawRectangle(penBorder, pictureBoxReferenceImage.DisplayRectangle);
                e.Graphics.DrawRectangle(penZoom, zoomRect);
            }
        }

        /// <summary>
        /// The read-back shows rounding by the millisecond storage: 2.0004 s is stored as 2000 ms
        /// and accepted as 2.0.
        /// </summary>
        private void nqNumericTextBox_DefectsAfterGlowTime_ValueChanged(object sender, object value, out object acceptedValue)
        {
            DefectsAfterGlowTimeInS = (double)value;
            acceptedValue = DefectsAfterGlowTimeInS;
        }

        /// <summary>
        /// Only left-button events start, continue or end a zoom drag.
        /// </summary>
        private void pictureBoxReferenceImage_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            OnZoomAreaMouseDown(sender, e);
        }

        private void pictureBoxReferenceImage_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            OnZoomAreaMouseMove(sender, e);
        }

        private void pictureBoxReferenceImage_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            OnZoomAreaMouseUp(sender, e);
        }

        private void nqVisualSettingsWindow_Resize(object sender, EventArgs e)
        {
            UpdateZoomAreaLocation();
        }

        /// <summary>
        /// Removes the handlers added in SubscribeAll.
        /// </summary>
        private void nqVisualSettingsWindow_FormClosed(object sender, FormClosedEventArgs e)
        {
            UnSubscribeAll();
        }

        /// <summary>
        /// Every subscription here has a matching removal in UnSubscribeAll; both lists must change
        /// together.
        /// </summary>
        private void SubscribeAll()
        {
            m_ReferenceImageService.ReferenceImagePresentChanged += OnReferenceImagePresentChanged;
            WebViewingSettings.PropertyChanged += OnWebViewingSettingsChanged;
            m_ScanModeInspectionSettings.PropertyChanged += OnScanModeSettingsChanged;
        }

        /// <summary>
        /// A null property name, Acquire or StripeWidthTotalNumberOfUsedPixels causes Zoom(1) to
        /// run on the UI thread, re-fitting the manual zoom to the current reference. Invoke blocks
        /// the raising thread until that finishes.
        /// </summary>
        private void OnScanModeSettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case null:
                case nameof(TubeContracts.Configuration.IScanModeInspectionSetting.Acquire):
                case nameof(TubeContracts.Configuration.IScanModeInspectionSetting.StripeWidthTotalNumberOfUsedPixels):
                    this.Invoke(new Action(() =>
                    {
                        ProcessAndUpdateStrobeWindow(() =>
                        {
                            Zoom(1d);
                        });
                    }));
                    break;
            }
        }

        private void UnSubscribeAll()
        {
            m_ReferenceImageService.ReferenceImagePresentChanged -= OnReferenceImagePresentChanged;
            WebViewingSettings.PropertyChanged -= OnWebViewingSettingsChanged;
            m_ScanModeInspectionSettings.PropertyChanged -= OnScanModeSettingsChanged;
        }

        private void txtZoomWidth_px_ValueChanged(object sender, object value, out object acceptedValue)
        {
            m_DefectViewSettings.DefectZoomFactor = (double)value;
            acceptedValue = m_DefectViewSettings.DefectZoomFactor;
        }

        /// <summary>
        /// Stores the selected colour name, rebuilds the pen from it and invalidates the outline so
        /// it is redrawn in the new colour.
        /// </summary>
        private void colorComboBoxZoomRectColor_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_UISettings.ZoomRectangleColorName = colorComboBoxZoomRectColor.Text;
            SetPenZoomOnReference();
            UpdateZoomAreaLocation();
        }

        /// <summary>
        /// The preview is resized to the container and the zoom outline is moved to match.
        /// </summary>
        private void panelPictureBoxContainer_SizeChanged(object sender, EventArgs e)
        {
            ScaleReferenceImage();
            UpdateZoomAreaLocation();
        }

        /// <summary>
        /// Fits the picture box into its container at the reference image's aspect ratio and
        /// centres it. Example: reference 2000x1000 (ratio 2), container 500x400 (ratio 1.25 &lt;
        /// 2), so the box is 500x250, placed 75 px down. With a local image, a bitmap of exactly
        /// that size is drawn for the box; without one, the box has no image.
        /// </summary>
        private void ScaleReferenceImage()
        {
            Rect refImageRect = GetRefRect();
            double zoomFactor = refImageRect.Width / refImageRect.Height;

            int newPictureBoxWidth, newPictureBoxHeight;
            if (panelPictureBoxContainer.Width / (double)panelPictureBoxContainer.Height < zoomFactor)
            {
                newPictureBoxWidth = panelPictureBoxContainer.Width;
                newPictureBoxHeight = (int)Math.Round(panelPictureBoxContainer.Width / zoomFactor);
            }
            else
            {
                newPictureBoxHeight = panelPictureBoxContainer.Height;
                newPictureBoxWidth = (int)Math.Round(panelPictureBoxContainer.Height * zoomFactor);
            }

            if (m_referenceImage != null)
            {
                Bitmap b = new Bitmap(newPictureBoxWidth, newPictureBoxHeight);
                using (Graphics g = Graphics.FromImage(b))
                {
                    g.DrawImage(m_referenceImage.Bitmap, 0, 0, newPictureBoxWidth, newPictureBoxHeight);
                }
                pictureBoxReferenceImage.Image = b;
            }
            else 
            {
                pictureBoxReferenceImage.Image = null;
            }
            pictureBoxReferenceImage.SetBounds((panelPictureBoxContainer.Width - newPictureBoxWidth) / 2,
                                  (panelPictureBoxContainer.Height - newPictureBoxHeight) / 2,
                                  newPictureBoxWidth,
                                  newPictureBoxHeight);
        }

        /// <summary>
        /// Looked up in the registry on every access rather than cached.
        /// </summary>
        private static IWebViewingSettings WebViewingSettings
        {
            get
            {
                return ServiceExtensions.Settings[SettingsType.Generic_WebViewingSettings_SettingsType1] as IWebViewingSettings;
            }
        }

        /// <summary>
        /// Looked up on every access, so colour changes made through these settings are read fresh.
        /// </summary>
        private IUISettings m_UISettings
        {
            get
            {
                return ServiceExtensions.Settings[SettingsType.TubeControls_UI_SettingsType1] as IUISettings;
            }
        }

        #endregion

        #region Designer

        /// <summary>
        /// Controls created and laid out by InitializeComponent; the handlers above are wired to
        /// them there.
        /// </summary>
        private nqComboBox nqComboBox_NumberOfRepeatsInLiveView;
        private Label label_AfterGlowTimeS;
        private nqCheckBox nqCheckBox_AlsoFreezeLiveVideo;
        internal Label label_DefectAfterGlowTime;
        private nqNumericTextBox nqTextBox_DefectsAfterGlowTime;
        private System.ComponentModel.IContainer components;
        private Panel panel_HRInspectionSpecificSettings;
        private nqCheckBox nqCheckBox_ManualDefectConfirmation;
        internal Label label_NumberOfRepeatsInLiveView;
        private Button button_ZoomIn;
        private Button button_ZoomOut;
        private PictureBox pictureBoxReferenceImage;
        private Button button_Zoom1;
        private Panel panel_StrobeWindowZoomControls;
        private nqNumericTextBox txtZoomWidth_px;
        internal Label lblZoomWidth;
        private nqColorComboBox colorComboBoxZoomRectColor;
        private Panel panelPictureBoxContainer;
        private nqCheckBox cbxLiveViewOverlays;
        internal Label lblLiveOverlay;
        private nqComboBox cbLiveOverlay;
        internal Label lblOverlay;
        internal Label lblSplit;
        private nqComboBox cbSplit;
        private nqCheckBox cbInspectedOnly;
        private nqComboBox cbZoom;
        internal Label label1;
        internal Label label2;
        private nqComboBox cbGallery;
        internal Label lblGalleryLength;
        private nqNumericTextBox txtGalleryLength;

        /// <summary>
        /// Disposes the designer's component container and then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, applies the layout and texts from the form's resources, and wires
        /// every event handler used above; the combo item lists come from the resources in the
        /// order the index mappings expect.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(nqVisualSettingsWindow));
            this.label_AfterGlowTimeS = new System.Windows.Forms.Label();
            this.label_DefectAfterGlowTime = new System.Windows.Forms.Label();
            this.nqTextBox_DefectsAfterGlowTime = new TubeControls.nqNumericTextBox();
            this.nqCheckBox_AlsoFreezeLiveVideo = new TubeControls.nqCheckBox();
            this.panel_HRInspectionSpecificSettings = new System.Windows.Forms.Panel();
            this.nqCheckBox_ManualDefectConfirmation = new TubeControls.nqCheckBox();
            this.label_NumberOfRepeatsInLiveView = new System.Windows.Forms.Label();
            this.button_ZoomIn = new System.Windows.Forms.Button();
            this.nqComboBox_NumberOfRepeatsInLiveView = new TubeControls.nqComboBox();
            this.button_ZoomOut = new System.Windows.Forms.Button();
            this.pictureBoxReferenceImage = new System.Windows.Forms.PictureBox();
            this.button_Zoom1 = new System.Windows.Forms.Button();
            this.panel_StrobeWindowZoomControls = new System.Windows.Forms.Panel();
            this.panelPictureBoxContainer = new System.Windows.Forms.Panel();
            this.txtZoomWidth_px = new TubeControls.nqNumericTextBox();
            this.lblZoomWidth = new System.Windows.Forms.Label();
            this.colorComboBoxZoomRectColor = new TubeControls.nqColorComboBox();
            this.cbxLiveViewOverlays = new TubeControls.nqCheckBox();
            this.lblLiveOverlay = new System.Windows.Forms.Label();
            this.cbLiveOverlay = new TubeControls.nqComboBox();
            this.lblOverlay = new System.Windows.Forms.Label();
            this.lblSplit = new System.Windows.Forms.Label();
            this.cbSplit = new TubeControls.nqComboBox();
            this.cbInspectedOnly = new TubeControls.nqCheckBox();
            this.cbZoom = new TubeControls.nqComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cbGallery = new TubeControls.nqComboBox();
            this.lblGalleryLength = new System.Windows.Forms.Label();
            this.txtGalleryLength = new TubeControls.nqNumericTextBox();
            this.panel_HRInspectionSpecificSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxReferenceImage)).BeginInit();
            this.panel_StrobeWindowZoomControls.SuspendLayout();
            this.panelPictureBoxContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // label_AfterGlowTimeS
            // 
            resources.ApplyResources(this.label_AfterGlowTimeS, "label_AfterGlowTimeS");
            this.label_AfterGlowTimeS.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(90)))), ((int)(((byte)(90)))));
            this.label_AfterGlowTimeS.Name = "label_AfterGlowTimeS";
            // 
            // label_DefectAfterGlowTime
            // 
            resources.ApplyResources(this.label_DefectAfterGlowTime, "label_DefectAfterGlowTime");
            this.label_DefectAfterGlowTime.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.label_DefectAfterGlowTime.Name = "label_DefectAfterGlowTime";
            // 
            // nqTextBox_DefectsAfterGlowTime
            // 
            this.nqTextBox_DefectsAfterGlowTime.BackColor = System.Drawing.Color.White;
            this.nqTextBox_DefectsAfterGlowTime.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.nqTextBox_DefectsAfterGlowTime.Cursor = System.Windows.Forms.Cursors.Hand;
            this.nqTextBox_DefectsAfterGlowTime.FloatingPointFormat = "0.000";
            resources.ApplyResources(this.nqTextBox_DefectsAfterGlowTime, "nqTextBox_DefectsAfterGlowTime");
            this.nqTextBox_DefectsAfterGlowTime.MaximumValue = "0";
            this.nqTextBox_DefectsAfterGlowTime.MinimumValue = "0";
            this.nqTextBox_DefectsAfterGlowTime.Name = "nqTextBox_DefectsAfterGlowTime";
            this.nqTextBox_DefectsAfterGlowTime.ReadOnly = true;
            this.nqTextBox_DefectsAfterGlowTime.ValueType = TubeControls.nqValueType.Double;
            this.nqTextBox_DefectsAfterGlowTime.ValueChanged += new TubeControls.ValueEventHandler(this.nqNumericTextBox_DefectsAfterGlowTime_ValueChanged);
            // 
            // nqCheckBox_AlsoFreezeLiveVideo
            // 
            this.nqCheckBox_AlsoFreezeLiveVideo.BackColor = System.Drawing.Color.White;
            this.nqCheckBox_AlsoFreezeLiveVideo.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.nqCheckBox_AlsoFreezeLiveVideo, "nqCheckBox_AlsoFreezeLiveVideo");
            this.nqCheckBox_AlsoFreezeLiveVideo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.nqCheckBox_AlsoFreezeLiveVideo.Name = "nqCheckBox_AlsoFreezeLiveVideo";
            this.nqCheckBox_AlsoFreezeLiveVideo.TabStop = false;
            this.nqCheckBox_AlsoFreezeLiveVideo.UseVisualStyleBackColor = false;
            this.nqCheckBox_AlsoFreezeLiveVideo.CheckedChanged += new System.EventHandler(this.nqCheckBox_AlsoFreezeLiveVideo_CheckedChanged);
            // 
            // panel_HRInspectionSpecificSettings
            // 
            resources.ApplyResources(this.panel_HRInspectionSpecificSettings, "panel_HRInspectionSpecificSettings");
            this.panel_HRInspectionSpecificSettings.Controls.Add(this.nqCheckBox_ManualDefectConfirmation);
            this.panel_HRInspectionSpecificSettings.Controls.Add(this.label_DefectAfterGlowTime);
            this.panel_HRInspectionSpecificSettings.Controls.Add(this.nqCheckBox_AlsoFreezeLiveVideo);
            this.panel_HRInspectionSpecificSettings.Controls.Add(this.label_AfterGlowTimeS);
            this.panel_HRInspectionSpecificSettings.Controls.Add(this.nqTextBox_DefectsAfterGlowTime);
            this.panel_HRInspectionSpecificSettings.Name = "panel_HRInspectionSpecificSettings";
            // 
            // nqCheckBox_ManualDefectConfirmation
            // 
            this.nqCheckBox_ManualDefectConfirmation.BackColor = System.Drawing.Color.White;
            this.nqCheckBox_ManualDefectConfirmation.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.nqCheckBox_ManualDefectConfirmation, "nqCheckBox_ManualDefectConfirmation");
            this.nqCheckBox_ManualDefectConfirmation.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.nqCheckBox_ManualDefectConfirmation.Name = "nqCheckBox_ManualDefectConfirmation";
            this.nqCheckBox_ManualDefectConfirmation.TabStop = false;
            this.nqCheckBox_ManualDefectConfirmation.UseVisualStyleBackColor = false;
            this.nqCheckBox_ManualDefectConfirmation.CheckedChanged += new System.EventHandler(this.nqCheckBox_ManualDefectConfirmation_CheckedChanged);
            // 
            // label_NumberOfRepeatsInLiveView
            // 
            resources.ApplyResources(this.label_NumberOfRepeatsInLiveView, "label_NumberOfRepeatsInLiveView");
            this.label_NumberOfRepeatsInLiveView.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.label_NumberOfRepeatsInLiveView.Name = "label_NumberOfRepeatsInLiveView";
            // 
            // button_ZoomIn
            // 
            resources.ApplyResources(this.button_ZoomIn, "button_ZoomIn");
            this.button_ZoomIn.BackColor = System.Drawing.Color.Transparent;
            this.button_ZoomIn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_ZoomIn.FlatAppearance.BorderSize = 0;
            this.button_ZoomIn.Name = "button_ZoomIn";
            this.button_ZoomIn.UseVisualStyleBackColor = false;
            this.button_ZoomIn.Click += new System.EventHandler(this.button_ZoomIn_Click);
            // 
            // nqComboBox_NumberOfRepeatsInLiveView
            // 
            this.nqComboBox_NumberOfRepeatsInLiveView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.nqComboBox_NumberOfRepeatsInLiveView, "nqComboBox_NumberOfRepeatsInLiveView");
            this.nqComboBox_NumberOfRepeatsInLiveView.FormattingEnabled = true;
            this.nqComboBox_NumberOfRepeatsInLiveView.Items.AddRange(new object[] {
            resources.GetString("nqComboBox_NumberOfRepeatsInLiveView.Items"),
            resources.GetString("nqComboBox_NumberOfRepeatsInLiveView.Items1"),
            resources.GetString("nqComboBox_NumberOfRepeatsInLiveView.Items2"),
            resources.GetString("nqComboBox_NumberOfRepeatsInLiveView.Items3"),
            resources.GetString("nqComboBox_NumberOfRepeatsInLiveView.Items4"),
            resources.GetString("nqComboBox_NumberOfRepeatsInLiveView.Items5"),
            resources.GetString("nqComboBox_NumberOfRepeatsInLiveView.Items6"),
            resources.GetString("nqComboBox_NumberOfRepeatsInLiveView.Items7"),
            resources.GetString("nqComboBox_NumberOfRepeatsInLiveView.Items8"),
            resources.GetString("nqComboBox_NumberOfRepeatsInLiveView.Items9")});
            this.nqComboBox_NumberOfRepeatsInLiveView.Name = "nqComboBox_NumberOfRepeatsInLiveView";
            this.nqComboBox_NumberOfRepeatsInLiveView.SelectedIndexChanged += new System.EventHandler(this.nqComboBox_NumberOfRepeatsInLiveView_SelectedIndexChanged);
            // 
            // button_ZoomOut
            // 
            resources.ApplyResources(this.button_ZoomOut, "button_ZoomOut");
            this.button_ZoomOut.BackColor = System.Drawing.Color.Transparent;
            this.button_ZoomOut.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_ZoomOut.FlatAppearance.BorderSize = 0;
            this.button_ZoomOut.Name = "button_ZoomOut";
            this.button_ZoomOut.UseVisualStyleBackColor = false;
            this.button_ZoomOut.Click += new System.EventHandler(this.button_ZoomOut_Click);
            // 
            // pictureBoxReferenceImage
            // 
            this.pictureBoxReferenceImage.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.pictureBoxReferenceImage, "pictureBoxReferenceImage");
            this.pictureBoxReferenceImage.Name = "pictureBoxReferenceImage";
            this.pictureBoxReferenceImage.TabStop = false;
            this.pictureBoxReferenceImage.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPictureBoxReferenceImagePaint);
            this.pictureBoxReferenceImage.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxReferenceImage_MouseDown);
            this.pictureBoxReferenceImage.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBoxReferenceImage_MouseMove);
            this.pictureBoxReferenceImage.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxReferenceImage_MouseUp);
            // 
            // button_Zoom1
            // 
            resources.ApplyResources(this.button_Zoom1, "button_Zoom1");
            this.button_Zoom1.BackColor = System.Drawing.Color.Transparent;
            this.button_Zoom1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_Zoom1.FlatAppearance.BorderSize = 0;
            this.button_Zoom1.Name = "button_Zoom1";
            this.button_Zoom1.UseVisualStyleBackColor = false;
            this.button_Zoom1.Click += new System.EventHandler(this.button_Zoom1_Click);
            // 
            // panel_StrobeWindowZoomControls
            // 
            resources.ApplyResources(this.panel_StrobeWindowZoomControls, "panel_StrobeWindowZoomControls");
            this.panel_StrobeWindowZoomControls.Controls.Add(this.button_Zoom1);
            this.panel_StrobeWindowZoomControls.Controls.Add(this.panelPictureBoxContainer);
            this.panel_StrobeWindowZoomControls.Controls.Add(this.button_ZoomOut);
            this.panel_StrobeWindowZoomControls.Controls.Add(this.button_ZoomIn);
            this.panel_StrobeWindowZoomControls.Name = "panel_StrobeWindowZoomControls";
            // 
            // panelPictureBoxContainer
            // 
            resources.ApplyResources(this.panelPictureBoxContainer, "panelPictureBoxContainer");
            this.panelPictureBoxContainer.Controls.Add(this.pictureBoxReferenceImage);
            this.panelPictureBoxContainer.Name = "panelPictureBoxContainer";
            this.panelPictureBoxContainer.SizeChanged += new System.EventHandler(this.panelPictureBoxContainer_SizeChanged);
            // 
            // txtZoomWidth_px
            // 
            this.txtZoomWidth_px.BackColor = System.Drawing.Color.White;
            this.txtZoomWidth_px.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtZoomWidth_px.Cursor = System.Windows.Forms.Cursors.Hand;
            this.txtZoomWidth_px.FloatingPointFormat = "0.0";
            resources.ApplyResources(this.txtZoomWidth_px, "txtZoomWidth_px");
            this.txtZoomWidth_px.MaximumValue = "0";
            this.txtZoomWidth_px.MinimumValue = "0";
            this.txtZoomWidth_px.Name = "txtZoomWidth_px";
            this.txtZoomWidth_px.ReadOnly = true;
            this.txtZoomWidth_px.ValueType = TubeControls.nqValueType.Double;
            this.txtZoomWidth_px.ValueChanged += new TubeControls.ValueEventHandler(this.txtZoomWidth_px_ValueChanged);
            // 
            // lblZoomWidth
            // 
            resources.ApplyResources(this.lblZoomWidth, "lblZoomWidth");
            this.lblZoomWidth.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.lblZoomWidth.Name = "lblZoomWidth";
            // 
            // colorComboBoxZoomRectColor
            // 
            resources.ApplyResources(this.colorComboBoxZoomRectColor, "colorComboBoxZoomRectColor");
            this.colorComboBoxZoomRectColor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.colorComboBoxZoomRectColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.colorComboBoxZoomRectColor.FormattingEnabled = true;
            this.colorComboBoxZoomRectColor.Name = "colorComboBoxZoomRectColor";
            this.colorComboBoxZoomRectColor.SelectedIndexChanged += new System.EventHandler(this.colorComboBoxZoomRectColor_SelectedIndexChanged);
            // 
            // cbxLiveViewOverlays
            // 
            this.cbxLiveViewOverlays.BackColor = System.Drawing.Color.White;
            this.cbxLiveViewOverlays.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.cbxLiveViewOverlays, "cbxLiveViewOverlays");
            this.cbxLiveViewOverlays.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.cbxLiveViewOverlays.Name = "cbxLiveViewOverlays";
            this.cbxLiveViewOverlays.TabStop = false;
            this.cbxLiveViewOverlays.UseVisualStyleBackColor = false;
            this.cbxLiveViewOverlays.CheckedChanged += new System.EventHandler(this.cbxLiveViewOverlays_CheckedChanged);
            // 
            // lblLiveOverlay
            // 
            resources.ApplyResources(this.lblLiveOverlay, "lblLiveOverlay");
            this.lblLiveOverlay.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.lblLiveOverlay.Name = "lblLiveOverlay";
            // 
            // cbLiveOverlay
            // 
            this.cbLiveOverlay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbLiveOverlay, "cbLiveOverlay");
            this.cbLiveOverlay.FormattingEnabled = true;
            this.cbLiveOverlay.Name = "cbLiveOverlay";
            this.cbLiveOverlay.SelectedIndexChanged += new System.EventHandler(this.cbLiveOverlay_SelectedIndexChanged);
            // 
            // lblOverlay
            // 
            resources.ApplyResources(this.lblOverlay, "lblOverlay");
            this.lblOverlay.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.lblOverlay.Name = "lblOverlay";
            // 
            // lblSplit
            // 
            resources.ApplyResources(this.lblSplit, "lblSplit");
            this.lblSplit.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.lblSplit.Name = "lblSplit";
            // 
            // cbSplit
            // 
            this.cbSplit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbSplit, "cbSplit");
            this.cbSplit.FormattingEnabled = true;
            this.cbSplit.Items.AddRange(new object[] {
            resources.GetString("cbSplit.Items"),
            resources.GetString("cbSplit.Items1"),
            resources.GetString("cbSplit.Items2"),
            resources.GetString("cbSplit.Items3")});
            this.cbSplit.Name = "cbSplit";
            this.cbSplit.SelectedIndexChanged += new System.EventHandler(this.cbSplit_SelectedIndexChanged);
            // 
            // cbInspectedOnly
            // 
            this.cbInspectedOnly.BackColor = System.Drawing.Color.White;
            this.cbInspectedOnly.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.cbInspectedOnly, "cbInspectedOnly");
            this.cbInspectedOnly.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.cbInspectedOnly.Name = "cbInspectedOnly";
            this.cbInspectedOnly.TabStop = false;
            this.cbInspectedOnly.UseVisualStyleBackColor = false;
            this.cbInspectedOnly.CheckedChanged += new System.EventHandler(this.cbInspectedOnly_CheckedChanged);
            // 
            // cbZoom
            // 
            this.cbZoom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbZoom, "cbZoom");
            this.cbZoom.FormattingEnabled = true;
            this.cbZoom.Items.AddRange(new object[] {
            resources.GetString("cbZoom.Items"),
            resources.GetString("cbZoom.Items1"),
            resources.GetString("cbZoom.Items2")});
            this.cbZoom.Name = "cbZoom";
            this.cbZoom.SelectedIndexChanged += new System.EventHandler(this.cbZoom_SelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.label2.Name = "label2";
            // 
            // cbGallery
            // 
            this.cbGallery.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbGallery, "cbGallery");
            this.cbGallery.FormattingEnabled = true;
            this.cbGallery.Items.AddRange(new object[] {
            resources.GetString("cbGallery.Items"),
            resources.GetString("cbGallery.Items1"),
            resources.GetString("cbGallery.Items2")});
            this.cbGallery.Name = "cbGallery";
            this.cbGallery.SelectedIndexChanged += new System.EventHandler(this.cbGallery_SelectedIndexChanged);
            // 
            // lblGalleryLength
            // 
            resources.ApplyResources(this.lblGalleryLength, "lblGalleryLength");
            this.lblGalleryLength.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.lblGalleryLength.Name = "lblGalleryLength";
            // 
            // txtGalleryLength
            // 
            this.txtGalleryLength.BackColor = System.Drawing.Color.White;
            this.txtGalleryLength.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtGalleryLength.Cursor = System.Windows.Forms.Cursors.Hand;
            this.txtGalleryLength.FloatingPointFormat = "0.0";
            resources.ApplyResources(this.txtGalleryLength, "txtGalleryLength");
            this.txtGalleryLength.MaximumValue = "0";
            this.txtGalleryLength.MinimumValue = "0";
            this.txtGalleryLength.Name = "txtGalleryLength";
            this.txtGalleryLength.ReadOnly = true;
            this.txtGalleryLength.ValueChanged += new TubeControls.ValueEventHandler(this.txtGalleryLength_ValueChanged);
            // 
            // nqVisualSettingsWindow
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.lblGalleryLength);
            this.Controls.Add(this.txtGalleryLength);
            this.Controls.Add(this.cbGallery);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbZoom);
            this.Controls.Add(this.cbInspectedOnly);
            this.Controls.Add(this.cbSplit);
            this.Controls.Add(this.cbLiveOverlay);
            this.Controls.Add(this.lblSplit);
            this.Controls.Add(this.lblOverlay);
            this.Controls.Add(this.lblLiveOverlay);
            this.Controls.Add(this.cbxLiveViewOverlays);
            this.Controls.Add(this.colorComboBoxZoomRectColor);
            this.Controls.Add(this.lblZoomWidth);
            this.Controls.Add(this.txtZoomWidth_px);
            this.Controls.Add(this.panel_StrobeWindowZoomControls);
            this.Controls.Add(this.label_NumberOfRepeatsInLiveView);
            this.Controls.Add(this.panel_HRInspectionSpecificSettings);
            this.Controls.Add(this.nqComboBox_NumberOfRepeatsInLiveView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "nqVisualSettingsWindow";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Activated += new System.EventHandler(this.nqVisualSettingsWindow_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.nqVisualSettingsWindow_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.nqVisualSettingsWindow_FormClosed);
            this.Load += new System.EventHandler(this.nqVisualSettingsWindow_Load);
            this.Resize += new System.EventHandler(this.nqVisualSettingsWindow_Resize);
            this.Controls.SetChildIndex(this.nqComboBox_NumberOfRepeatsInLiveView, 0);
            this.Controls.SetChildIndex(this.panel_HRInspectionSpecificSettings, 0);
            this.Controls.SetChildIndex(this.label_NumberOfRepeatsInLiveView, 0);
            this.Controls.SetChildIndex(this.panel_StrobeWindowZoomControls, 0);
            this.Controls.SetChildIndex(this.txtZoomWidth_px, 0);
            this.Controls.SetChildIndex(this.lblZoomWidth, 0);
            this.Controls.SetChildIndex(this.colorComboBoxZoomRectColor, 0);
            this.Controls.SetChildIndex(this.cbxLiveViewOverlays, 0);
            this.Controls.SetChildIndex(this.lblLiveOverlay, 0);
            this.Controls.SetChildIndex(this.lblOverlay, 0);
            this.Controls.SetChildIndex(this.lblSplit, 0);
            this.Controls.SetChildIndex(this.cbLiveOverlay, 0);
            this.Controls.SetChildIndex(this.cbSplit, 0);
            this.Controls.SetChildIndex(this.cbInspectedOnly, 0);
            this.Controls.SetChildIndex(this.cbZoom, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.cbGallery, 0);
            this.Controls.SetChildIndex(this.txtGalleryLength, 0);
            this.Controls.SetChildIndex(this.lblGalleryLength, 0);
            this.panel_HRInspectionSpecificSettings.ResumeLayout(false);
            this.panel_HRInspectionSpecificSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxReferenceImage)).EndInit();
            this.panel_StrobeWindowZoomControls.ResumeLayout(false);
            this.panelPictureBoxContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
