namespace TubeForms
{
    partial class nqFITimingDetails
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public nqFITimingDetails()
        {
            InitializeComponent();
        }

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tbxFiDetailsFilterTotalAvg = new System.Windows.Forms.TextBox();
            this.lblFiDetailsFilterTotal = new System.Windows.Forms.Label();
            this.tbxFiDetailsFilterTotalMin = new System.Windows.Forms.TextBox();
            this.tbxFiDetailsFilterTotalMax = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.lblFIAvg = new System.Windows.Forms.Label();
            this.tbxFiDetailsImageBuildObjectsMapAvg = new System.Windows.Forms.TextBox();
            this.tbxFiDetailsImageSortAvg = new System.Windows.Forms.TextBox();
            this.tbxFiDetailsImageProcessBlobsAvg = new System.Windows.Forms.TextBox();
            this.tbxFiDetailsImageCollectObjectsInfoAvg = new System.Windows.Forms.TextBox();
            this.tbxFiDetailsImageResetObjectsInfoAvg = new System.Windows.Forms.TextBox();
            this.tbxFiDetailsFilterPostProcessAvg = new System.Windows.Forms.TextBox();
            this.tbxFiDetailsImageTotalAvg = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.lblFIMax = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblFIMin = new System.Windows.Forms.Label();
            this.lblFiDetailsImageBuildObjectsMap = new System.Windows.Forms.Label();
            this.tbxFiDetailsImageBuildObjectsMapMax = new System.Windows.Forms.TextBox();
            this.lblFiDetailsFilterPostProcess = new System.Windows.Forms.Label();
            this.lblFiDetailsImageTotal = new System.Windows.Forms.Label();
            this.lblFiDetailsImageSort = new System.Windows.Forms.Label();
            this.lblFiDetailsImageProcessBlobs = new System.Windows.Forms.Label();
            this.tbxFiDetailsImageSortMin = new System.Windows.Forms.TextBox();
            this.lblFiDetailsImageCollectObjectsInfo = new System.Windows.Forms.Label();
            this.tbxFiDetailsImageProcessBlobsMin = new System.Windows.Forms.TextBox();
            this.lblFiDetailsImageResetObjectsInfo = new System.Windows.Forms.Label();
            this.tbxFiDetailsImageCollectObjectsInfoMin = new System.Windows.Forms.TextBox();
            this.tbxFiDetailsImageResetObjectsInfoMin = new System.Windows.Forms.TextBox();
            this.tbxFiDetailsImageBuildObjectsMapMin = new System.Windows.Forms.TextBox();
            this.tbxFiDetailsFilterPostProcessMin = new System.Windows.Forms.TextBox();
            this.tbxFiDetailsImageTotalMin = new System.Windows.Forms.TextBox();
            this.tbxFiDetailsFilterPostProcessMax = new System.Windows.Forms.TextBox();
            this.tbxFiDetailsImageSortMax = new System.Windows.Forms.TextBox();
            this.tbxFiDetailsImageProcessBlobsMax = new System.Windows.Forms.TextBox();
            this.tbxFiDetailsImageTotalMax = new System.Windows.Forms.TextBox();
            this.tbxFiDetailsImageCollectObjectsInfoMax = new System.Windows.Forms.TextBox();
            this.tbxFiDetailsImageResetObjectsInfoMax = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.btnHide = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // tbxFiDetailsFilterTotalAvg
            // 
            this.tbxFiDetailsFilterTotalAvg.BackColor = System.Drawing.SystemColors.Control;
            this.tbxFiDetailsFilterTotalAvg.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxFiDetailsFilterTotalAvg.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxFiDetailsFilterTotalAvg.Location = new System.Drawing.Point(211, 47);
            this.tbxFiDetailsFilterTotalAvg.Name = "tbxFiDetailsFilterTotalAvg";
            this.tbxFiDetailsFilterTotalAvg.ReadOnly = true;
            this.tbxFiDetailsFilterTotalAvg.Size = new System.Drawing.Size(67, 26);
            this.tbxFiDetailsFilterTotalAvg.TabIndex = 203;
            this.tbxFiDetailsFilterTotalAvg.Text = "0";
            this.tbxFiDetailsFilterTotalAvg.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblFiDetailsFilterTotal
            // 
            this.lblFiDetailsFilterTotal.AutoSize = true;
            this.lblFiDetailsFilterTotal.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFiDetailsFilterTotal.ForeColor = System.Drawing.Color.Black;
            this.lblFiDetailsFilterTotal.Location = new System.Drawing.Point(6, 52);
            this.lblFiDetailsFilterTotal.Name = "lblFiDetailsFilterTotal";
            this.lblFiDetailsFilterTotal.Size = new System.Drawing.Size(122, 18);
            this.lblFiDetailsFilterTotal.TabIndex = 202;
            this.lblFiDetailsFilterTotal.Text = "Filter Total [µs]";
            // 
            // tbxFiDetailsFilterTotalMin
            // 
            this.tbxFiDetailsFilterTotalMin.BackColor = System.Drawing.SystemColors.Control;
            this.tbxFiDetailsFilterTotalMin.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxFiDetailsFilterTotalMin.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxFiDetailsFilterTotalMin.Location = new System.Drawing.Point(138, 47);
            this.tbxFiDetailsFilterTotalMin.Name = "tbxFiDetailsFilterTotalMin";
            this.tbxFiDetailsFilterTotalMin.ReadOnly = true;
            this.tbxFiDetailsFilterTotalMin.Size = new System.Drawing.Size(67, 26);
            this.tbxFiDetailsFilterTotalMin.TabIndex = 200;
            this.tbxFiDetailsFilterTotalMin.Text = "0";
            this.tbxFiDetailsFilterTotalMin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // tbxFiDetailsFilterTotalMax
            // 
            this.tbxFiDetailsFilterTotalMax.BackColor = System.Drawing.SystemColors.Control;
            this.tbxFiDetailsFilterTotalMax.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxFiDetailsFilterTotalMax.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxFiDetailsFilterTotalMax.Location = new System.Drawing.Point(284, 47);
            this.tbxFiDetailsFilterTotalMax.Name = "tbxFiDetailsFilterTotalMax";
            this.tbxFiDetailsFilterTotalMax.ReadOnly = true;
            this.tbxFiDetailsFilterTotalMax.Size = new System.Drawing.Size(67, 26);
            this.tbxFiDetailsFilterTotalMax.TabIndex = 201;
            this.tbxFiDetailsFilterTotalMax.Text = "0";
            this.tbxFiDetailsFilterTotalMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label8.Location = new System.Drawing.Point(593, 29);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(46, 13);
            this.label8.TabIndex = 199;
            this.label8.Text = "average";
            // 
            // lblFIAvg
            // 
            this.lblFIAvg.AutoSize = true;
            this.lblFIAvg.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFIAvg.Location = new System.Drawing.Point(232, 31);
            this.lblFIAvg.Name = "lblFIAvg";
            this.lblFIAvg.Size = new System.Drawing.Size(46, 13);
            this.lblFIAvg.TabIndex = 198;
            this.lblFIAvg.Text = "average";
            // 
            // tbxFiDetailsImageBuildObjectsMapAvg
            // 
            this.tbxFiDetailsImageBuildObjectsMapAvg.BackColor = System.Drawing.SystemColors.Control;
            this.tbxFiDetailsImageBuildObjectsMapAvg.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxFiDetailsImageBuildObjectsMapAvg.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxFiDetailsImageBuildObjectsMapAvg.Location = new System.Drawing.Point(211, 143);
            this.tbxFiDetailsImageBuildObjectsMapAvg.Name = "tbxFiDetailsImageBuildObjectsMapAvg";
            this.tbxFiDetailsImageBuildObjectsMapAvg.ReadOnly = true;
            this.tbxFiDetailsImageBuildObjectsMapAvg.Size = new System.Drawing.Size(67, 26);
            this.tbxFiDetailsImageBuildObjectsMapAvg.TabIndex = 189;
            this.tbxFiDetailsImageBuildObjectsMapAvg.Text = "0";
            this.tbxFiDetailsImageBuildObjectsMapAvg.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // tbxFiDetailsImageSortAvg
            // 
            this.tbxFiDetailsImageSortAvg.BackColor = System.Drawing.SystemColors.Control;
            this.tbxFiDetailsImageSortAvg.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxFiDetailsImageSortAvg.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxFiDetailsImageSortAvg.Location = new System.Drawing.Point(572, 143);
            this.tbxFiDetailsImageSortAvg.Name = "tbxFiDetailsImageSortAvg";
            this.tbxFiDetailsImageSortAvg.ReadOnly = true;
            this.tbxFiDetailsImageSortAvg.Size = new System.Drawing.Size(67, 26);
            this.tbxFiDetailsImageSortAvg.TabIndex = 190;
            this.tbxFiDetailsImageSortAvg.Text = "0";
            this.tbxFiDetailsImageSortAvg.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // tbxFiDetailsImageProcessBlobsAvg
            // 
            this.tbxFiDetailsImageProcessBlobsAvg.BackColor = System.Drawing.SystemColors.Control;
            this.tbxFiDetailsImageProcessBlobsAvg.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxFiDetailsImageProcessBlobsAvg.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxFiDetailsImageProcessBlobsAvg.Location = new System.Drawing.Point(572, 111);
            this.tbxFiDetailsImageProcessBlobsAvg.Name = "tbxFiDetailsImageProcessBlobsAvg";
            this.tbxFiDetailsImageProcessBlobsAvg.ReadOnly = true;
            this.tbxFiDetailsImageProcessBlobsAvg.Size = new System.Drawing.Size(67, 26);
            this.tbxFiDetailsImageProcessBlobsAvg.TabIndex = 194;
            this.tbxFiDetailsImageProcessBlobsAvg.Text = "0";
            this.tbxFiDetailsImageProcessBlobsAvg.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // tbxFiDetailsImageCollectObjectsInfoAvg
            // 
            this.tbxFiDetailsImageCollectObjectsInfoAvg.BackColor = System.Drawing.SystemColors.Control;
            this.tbxFiDetailsImageCollectObjectsInfoAvg.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxFiDetailsImageCollectObjectsInfoAvg.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxFiDetailsImageCollectObjectsInfoAvg.Location = new System.Drawing.Point(572, 79);
            this.tbxFiDetailsImageCollectObjectsInfoAvg.Name = "tbxFiDetailsImageCollectObjectsInfoAvg";
            this.tbxFiDetailsImageCollectObjectsInfoAvg.ReadOnly = true;
            this.tbxFiDetailsImageCollectObjectsInfoAvg.Size = new System.Drawing.Size(67, 26);
            this.tbxFiDetailsImageCollectObjectsInfoAvg.TabIndex = 193;
            this.tbxFiDetailsImageCollectObjectsInfoAvg.Text = "0";
            this.tbxFiDetailsImageCollectObjectsInfoAvg.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // tbxFiDetailsImageResetObjectsInfoAvg
            // 
            this.tbxFiDetailsImageResetObjectsInfoAvg.BackColor = System.Drawing.SystemColors.Control;
            this.tbxFiDetailsImageResetObjectsInfoAvg.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxFiDetailsImageResetObjectsInfoAvg.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxFiDetailsImageResetObjectsInfoAvg.Location = new System.Drawing.Point(572, 47);
            this.tbxFiDetailsImageResetObjectsInfoAvg.Name = "tbxFiDetailsImageResetObjectsInfoAvg";
            this.tbxFiDetailsImageResetObjectsInfoAvg.ReadOnly = true;
            this.tbxFiDetailsImageResetObjectsInfoAvg.Size = new System.Drawing.Size(67, 26);
            this.tbxFiDetailsImageResetObjectsInfoAvg.TabIndex = 192;
            this.tbxFiDetailsImageResetObjectsInfoAvg.Text = "0";
            this.tbxFiDetailsImageResetObjectsInfoAvg.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // tbxFiDetailsFilterPostProcessAvg
            // 
            this.tbxFiDetailsFilterPostProcessAvg.BackColor = System.Drawing.SystemColors.Control;
            this.tbxFiDetailsFilterPostProcessAvg.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxFiDetailsFilterPostProcessAvg.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxFiDetailsFilterPostProcessAvg.Location = new System.Drawing.Point(211, 79);
            this.tbxFiDetailsFilterPostProcessAvg.Name = "tbxFiDetailsFilterPostProcessAvg";
            this.tbxFiDetailsFilterPostProcessAvg.ReadOnly = true;
            this.tbxFiDetailsFilterPostProcessAvg.Size = new System.Drawing.Size(67, 26);
            this.tbxFiDetailsFilterPostProcessAvg.TabIndex = 197;
            this.tbxFiDetailsFilterPostProcessAvg.Text = "0";
            this.tbxFiDetailsFilterPostProcessAvg.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // tbxFiDetailsImageTotalAvg
            // 
            this.tbxFiDetailsImageTotalAvg.BackColor = System.Drawing.SystemColors.Control;
            this.tbxFiDetailsImageTotalAvg.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxFiDetailsImageTotalAvg.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxFiDetailsImageTotalAvg.Location = new System.Drawing.Point(211, 111);
            this.tbxFiDetailsImageTotalAvg.Name = "tbxFiDetailsImageTotalAvg";
            this.tbxFiDetailsImageTotalAvg.ReadOnly = true;
            this.tbxFiDetailsImageTotalAvg.Size = new System.Drawing.Size(67, 26);
            this.tbxFiDetailsImageTotalAvg.TabIndex = 196;
            this.tbxFiDetailsImageTotalAvg.Text = "0";
            this.tbxFiDetailsImageTotalAvg.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(689, 29);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(26, 13);
            this.label7.TabIndex = 186;
            this.label7.Text = "max";
            // 
            // lblFIMax
            // 
            this.lblFIMax.AutoSize = true;
            this.lblFIMax.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFIMax.Location = new System.Drawing.Point(328, 31);
            this.lblFIMax.Name = "lblFIMax";
            this.lblFIMax.Size = new System.Drawing.Size(26, 13);
            this.lblFIMax.TabIndex = 185;
            this.lblFIMax.Text = "max";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(543, 29);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(23, 13);
            this.label1.TabIndex = 187;
            this.label1.Text = "min";
            // 
            // lblFIMin
            // 
            this.lblFIMin.AutoSize = true;
            this.lblFIMin.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFIMin.Location = new System.Drawing.Point(182, 31);
            this.lblFIMin.Name = "lblFIMin";
            this.lblFIMin.Size = new System.Drawing.Size(23, 13);
            this.lblFIMin.TabIndex = 188;
            this.lblFIMin.Text = "min";
            // 
            // lblFiDetailsImageBuildObjectsMap
            // 
            this.lblFiDetailsImageBuildObjectsMap.AutoSize = true;
            this.lblFiDetailsImageBuildObjectsMap.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFiDetailsImageBuildObjectsMap.ForeColor = System.Drawing.Color.Black;
            this.lblFiDetailsImageBuildObjectsMap.Location = new System.Drawing.Point(6, 148);
            this.lblFiDetailsImageBuildObjectsMap.Name = "lblFiDetailsImageBuildObjectsMap";
            this.lblFiDetailsImageBuildObjectsMap.Size = new System.Drawing.Size(129, 15);
            this.lblFiDetailsImageBuildObjectsMap.TabIndex = 184;
            this.lblFiDetailsImageBuildObjectsMap.Text = "Build Objects Map [µs]";
            // 
            // tbxFiDetailsImageBuildObjectsMapMax
            // 
            this.tbxFiDetailsImageBuildObjectsMapMax.BackColor = System.Drawing.SystemColors.Control;
            this.tbxFiDetailsImageBuildObjectsMapMax.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxFiDetailsImageBuildObjectsMapMax.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxFiDetailsImageBuildObjectsMapMax.Location = new System.Drawing.Point(284, 143);
            this.tbxFiDetailsImageBuildObjectsMapMax.Name = "tbxFiDetailsImageBuildObjectsMapMax";
            this.tbxFiDetailsImageBuildObjectsMapMax.ReadOnly = true;
            this.tbxFiDetailsImageBuildObjectsMapMax.Size = new System.Drawing.Size(67, 26);
            this.tbxFiDetailsImageBuildObjectsMapMax.TabIndex = 183;
            this.tbxFiDetailsImageBuildObjectsMapMax.Text = "0";
            this.tbxFiDetailsImageBuildObjectsMapMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblFiDetailsFilterPostProcess
            // 
            this.lblFiDetailsFilterPostProcess.AutoSize = true;
            this.lblFiDetailsFilterPostProcess.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFiDetailsFilterPostProcess.ForeColor = System.Drawing.Color.Black;
            this.lblFiDetailsFilterPostProcess.Location = new System.Drawing.Point(6, 84);
            this.lblFiDetailsFilterPostProcess.Name = "lblFiDetailsFilterPostProcess";
            this.lblFiDetailsFilterPostProcess.Size = new System.Drawing.Size(126, 15);
            this.lblFiDetailsFilterPostProcess.TabIndex = 175;
            this.lblFiDetailsFilterPostProcess.Text = "Filter Postprocess [µs]";
            // 
            // lblFiDetailsImageTotal
            // 
            this.lblFiDetailsImageTotal.AutoSize = true;
            this.lblFiDetailsImageTotal.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFiDetailsImageTotal.ForeColor = System.Drawing.Color.Black;
            this.lblFiDetailsImageTotal.Location = new System.Drawing.Point(6, 116);
            this.lblFiDetailsImageTotal.Name = "lblFiDetailsImageTotal";
            this.lblFiDetailsImageTotal.Size = new System.Drawing.Size(129, 18);
            this.lblFiDetailsImageTotal.TabIndex = 176;
            this.lblFiDetailsImageTotal.Text = "Image Total [µs]";
            // 
            // lblFiDetailsImageSort
            // 
            this.lblFiDetailsImageSort.AutoSize = true;
            this.lblFiDetailsImageSort.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFiDetailsImageSort.ForeColor = System.Drawing.Color.Black;
            this.lblFiDetailsImageSort.Location = new System.Drawing.Point(366, 148);
            this.lblFiDetailsImageSort.Name = "lblFiDetailsImageSort";
            this.lblFiDetailsImageSort.Size = new System.Drawing.Size(51, 15);
            this.lblFiDetailsImageSort.TabIndex = 181;
            this.lblFiDetailsImageSort.Text = "Sort [µs]";
            // 
            // lblFiDetailsImageProcessBlobs
            // 
            this.lblFiDetailsImageProcessBlobs.AutoSize = true;
            this.lblFiDetailsImageProcessBlobs.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFiDetailsImageProcessBlobs.ForeColor = System.Drawing.Color.Black;
            this.lblFiDetailsImageProcessBlobs.Location = new System.Drawing.Point(366, 116);
            this.lblFiDetailsImageProcessBlobs.Name = "lblFiDetailsImageProcessBlobs";
            this.lblFiDetailsImageProcessBlobs.Size = new System.Drawing.Size(107, 15);
            this.lblFiDetailsImageProcessBlobs.TabIndex = 182;
            this.lblFiDetailsImageProcessBlobs.Text = "Process Blobs [µs]";
            // 
            // tbxFiDetailsImageSortMin
            // 
            this.tbxFiDetailsImageSortMin.BackColor = System.Drawing.SystemColors.Control;
            this.tbxFiDetailsImageSortMin.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxFiDetailsImageSortMin.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxFiDetailsImageSortMin.Location = new System.Drawing.Point(499, 143);
            this.tbxFiDetailsImageSortMin.Name = "tbxFiDetailsImageSortMin";
            this.tbxFiDetailsImageSortMin.ReadOnly = true;
            this.tbxFiDetailsImageSortMin.Size = new System.Drawing.Size(67, 26);
            this.tbxFiDetailsImageSortMin.TabIndex = 160;
            this.tbxFiDetailsImageSortMin.Text = "0";
            this.tbxFiDetailsImageSortMin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblFiDetailsImageCollectObjectsInfo
            // 
            this.lblFiDetailsImageCollectObjectsInfo.AutoSize = true;
            this.lblFiDetailsImageCollectObjectsInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFiDetailsImageCollectObjectsInfo.ForeColor = System.Drawing.Color.Black;
            this.lblFiDetailsImageCollectObjectsInfo.Location = new System.Drawing.Point(366, 84);
            this.lblFiDetailsImageCollectObjectsInfo.Name = "lblFiDetailsImageCollectObjectsInfo";
            this.lblFiDetailsImageCollectObjectsInfo.Size = new System.Drawing.Size(133, 15);
            this.lblFiDetailsImageCollectObjectsInfo.TabIndex = 179;
            this.lblFiDetailsImageCollectObjectsInfo.Text = "Collect Objects Info [µs]";
            // 
            // tbxFiDetailsImageProcessBlobsMin
            // 
            this.tbxFiDetailsImageProcessBlobsMin.BackColor = System.Drawing.SystemColors.Control;
            this.tbxFiDetailsImageProcessBlobsMin.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxFiDetailsImageProcessBlobsMin.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxFiDetailsImageProcessBlobsMin.Location = new System.Drawing.Point(499, 111);
            this.tbxFiDetailsImageProcessBlobsMin.Name = "tbxFiDetailsImageProcessBlobsMin";
            this.tbxFiDetailsImageProcessBlobsMin.ReadOnly = true;
            this.tbxFiDetailsImageProcessBlobsMin.Size = new System.Drawing.Size(67, 26);
            this.tbxFiDetailsImageProcessBlobsMin.TabIndex = 161;
            this.tbxFiDetailsImageProcessBlobsMin.Text = "0";
            this.tbxFiDetailsImageProcessBlobsMin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblFiDetailsImageResetObjectsInfo
            // 
            this.lblFiDetailsImageResetObjectsInfo.AutoSize = true;
            this.lblFiDetailsImageResetObjectsInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFiDetailsImageResetObjectsInfo.ForeColor = System.Drawing.Color.Black;
            this.lblFiDetailsImageResetObjectsInfo.Location = new System.Drawing.Point(366, 52);
            this.lblFiDetailsImageResetObjectsInfo.Name = "lblFiDetailsImageResetObjectsInfo";
            this.lblFiDetailsImageResetObjectsInfo.Size = new System.Drawing.Size(128, 15);
            this.lblFiDetailsImageResetObjectsInfo.TabIndex = 178;
            this.lblFiDetailsImageResetObjectsInfo.Text = "Reset Objects Info [µs]";
            // 
            // tbxFiDetailsImageCollectObjectsInfoMin
            // 
            this.tbxFiDetailsImageCollectObjectsInfoMin.BackColor = System.Drawing.SystemColors.Control;
            this.tbxFiDetailsImageCollectObjectsInfoMin.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxFiDetailsImageCollectObjectsInfoMin.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxFiDetailsImageCollectObjectsInfoMin.Location = new System.Drawing.Point(499, 79);
            this.tbxFiDetailsImageCollectObjectsInfoMin.Name = "tbxFiDetailsImageCollectObjectsInfoMin";
            this.tbxFiDetailsImageCollectObjectsInfoMin.ReadOnly = true;
            this.tbxFiDetailsImageCollectObjectsInfoMin.Size = new System.Drawing.Size(67, 26);
            this.tbxFiDetailsImageCollectObjectsInfoMin.TabIndex = 162;
            this.tbxFiDetailsImageCollectObjectsInfoMin.Text = "0";
            this.tbxFiDetailsImageCollectObjectsInfoMin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // tbxFiDetailsImageResetObjectsInfoMin
            // 
            this.tbxFiDetailsImageResetObjectsInfoMin.BackColor = System.Drawing.SystemColors.Control;
            this.tbxFiDetailsImageResetObjectsInfoMin.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxFiDetailsImageResetObjectsInfoMin.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxFiDetailsImageResetObjectsInfoMin.Location = new System.Drawing.Point(499, 47);
            this.tbxFiDetailsImageResetObjectsInfoMin.Name = "tbxFiDetailsImageResetObjectsInfoMin";
            this.tbxFiDetailsImageResetObjectsInfoMin.ReadOnly = true;
            this.tbxFiDetailsImageResetObjectsInfoMin.Size = new System.Drawing.Size(67, 26);
            this.tbxFiDetailsImageResetObjectsInfoMin.TabIndex = 164;
            this.tbxFiDetailsImageResetObjectsInfoMin.Text = "0";
            this.tbxFiDetailsImageResetObjectsInfoMin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // tbxFiDetailsImageBuildObjectsMapMin
            // 
            this.tbxFiDetailsImageBuildObjectsMapMin.BackColor = System.Drawing.SystemColors.Control;
            this.tbxFiDetailsImageBuildObjectsMapMin.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxFiDetailsImageBuildObjectsMapMin.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxFiDetailsImageBuildObjectsMapMin.Location = new System.Drawing.Point(138, 143);
            this.tbxFiDetailsImageBuildObjectsMapMin.Name = "tbxFiDetailsImageBuildObjectsMapMin";
            this.tbxFiDetailsImageBuildObjectsMapMin.ReadOnly = true;
            this.tbxFiDetailsImageBuildObjectsMapMin.Size = new System.Drawing.Size(67, 26);
            this.tbxFiDetailsImageBuildObjectsMapMin.TabIndex = 158;
            this.tbxFiDetailsImageBuildObjectsMapMin.Text = "0";
            this.tbxFiDetailsImageBuildObjectsMapMin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // tbxFiDetailsFilterPostProcessMin
            // 
            this.tbxFiDetailsFilterPostProcessMin.BackColor = System.Drawing.SystemColors.Control;
            this.tbxFiDetailsFilterPostProcessMin.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxFiDetailsFilterPostProcessMin.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxFiDetailsFilterPostProcessMin.Location = new System.Drawing.Point(138, 79);
            this.tbxFiDetailsFilterPostProcessMin.Name = "tbxFiDetailsFilterPostProcessMin";
            this.tbxFiDetailsFilterPostProcessMin.ReadOnly = true;
            this.tbxFiDetailsFilterPostProcessMin.Size = new System.Drawing.Size(67, 26);
            this.tbxFiDetailsFilterPostProcessMin.TabIndex = 166;
            this.tbxFiDetailsFilterPostProcessMin.Text = "0";
            this.tbxFiDetailsFilterPostProcessMin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // tbxFiDetailsImageTotalMin
            // 
            this.tbxFiDetailsImageTotalMin.BackColor = System.Drawing.SystemColors.Control;
            this.tbxFiDetailsImageTotalMin.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxFiDetailsImageTotalMin.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxFiDetailsImageTotalMin.Location = new System.Drawing.Point(138, 111);
            this.tbxFiDetailsImageTotalMin.Name = "tbxFiDetailsImageTotalMin";
            this.tbxFiDetailsImageTotalMin.ReadOnly = true;
            this.tbxFiDetailsImageTotalMin.Size = new System.Drawing.Size(67, 26);
            this.tbxFiDetailsImageTotalMin.TabIndex = 165;
            this.tbxFiDetailsImageTotalMin.Text = "0";
            this.tbxFiDetailsImageTotalMin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // tbxFiDetailsFilterPostProcessMax
            // 
            this.tbxFiDetailsFilterPostProcessMax.BackColor = System.Drawing.SystemColors.Control;
            this.tbxFiDetailsFilterPostProcessMax.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxFiDetailsFilterPostProcessMax.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxFiDetailsFilterPostProcessMax.Location = new System.Drawing.Point(284, 79);
            this.tbxFiDetailsFilterPostProcessMax.Name = "tbxFiDetailsFilterPostProcessMax";
            this.tbxFiDetailsFilterPostProcessMax.ReadOnly = true;
            this.tbxFiDetailsFilterPostProcessMax.Size = new System.Drawing.Size(67, 26);
            this.tbxFiDetailsFilterPostProcessMax.TabIndex = 168;
            this.tbxFiDetailsFilterPostProcessMax.Text = "0";
            this.tbxFiDetailsFilterPostProcessMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // tbxFiDetailsImageSortMax
            // 
            this.tbxFiDetailsImageSortMax.BackColor = System.Drawing.SystemColors.Control;
            this.tbxFiDetailsImageSortMax.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxFiDetailsImageSortMax.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxFiDetailsImageSortMax.Location = new System.Drawing.Point(645, 143);
            this.tbxFiDetailsImageSortMax.Name = "tbxFiDetailsImageSortMax";
            this.tbxFiDetailsImageSortMax.ReadOnly = true;
            this.tbxFiDetailsImageSortMax.Size = new System.Drawing.Size(67, 26);
            this.tbxFiDetailsImageSortMax.TabIndex = 171;
            this.tbxFiDetailsImageSortMax.Text = "0";
            this.tbxFiDetailsImageSortMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // tbxFiDetailsImageProcessBlobsMax
            // 
            this.tbxFiDetailsImageProcessBlobsMax.BackColor = System.Drawing.SystemColors.Control;
            this.tbxFiDetailsImageProcessBlobsMax.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxFiDetailsImageProcessBlobsMax.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxFiDetailsImageProcessBlobsMax.Location = new System.Drawing.Point(645, 111);
            this.tbxFiDetailsImageProcessBlobsMax.Name = "tbxFiDetailsImageProcessBlobsMax";
            this.tbxFiDetailsImageProcessBlobsMax.ReadOnly = true;
            this.tbxFiDetailsImageProcessBlobsMax.Size = new System.Drawing.Size(67, 26);
            this.tbxFiDetailsImageProcessBlobsMax.TabIndex = 172;
            this.tbxFiDetailsImageProcessBlobsMax.Text = "0";
            this.tbxFiDetailsImageProcessBlobsMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // tbxFiDetailsImageTotalMax
            // 
            this.tbxFiDetailsImageTotalMax.BackColor = System.Drawing.SystemColors.Control;
            this.tbxFiDetailsImageTotalMax.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxFiDetailsImageTotalMax.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxFiDetailsImageTotalMax.Location = new System.Drawing.Point(284, 111);
            this.tbxFiDetailsImageTotalMax.Name = "tbxFiDetailsImageTotalMax";
            this.tbxFiDetailsImageTotalMax.ReadOnly = true;
            this.tbxFiDetailsImageTotalMax.Size = new System.Drawing.Size(67, 26);
            this.tbxFiDetailsImageTotalMax.TabIndex = 167;
            this.tbxFiDetailsImageTotalMax.Text = "0";
            this.tbxFiDetailsImageTotalMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // tbxFiDetailsImageCollectObjectsInfoMax
            // 
            this.tbxFiDetailsImageCollectObjectsInfoMax.BackColor = System.Drawing.SystemColors.Control;
            this.tbxFiDetailsImageCollectObjectsInfoMax.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxFiDetailsImageCollectObjectsInfoMax.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxFiDetailsImageCollectObjectsInfoMax.Location = new System.Drawing.Point(645, 79);
            this.tbxFiDetailsImageCollectObjectsInfoMax.Name = "tbxFiDetailsImageCollectObjectsInfoMax";
            this.tbxFiDetailsImageCollectObjectsInfoMax.ReadOnly = true;
            this.tbxFiDetailsImageCollectObjectsInfoMax.Size = new System.Drawing.Size(67, 26);
            this.tbxFiDetailsImageCollectObjectsInfoMax.TabIndex = 173;
            this.tbxFiDetailsImageCollectObjectsInfoMax.Text = "0";
            this.tbxFiDetailsImageCollectObjectsInfoMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // tbxFiDetailsImageResetObjectsInfoMax
            // 
            this.tbxFiDetailsImageResetObjectsInfoMax.BackColor = System.Drawing.SystemColors.Control;
            this.tbxFiDetailsImageResetObjectsInfoMax.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxFiDetailsImageResetObjectsInfoMax.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxFiDetailsImageResetObjectsInfoMax.Location = new System.Drawing.Point(645, 47);
            this.tbxFiDetailsImageResetObjectsInfoMax.Name = "tbxFiDetailsImageResetObjectsInfoMax";
            this.tbxFiDetailsImageResetObjectsInfoMax.ReadOnly = true;
            this.tbxFiDetailsImageResetObjectsInfoMax.Size = new System.Drawing.Size(67, 26);
            this.tbxFiDetailsImageResetObjectsInfoMax.TabIndex = 174;
            this.tbxFiDetailsImageResetObjectsInfoMax.Text = "0";
            this.tbxFiDetailsImageResetObjectsInfoMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.label10.Location = new System.Drawing.Point(9, 17);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(161, 20);
            this.label10.TabIndex = 204;
            this.label10.Text = "FI Detailed Indicators";
            // 
            // btnHide
            // 
            this.btnHide.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.btnHide.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnHide.Location = new System.Drawing.Point(572, 176);
            this.btnHide.Name = "btnHide";
            this.btnHide.Size = new System.Drawing.Size(140, 41);
            this.btnHide.TabIndex = 205;
            this.btnHide.Text = "CLOSE";
            this.btnHide.UseVisualStyleBackColor = true;
            this.btnHide.Click += new System.EventHandler(this.btnHide_Click);
            // 
            // nqFITimingDetails
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.btnHide);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.tbxFiDetailsFilterTotalAvg);
            this.Controls.Add(this.lblFiDetailsFilterTotal);
            this.Controls.Add(this.tbxFiDetailsFilterTotalMin);
            this.Controls.Add(this.tbxFiDetailsFilterTotalMax);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.lblFIAvg);
            this.Controls.Add(this.tbxFiDetailsImageBuildObjectsMapAvg);
            this.Controls.Add(this.tbxFiDetailsImageSortAvg);
            this.Controls.Add(this.tbxFiDetailsImageProcessBlobsAvg);
            this.Controls.Add(this.tbxFiDetailsImageCollectObjectsInfoAvg);
            this.Controls.Add(this.tbxFiDetailsImageResetObjectsInfoAvg);
            this.Controls.Add(this.tbxFiDetailsFilterPostProcessAvg);
            this.Controls.Add(this.tbxFiDetailsImageTotalAvg);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.lblFIMax);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblFIMin);
            this.Controls.Add(this.lblFiDetailsImageBuildObjectsMap);
            this.Controls.Add(this.tbxFiDetailsImageBuildObjectsMapMax);
            this.Controls.Add(this.lblFiDetailsFilterPostProcess);
            this.Controls.Add(this.lblFiDetailsImageTotal);
            this.Controls.Add(this.lblFiDetailsImageSort);
            this.Controls.Add(this.lblFiDetailsImageProcessBlobs);
            this.Controls.Add(this.tbxFiDetailsImageSortMin);
            this.Controls.Add(this.lblFiDetailsImageCollectObjectsInfo);
            this.Controls.Add(this.tbxFiDetailsImageProcessBlobsMin);
            this.Controls.Add(this.lblFiDetailsImageResetObjectsInfo);
            this.Controls.Add(this.tbxFiDetailsImageCollectObjectsInfoMin);
            this.Controls.Add(this.tbxFiDetailsImageResetObjectsInfoMin);
            this.Controls.Add(this.tbxFiDetailsImageBuildObjectsMapMin);
            this.Controls.Add(this.tbxFiDetailsFilterPostProcessMin);
            this.Controls.Add(this.tbxFiDetailsImageTotalMin);
            this.Controls.Add(this.tbxFiDetailsFilterPostProcessMax);
            this.Controls.Add(this.tbxFiDetailsImageSortMax);
            this.Controls.Add(this.tbxFiDetailsImageProcessBlobsMax);
            this.Controls.Add(this.tbxFiDetailsImageTotalMax);
            this.Controls.Add(this.tbxFiDetailsImageCollectObjectsInfoMax);
            this.Controls.Add(this.tbxFiDetailsImageResetObjectsInfoMax);
            this.Name = "nqFITimingDetails";
            this.Size = new System.Drawing.Size(727, 220);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public System.Windows.Forms.TextBox tbxFiDetailsFilterTotalAvg;
        internal System.Windows.Forms.Label lblFiDetailsFilterTotal;
        public System.Windows.Forms.TextBox tbxFiDetailsFilterTotalMin;
        public System.Windows.Forms.TextBox tbxFiDetailsFilterTotalMax;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label lblFIAvg;
        public System.Windows.Forms.TextBox tbxFiDetailsImageBuildObjectsMapAvg;
        public System.Windows.Forms.TextBox tbxFiDetailsImageSortAvg;
        public System.Windows.Forms.TextBox tbxFiDetailsImageProcessBlobsAvg;
        public System.Windows.Forms.TextBox tbxFiDetailsImageCollectObjectsInfoAvg;
        public System.Windows.Forms.TextBox tbxFiDetailsImageResetObjectsInfoAvg;
        public System.Windows.Forms.TextBox tbxFiDetailsFilterPostProcessAvg;
        public System.Windows.Forms.TextBox tbxFiDetailsImageTotalAvg;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label lblFIMax;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblFIMin;
        internal System.Windows.Forms.Label lblFiDetailsImageBuildObjectsMap;
        public System.Windows.Forms.TextBox tbxFiDetailsImageBuildObjectsMapMax;
        internal System.Windows.Forms.Label lblFiDetailsFilterPostProcess;
        internal System.Windows.Forms.Label lblFiDetailsImageTotal;
        internal System.Windows.Forms.Label lblFiDetailsImageSort;
        internal System.Windows.Forms.Label lblFiDetailsImageProcessBlobs;
        public System.Windows.Forms.TextBox tbxFiDetailsImageSortMin;
        internal System.Windows.Forms.Label lblFiDetailsImageCollectObjectsInfo;
        public System.Windows.Forms.TextBox tbxFiDetailsImageProcessBlobsMin;
        internal System.Windows.Forms.Label lblFiDetailsImageResetObjectsInfo;
        public System.Windows.Forms.TextBox tbxFiDetailsImageCollectObjectsInfoMin;
        public System.Windows.Forms.TextBox tbxFiDetailsImageResetObjectsInfoMin;
        public System.Windows.Forms.TextBox tbxFiDetailsImageBuildObjectsMapMin;
        public System.Windows.Forms.TextBox tbxFiDetailsFilterPostProcessMin;
        public System.Windows.Forms.TextBox tbxFiDetailsImageTotalMin;
        public System.Windows.Forms.TextBox tbxFiDetailsFilterPostProcessMax;
        public System.Windows.Forms.TextBox tbxFiDetailsImageSortMax;
        public System.Windows.Forms.TextBox tbxFiDetailsImageProcessBlobsMax;
        public System.Windows.Forms.TextBox tbxFiDetailsImageTotalMax;
        public System.Windows.Forms.TextBox tbxFiDetailsImageCollectObjectsInfoMax;
        public System.Windows.Forms.TextBox tbxFiDetailsImageResetObjectsInfoMax;
        internal System.Windows.Forms.Label label10;
        private System.Windows.Forms.Button btnHide;
    }
}
