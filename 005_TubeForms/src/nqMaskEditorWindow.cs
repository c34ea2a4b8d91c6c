/*
 * Edits the no-inspection mask zones over the reference image. On Load it builds a drawing context
 * on the picture box and gives it the reference image, cropped to the area in use and turned when
 * the live image is rotated. It then adds the stored zones as yellow display shapes. The buttons
 * send zoom, create, delete and move requests to the drawing context, which reports back through
 * ButtonStateChangedAction to enable or disable them. Closing commits any shape still being drawn,
 * writes the shapes back to the zone settings and invalidates the inspection's min/max images. The
 * rotation setting is applied on the way in and reversed on the way out, so stored zones line up
 * with the unrotated image.
 */
using System;
using ImageUI;
using System.Windows.Forms;
using System.Drawing;
using TubeContracts.Configuration;
using TubeForms.Properties;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using Brilato.Core;
using TubeContracts.Inspection.ReferenceImage;

namespace TubeForms
{
    public partial class nqMaskEditorWindow : Form
    {
        /// <summary>
        /// The setting and both services are looked up in the registry on every access, and the
        /// "as" cast gives null if the entry is missing or of another type.
        /// </summary>
        private Brilato.Core.ZoneSettings ZoneSettings { get { return ServiceExtensions.Settings[SettingsType.ZoneSettings] as Brilato.Core.ZoneSettings; } }
        private IInspectionService InspectionService { get { return ServiceExtensions.Services[ServiceType.InspectionService] as IInspectionService; } }
        private IReferenceImageService ReferenceImageService { get { return ServiceExtensions.Services[ServiceType.ReferenceImageService] as IReferenceImageService; } }
        /// <summary>
        /// Created in the Load handler, so it is null until the form has loaded; every other member
        /// that touches it depends on Load having run.
        /// </summary>
        private ImageUI.DrawingContextForms drawingContext;
        /// <summary>
        /// Read once, when the form object is constructed; RotateLiveImage on this instance decides
        /// whether shapes are turned on load and on save.
        /// </summary>
        private IWebViewingSettings m_WebViewingSetting = ServiceExtensions.Settings[SettingsType.WebViewing] as IWebViewingSettings;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel_PictureBoxReferenceImage;
        private System.Windows.Forms.Button button_Close;
        private System.Windows.Forms.Button button_AddRectangle;
        private System.Windows.Forms.Button button_AddEllipse;
        private System.Windows.Forms.Button button_AddPolygon;
        private System.Windows.Forms.Button button_DeleteShape;
        private System.Windows.Forms.Button button_ZoomIn;
        private System.Windows.Forms.Button button_ZoomOut;
        private System.Windows.Forms.PictureBox pictureBox_ReferenceImage;
        private TubeControls.nqToggleButton button_MoveAllShapes;
        private System.Windows.Forms.Button button_Zoom100;

        public nqMaskEditorWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Every zone loaded from the settings is drawn in this one colour.
        /// </summary>
        private Color MaskColor { get { return Color.Yellow; } }

        private void SettingsShapesToDisplayShapes()
        {
            //convert profile zones to displayshape
            foreach (var shape in ZoneSettings.NoInspectionZones)
            {
                var s = shape;
                // The rotation uses drawingContext.Image dimensions, so the image must already be
                // set; the Load handler assigns it before calling this method.
                if (m_WebViewingSetting.RotateLiveImage)
                {
                    s = shape.Rotate(drawingContext.Image.Width, drawingContext.Image.Height);
                }
                // Zone types other than the three handled cases are not shown and are skipped
                // silently.
                switch (s.ShapeType)
                {
                    case nqShapeType.Rectangle:
                        drawingContext.AddRectangle(new Rectangle(s.Location, s.Size), MaskColor);
                        break;
                    case nqShapeType.Ellipse:
                        drawingContext.AddEllipse(new Rectangle(s.Location, s.Size), MaskColor);
                        break;
                    case nqShapeType.Polygon:
                        drawingContext.AddPolygon(s.PolygonPoints, MaskColor);
                        break;
                }
            }
        }

