namespace TubeForms
{
	partial class nqReportManagementWindow
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(nqReportManagementWindow));
			this.label_NumberOfItems = new System.Windows.Forms.Label();
			this.textbox_CurrentReportNameFilter = new System.Windows.Forms.TextBox();
			this.label_Filter = new System.Windows.Forms.Label();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.button_Close = new System.Windows.Forms.Button();
			this.button_Delete = new System.Windows.Forms.Button();
			this.button_Save = new System.Windows.Forms.Button();
			this.button_Load = new System.Windows.Forms.Button();
			this.touchScrollListBox_Reports = new TubeControls.nqCustomListBox();
			this.SuspendLayout();
			// 
			// label_NumberOfItems
			// 
			resources.ApplyResources(this.label_NumberOfItems, "label_NumberOfItems");
			this.label_NumberOfItems.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(90)))), ((int)(((byte)(90)))));
			this.label_NumberOfItems.Name = "label_NumberOfItems";
			// 
			// textbox_CurrentReportNameFilter
			// 
			resources.ApplyResources(this.textbox_CurrentReportNameFilter, "textbox_CurrentReportNameFilter");
			this.textbox_CurrentReportNameFilter.BackColor = System.Drawing.Color.White;
			this.textbox_CurrentReportNameFilter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textbox_CurrentReportNameFilter.Cursor = System.Windows.Forms.Cursors.Hand;
			this.textbox_CurrentReportNameFilter.Name = "textbox_CurrentReportNameFilter";
			this.textbox_CurrentReportNameFilter.ReadOnly = true;
			this.textbox_CurrentReportNameFilter.Click += new System.EventHandler(this.textbox_CurrentReportNameFilter_Click);
			// 
			// label_Filter
			// 
			resources.ApplyResources(this.label_Filter, "label_Filter");
			this.label_Filter.BackColor = System.Drawing.Color.Transparent;
			this.label_Filter.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
			this.label_Filter.Name = "label_Filter";
			// 
			// folderBrowserDialog1
			// 
			resources.ApplyResources(this.folderBrowserDialog1, "folderBrowserDialog1");
			this.folderBrowserDialog1.ShowNewFolderButton = false;
			// 
			// button_Close
			// 
			resources.ApplyResources(this.button_Close, "button_Close");
			this.button_Close.BackColor = System.Drawing.Color.Transparent;
			this.button_Close.Cursor = System.Windows.Forms.Cursors.Hand;
			this.button_Close.FlatAppearance.BorderSize = 0;
			this.button_Close.Name = "button_Close";
			this.button_Close.UseVisualStyleBackColor = false;
			this.button_Close.Click += new System.EventHandler(this.button_Close_Click);
			// 
			// button_Delete
			// 
			resources.ApplyResources(this.button_Delete, "button_Delete");
			this.button_Delete.BackColor = System.Drawing.Color.Transparent;
			this.button_Delete.Cursor = System.Windows.Forms.Cursors.Hand;
			this.button_Delete.FlatAppearance.BorderSize = 0;
			this.button_Delete.Name = "button_Delete";
			this.button_Delete.UseVisualStyleBackColor = false;
			this.button_Delete.Click += new System.EventHandler(this.button_Delete_Click);
			// 
			// button_Save
			// 
			resources.ApplyResources(this.button_Save, "button_Save");
			this.button_Save.BackColor = System.Drawing.Color.Transparent;
			this.button_Save.Cursor = System.Windows.Forms.Cursors.Hand;
			this.button_Save.FlatAppearance.BorderSize = 0;
			this.button_Save.Name = "button_Save";
			this.button_Save.UseVisualStyleBackColor = false;
			this.button_Save.Click += new System.EventHandler(this.button_Save_Click);
			// 
			// button_Load
			// 
			resources.ApplyResources(this.button_Load, "button_Load");
			this.button_Load.BackColor = System.Drawing.Color.Transparent;
			this.button_Load.Cursor = System.Windows.Forms.Cursors.Hand;
			this.button_Load.FlatAppearance.BorderSize = 0;
			this.button_Load.Name = "button_Load";
			this.button_Load.UseVisualStyleBackColor = false;
			this.button_Load.Click += new System.EventHandler(this.button_Load_Click);
			// 
			// touchScrollListBox_Reports
			// 
			resources.ApplyResources(this.touchScrollListBox_Reports, "touchScrollListBox_Reports");
			this.touchScrollListBox_Reports.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.touchScrollListBox_Reports.FormattingEnabled = true;
			this.touchScrollListBox_Reports.HorizontalExtent = 0;
			this.touchScrollListBox_Reports.IntegralHeight = true;
			this.touchScrollListBox_Reports.ItemHeight = 13;
			this.touchScrollListBox_Reports.Name = "touchScrollListBox_Reports";
			this.touchScrollListBox_Reports.SelectedIndex = -1;
			this.touchScrollListBox_Reports.SelectedItem = null;
			this.touchScrollListBox_Reports.TopIndex = 0;
			this.touchScrollListBox_Reports.SelectedIndexChanged += new System.EventHandler(this.touchScrollListBox_Reports_SelectedIndexChanged);
			// 
			// nqReportManagementWindow
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ControlBox = false;
			this.Controls.Add(this.label_NumberOfItems);
			this.Controls.Add(this.touchScrollListBox_Reports);
			this.Controls.Add(this.textbox_CurrentReportNameFilter);
			this.Controls.Add(this.label_Filter);
			this.Controls.Add(this.button_Close);
			this.Controls.Add(this.button_Delete);
			this.Controls.Add(this.button_Save);
			this.Controls.Add(this.button_Load);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "nqReportManagementWindow";
			this.Activated += new System.EventHandler(this.nqReportManagementWindow_Activated);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.nqReportManagement_FormClosing);
			this.Load += new System.EventHandler(this.nqReportManagementWindow_Load);
			this.Move += new System.EventHandler(this.nqReportManagement_Move);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label label_NumberOfItems;
		private TubeControls.nqCustomListBox touchScrollListBox_Reports;
		private System.Windows.Forms.TextBox textbox_CurrentReportNameFilter;
		private System.Windows.Forms.Label label_Filter;
		private System.Windows.Forms.Button button_Close;
		private System.Windows.Forms.Button button_Delete;
		private System.Windows.Forms.Button button_Save;
		private System.Windows.Forms.Button button_Load;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
	}
}
