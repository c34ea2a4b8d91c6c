namespace TubeForms
{
    partial class nqUCDebug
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

        private void InitializeComponent()
        {
            this.tbxBestMatch = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tbxRegistration = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnStopStart = new System.Windows.Forms.Button();
            this.pnlBlink = new System.Windows.Forms.Panel();
            this.pnlInspCount = new System.Windows.Forms.Panel();
            this.lblInspCount = new System.Windows.Forms.Label();
            this.tbxEventTimeSpan = new System.Windows.Forms.TextBox();
            this.pnlShadowControl = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.btnSkipStripes = new System.Windows.Forms.Button();
            this.tbxSkipStripesCam1 = new System.Windows.Forms.TextBox();
            this.butShowDebugButtons = new System.Windows.Forms.Button();
            this.btnShowTCDebugPage = new System.Windows.Forms.Button();
            this.btnShowRecorderPage = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.tbxSkipStripesCam2 = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.tbxSkipStripesCam3 = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.tbxSkipStripesCam4 = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.btnShowDMDebugPage = new System.Windows.Forms.Button();
            this.trackbarSimulationXOffset = new System.Windows.Forms.TrackBar();
            this.btnClearSimulationXOffset = new System.Windows.Forms.Button();
            this.nqCheckBox_DisableLiveImageLayout = new TubeControls.nqCheckBox();
            this.nqCheckBox_RaiseNewTraversingCameraImageEvent = new TubeControls.nqCheckBox();
            this.nqCheckBox_ShowFullHeightLive = new TubeControls.nqCheckBox();
            this.nqCheckBox_ShowLiveImage = new TubeControls.nqCheckBox();
            this.btnShowWorkflowDebugPage = new System.Windows.Forms.Button();
            this.pnlInspCount.SuspendLayout();
            this.pnlShadowControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackbarSimulationXOffset)).BeginInit();
            this.SuspendLayout();
            // 
            // tbxBestMatch
            // 
            this.tbxBestMatch.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxBestMatch.Location = new System.Drawing.Point(12, 23);
            this.tbxBestMatch.Multiline = true;
            this.tbxBestMatch.Name = "tbxBestMatch";
            this.tbxBestMatch.Size = new System.Drawing.Size(120, 155);
            this.tbxBestMatch.TabIndex = 96;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(47, 13);
            this.label1.TabIndex = 97;
            this.label1.Text = "Line diff:";
            // 
            // tbxRegistration
            // 
            this.tbxRegistration.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxRegistration.Location = new System.Drawing.Point(138, 23);
            this.tbxRegistration.Multiline = true;
            this.tbxRegistration.Name = "tbxRegistration";
            this.tbxRegistration.Size = new System.Drawing.Size(120, 155);
            this.tbxRegistration.TabIndex = 98;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(159, 4);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(66, 13);
            this.label2.TabIndex = 99;
            this.label2.Text = "Registration:";
            // 
            // btnStopStart
            // 
            this.btnStopStart.Location = new System.Drawing.Point(12, 187);
            this.btnStopStart.Name = "btnStopStart";
            this.btnStopStart.Size = new System.Drawing.Size(75, 23);
            this.btnStopStart.TabIndex = 100;
            this.btnStopStart.Text = "Start";
            this.btnStopStart.UseVisualStyleBackColor = true;
            this.btnStopStart.Click += new System.EventHandler(this.btnStopStart_Click);
            // 
            // pnlBlink
            // 
            this.pnlBlink.Location = new System.Drawing.Point(401, 23);
            this.pnlBlink.Name = "pnlBlink";
            this.pnlBlink.Size = new System.Drawing.Size(71, 45);
            this.pnlBlink.TabIndex = 101;
            // 
            // pnlInspCount
            // 
            this.pnlInspCount.Controls.Add(this.lblInspCount);
            this.pnlInspCount.Location = new System.Drawing.Point(401, 78);
            this.pnlInspCount.Name = "pnlInspCount";
            this.pnlInspCount.Size = new System.Drawing.Size(71, 45);
            this.pnlInspCount.TabIndex = 102;
            // 
            // lblInspCount
            // 
            this.lblInspCount.AutoSize = true;
            this.lblInspCount.Location = new System.Drawing.Point(18, 24);
            this.lblInspCount.Name = "lblInspCount";
            this.lblInspCount.Size = new System.Drawing.Size(35, 13);
            this.lblInspCount.TabIndex = 0;
            this.lblInspCount.Text = "label3";
            // 
            // tbxEventTimeSpan
            // 
            this.tbxEventTimeSpan.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxEventTimeSpan.Location = new System.Drawing.Point(264, 23);
            this.tbxEventTimeSpan.Multiline = true;
            this.tbxEventTimeSpan.Name = "tbxEventTimeSpan";
            this.tbxEventTimeSpan.Size = new System.Drawing.Size(120, 155);
            this.tbxEventTimeSpan.TabIndex = 103;
            // 
            // pnlShadowControl
            // 
            this.pnlShadowControl.Controls.Add(this.label3);
            this.pnlShadowControl.Location = new System.Drawing.Point(401, 133);
            this.pnlShadowControl.Name = "pnlShadowControl";
            this.pnlShadowControl.Size = new System.Drawing.Size(71, 45);
            this.pnlShadowControl.TabIndex = 102;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(18, 24);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(35, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "label3";
            // 
            // btnSkipStripes
            // 
            this.btnSkipStripes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSkipStripes.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.btnSkipStripes.Location = new System.Drawing.Point(0, 427);
            this.btnSkipStripes.Name = "btnSkipStripes";
            this.btnSkipStripes.Size = new System.Drawing.Size(202, 34);
            this.btnSkipStripes.TabIndex = 105;
            this.btnSkipStripes.Text = "Skip stripes";
            this.btnSkipStripes.UseVisualStyleBackColor = true;
            this.btnSkipStripes.Click += new System.EventHandler(this.btnSkipStripes_Click);
            // 
            // tbxSkipStripesCam1
            // 
            this.tbxSkipStripesCam1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tbxSkipStripesCam1.Location = new System.Drawing.Point(208, 441);
            this.tbxSkipStripesCam1.Name = "tbxSkipStripesCam1";
            this.tbxSkipStripesCam1.Size = new System.Drawing.Size(56, 20);
            this.tbxSkipStripesCam1.TabIndex = 109;
            this.tbxSkipStripesCam1.Text = "1";
            // 
            // butShowDebugButtons
            // 
            this.butShowDebugButtons.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.butShowDebugButtons.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.butShowDebugButtons.Location = new System.Drawing.Point(124, 340);
            this.butShowDebugButtons.Name = "butShowDebugButtons";
            this.butShowDebugButtons.Size = new System.Drawing.Size(124, 29);
            this.butShowDebugButtons.TabIndex = 105;
            this.butShowDebugButtons.Text = "Show Debug buttons";
            this.butShowDebugButtons.UseVisualStyleBackColor = true;
            this.butShowDebugButtons.Click += new System.EventHandler(this.btnShowDebugButtons_Click);
            // 
            // btnShowTCDebugPage
            // 
            this.btnShowTCDebugPage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnShowTCDebugPage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.btnShowTCDebugPage.Location = new System.Drawing.Point(246, 340);
            this.btnShowTCDebugPage.Name = "btnShowTCDebugPage";
            this.btnShowTCDebugPage.Size = new System.Drawing.Size(122, 29);
            this.btnShowTCDebugPage.TabIndex = 105;
            this.btnShowTCDebugPage.Text = "Show Traverse Debug";
            this.btnShowTCDebugPage.UseVisualStyleBackColor = true;
            this.btnShowTCDebugPage.Click += new System.EventHandler(this.btnShowTCDebugPage_Click);
            // 
            // btnShowRecorderPage
            // 
            this.btnShowRecorderPage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnShowRecorderPage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.btnShowRecorderPage.Location = new System.Drawing.Point(3, 340);
            this.btnShowRecorderPage.Name = "btnShowRecorderPage";
            this.btnShowRecorderPage.Size = new System.Drawing.Size(122, 29);
            this.btnShowRecorderPage.TabIndex = 105;
            this.btnShowRecorderPage.Text = "Show Tube Recorder";
            this.btnShowRecorderPage.UseVisualStyleBackColor = true;
            this.btnShowRecorderPage.Click += new System.EventHandler(this.btnShowRecorderPage_Click);
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(209, 425);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(36, 13);
            this.label4.TabIndex = 111;
            this.label4.Text = "cam 1";
            // 
            // tbxSkipStripesCam2
            // 
            this.tbxSkipStripesCam2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tbxSkipStripesCam2.Location = new System.Drawing.Point(270, 441);
            this.tbxSkipStripesCam2.Name = "tbxSkipStripesCam2";
            this.tbxSkipStripesCam2.Size = new System.Drawing.Size(56, 20);
            this.tbxSkipStripesCam2.TabIndex = 109;
            this.tbxSkipStripesCam2.Text = "1";
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(271, 425);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(36, 13);
            this.label5.TabIndex = 111;
            this.label5.Text = "cam 2";
            // 
            // tbxSkipStripesCam3
            // 
            this.tbxSkipStripesCam3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tbxSkipStripesCam3.Location = new System.Drawing.Point(332, 441);
            this.tbxSkipStripesCam3.Name = "tbxSkipStripesCam3";
            this.tbxSkipStripesCam3.Size = new System.Drawing.Size(56, 20);
            this.tbxSkipStripesCam3.TabIndex = 109;
            this.tbxSkipStripesCam3.Text = "1";
            // 
            // label6
            // 
            this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(333, 425);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(36, 13);
            this.label6.TabIndex = 111;
            this.label6.Text = "cam 3";
            // 
            // tbxSkipStripesCam4
            // 
            this.tbxSkipStripesCam4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tbxSkipStripesCam4.Location = new System.Drawing.Point(394, 441);
            this.tbxSkipStripesCam4.Name = "tbxSkipStripesCam4";
            this.tbxSkipStripesCam4.Size = new System.Drawing.Size(56, 20);
            this.tbxSkipStripesCam4.TabIndex = 109;
            this.tbxSkipStripesCam4.Text = "1";
            // 
            // label7
            // 
            this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(395, 425);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(36, 13);
            this.label7.TabIndex = 111;
            this.label7.Text = "cam 4";
            // 
            // btnShowDMDebugPage
            // 
            this.btnShowDMDebugPage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnShowDMDebugPage.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.btnShowDMDebugPage.Location = new System.Drawing.Point(3, 385);
            this.btnShowDMDebugPage.Name = "btnShowDMDebugPage";
            this.btnShowDMDebugPage.Size = new System.Drawing.Size(181, 29);
            this.btnShowDMDebugPage.TabIndex = 112;
            this.btnShowDMDebugPage.Text = "Show DM debug page";
            this.btnShowDMDebugPage.UseVisualStyleBackColor = true;
            this.btnShowDMDebugPage.Click += new System.EventHandler(this.btnShowDMDebugPage_Click);
            // 
            // trackbarSimulationXOffset
            // 
            this.trackbarSimulationXOffset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.trackbarSimulationXOffset.Location = new System.Drawing.Point(190, 379);
            this.trackbarSimulationXOffset.Maximum = 50;
            this.trackbarSimulationXOffset.Minimum = -50;
            this.trackbarSimulationXOffset.Name = "trackbarSimulationXOffset";
            this.trackbarSimulationXOffset.Size = new System.Drawing.Size(224, 45);
            this.trackbarSimulationXOffset.TabIndex = 113;
            this.trackbarSimulationXOffset.TickFrequency = 10;
            this.trackbarSimulationXOffset.TickStyle = System.Windows.Forms.TickStyle.Both;
            this.trackbarSimulationXOffset.ValueChanged += new System.EventHandler(this.trackbarSimulationXOffset_ValueChanged);
            // 
            // btnClearSimulationXOffset
            // 
            this.btnClearSimulationXOffset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnClearSimulationXOffset.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.btnClearSimulationXOffset.Location = new System.Drawing.Point(420, 385);
            this.btnClearSimulationXOffset.Name = "btnClearSimulationXOffset";
            this.btnClearSimulationXOffset.Size = new System.Drawing.Size(64, 29);
            this.btnClearSimulationXOffset.TabIndex = 112;
            this.btnClearSimulationXOffset.Text = "CE";
            this.btnClearSimulationXOffset.UseVisualStyleBackColor = true;
            this.btnClearSimulationXOffset.Click += new System.EventHandler(this.btnClearSimulationXOffset_Click);
            // 
            // nqCheckBox_DisableLiveImageLayout
            // 
            this.nqCheckBox_DisableLiveImageLayout.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.nqCheckBox_DisableLiveImageLayout.Location = new System.Drawing.Point(212, 294);
            this.nqCheckBox_DisableLiveImageLayout.Name = "nqCheckBox_DisableLiveImageLayout";
            this.nqCheckBox_DisableLiveImageLayout.Size = new System.Drawing.Size(242, 40);
            this.nqCheckBox_DisableLiveImageLayout.TabIndex = 110;
            this.nqCheckBox_DisableLiveImageLayout.Text = "Disable Live Image Layout";
            this.nqCheckBox_DisableLiveImageLayout.UseVisualStyleBackColor = true;
            this.nqCheckBox_DisableLiveImageLayout.CheckedChanged += new System.EventHandler(this.nqCheckBox_DisableLiveImageLayout_CheckedChanged);
            // 
            // nqCheckBox_RaiseNewTraversingCameraImageEvent
            // 
            this.nqCheckBox_RaiseNewTraversingCameraImageEvent.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.nqCheckBox_RaiseNewTraversingCameraImageEvent.Location = new System.Drawing.Point(4, 294);
            this.nqCheckBox_RaiseNewTraversingCameraImageEvent.Name = "nqCheckBox_RaiseNewTraversingCameraImageEvent";
            this.nqCheckBox_RaiseNewTraversingCameraImageEvent.Size = new System.Drawing.Size(208, 40);
            this.nqCheckBox_RaiseNewTraversingCameraImageEvent.TabIndex = 110;
            this.nqCheckBox_RaiseNewTraversingCameraImageEvent.Text = "Raise New Traversing Camera Image Event";
            this.nqCheckBox_RaiseNewTraversingCameraImageEvent.UseVisualStyleBackColor = true;
            this.nqCheckBox_RaiseNewTraversingCameraImageEvent.CheckedChanged += new System.EventHandler(this.nqCheckBox_RaiseNewTraversingCameraImageEvent_CheckedChanged);
            // 
            // nqCheckBox_ShowFullHeightLive
            // 
            this.nqCheckBox_ShowFullHeightLive.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.nqCheckBox_ShowFullHeightLive.Location = new System.Drawing.Point(4, 254);
            this.nqCheckBox_ShowFullHeightLive.Name = "nqCheckBox_ShowFullHeightLive";
            this.nqCheckBox_ShowFullHeightLive.Size = new System.Drawing.Size(208, 40);
            this.nqCheckBox_ShowFullHeightLive.TabIndex = 106;
            this.nqCheckBox_ShowFullHeightLive.Text = "Show Full Height";
            this.nqCheckBox_ShowFullHeightLive.UseVisualStyleBackColor = true;
            this.nqCheckBox_ShowFullHeightLive.CheckedChanged += new System.EventHandler(this.nqCheckBox_ShowFullHeightLive_CheckedChanged);
            // 
            // nqCheckBox_ShowLiveImage
            // 
            this.nqCheckBox_ShowLiveImage.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.nqCheckBox_ShowLiveImage.Location = new System.Drawing.Point(93, 178);
            this.nqCheckBox_ShowLiveImage.Name = "nqCheckBox_ShowLiveImage";
            this.nqCheckBox_ShowLiveImage.Size = new System.Drawing.Size(181, 40);
            this.nqCheckBox_ShowLiveImage.TabIndex = 104;
            this.nqCheckBox_ShowLiveImage.Text = "Show Live Image";
            this.nqCheckBox_ShowLiveImage.UseVisualStyleBackColor = true;
            this.nqCheckBox_ShowLiveImage.CheckedChanged += new System.EventHandler(this.nqCheckBox_ShowLiveImage_CheckedChanged);
            // 
            // btnShowWorkflowDebugPage
            // 
            this.btnShowWorkflowDebugPage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnShowWorkflowDebugPage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.btnShowWorkflowDebugPage.Location = new System.Drawing.Point(367, 340);
            this.btnShowWorkflowDebugPage.Name = "btnShowWorkflowDebugPage";
            this.btnShowWorkflowDebugPage.Size = new System.Drawing.Size(125, 29);
            this.btnShowWorkflowDebugPage.TabIndex = 114;
            this.btnShowWorkflowDebugPage.Text = "Show Workflow Debug";
            this.btnShowWorkflowDebugPage.UseVisualStyleBackColor = true;
            this.btnShowWorkflowDebugPage.Click += new System.EventHandler(this.btnShowWorkflowDebugPage_Click);
            // 
            // nqUCDebug
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnShowWorkflowDebugPage);
            this.Controls.Add(this.trackbarSimulationXOffset);
            this.Controls.Add(this.btnClearSimulationXOffset);
            this.Controls.Add(this.btnShowDMDebugPage);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.nqCheckBox_DisableLiveImageLayout);
            this.Controls.Add(this.nqCheckBox_RaiseNewTraversingCameraImageEvent);
            this.Controls.Add(this.tbxSkipStripesCam4);
            this.Controls.Add(this.tbxSkipStripesCam3);
            this.Controls.Add(this.tbxSkipStripesCam2);
            this.Controls.Add(this.tbxSkipStripesCam1);
            this.Controls.Add(this.nqCheckBox_ShowFullHeightLive);
            this.Controls.Add(this.btnShowRecorderPage);
            this.Controls.Add(this.btnShowTCDebugPage);
            this.Controls.Add(this.butShowDebugButtons);
            this.Controls.Add(this.btnSkipStripes);
            this.Controls.Add(this.nqCheckBox_ShowLiveImage);
            this.Controls.Add(this.tbxEventTimeSpan);
            this.Controls.Add(this.pnlShadowControl);
            this.Controls.Add(this.pnlInspCount);
            this.Controls.Add(this.pnlBlink);
            this.Controls.Add(this.btnStopStart);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tbxRegistration);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tbxBestMatch);
            this.Name = "nqUCDebug";
            this.Size = new System.Drawing.Size(497, 464);
            this.pnlInspCount.ResumeLayout(false);
            this.pnlInspCount.PerformLayout();
            this.pnlShadowControl.ResumeLayout(false);
            this.pnlShadowControl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackbarSimulationXOffset)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public System.Windows.Forms.TextBox tbxBestMatch;
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.TextBox tbxRegistration;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnStopStart;
        private System.Windows.Forms.Panel pnlBlink;
        private System.Windows.Forms.Panel pnlInspCount;
        private System.Windows.Forms.Label lblInspCount;
        public System.Windows.Forms.TextBox tbxEventTimeSpan;
        private System.Windows.Forms.Panel pnlShadowControl;
        private System.Windows.Forms.Label label3;
        private TubeControls.nqCheckBox nqCheckBox_ShowLiveImage;
        private TubeControls.nqCheckBox nqCheckBox_ShowFullHeightLive;
        private System.Windows.Forms.Button btnSkipStripes;
        private System.Windows.Forms.TextBox tbxSkipStripesCam1;
        private TubeControls.nqCheckBox nqCheckBox_RaiseNewTraversingCameraImageEvent;
        private TubeControls.nqCheckBox nqCheckBox_DisableLiveImageLayout;
        private System.Windows.Forms.Button butShowDebugButtons;
        private System.Windows.Forms.Button btnShowTCDebugPage;
        private System.Windows.Forms.Button btnShowRecorderPage;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox tbxSkipStripesCam2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox tbxSkipStripesCam3;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox tbxSkipStripesCam4;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Button btnShowDMDebugPage;
        private System.Windows.Forms.TrackBar trackbarSimulationXOffset;
        private System.Windows.Forms.Button btnClearSimulationXOffset;
        private System.Windows.Forms.Button btnShowWorkflowDebugPage;
    }
}