        /// <summary>
        /// Writes the shapes of the drawing context back as the stored no-inspection zones,
        /// the inverse of SettingsShapesToDisplayShapes: a rotated live image shows the zones
        /// turned by 180 degrees, so they are turned back (RotateGoFn) before they are stored.
        /// Shapes of other kinds and shapes that belong to another shape are not stored; the
        /// matrix and secondary zones stay as they are.
        /// </summary>
        private void DisplayShapesToSettingsShapes()
        {
            // Built fresh each time, so the saved list holds exactly the shapes that pass the
            // filters below.
            var noInspectionZones = new System.Collections.Generic.List<nqShape>();
            foreach (var shape in drawingContext.Shapes)
            {
                nqShape s;
                if (shape.HasParent)
                {
                    continue;
                }
                else if (shape is ImageUI.Shapes.RectangleShape)
                {
                    s = new nqShapeRectangle(shape.Bounds.Location, shape.Bounds.Size);
                }
                else if (shape is ImageUI.Shapes.EllipseShape)
                {
                    s = new nqShapeEllipse(shape.Bounds.Location, shape.Bounds.Size);
                }
                else if (shape is ImageUI.Shapes.PolygonShape polygon)
                {
                    s = new nqShapePolygon(polygon.Bounds.Location, polygon.Bounds.Size, polygon.Points);
                }
                else
                {
                    continue;
                }

                // Uses the same image width and height as the load-time rotation, so a zone loaded
                // and saved unchanged comes back at its stored position.
                noInspectionZones.Add(m_WebViewingSetting.RotateLiveImage ? RotateGoFn(s) : s);
            }

            ZoneSettings.SetZones(noInspectionZones, ZoneSettings.MatrixZones, ZoneSettings.SecondaryZones);
        }

        /// <summary>
        /// Commits a shape the user is still drawing so it appears in drawingContext.Shapes, then
        /// repaints.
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

        private void nqMaskEditorWindow_Load(object sender, EventArgs e)
        {
            drawingContext = new DrawingContextFormsMaskEditor(pictureBox_ReferenceImage);
            // The drawing context calls this whenever its state changes, which keeps the buttons
            // in step with what it allows.
            drawingContext.OnButtonStateChangedAction = ButtonStateChangedAction;

            IReferenceRepeatInfo info = ReferenceImageService.ReferenceImageInfo;
            // With no reference image, no image is set and no zones are loaded.
            if (!info.IsEmpty)
            {
                Bitmap bitmap = ReferenceImageService.ReferenceImage.ToBitmap(false);

                // Keeps only the top-left ColumnsInUse by RowsInUse pixels; for example 800
                // columns and 600 rows in use give an 800x600 image, and those are the dimensions
                // the zone rotation later uses.
                bitmap = bitmap.Clone(new Rectangle(0, 0, info.ColumnsInUse, info.RowsInUse), bitmap.PixelFormat);

                // Turned after cropping, so the rotation pivots on the cropped size and matches
                // the width and height passed to Rotate.
                if (m_WebViewingSetting.RotateLiveImage)
                {
                    bitmap.RotateFlip(RotateFlipType.Rotate180FlipNone);
                }

                drawingContext.Image = bitmap;

                // Must run after the image is assigned because the shape rotation reads the image
                // size.
                SettingsShapesToDisplayShapes();
            }
        }

        private void ButtonStateChangedAction(ButtonsActiveState states)
        {
            // Zoom in is always enabled; zoom out and 100% share the CanZoomOut flag.
            ChangeButtonState(button_ZoomIn, true);
            ChangeButtonState(button_ZoomOut, states.CanZoomOut);
            ChangeButtonState(button_Zoom100, states.CanZoomOut);
            button_AddRectangle.Enabled = states.CreateRectangle;
            button_AddEllipse.Enabled = states.CreateEllipse;
            button_AddPolygon.Enabled = states.CreatePolygon;
            ChangeButtonState(button_DeleteShape, states.SelectedShapeExists);
            button_DeleteShape.Enabled = states.SelectedShapeExists && !states.MoveAllShapes;
            button_MoveAllShapes.Enabled = states.AllowMoveShapes;
            // The toggle picture shows the move-single resource while move-all is active and the
            // move-zones resource otherwise.
            button_MoveAllShapes.Image = states.MoveAllShapes ? Resources.butMoveSingleZone : Resources.butMoveZones;
        }

        private void button_Close_Click(object sender, EventArgs e)
        {
            // Order matters: a half-drawn shape is committed first so it is saved, and the zones
            // are stored before the inspection is told to rebuild its min/max images.
            AcceptCreatedShape();
            DisplayShapesToSettingsShapes();
            this.Close();
            // The null-conditional skips the invalidation when no inspection service is
            // registered.
            InspectionService?.InvalidateMinMaxImages();
        }

