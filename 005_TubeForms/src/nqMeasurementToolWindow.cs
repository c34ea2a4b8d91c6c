/*
 * Lets the user place, move, delete and zoom measurement zones over the reference image, and keeps
 * the ZoneData list in step with the shapes held by the drawing context. On load it builds the
 * floating zone-settings editor and the drawing context, and rotates the reference image when the
 * live image is rotated. It then hooks the drawing-context callbacks, rebuilds shapes from the
 * stored zone data and validates them. Each add, move, delete or settings change runs
 * CheckZoneIntegrity, which copies reticle locations from the shapes back into ZoneData, rebuilds
 * a monitoring zone per entry to judge its validity, and redraws. The Close button writes ZoneData
 * back to the measurement settings and raises the change event. Cancel, or a change of the
 * live-image rotation setting, only closes the window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ImageUI;
using ImageUI.Shapes;
using Brilato.Core;
using Brilato.Core.DistanceMonitoring;
using Brilato.Core.GrayValueProfile;
using JalbeNix.ServiceRegistry;
using TubeContracts.Configuration;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Inspection;
using TubeContracts.Inspection.Features.Measurement;
using TubeControls;
using static JalbeNix.ServiceRegistry.ServiceExtensions;

namespace TubeForms
{
    /// <summary>
    /// Modal-style editor window; Load must have run before any callback, since the settings editor
    /// and drawing context are created there.
    /// </summary>
    public class nqMeasurementToolWindow : Form
    {
        private DrawingContextFormsMeasurementTool drawingContext;

        /// <summary>
        /// Looked up from the service registry on every access; the `as` cast yields null if the
        /// registered service has another type.
        /// </summary>
        private static IReferenceImageService ReferenceImageService
        {
            get
            {
                return Services[ServiceType.ReferenceImageService] as IReferenceImageService;
            }
        }

        private static IStorageService StorageService =>
            Services[ServiceType.StorageService] as IStorageService;

        /// <summary>
        /// Floating editor for the selected reticle, created in Load and shown, hidden or moved by
        /// selection, zoom and zone-change callbacks.
        /// </summary>
        private nqMeasurementZoneSettingsWindow reticleSettingsEditor;
        /// <summary>
        /// Remembers whether the editor was open when a zone drag began, so OnAfterZoneChanged can
        /// reopen it.
        /// </summary>
        private bool reticleSettingsEditorWasVisible;
        /// <summary>
        /// Set by Zoom when it hides an open editor, so the next zone change can bring it back.
        /// </summary>
        private bool settingsEditorWasHiddenByZoom;

        private IContainer components;
        private Panel panel_PictureBoxReferenceImage;
        private Button button_Close;
        private Button buttonAddSingleZone;
        private Button buttonAddDualZone;
        private Button buttonDeleteZone;
        private Button button_ZoomIn;
        private Button button_ZoomOut;
        private PictureBox pictureBox_ReferenceImage;
        private Button button_Zoom100;
        private PictureBox pictureBoxCurrentProfile;
        private nqToggleButton button_MoveAllShapes;
        private Button buttonAddMultiZone;
        private Button button_Cancel;

        // Data list of zones.
        internal List<Brilato.Core.DistanceMonitoring.MeasurementData> ZoneData { get; private set; } =
            new List<Brilato.Core.DistanceMonitoring.MeasurementData>();

        /// <summary>
        /// Read once when the window is constructed; its PropertyChanged event is subscribed in
        /// Load and released in FormClosed.
        /// </summary>
        private IWebViewingSettings m_WebViewingSetting =
            Settings[SettingsType.WebViewing] as IWebViewingSettings;

        private MeasurementSettings m_MeasurementSettings =
            Settings[SettingsType.MeasurementSettings] as MeasurementSettings;

        internal DrawingContextFormsMeasurementTool DrawingContext
        {
            get { return drawingContext; }
        }

        public nqMeasurementToolWindow()
        {
            InitializeComponent();
        }

        public ReticleInfo SelectedReticle { get; private set; }

        /// <summary>
        /// Next free multi-zone parent id, one above the largest ParentId in use: ParentIds {0, 2,
        /// 3} give 4, and an empty list or only standalone zones (all 0) give 1.
        /// </summary>
        private int NextMultiZoneId
        {
            get { return ZoneData.Count == 0 ? 1 : ZoneData.Max(x => x.ParentId) + 1; }
        }

        /// <summary>
        /// Commits a shape still being drawn so that it is part of ZoneData before saving.
        /// </summary>
        private void AcceptCreatedShape()
        {
            drawingContext.AcceptCreatedShape();
            drawingContext.Redraw();
        }

        private void ChangeButtonState(Button buttonToChange, bool isEnabled)
        {
            buttonToChange.Enabled = isEnabled;
        }

        /// <summary>
        /// Unsubscribing stops the settings object from calling into this window after it has
        /// closed.
        /// </summary>
        private void nqMeasurementToolWindow_FormClosed(object sender, FormClosedEventArgs e)
        {
            m_WebViewingSetting.PropertyChanged -= OnWebViewingSettingsChanged;
        }

        /// <summary>
        /// The reference image was rotated only once, in Load, so a change of RotateLiveImage would
        /// leave the shapes on a wrongly oriented image; the window closes instead.
        /// </summary>
        private void OnWebViewingSettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(m_WebViewingSetting.RotateLiveImage))
            {
                Close();
            }
        }

        private void nqMeasurementToolWindow_Load(object sender, EventArgs e)
        {
            m_WebViewingSetting.PropertyChanged += OnWebViewingSettingsChanged;
            // The editor reports its changes back through these two callbacks.
            reticleSettingsEditor = new nqMeasurementZoneSettingsWindow
            {
                ProcessingAreaExtensionChangedAction = OnReticleProcessingAreaExtensionChanged,
                ZoneSettingsChangedAction = OnZoneSettingsChanged
            };
            reticleSettingsEditor.FormBorderStyle = FormBorderStyle.Sizable;
            // Places the editor at the lower right of the picture box, 5 pixels in from the
            // window's right edge and from the picture box's bottom.
            reticleSettingsEditor.Location = new Point(
                this.Width - reticleSettingsEditor.Width - 5,
                pictureBox_ReferenceImage.Height - reticleSettingsEditor.Height - 5);
            reticleSettingsEditor.FormBorderStyle = FormBorderStyle.FixedToolWindow;

            var distanceMonitoringSettings = Settings[SettingsType.DistanceMonitoring] as IDistanceMonitoringSettings;
            drawingContext = new DrawingContextFormsMeasurementTool(
                pictureBox_ReferenceImage, distanceMonitoringSettings)
            {
                OnButtonStateChangedAction = ButtonStateChangedAction,
                OnGetNumberOfMultiZones = OnGetNumberOfMultiZones
            };
            // Turned 180 degrees to match the live image; ZoneFromData passes the same flag so
            // that profiles are taken in the same orientation.
            var image = ReferenceImageService.ReferenceImage.ToBitmap();
            if (m_WebViewingSetting.RotateLiveImage)
            {
                image.RotateFlip(RotateFlipType.Rotate180FlipNone);
            }

            drawingContext.Image = image;
            drawingContext.OnAfterShapeAdded = OnAfterShapeAddedAction;
            drawingContext.OnAfterShapeRemoved = OnAfterShapeRemovedAction;
            drawingContext.OnSelectionStateChanged = OnSelectionStateChanged;
            drawingContext.OnMeasurementZoneMoved = OnMeasurementZoneMoved;
            drawingContext.BeforeZoneChangingAction = OnBeforeZoneChanging;
            drawingContext.AfterZoneChangedAction = OnAfterZoneChanged;

            // The gray-value profile view is shown only when the debug setting asks for it.
            pictureBoxCurrentProfile.Visible = distanceMonitoringSettings.DebugShowGrayValueProfileInEditor;
            // Shapes must exist before CheckZoneIntegrity, which looks up each ZoneData entry's
            // shape to read its reticle positions.
            CreateZonesFromUserSettings();
            CheckZoneIntegrity();
        }

        /// <summary>
        /// Asks the user how many zones to place across and down, with the dialog opened at the
        /// cursor; returns null unless the dialog ends with OK.
        /// </summary>
        private ImageUI.DrawingContext.NumberOfMultiZones OnGetNumberOfMultiZones(int currentNumberOfMeasurementZones,
            Point cursorPosition)
        {
            nqMeasurementAddMultiZone measurementAddMultiZone = new nqMeasurementAddMultiZone
            {
                NumberOfCurrentMeasurementZonesInEditor = currentNumberOfMeasurementZones
            };
            measurementAddMultiZone.SetLocationFromCursor(cursorPosition);
            measurementAddMultiZone.TopMost = true;
            if (measurementAddMultiZone.ShowDialog(this) != DialogResult.OK) return null;
            return new ImageUI.DrawingContext.NumberOfMultiZones
            {
                Horizontal = measurementAddMultiZone.NumberOfZonesX,
                Vertical = measurementAddMultiZone.NumberOfZonesY
            };
        }

        /// <summary>
        /// Rebuilds all shapes from a copy of the stored zone data. Entries with ParentId 0 become
        /// standalone zones at once. Other entries are buffered until the buffer holds as many
        /// entries as share that ParentId, and then they are added together as one multi zone. This
        /// relies on all entries of a multi zone being next to each other in the list. For
        /// ParentIds [0, 5, 5, 5], the first entry is added alone, and the third 5 brings the
        /// buffer to 3, which matches the count of 3, so one multi zone is created.
        /// </summary>
        private void CreateZonesFromUserSettings()
        {
            ZoneData = m_MeasurementSettings.GetCopyOfZoneData();
            var currentMultiZoneData = new List<IMeasurementData>();
            int currentMultiZoneId = 0;
            drawingContext.Shapes.Clear();
            ZoneData.ForEach(md =>
            {
                if (md.ParentId == 0)
                {
                    drawingContext.AddZoneFromDataObject(md);
                    return;
                }

                if (md.ParentId != currentMultiZoneId)
                {
                    currentMultiZoneId = md.ParentId;
                }

                currentMultiZoneData.Add(md);
                if (currentMultiZoneData.Count !=
                    ZoneData.Count(z => z.ParentId == md.ParentId)) return;

                drawingContext.AddMultiZoneFromDataObjects(currentMultiZoneData);
                currentMultiZoneData.Clear();
            });
        }

        /// <summary>
        /// The editor may raise this off the UI thread, so the call is re-invoked on the window's
        /// thread before touching controls.
        /// </summary>
        private void OnZoneSettingsChanged()
        {
            if (InvokeRequired)
            {
                Invoke(new Action((() => OnZoneSettingsChanged())));
                return;
            }
            CheckZoneIntegrity();
        }

        /// <summary>
        /// Forwards a width or height extension from the editor to the selected reticle's
        /// processing area, then redraws.
        /// </summary>
        private void OnReticleProcessingAreaExtensionChanged(bool isWidth, int value)
        {
            drawingContext.ChangeSelectedReticleProcesingAreaExtension(isWidth, value);
            drawingContext.Redraw();
        }

        /// <summary>
        /// Tracks which reticle is selected for the profile view and decides where the settings
        /// editor appears. With nothing selected, or a whole zone selected, the editor is hidden.
        /// Otherwise a reticle of the given zone is recorded. The orientation combo box is enabled
        /// for any state whose numeric value is above zero.
        /// </summary>
        private void OnSelectionStateChanged(int zoneId, int reticleId, Point cursorPosition)
        {
            MeasurementZoneSelectionState currentState = drawingContext.SelectionState;
            SelectedReticle = null;
            reticleSettingsEditor.SetOrientationComboBoxEnabledState(currentState > 0);
            if (currentState == MeasurementZoneSelectionState.Nothing || currentState == MeasurementZoneSelectionState.SelectedZone)
            {
                HideReticleSettingsEditor();
                RefreshProfileView();
                return;
            }

            // A zone id below 1 is treated as no valid selection.
            if (zoneId < 1)
            {
                HideReticleSettingsEditor();
                RefreshProfileView();
                return;
            }

            SelectedReticle = new ReticleInfo
            {
                ZoneId = zoneId,
                ReticleId = reticleId
            };
            RefreshProfileView();
            // In move-all mode the profile still updates, but the editor is not shown.
            if (drawingContext.MoveAllShapes) return;
            // Hiding the editor for a multi-zone child makes the code below reopen it at the
            // cursor; for other zones an editor that is already open just refreshes its controls
            // in place.
            if (drawingContext.IsMultiZoneId(zoneId))
            {
                reticleSettingsEditor.Visible = false;
            }
            if (reticleSettingsEditor.Visible)
            {
                reticleSettingsEditor.UpdateControls();
                return;
            }

            reticleSettingsEditor.SetLocationFromCursor(cursorPosition);
            reticleSettingsEditor.Show(this);
        }

        private void RefreshProfileView()
        {
            pictureBoxCurrentProfile.Refresh();
        }

        /// <summary>
        /// Only zone shapes are tracked. A new multi zone gets a fresh ParentId, computed before
        /// its entries are added so it cannot collide with itself. Every child zone gets the same
        /// event handlers as a standalone zone. The new data objects are linked to the shapes
        /// through their Tag and appended to ZoneData, and then validated.
        /// </summary>
        private void OnAfterShapeAddedAction(Shape shape)
        {
            if (!(shape is MeasurementZone) && !(shape is MultiMeasurementZone)) return;
            var parentId = 0;
            if (shape is MultiMeasurementZone multiMeasurementZone)
            {
                parentId = NextMultiZoneId;
                multiMeasurementZone.Children.ForEach(c => drawingContext.AddEventHandlersToZone(c as MeasurementZone));
            }
            else if (shape is MeasurementZone measurementZone)
            {
                drawingContext.AddEventHandlersToZone(measurementZone);
            }

            ZoneData.AddRange(CreateMeasurementDataObjectFromShape(shape, parentId));
            CheckZoneIntegrity();

            drawingContext.Redraw();
        }

        private void OnMeasurementZoneMoved()
        {
            CheckZoneIntegrity();
        }

        /// <summary>
        /// Called before a zone is changed: remembers whether the editor was open and hides it so
        /// it does not cover the zone while it changes.
        /// </summary>
        private void OnBeforeZoneChanging(Shape shape)
        {
            reticleSettingsEditorWasVisible = reticleSettingsEditor.Visible;
            HideReticleSettingsEditor();
        }

        /// <summary>
        /// Called after the change. A child of a multi zone never brings the editor back. For other
        /// shapes the editor reopens, centred on the selected reticle, only if it was open before
        /// the change or was hidden by a zoom. Both flags are cleared so it reopens just once.
        /// </summary>
        private void OnAfterZoneChanged(Shape shape)
        {
            if (shape is MeasurementZone && shape.HasParent)
            {
                return;
            }
            if (!reticleSettingsEditorWasVisible && !settingsEditorWasHiddenByZoom) return;

            reticleSettingsEditorWasVisible = false;
            settingsEditorWasHiddenByZoom = false;
            reticleSettingsEditor.Visible = true;
            var newLocation = drawingContext.GetCenterOfSelectedReticle(shape);
            reticleSettingsEditor.SetLocationFromCursor(newLocation);
        }

        /// <summary>
        /// Runs on the UI thread. It first pulls the current reticle locations from the shapes,
        /// then builds a monitoring zone for each entry. Whether that zone can process the
        /// reference-image profiles sets the entry's valid state in the drawing context. Finally it
        /// refreshes the profile view, the button states and the drawing.
        /// </summary>
        private void CheckZoneIntegrity()
        {
            if (InvokeRequired)
            {
                Invoke(new Action((() => CheckZoneIntegrity())));
                return;
            }
            UpdateMeasurementZonesFromUIShapes();
            if (ZoneData != null)
            {
                foreach (var md in ZoneData)
                {
                    var isValid = ZoneFromData(md).ProcessReferenceImageProfiles();
                    drawingContext.SetValidStateOfMeasurementZone(md, isValid);
                }
            }

            RefreshProfileView();
            drawingContext.ChangeButtonStates();
            drawingContext.Redraw();
        }

        /// <summary>
        /// Exactly one reticle gives a single zone; any other reticle count gives a dual zone.
        /// </summary>
        private DistanceMonitoringZone ZoneFromData(MeasurementData md)
        {
            return md.Reticles.Count == 1
                ? new DistanceMonitoringSingleZone(md, ReferenceImageService.ReferenceImage,
                    m_WebViewingSetting.RotateLiveImage)
                : new DistanceMonitoringDualZone(md, ReferenceImageService.ReferenceImage,
                    m_WebViewingSetting.RotateLiveImage);
        }

        /// <summary>
        /// Copies only the reticle Location values from each shape into the matching ZoneData
        /// entry, matched by reticle Id. Entries without a shape are skipped. First throws if the
        /// shape's data has no reticle with a stored Id.
        /// </summary>
        private void UpdateMeasurementZonesFromUIShapes()
        {
            foreach (var md in ZoneData)
            {
                var zone = drawingContext.FindZoneByObject(md);
                if (zone is null) continue;
                var updatedData = CreateMeasurementDataObjectFromShape(zone, 0);
                foreach (var r in md.Reticles)
                {
                    var updatedReticle = updatedData.Reticles.Where(x => x.Id == r.Id).First();
                    r.Location = updatedReticle.Location;
                }
            }
        }

        private void OnAfterShapeRemovedAction(Shape shape)
        {
            UpdateZoneData();
            drawingContext.Redraw();
        }

        /// <summary>
        /// Removes ZoneData entries whose shapes are gone. It collects the data objects referenced
        /// by the Tag of every remaining zone and multi-zone child. Along the way it refreshes
        /// their ids from the shapes. Any ZoneData entry that is not one of those same object
        /// references is then dropped. Every shape that is not a MeasurementZone is handled as a
        /// MultiMeasurementZone.
        /// </summary>
        private void UpdateZoneData()
        {
            var zoneDataToKeep = new List<MeasurementData>();
            foreach (var shape in drawingContext.Shapes)
            {
                if (shape is MeasurementZone measurementZone)
                {
                    var data = measurementZone.Tag as MeasurementData;
                    zoneDataToKeep.Add(data);
                    SynchronizeZoneData(data, measurementZone);
                }
                else
                {
                    var multiMeasurementZone = shape as MultiMeasurementZone;
                    for (int i = 0, l = multiMeasurementZone.Children.Count; i < l; i++)
                    {
                        var mZone = multiMeasurementZone.Children[i] as MeasurementZone;
                        var data = mZone.Tag as MeasurementData;
                        SynchronizeZoneData(data, mZone);
                    }
                    multiMeasurementZone.Children.ForEach(c => zoneDataToKeep.Add(c.Tag as MeasurementData));
                }
            }
            var zoneDataToRemove = new List<MeasurementData>();
            foreach (var ZoneDataPart in ZoneData)
            {
                var keep = false;
                foreach (var dataToKeep in zoneDataToKeep)
                {
                    if (ZoneDataPart == dataToKeep) keep = true;
                }

                if (!keep) zoneDataToRemove.Add(ZoneDataPart);
            }
            zoneDataToRemove.ForEach(zd => ZoneData.Remove(zd));
        }

        /// <summary>
        /// The zone's own Id is written into the data, and each reticle's ParentId is set to that
        /// zone Id, not to the multi-zone parent id.
        /// </summary>
        private void SynchronizeZoneData(MeasurementData data, MeasurementZone zone)
        {
            data.Id = zone.Id;
            data.Reticles.ForEach(r => r.ParentId = data.Id);
        }

        /// <summary>
        /// Sets the entry's ParentId to the multi zone's Id, then takes its own Id from the child
        /// at the given index.
        /// </summary>
        private void SynchronizeZoneData(MeasurementData data, MultiMeasurementZone multiZone, int index)
        {
            data.ParentId = multiZone.Id;
            SynchronizeZoneData(data, multiZone.Children[index] as MeasurementZone);
        }

        /// <summary>
        /// Returns one data object for a standalone zone, or one per child of a multi zone, with
        /// every child given the same parentId. Each shape's Tag is set to its data object, and
        /// UpdateZoneData later uses that link to find which entries are still on screen.
        /// </summary>
        private List<MeasurementData> CreateMeasurementDataObjectFromShape(Shape newZone,
            int parentId)
        {
            var dataObjects = new List<MeasurementData>();

            if (newZone is MeasurementZone)
            {
                var data = CreateMeasurementDataObjectFromShape(newZone as MeasurementZone, parentId);
                dataObjects.Add(data);
                newZone.Tag = data;
            }

            if (newZone is MultiMeasurementZone)
            {
                foreach (var child in newZone.Children)
                {
                    var dataObject = CreateMeasurementDataObjectFromShape(child as MeasurementZone, parentId);
                    dataObjects.Add(dataObject);
                    child.Tag = dataObject;
                }
            }

            return dataObjects;
        }

        /// <summary>
        /// Starts from the default zone for the shape's reticle count, lets the shape fill in its
        /// geometry and reticles, and then sets the parent id.
        /// </summary>
        private MeasurementData CreateMeasurementDataObjectFromShape(MeasurementZone measurementZone, int parentId)
        {
            MeasurementData data = m_MeasurementSettings.NewZoneFromDefault(measurementZone.Reticles.Count);
            IMeasurementData iMeasurementData = data;
            var reticles = data.ReticlesGeneric;
            measurementZone.FillDataObject(ref iMeasurementData, ref reticles);
            iMeasurementData.ParentId = parentId;
            return data;
        }

        /// <summary>
        /// Zoom in stays enabled; zoom 100 % follows the same flag as zoom out.
        /// </summary>
        private void ButtonStateChangedAction(ButtonsActiveState states)
        {
            ChangeButtonState(button_ZoomIn, true);
            ChangeButtonState(button_ZoomOut, states.CanZoomOut);
            ChangeButtonState(button_Zoom100, states.CanZoomOut);
            ChangeButtonState(buttonAddSingleZone, states.CreateMeasurementZoneRepeat);
            ChangeButtonState(buttonAddDualZone, states.CreateMeasurementZoneDual);
            ChangeButtonState(buttonAddMultiZone, states.CreateMeasurementZoneMulti);
            ChangeButtonState(buttonDeleteZone, states.CanDeleteShape);
            ChangeButtonState(button_MoveAllShapes, states.AllowMoveShapes);
        }

        /// <summary>
        /// Order matters: the pending shape is committed before ZoneData is stored. Listeners are
        /// told of the change and the reference image is refreshed, then the window closes.
        /// </summary>
        private void button_Close_Click(object sender, EventArgs e)
        {
            AcceptCreatedShape();
            m_MeasurementSettings.MeasurementZones = ZoneData;
            SystemProvider.Instance.RaiseMeasurementZoneSettingsChangedEvent();
            ReferenceImageService.RefreshReferenceImage();
            Close();
        }

        private void button_ZoomIn_Click(object sender, EventArgs e)
        {
            Zoom(false);
        }

        private void button_ZoomOut_Click(object sender, EventArgs e)
        {
            Zoom(true);
        }

        private void button_Zoom100_Click(object sender, EventArgs e)
        {
            Zoom(null);
        }

        /// <summary>
        /// false zooms in, true zooms out, and null returns to 100 %. An open editor is hidden and
        /// flagged so that the next zone change can restore it.
        /// </summary>
        private void Zoom(bool? zoomIn)
        {
            if (reticleSettingsEditor.Visible)
            {
                settingsEditorWasHiddenByZoom = true;
            }
            HideReticleSettingsEditor();
            drawingContext.Zoom(zoomIn);
        }

        /// <summary>
        /// After deleting, the editor is hidden, validity is rechecked, and the move-all toggle is
        /// set back to Off.
        /// </summary>
        private void button_DeleteShape_Click(object sender, EventArgs e)
        {
            drawingContext.DeleteAllSelectedShapes();
            HideReticleSettingsEditor();
            CheckZoneIntegrity();
            button_MoveAllShapes.ToggleState = nqToggleState.Off;
        }

        private void buttonAddSingleZone_Click(object sender, EventArgs e)
        {
            ChangeShapeCreationState(ShapeCreationState.AddMeasurementZoneRepeat);
        }

        private void buttonAddDualZone_Click(object sender, EventArgs e)
        {
            ChangeShapeCreationState(ShapeCreationState.AddMeasurementZoneDual);
        }

        private void buttonAddMultiZone_Click(object sender, EventArgs e)
        {
            ChangeShapeCreationState(ShapeCreationState.AddMeasurementZoneMulti);
        }

        /// <summary>
        /// Acts as a toggle: with no creation mode active the chosen mode starts; with any mode
        /// active, a click on any add button cancels it rather than switching modes.
        /// </summary>
        private void ChangeShapeCreationState(ShapeCreationState targetState)
        {
            if (drawingContext.CurrentShapeCreationState == ShapeCreationState.Nothing)
            {
                HideReticleSettingsEditor();
                drawingContext.CurrentShapeCreationState = targetState;
                return;
            }

            drawingContext.CurrentShapeCreationState = ShapeCreationState.Nothing;
        }

        /// <summary>
        /// Draws the gray-value profile of the selected reticle. With no selection nothing is
        /// drawn; an unknown zone clears the box. The flag passed to the zone is true for reticle 1
        /// of a multi-zone child and for reticle 2 or higher of a standalone zone. For example, a
        /// dual zone's second reticle gives true and a standalone zone's first reticle gives false.
        /// </summary>
        private void pictureBoxCurrentProfile_Paint(object sender, PaintEventArgs e)
        {
            if (SelectedReticle is null) return;

            var data = ZoneData.Where(x => x.Id == SelectedReticle.ZoneId).FirstOrDefault();
            if (data is null)
            {
                e.Graphics.Clear(this.BackColor);
                return;
            }

            var zone = ZoneFromData(data);
            bool mutliZone = data.ParentId > 0 && SelectedReticle.ReticleId == 1 ||
                             data.ParentId == 0 && SelectedReticle.ReticleId > 1;
            GrayValueProfile1D profile = zone.ProcessReferenceImageProfile(ReferenceImageService.ReferenceImage,
                mutliZone);
            // With no profile the box is left as it is.
            if (profile is null)
            {
                return;
            }
            GrayValueProfile1DPainter painter = new GrayValueProfile1DPainter(profile);
            painter.DrawBackgroundImage(e.Graphics, pictureBoxCurrentProfile.ClientRectangle);
        }

        /// <summary>
        /// Turning move-all on or off clears the selection, so no single reticle stays selected for
        /// the editor.
        /// </summary>
        private void button_MoveAllShapes_Toggled(nqToggleState newState)
        {
            drawingContext.MoveAllShapes = newState == nqToggleState.On;
            drawingContext.UnselectAllShapes();
            CheckZoneIntegrity();
        }

        private void HideReticleSettingsEditor()
        {
            reticleSettingsEditor.Hide();
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Escape triggers button_Cancel, which closes without saving;
        /// button_Close saves first and carries the Cancel dialog result.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(nqMeasurementToolWindow));
            this.panel_PictureBoxReferenceImage = new Panel();
            this.pictureBox_ReferenceImage = new PictureBox();
            this.buttonAddMultiZone = new Button();
            this.button_MoveAllShapes = new nqToggleButton();
            this.pictureBoxCurrentProfile = new PictureBox();
            this.button_Zoom100 = new Button();
            this.button_ZoomOut = new Button();
            this.button_ZoomIn = new Button();
            this.buttonDeleteZone = new Button();
            this.buttonAddDualZone = new Button();
            this.buttonAddSingleZone = new Button();
            this.button_Close = new Button();
            this.button_Cancel = new Button();
            this.panel_PictureBoxReferenceImage.SuspendLayout();
            ((ISupportInitialize)this.pictureBox_ReferenceImage).BeginInit();
            ((ISupportInitialize)this.pictureBoxCurrentProfile).BeginInit();
            this.SuspendLayout();
            // 
            // panel_PictureBoxReferenceImage
            // 
            resources.ApplyResources(this.panel_PictureBoxReferenceImage, "panel_PictureBoxReferenceImage");
            this.panel_PictureBoxReferenceImage.Controls.Add(this.pictureBox_ReferenceImage);
            this.panel_PictureBoxReferenceImage.Name = "panel_PictureBoxReferenceImage";
            // 
            // pictureBox_ReferenceImage
            // 
            resources.ApplyResources(this.pictureBox_ReferenceImage, "pictureBox_ReferenceImage");
            this.pictureBox_ReferenceImage.Name = "pictureBox_ReferenceImage";
            this.pictureBox_ReferenceImage.TabStop = false;
            // 
            // buttonAddMultiZone
            // 
            resources.ApplyResources(this.buttonAddMultiZone, "buttonAddMultiZone");
            this.buttonAddMultiZone.BackColor = Color.Transparent;
            this.buttonAddMultiZone.Cursor = Cursors.Hand;
            this.buttonAddMultiZone.FlatAppearance.BorderSize = 0;
            this.buttonAddMultiZone.Image = Properties.Resources.butDistMulti;
            this.buttonAddMultiZone.Name = "buttonAddMultiZone";
            this.buttonAddMultiZone.UseVisualStyleBackColor = false;
            this.buttonAddMultiZone.Click += new EventHandler(this.buttonAddMultiZone_Click);
            // 
            // button_MoveAllShapes
            // 
            resources.ApplyResources(this.button_MoveAllShapes, "button_MoveAllShapes");
            this.button_MoveAllShapes.BackColor = Color.Transparent;
            this.button_MoveAllShapes.Cursor = Cursors.Hand;
            this.button_MoveAllShapes.FlatAppearance.BorderSize = 0;
            this.button_MoveAllShapes.ImageOff = Properties.Resources.butMoveSingleZone;
            this.button_MoveAllShapes.ImageOn = Properties.Resources.butMoveZones;
            this.button_MoveAllShapes.Name = "button_MoveAllShapes";
            this.button_MoveAllShapes.ToggleState = nqToggleState.Off;
            this.button_MoveAllShapes.UseVisualStyleBackColor = false;
            this.button_MoveAllShapes.Toggled += new ToggleEventHandler(this.button_MoveAllShapes_Toggled);
            // 
            // pictureBoxCurrentProfile
            // 
            resources.ApplyResources(this.pictureBoxCurrentProfile, "pictureBoxCurrentProfile");
            this.pictureBoxCurrentProfile.Name = "pictureBoxCurrentProfile";
            this.pictureBoxCurrentProfile.TabStop = false;
            this.pictureBoxCurrentProfile.Paint += new PaintEventHandler(this.pictureBoxCurrentProfile_Paint);
            // 
            // button_Zoom100
            // 
            resources.ApplyResources(this.button_Zoom100, "button_Zoom100");
            this.button_Zoom100.BackColor = Color.Transparent;
            this.button_Zoom100.Cursor = Cursors.Hand;
            this.button_Zoom100.FlatAppearance.BorderSize = 0;
            this.button_Zoom100.Image = Properties.Resources.butZoom100;
            this.button_Zoom100.Name = "button_Zoom100";
            this.button_Zoom100.UseVisualStyleBackColor = false;
            this.button_Zoom100.Click += new EventHandler(this.button_Zoom100_Click);
            // 
            // button_ZoomOut
            // 
            resources.ApplyResources(this.button_ZoomOut, "button_ZoomOut");
            this.button_ZoomOut.BackColor = Color.Transparent;
            this.button_ZoomOut.Cursor = Cursors.Hand;
            this.button_ZoomOut.FlatAppearance.BorderSize = 0;
            this.button_ZoomOut.Image = Properties.Resources.butZoomOut;
            this.button_ZoomOut.Name = "button_ZoomOut";
            this.button_ZoomOut.UseVisualStyleBackColor = false;
            this.button_ZoomOut.Click += new EventHandler(this.button_ZoomOut_Click);
            // 
            // button_ZoomIn
            // 
            resources.ApplyResources(this.button_ZoomIn, "button_ZoomIn");
            this.button_ZoomIn.BackColor = Color.Transparent;
            this.button_ZoomIn.Cursor = Cursors.Hand;
            this.button_ZoomIn.FlatAppearance.BorderSize = 0;
            this.button_ZoomIn.Image = Properties.Resources.butZoomIn;
            this.button_ZoomIn.Name = "button_ZoomIn";
            this.button_ZoomIn.UseVisualStyleBackColor = false;
            this.button_ZoomIn.Click += new EventHandler(this.button_ZoomIn_Click);
            // 
            // buttonDeleteZone
            // 
            resources.ApplyResources(this.buttonDeleteZone, "buttonDeleteZone");
            this.buttonDeleteZone.BackColor = Color.Transparent;
            this.buttonDeleteZone.Cursor = Cursors.Hand;
            this.buttonDeleteZone.FlatAppearance.BorderSize = 0;
            this.buttonDeleteZone.Image = Properties.Resources.butDeleteShape;
            this.buttonDeleteZone.Name = "buttonDeleteZone";
            this.buttonDeleteZone.UseVisualStyleBackColor = false;
            this.buttonDeleteZone.Click += new EventHandler(this.button_DeleteShape_Click);
            // 
            // buttonAddDualZone
            // 
            resources.ApplyResources(this.buttonAddDualZone, "buttonAddDualZone");
            this.buttonAddDualZone.BackColor = Color.Transparent;
            this.buttonAddDualZone.Cursor = Cursors.Hand;
            this.buttonAddDualZone.FlatAppearance.BorderSize = 0;
            this.buttonAddDualZone.Image = Properties.Resources.butDistDouble;
            this.buttonAddDualZone.Name = "buttonAddDualZone";
            this.buttonAddDualZone.UseVisualStyleBackColor = false;
            this.buttonAddDualZone.Click += new EventHandler(this.buttonAddDualZone_Click);
            // 
            // buttonAddSingleZone
            // 
            resources.ApplyResources(this.buttonAddSingleZone, "buttonAddSingleZone");
            this.buttonAddSingleZone.BackColor = Color.Transparent;
            this.buttonAddSingleZone.Cursor = Cursors.Hand;
            this.buttonAddSingleZone.FlatAppearance.BorderSize = 0;
            this.buttonAddSingleZone.Image = Properties.Resources.butDistSingle;
            this.buttonAddSingleZone.Name = "buttonAddSingleZone";
            this.buttonAddSingleZone.UseVisualStyleBackColor = false;
            this.buttonAddSingleZone.Click += new EventHandler(this.buttonAddSingleZone_Click);
            // 
            // button_Close
            // 
            resources.ApplyResources(this.button_Close, "button_Close");
            this.button_Close.BackColor = Color.Transparent;
            this.button_Close.Cursor = Cursors.Hand;
            this.button_Close.DialogResult = DialogResult.Cancel;
            this.button_Close.FlatAppearance.BorderSize = 0;
            this.button_Close.Name = "button_Close";
            this.button_Close.UseVisualStyleBackColor = false;
            this.button_Close.Click += new EventHandler(this.button_Close_Click);
            // 
            // button_Cancel
            // 
            resources.ApplyResources(this.button_Cancel, "button_Cancel");
            this.button_Cancel.BackColor = Color.White;
            this.button_Cancel.FlatAppearance.BorderSize = 0;
            this.button_Cancel.Image = Properties.Resources.butCancel;
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.UseVisualStyleBackColor = false;
            this.button_Cancel.Click += new EventHandler(this.button_Cancel_Click);
            // 
            // nqMeasurementToolWindow
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.CancelButton = this.button_Cancel;
            this.Controls.Add(this.pictureBoxCurrentProfile);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.buttonAddMultiZone);
            this.Controls.Add(this.button_MoveAllShapes);
            this.Controls.Add(this.button_Zoom100);
            this.Controls.Add(this.button_ZoomOut);
            this.Controls.Add(this.button_ZoomIn);
            this.Controls.Add(this.buttonDeleteZone);
            this.Controls.Add(this.buttonAddDualZone);
            this.Controls.Add(this.buttonAddSingleZone);
            this.Controls.Add(this.button_Close);
            this.Controls.Add(this.panel_PictureBoxReferenceImage);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "nqMeasurementToolWindow";
            this.ShowInTaskbar = false;
            this.FormClosed += new FormClosedEventHandler(this.nqMeasurementToolWindow_FormClosed);
            this.Load += new EventHandler(this.nqMeasurementToolWindow_Load);
            this.panel_PictureBoxReferenceImage.ResumeLayout(false);
            ((ISupportInitialize)this.pictureBox_ReferenceImage).EndInit();
            ((ISupportInitialize)this.pictureBoxCurrentProfile).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Identifies the selected reticle by its zone Id and reticle Id;
        /// pictureBoxCurrentProfile_Paint uses it to pick the profile to draw.
        /// </summary>
        public class ReticleInfo
        {
            public int ZoneId { get; set; }

            public int ReticleId { get; set; }
        }
    }
}
