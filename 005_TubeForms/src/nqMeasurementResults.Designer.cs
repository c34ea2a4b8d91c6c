namespace TubeForms
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Brilato.Core.DistanceMonitoring;
    using TubeContracts.Enums;
    using TubeContracts.Inspection.Features.Measurement;

    partial class nqMeasurementResults
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "WinForms Designer")]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(nqMeasurementResults));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.timer_UpdateList = new System.Windows.Forms.Timer(this.components);
            this.listBox_MeasurementResults = new System.Windows.Forms.ListBox();
            this.label_Id = new System.Windows.Forms.Label();
            this.label_Value = new System.Windows.Forms.Label();
            this.label_DefectiveRepeats = new System.Windows.Forms.Label();
            this.label_DefectHistory = new System.Windows.Forms.Label();
            this.label_DefectiveRepeatsValue = new System.Windows.Forms.Label();
            this.dataGridView_DefectHistory = new System.Windows.Forms.DataGridView();
            this.button_Reset = new System.Windows.Forms.Button();
            this.label_Dir = new System.Windows.Forms.Label();
            this.label_RepeatValue = new System.Windows.Forms.Label();
            this.label_Repeat = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_DefectHistory)).BeginInit();
            this.SuspendLayout();
            // 
            // timer_UpdateList
            // 
            this.timer_UpdateList.Enabled = true;
            this.timer_UpdateList.Tick += new System.EventHandler(this.timer_UpdateList_Tick);
            // 
            // listBox_MeasurementResults
            // 
            resources.ApplyResources(this.listBox_MeasurementResults, "listBox_MeasurementResults");
            this.listBox_MeasurementResults.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.listBox_MeasurementResults.FormattingEnabled = true;
            this.listBox_MeasurementResults.Name = "listBox_MeasurementResults";
            this.listBox_MeasurementResults.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listBox_MeasurementResults_DrawItem);
            // 
            // label_Id
            // 
            resources.ApplyResources(this.label_Id, "label_Id");
            this.label_Id.BackColor = System.Drawing.Color.Transparent;
            this.label_Id.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
            this.label_Id.Name = "label_Id";
            // 
            // label_Value
            // 
            resources.ApplyResources(this.label_Value, "label_Value");
            this.label_Value.BackColor = System.Drawing.Color.Transparent;
            this.label_Value.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
            this.label_Value.Name = "label_Value";
            // 
            // label_DefectiveRepeats
            // 
            resources.ApplyResources(this.label_DefectiveRepeats, "label_DefectiveRepeats");
            this.label_DefectiveRepeats.BackColor = System.Drawing.Color.Transparent;
            this.label_DefectiveRepeats.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
            this.label_DefectiveRepeats.Name = "label_DefectiveRepeats";
            // 
            // label_DefectHistory
            // 
            resources.ApplyResources(this.label_DefectHistory, "label_DefectHistory");
            this.label_DefectHistory.BackColor = System.Drawing.Color.Transparent;
            this.label_DefectHistory.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
            this.label_DefectHistory.Name = "label_DefectHistory";
            // 
            // label_DefectiveRepeatsValue
            // 
            resources.ApplyResources(this.label_DefectiveRepeatsValue, "label_DefectiveRepeatsValue");
            this.label_DefectiveRepeatsValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label_DefectiveRepeatsValue.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
            this.label_DefectiveRepeatsValue.Name = "label_DefectiveRepeatsValue";
            // 
            // dataGridView_DefectHistory
            // 
            resources.ApplyResources(this.dataGridView_DefectHistory, "dataGridView_DefectHistory");
            this.dataGridView_DefectHistory.AllowUserToAddRows = false;
            this.dataGridView_DefectHistory.AllowUserToDeleteRows = false;
            this.dataGridView_DefectHistory.AllowUserToResizeColumns = false;
            this.dataGridView_DefectHistory.AllowUserToResizeRows = false;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Lucida Sans Unicode", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView_DefectHistory.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridView_DefectHistory.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Lucida Sans Unicode", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView_DefectHistory.DefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridView_DefectHistory.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dataGridView_DefectHistory.MultiSelect = false;
            this.dataGridView_DefectHistory.Name = "dataGridView_DefectHistory";
            this.dataGridView_DefectHistory.RowHeadersVisible = false;
            this.dataGridView_DefectHistory.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dataGridView_DefectHistory.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView_DefectHistory_CellMouseClick);
            this.dataGridView_DefectHistory.SelectionChanged += new System.EventHandler(this.dataGridView_DefectHistory_SelectionChanged);
            // 
            // button_Reset
            // 
            resources.ApplyResources(this.button_Reset, "button_Reset");
            this.button_Reset.Cursor = System.Windows.Forms.Cursors.Default;
            this.button_Reset.FlatAppearance.BorderSize = 0;
            this.button_Reset.Name = "button_Reset";
            this.button_Reset.UseVisualStyleBackColor = true;
            this.button_Reset.Click += new System.EventHandler(this.button_Reset_Click);
            // 
            // label_Dir
            // 
            resources.ApplyResources(this.label_Dir, "label_Dir");
            this.label_Dir.BackColor = System.Drawing.Color.Transparent;
            this.label_Dir.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
            this.label_Dir.Name = "label_Dir";
            // 
            // label_RepeatValue
            // 
            resources.ApplyResources(this.label_RepeatValue, "label_RepeatValue");
            this.label_RepeatValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label_RepeatValue.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
            this.label_RepeatValue.Name = "label_RepeatValue";
            // 
            // label_Repeat
            // 
            resources.ApplyResources(this.label_Repeat, "label_Repeat");
            this.label_Repeat.BackColor = System.Drawing.Color.Transparent;
            this.label_Repeat.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
            this.label_Repeat.Name = "label_Repeat";
            // 
            // nqMeasurementResults
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.label_RepeatValue);
            this.Controls.Add(this.label_Repeat);
            this.Controls.Add(this.label_Dir);
            this.Controls.Add(this.button_Reset);
            this.Controls.Add(this.dataGridView_DefectHistory);
            this.Controls.Add(this.label_DefectiveRepeatsValue);
            this.Controls.Add(this.label_DefectHistory);
            this.Controls.Add(this.label_DefectiveRepeats);
            this.Controls.Add(this.label_Value);
            this.Controls.Add(this.label_Id);
            this.Controls.Add(this.listBox_MeasurementResults);
            this.Name = "nqMeasurementResults";
            this.TopMost = true;
            this.Shown += new System.EventHandler(this.nqMeasurementResults_Shown);
            this.Controls.SetChildIndex(this.listBox_MeasurementResults, 0);
            this.Controls.SetChildIndex(this.label_Id, 0);
            this.Controls.SetChildIndex(this.label_Value, 0);
            this.Controls.SetChildIndex(this.label_DefectiveRepeats, 0);
            this.Controls.SetChildIndex(this.label_DefectHistory, 0);
            this.Controls.SetChildIndex(this.label_DefectiveRepeatsValue, 0);
            this.Controls.SetChildIndex(this.dataGridView_DefectHistory, 0);
            this.Controls.SetChildIndex(this.button_Reset, 0);
            this.Controls.SetChildIndex(this.label_Dir, 0);
            this.Controls.SetChildIndex(this.label_Repeat, 0);
            this.Controls.SetChildIndex(this.label_RepeatValue, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_DefectHistory)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Timer timer_UpdateList;
        private System.Windows.Forms.ListBox listBox_MeasurementResults;
        private System.Windows.Forms.Label label_Id;
        private System.Windows.Forms.Label label_Value;
        private System.Windows.Forms.Label label_DefectiveRepeats;
        private System.Windows.Forms.Label label_DefectHistory;
        private System.Windows.Forms.Label label_DefectiveRepeatsValue;
        private DataGridView dataGridView_DefectHistory;
        internal System.Windows.Forms.Button button_Reset;
        private Label label_Dir;


        private class DefectHistoryEntry : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;

            private int repeat, id;
            private string result;

            public int Repeat { get { return repeat; } set { if (repeat != value) { repeat = value; OnPropertyChanged("Repeat"); } } }

            public int ID { get { return id; } set { if (id != value) { id = value; OnPropertyChanged("ID"); } } }

            public string Result { get { return result; } set { if (result != value) { result = value; OnPropertyChanged("Result"); } } }

            protected virtual void OnPropertyChanged(string propertyName)
            {
                var propertyChanged = PropertyChanged;
                if (propertyChanged != null)
                {
                    propertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }

        private Label label_RepeatValue;
        private Label label_Repeat;
    }
}