        private void button_ZoomIn_Click(object sender, EventArgs e)
        {
            // As wired here, false zooms in and true zooms out; the parameterless overload is
            // bound to the 100% button.
            drawingContext.Zoom(false);
        }

        private void button_ZoomOut_Click(object sender, EventArgs e)
        {
            drawingContext.Zoom(true);
        }

        private void button_Zoom100_Click(object sender, EventArgs e)
        {
            drawingContext.Zoom();
        }

        private void button_DeleteShape_Click(object sender, EventArgs e)
        {
            drawingContext.DeleteShape();
        }

        private void checkBoxMoveAllShapes_CheckedChanged(object sender, EventArgs e)
        {
            drawingContext.MoveAllShapes = !drawingContext.MoveAllShapes;
        }

        private void button_AddRectangle_Click(object sender, EventArgs e)
        {
            ChangeShapeCreationState(ShapeCreationState.Rectangle);
        }

        private void button_AddEllipse_Click(object sender, EventArgs e)
        {
            ChangeShapeCreationState(ShapeCreationState.Ellipse);
        }

        private void button_AddPolygon_Click(object sender, EventArgs e)
        {
            ChangeShapeCreationState(ShapeCreationState.Polygon);
        }

        /// <summary>
        /// Acts as a toggle. From Normal it enters the requested mode; from any creation mode it
        /// returns to Normal. In Rectangle mode, pressing Ellipse gives Normal, and a second press
        /// is needed to reach Ellipse.
        /// </summary>
        private void ChangeShapeCreationState(ShapeCreationState targetState)
        {
            if (drawingContext.CurrentShapeCreationState == ShapeCreationState.Normal)
            {
                drawingContext.CurrentShapeCreationState = targetState;
            }
            else
            {
                drawingContext.CurrentShapeCreationState = ShapeCreationState.Normal;
            }
        }

        private void button_MoveAllShapes_Toggled(TubeControls.nqToggleState newState)
        {
            // Sets the flag from the toggle's new state instead of inverting it, so the button and
            // the context cannot drift apart.
            drawingContext.MoveAllShapes = newState == TubeControls.nqToggleState.On;
        }

