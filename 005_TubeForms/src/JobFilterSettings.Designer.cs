using System.ComponentModel;

namespace TubeForms
{
    partial class JobFilterSettings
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
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label_Filter = new System.Windows.Forms.Label();
            this.textBoxFilterExpression = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxSample = new System.Windows.Forms.TextBox();
            this.columnHeaderKeyword = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderValue = new System.Windows.Forms.ColumnHeader();
            this.listViewResults = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // label_Filter
            // 
            this.label_Filter.AutoSize = true;
            this.label_Filter.BackColor = System.Drawing.Color.Transparent;
            this.label_Filter.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.label_Filter.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
            this.label_Filter.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label_Filter.Location = new System.Drawing.Point(12, 9);
            this.label_Filter.Name = "label_Filter";
            this.label_Filter.Size = new System.Drawing.Size(126, 20);
            this.label_Filter.TabIndex = 141;
            this.label_Filter.Text = "Filter Expression";
            // 
            // textBoxFilterExpression
            // 
            this.textBoxFilterExpression.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxFilterExpression.BackColor = System.Drawing.Color.White;
            this.textBoxFilterExpression.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxFilterExpression.Cursor = System.Windows.Forms.Cursors.Hand;
            this.textBoxFilterExpression.Enabled = true;
            this.textBoxFilterExpression.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.textBoxFilterExpression.Location = new System.Drawing.Point(16, 32);
            this.textBoxFilterExpression.Name = "textBoxFilterExpression";
            this.textBoxFilterExpression.Size = new System.Drawing.Size(331, 26);
            this.textBoxFilterExpression.TabIndex = 142;
            this.textBoxFilterExpression.Click += new System.EventHandler(this.textBoxFilterExpression_Click);
            this.textBoxFilterExpression.TextChanged += new System.EventHandler(this.textBoxFilterExpression_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.label1.ForeColor = System.Drawing.Color.FromArgb(36, 109, 183);
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(12, 70);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(62, 20);
            this.label1.TabIndex = 146;
            this.label1.Text = "Current";
            // 
            // textBoxSample
            // 
            this.textBoxSample.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxSample.BackColor = System.Drawing.Color.White;
            this.textBoxSample.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxSample.Cursor = System.Windows.Forms.Cursors.Hand;
            this.textBoxSample.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.textBoxSample.Location = new System.Drawing.Point(16, 93);
            this.textBoxSample.Name = "textBoxSample";
            this.textBoxSample.Size = new System.Drawing.Size(331, 26);
            this.textBoxSample.TabIndex = 147;
            this.textBoxSample.Click += new System.EventHandler(this.textBoxSample_Click);
            this.textBoxSample.TextChanged += new System.EventHandler(this.textBoxSample_TextChanged);
            // 
            // columnHeaderValue
            // 
            this.columnHeaderValue.Width = 200;
            // 
            // listViewResults
            // 
            this.listViewResults.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewResults.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderKeyword,
            this.columnHeaderValue});
            this.listViewResults.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listViewResults.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listViewResults.Location = new System.Drawing.Point(16, 134);
            this.listViewResults.MultiSelect = false;
            this.listViewResults.Name = "listViewResults";
            this.listViewResults.Size = new System.Drawing.Size(331, 97);
            this.listViewResults.TabIndex = 148;
            this.listViewResults.UseCompatibleStateImageBehavior = false;
            this.listViewResults.View = System.Windows.Forms.View.Details;
            // 
            // JobFilterSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(357, 341);
            this.Controls.Add(this.listViewResults);
            this.Controls.Add(this.textBoxSample);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxFilterExpression);
            this.Controls.Add(this.label_Filter);
            this.Name = "JobFilterSettings";
            this.Text = "Job Filter Settings";
            this.Controls.SetChildIndex(this.label_Filter, 0);
            this.Controls.SetChildIndex(this.textBoxFilterExpression, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.textBoxSample, 0);
            this.Controls.SetChildIndex(this.listViewResults, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label_Filter;
        private System.Windows.Forms.TextBox textBoxFilterExpression;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxSample;
        private System.Windows.Forms.ColumnHeader columnHeaderKeyword;
        private System.Windows.Forms.ColumnHeader columnHeaderValue;
        private System.Windows.Forms.ListView listViewResults;
    }
}
