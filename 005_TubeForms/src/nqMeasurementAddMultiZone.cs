/*
 * A small dialog that asks for the number of zones across and down, for adding a grid of
 * measurement zones. Each time either box changes, the new value is lowered until the grid's zone
 * count plus the zones already in the editor fits within the maximum from the distance monitoring
 * settings. OK copies both box values into the public properties and returns DialogResult.OK;
 * Cancel returns DialogResult.Cancel without touching them.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeUtilities;
using TubeContracts.Configuration;
using JalbeNix.ServiceRegistry;
using TubeControls;

namespace TubeForms
{
    public class nqMeasurementAddMultiZone : Form
    {
        private IDistanceMonitoringSettings m_Settings = ServiceExtensions.Settings[SettingsType.DistanceMonitoring] as IDistanceMonitoringSettings;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.Button button_Close;
        private System.Windows.Forms.Label labelNumberOfZones;
        private System.Windows.Forms.Label labelHorizontal;
        private System.Windows.Forms.Label labelVertical;
        private TubeControls.nqNumericTextBox nqNumericTextBoxHorizontal;
        private TubeControls.nqNumericTextBox nqNumericTextBoxVertical;

        /// <summary>
        /// Parsed from the box text on every read; Int32.Parse throws if the text is not an
        /// integer.
        /// </summary>
        private int NumberOfZonesXFromControl { get { return Int32.Parse(nqNumericTextBoxHorizontal.Text); } }
        private int NumberOfZonesYFromControl { get { return Int32.Parse(nqNumericTextBoxVertical.Text); } }

        /// <summary>
        /// Set only when OK is pressed; after Cancel they keep whatever value they held before.
        /// </summary>
        public int NumberOfZonesX { get; set; }
        public int NumberOfZonesY { get; set; }

        /// <summary>
        /// Added to the new grid's zone count in MaximumAllowed; it stays 0 unless the caller sets
        /// it before showing the dialog.
        /// </summary>
        public int NumberOfCurrentMeasurementZonesInEditor = 0;
        private int MaxNumberOfZonesAllowed { get { return m_Settings.MaximumNumberOfZonesAllowed; } }
        public nqMeasurementAddMultiZone()
        {
            InitializeComponent();
        }

        public void SetLocationFromCursor(Point cursorPosition)
        {
            WindowControl.SetWindowLocationFromCursorPosition(this, cursorPosition, WindowDimension.Bottom);
        }

        private void button_Close_Click(object sender, EventArgs e)
        {
            this.NumberOfZonesX = this.NumberOfZonesXFromControl;
            this.NumberOfZonesY = this.NumberOfZonesYFromControl;
            // Setting DialogResult closes a dialog that was opened with ShowDialog.
            this.DialogResult = DialogResult.OK;
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// The value returned through acceptedValue replaces the typed value, limited with the
        /// vertical count as the other factor.
        /// </summary>
        private void nqNumericTextBoxHorizontal_ValueChanged(object sender, object value, out object acceptedValue)
        {
            int val = MaximumAllowed((int)value, NumberOfZonesYFromControl);

            acceptedValue = val;
        }

        private void nqNumericTextBoxVertical_ValueChanged(object sender, object value, out object acceptedValue)
        {
            int val = MaximumAllowed((int)value, NumberOfZonesXFromControl);

            acceptedValue = val;
        }

        /// <summary>
        /// Lowers the value one step at a time until the total fits. With 4 existing zones, a
        /// maximum of 20, other = 4 and desired = 5: 4 + 20 = 24 is too many, 4 + 16 = 20 fits, so
        /// 4 is returned.
        /// </summary>
        private int MaximumAllowed(int desired, int other)
        {
            while (NumberOfCurrentMeasurementZonesInEditor + desired * other > MaxNumberOfZonesAllowed)
            {
                desired--;
            }
            return desired;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(nqMeasurementAddMultiZone));
            this.labelNumberOfZones = new System.Windows.Forms.Label();
            this.labelHorizontal = new System.Windows.Forms.Label();
            this.labelVertical = new System.Windows.Forms.Label();
            this.nqNumericTextBoxHorizontal = new TubeControls.nqNumericTextBox();
            this.nqNumericTextBoxVertical = new TubeControls.nqNumericTextBox();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.button_Close = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelNumberOfZones
            // 
            resources.ApplyResources(this.labelNumberOfZones, "labelNumberOfZones");
            this.labelNumberOfZones.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.labelNumberOfZones.Name = "labelNumberOfZones";
            // 
            // labelHorizontal
            // 
            resources.ApplyResources(this.labelHorizontal, "labelHorizontal");
            this.labelHorizontal.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.labelHorizontal.Name = "labelHorizontal";
            // 
            // labelVertical
            // 
            resources.ApplyResources(this.labelVertical, "labelVertical");
            this.labelVertical.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.labelVertical.Name = "labelVertical";
            // 
            // nqNumericTextBoxHorizontal
            // 
            this.nqNumericTextBoxHorizontal.BackColor = System.Drawing.Color.White;
            this.nqNumericTextBoxHorizontal.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.nqNumericTextBoxHorizontal.Cursor = System.Windows.Forms.Cursors.Hand;
            this.nqNumericTextBoxHorizontal.FloatingPointFormat = "0.000";
            resources.ApplyResources(this.nqNumericTextBoxHorizontal, "nqNumericTextBoxHorizontal");
            this.nqNumericTextBoxHorizontal.MaximumValue = "1000";
            this.nqNumericTextBoxHorizontal.MinimumValue = "1";
            this.nqNumericTextBoxHorizontal.Name = "nqNumericTextBoxHorizontal";
            this.nqNumericTextBoxHorizontal.ReadOnly = true;
            this.nqNumericTextBoxHorizontal.ValueChanged += new TubeControls.ValueEventHandler(this.nqNumericTextBoxHorizontal_ValueChanged);
            // 
            // nqNumericTextBoxVertical
            // 
            this.nqNumericTextBoxVertical.BackColor = System.Drawing.Color.White;
            this.nqNumericTextBoxVertical.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.nqNumericTextBoxVertical.Cursor = System.Windows.Forms.Cursors.Hand;
            this.nqNumericTextBoxVertical.FloatingPointFormat = "0.000";
            resources.ApplyResources(this.nqNumericTextBoxVertical, "nqNumericTextBoxVertical");
            this.nqNumericTextBoxVertical.MaximumValue = "1000";
            this.nqNumericTextBoxVertical.MinimumValue = "1";
            this.nqNumericTextBoxVertical.Name = "nqNumericTextBoxVertical";
            this.nqNumericTextBoxVertical.ReadOnly = true;
            this.nqNumericTextBoxVertical.ValueChanged += new TubeControls.ValueEventHandler(this.nqNumericTextBoxVertical_ValueChanged);
            // 
            // button_Cancel
            // 
            resources.ApplyResources(this.button_Cancel, "button_Cancel");
            this.button_Cancel.BackColor = System.Drawing.Color.White;
            this.button_Cancel.FlatAppearance.BorderSize = 0;
            this.button_Cancel.Image = global::TubeForms.Properties.Resources.butCancel;
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.UseVisualStyleBackColor = false;
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // button_Close
            // 
            resources.ApplyResources(this.button_Close, "button_Close");
            this.button_Close.BackColor = System.Drawing.Color.Transparent;
            this.button_Close.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_Close.FlatAppearance.BorderSize = 0;
            this.button_Close.Image = global::TubeForms.Properties.Resources.butOk;
            this.button_Close.Name = "button_Close";
            this.button_Close.UseVisualStyleBackColor = false;
            this.button_Close.Click += new System.EventHandler(this.button_Close_Click);
            // 
            // nqMeasurementAddMultiZone
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.nqNumericTextBoxVertical);
            this.Controls.Add(this.nqNumericTextBoxHorizontal);
            this.Controls.Add(this.labelVertical);
            this.Controls.Add(this.labelHorizontal);
            this.Controls.Add(this.labelNumberOfZones);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_Close);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "nqMeasurementAddMultiZone";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