        /// <summary>
        /// Passed each saved shape when the live image is rotated; uses the size of the image
        /// currently shown.
        /// </summary>
        private nqShape RotateGoFn(nqShape s)
        {
            return s.Rotate(drawingContext.Image.Width, drawingContext.Image.Height);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(nqMaskEditorWindow));
            this.panel_PictureBoxReferenceImage = new System.Windows.Forms.Panel();
            this.pictureBox_ReferenceImage = new System.Windows.Forms.PictureBox();
            this.button_Zoom100 = new System.Windows.Forms.Button();
            this.button_MoveAllShapes = new TubeControls.nqToggleButton();
            this.button_ZoomOut = new System.Windows.Forms.Button();
            this.button_ZoomIn = new System.Windows.Forms.Button();
            this.button_DeleteShape = new System.Windows.Forms.Button();
            this.button_AddPolygon = new System.Windows.Forms.Button();
            this.button_AddEllipse = new System.Windows.Forms.Button();
            this.button_AddRectangle = new System.Windows.Forms.Button();
            this.button_Close = new System.Windows.Forms.Button();
            this.panel_PictureBoxReferenceImage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ReferenceImage)).BeginInit();
            this.SuspendLayout();
            // 
            // panel_PictureBoxReferenceImage
            // 
            this.panel_PictureBoxReferenceImage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel_PictureBoxReferenceImage.Controls.Add(this.pictureBox_ReferenceImage);
            this.panel_PictureBoxReferenceImage.Location = new System.Drawing.Point(0, 0);
            this.panel_PictureBoxReferenceImage.Name = "panel_PictureBoxReferenceImage";
            this.panel_PictureBoxReferenceImage.Size = new System.Drawing.Size(1024, 678);
            this.panel_PictureBoxReferenceImage.TabIndex = 1;
            // 
            // pictureBox_ReferenceImage
            // 
            this.pictureBox_ReferenceImage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox_ReferenceImage.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.pictureBox_ReferenceImage.Location = new System.Drawing.Point(0, 0);
            this.pictureBox_ReferenceImage.Name = "pictureBox_ReferenceImage";
            this.pictureBox_ReferenceImage.Size = new System.Drawing.Size(1024, 678);
            this.pictureBox_ReferenceImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox_ReferenceImage.TabIndex = 0;
            this.pictureBox_ReferenceImage.TabStop = false;
            // 
            // button_Zoom100
            // 
            this.button_Zoom100.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Zoom100.BackColor = System.Drawing.Color.Transparent;
            this.button_Zoom100.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_Zoom100.FlatAppearance.BorderSize = 0;
            this.button_Zoom100.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_Zoom100.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold);
            this.button_Zoom100.Image = global::TubeForms.Properties.Resources.butZoom100;
            this.button_Zoom100.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.button_Zoom100.Location = new System.Drawing.Point(854, 688);
            this.button_Zoom100.Name = "button_Zoom100";
            this.button_Zoom100.Size = new System.Drawing.Size(71, 71);
            this.button_Zoom100.TabIndex = 133;
            this.button_Zoom100.UseVisualStyleBackColor = false;
            this.button_Zoom100.Click += new System.EventHandler(this.button_Zoom100_Click);
            // 
            // button_MoveAllShapes
            // 
            this.button_MoveAllShapes.BackColor = System.Drawing.Color.Transparent;
            this.button_MoveAllShapes.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_MoveAllShapes.FlatAppearance.BorderSize = 0;
            this.button_MoveAllShapes.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_MoveAllShapes.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold);
            this.button_MoveAllShapes.ImageOff = global::TubeForms.Properties.Resources.butMoveSingleZone;
            this.button_MoveAllShapes.ImageOn = global::TubeForms.Properties.Resources.butMoveZones;
            this.button_MoveAllShapes.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.button_MoveAllShapes.Location = new System.Drawing.Point(370, 688);
            this.button_MoveAllShapes.Name = "button_MoveAllShapes";
            this.button_MoveAllShapes.Size = new System.Drawing.Size(71, 71);
            this.button_MoveAllShapes.TabIndex = 6;
            this.button_MoveAllShapes.ToggleState = TubeControls.nqToggleState.Off;
            this.button_MoveAllShapes.UseVisualStyleBackColor = false;
            this.button_MoveAllShapes.Toggled += new TubeControls.ToggleEventHandler(this.button_MoveAllShapes_Toggled);
            // 
            // button_ZoomOut
            // 
            this.button_ZoomOut.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_ZoomOut.BackColor = System.Drawing.Color.Transparent;
            this.button_ZoomOut.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_ZoomOut.FlatAppearance.BorderSize = 0;
            this.button_ZoomOut.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_ZoomOut.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold);
            this.button_ZoomOut.Image = global::TubeForms.Properties.Resources.butZoomOut;
            this.button_ZoomOut.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.button_ZoomOut.Location = new System.Drawing.Point(764, 688);
            this.button_ZoomOut.Name = "button_ZoomOut";
            this.button_ZoomOut.Size = new System.Drawing.Size(71, 71);
            this.button_ZoomOut.TabIndex = 8;
            this.button_ZoomOut.UseVisualStyleBackColor = false;
            this.button_ZoomOut.Click += new System.EventHandler(this.button_ZoomOut_Click);
            // 
            // button_ZoomIn
            // 
            this.button_ZoomIn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_ZoomIn.BackColor = System.Drawing.Color.Transparent;
            this.button_ZoomIn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_ZoomIn.FlatAppearance.BorderSize = 0;
            this.button_ZoomIn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_ZoomIn.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold);
            this.button_ZoomIn.Image = global::TubeForms.Properties.Resources.butZoomIn;
            this.button_ZoomIn.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.button_ZoomIn.Location = new System.Drawing.Point(674, 688);
            this.button_ZoomIn.Name = "button_ZoomIn";
            this.button_ZoomIn.Size = new System.Drawing.Size(71, 71);
            this.button_ZoomIn.TabIndex = 7;
            this.button_ZoomIn.UseVisualStyleBackColor = false;
            this.button_ZoomIn.Click += new System.EventHandler(this.button_ZoomIn_Click);
            // 
            // button_DeleteShape
            // 
            this.button_DeleteShape.BackColor = System.Drawing.Color.Transparent;
            this.button_DeleteShape.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_DeleteShape.FlatAppearance.BorderSize = 0;
            this.button_DeleteShape.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_DeleteShape.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold);
            this.button_DeleteShape.Image = global::TubeForms.Properties.Resources.butDeleteShape;
            this.button_DeleteShape.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.button_DeleteShape.Location = new System.Drawing.Point(280, 688);
            this.button_DeleteShape.Name = "button_DeleteShape";
            this.button_DeleteShape.Size = new System.Drawing.Size(71, 71);
            this.button_DeleteShape.TabIndex = 5;
            this.button_DeleteShape.UseVisualStyleBackColor = false;
            this.button_DeleteShape.Click += new System.EventHandler(this.button_DeleteShape_Click);
            // 
            // button_AddPolygon
            // 
            this.button_AddPolygon.BackColor = System.Drawing.Color.Transparent;
            this.button_AddPolygon.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_AddPolygon.FlatAppearance.BorderSize = 0;
            this.button_AddPolygon.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_AddPolygon.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold);
            this.button_AddPolygon.Image = global::TubeForms.Properties.Resources.butPolygon;
            this.button_AddPolygon.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.button_AddPolygon.Location = new System.Drawing.Point(190, 688);
            this.button_AddPolygon.Name = "button_AddPolygon";
            this.button_AddPolygon.Size = new System.Drawing.Size(71, 71);
            this.button_AddPolygon.TabIndex = 9;
            this.button_AddPolygon.UseVisualStyleBackColor = false;
            this.button_AddPolygon.Click += new System.EventHandler(this.button_AddPolygon_Click);
            // 
            // button_AddEllipse
            // 
            this.button_AddEllipse.BackColor = System.Drawing.Color.Transparent;
            this.button_AddEllipse.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_AddEllipse.FlatAppearance.BorderSize = 0;
            this.button_AddEllipse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_AddEllipse.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold);
            this.button_AddEllipse.Image = global::TubeForms.Properties.Resources.butCircle;
            this.button_AddEllipse.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.button_AddEllipse.Location = new System.Drawing.Point(100, 688);
            this.button_AddEllipse.Name = "button_AddEllipse";
            this.button_AddEllipse.Size = new System.Drawing.Size(71, 71);
            this.button_AddEllipse.TabIndex = 3;
            this.button_AddEllipse.UseVisualStyleBackColor = false;
            this.button_AddEllipse.Click += new System.EventHandler(this.button_AddEllipse_Click);
            // 
            // button_AddRectangle
            // 
            this.button_AddRectangle.BackColor = System.Drawing.Color.Transparent;
            this.button_AddRectangle.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_AddRectangle.FlatAppearance.BorderSize = 0;
            this.button_AddRectangle.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_AddRectangle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold);
            this.button_AddRectangle.Image = global::TubeForms.Properties.Resources.butRectangle;
            this.button_AddRectangle.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.button_AddRectangle.Location = new System.Drawing.Point(10, 688);
            this.button_AddRectangle.Name = "button_AddRectangle";
            this.button_AddRectangle.Size = new System.Drawing.Size(71, 71);
            this.button_AddRectangle.TabIndex = 2;
            this.button_AddRectangle.UseVisualStyleBackColor = false;
            this.button_AddRectangle.Click += new System.EventHandler(this.button_AddRectangle_Click);
            // 
            // button_Close
            // 
            this.button_Close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Close.BackColor = System.Drawing.Color.Transparent;
            this.button_Close.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_Close.FlatAppearance.BorderSize = 0;
            this.button_Close.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_Close.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold);
            this.button_Close.Image = ((System.Drawing.Image)(resources.GetObject("button_Close.Image")));
            this.button_Close.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.button_Close.Location = new System.Drawing.Point(944, 688);
            this.button_Close.Name = "button_Close";
            this.button_Close.Size = new System.Drawing.Size(71, 71);
            this.button_Close.TabIndex = 0;
            this.button_Close.UseVisualStyleBackColor = false;
            this.button_Close.Click += new System.EventHandler(this.button_Close_Click);
            // 
            // nqMaskEditorWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(this.button_Zoom100);
            this.Controls.Add(this.button_MoveAllShapes);
            this.Controls.Add(this.button_ZoomOut);
            this.Controls.Add(this.button_ZoomIn);
            this.Controls.Add(this.button_DeleteShape);
            this.Controls.Add(this.button_AddPolygon);
            this.Controls.Add(this.button_AddEllipse);
            this.Controls.Add(this.button_AddRectangle);
            this.Controls.Add(this.button_Close);
            this.Controls.Add(this.panel_PictureBoxReferenceImage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "nqMaskEditorWindow";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Load += new System.EventHandler(this.nqMaskEditorWindow_Load);
            this.panel_PictureBoxReferenceImage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ReferenceImage)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
