/*
 * Shows a cropped strip of the master camera image around four sync LEDs, with a cross marker
 * placed over each LED's configured coordinate. On load the form subscribes to stripe events and
 * works out the crop window from the outer LED X positions. Incoming stripes are shown at most
 * once every 250 ms. Each shown stripe is moved to the UI thread, copied row by row from the
 * unmanaged buffer into a 32bpp bitmap, optionally mirrored, and redrawn. The crosses are placed
 * again only when the bitmap is recreated, and closing sets a flag and unsubscribes so that late
 * stripes are ignored.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using ImagingCore;
using Brilato.Core;
using Native;
using JalbeNix.ServiceRegistry;
using TubeContracts.Configuration;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration.EagleView;

namespace TubeForms
{
    public class nqLedStartupCalibrationWindow : Form
    {
        /// <summary>
        /// Set once a close is accepted; both stripe handlers check it and return, so stripes that
        /// arrive during teardown are dropped.
        /// </summary>
        private bool _closing = false;
        /// <summary>
        /// Settings are looked up once, when the form is constructed; an `as` cast yields null if
        /// the stored object lacks the interface, and the first member access would then throw.
        /// </summary>
        private TubeContracts.Configuration.IWebViewingSettings m_WebViewingSetting = ServiceExtensions.Settings[SettingsType.WebViewingSetting] as IWebViewingSettings;
        private Brilato.Core.SystemSettings.HardwareSettings m_HardwareSettings = ServiceExtensions.Settings[SettingsType.HardwareSettings] as Brilato.Core.SystemSettings.HardwareSettings;
        private IStripeCameraSettings m_StripeCameraSettings = ServiceExtensions.Settings[SettingsType.StripeCameraSettings] as IStripeCameraSettings;
        private IScanModeInspectionSetting m_ScanModeInspectionSettings = ServiceExtensions.Settings[SettingsType.ScanModeInspectionSetting] as IScanModeInspectionSetting;
        private System.ComponentModel.IContainer components;
        private Panel panel1;
        private TubeControls.nqSimplePictureBox pictureBox_TraversingCameraSearchSyncLeds;
        /// <summary>
        /// These zoom factors start at 2 and are overwritten by SetupCrosses from the real control
        /// and bitmap sizes.
        /// </summary>
        private double pictureBox_TraversingCameraSearchSyncLeds_ZoomX = (double) 2;
        private double pictureBox_TraversingCameraSearchSyncLeds_ZoomY = (double) 2;
        private double pictureBox_TraversingCameraSearchSyncLeds_Zoom = (double) 2;
        /// <summary>
        /// Margin in pixels added outside the two outer LEDs when the crop window is computed.
        /// </summary>
        private int bitmapPadding = 10;
        private TubeControls.nqCrossBox nqCrossBox3;
        private TubeControls.nqCrossBox nqCrossBox2;
        private TubeControls.nqCrossBox nqCrossBox1;
        private TubeControls.nqCrossBox nqCrossBox0;
        private Bitmap masterCameraStripeBitmap = null;
        private Rectangle masterCameraStripeBitmapRectangle;
        private ulong masterCameraStripeBitmapDataLength;
        /// <summary>
        /// With the last display time starting at MinValue, the first stripe always passes the
        /// throttle.
        /// </summary>
        private static readonly System.TimeSpan masterCameraStripeBitmapMinDisplayTime = new TimeSpan(0, 0, 0, 0, 250);
        private DateTime masterCameraStripeBitmapLastDisplayTimeUtc = DateTime.MinValue;
        /// <summary>
        /// Horizontal gap between the picture box edge and the zoomed image, used to shift the
        /// crosses.
        /// </summary>
        private double pictureBox_Filler_X = 0;
        /// <summary>
        /// bitmapStartX is the source column the copy starts from, mirrored if needed;
        /// bitmapStartX_Led keeps the unmirrored value in LED coordinates for placing crosses.
        /// </summary>
        private int bitmapStartX = 0;
        private int bitmapStartX_Led = 0;
        private int bitmapWidth = 0;

        public nqLedStartupCalibrationWindow()
        {
            InitializeComponent();

            pictureBox_TraversingCameraSearchSyncLeds.SendToBack();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Both handlers must be removed in OnClosing, because these long-lived publishers
            // would otherwise keep calling into, and referencing, a closed form.
            SystemProvider.Instance.TraversingCamera.NewLedCode += SystemProvider_TraversingCamera_NewLedCode;
            tsProductionData.Instance.NewMasterCameraStripeOnEagleViewEvent += Production_NewMasterCameraStripeEvent;
            // Runs before any stripe is drawn, because ShowNewMasterCameraStripe sizes the bitmap
            // from bitmapWidth and copies from bitmapStartX.
            SetupBitmapAOI();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!e.Cancel)
            {
                _closing = true;
                SystemProvider.Instance.TraversingCamera.NewLedCode -= SystemProvider_TraversingCamera_NewLedCode;
                tsProductionData.Instance.NewMasterCameraStripeOnEagleViewEvent -= Production_NewMasterCameraStripeEvent;
            }
        }

        /// <summary>
        /// Uses LedX[0] and LedX[3] as the outer LEDs, in either order. Example: LedX[0]=500,
        /// LedX[3]=640 gives start 490 and width 640-490+10=160. Without coordinate settings the
        /// width stays 100 and the start keeps its current value.
        /// </summary>
        private void SetupBitmapAOI()
        {
            bitmapWidth = 100;
            ISyncLeds s = ServiceExtensions.Settings[SettingsType.SyncLedCoordinates] as ISyncLeds;
            if (s != null)
            {
                int[] im = s.LedX;
                if (im[0] < im[3])
                {
                    bitmapStartX = im[0] - bitmapPadding;
                    // Width is computed after this clamp, so a clamped start widens the window to
                    // still reach the far LED plus padding.
                    if (bitmapStartX < 0)
                    {
                        bitmapStartX = 0;
                    }

                    bitmapWidth = im[3] - bitmapStartX + bitmapPadding;
                    // Shifts the window left and keeps its width, so that it ends at the sensor's
                    // right edge.
                    if (bitmapStartX + bitmapWidth > m_StripeCameraSettings.StripeCameraSensorWidthPX)
                    {
                        bitmapStartX = m_StripeCameraSettings.StripeCameraSensorWidthPX - bitmapWidth;
                    }
                }
                else
                {
                    bitmapStartX = im[3] - bitmapPadding;
                    if (bitmapStartX < 0)
                    {
                        bitmapStartX = 0;
                    }

                    bitmapWidth = im[0] - bitmapStartX + bitmapPadding;
                    if (bitmapStartX + bitmapWidth > m_StripeCameraSettings.StripeCameraSensorWidthPX)
                    {
                        bitmapStartX = m_StripeCameraSettings.StripeCameraSensorWidthPX - bitmapWidth;
                    }
                }

                bitmapStartX_Led = bitmapStartX;
                if (m_WebViewingSetting.MirrorLeftRight)
                {
                    // Mirrors the window's start across the sensor. Example: sensor width 2048,
                    // start 490, width 160 gives 2048-650=1398.
                    bitmapStartX = m_StripeCameraSettings.StripeCameraSensorWidthPX - (bitmapStartX + bitmapWidth);
                }
            }
        }

        private void SetupCrosses()
        {
            // Uses the smaller of the two ratios, as Zoom size mode does. Example: a box of
            // 800x400 and a bitmap of 160x100 give zoomX 5 and zoomY 4, so zoom 4. The image is
            // then 640 wide, and the filler is (800-640)/2=80. Needs masterCameraStripeBitmap to
            // exist, and is only called right after it is created.
            pictureBox_TraversingCameraSearchSyncLeds_ZoomX = ((double)pictureBox_TraversingCameraSearchSyncLeds.Width /
                                       (double)masterCameraStripeBitmap.Width);
            pictureBox_TraversingCameraSearchSyncLeds_ZoomY = ((double)pictureBox_TraversingCameraSearchSyncLeds.Height /
                                        (double)masterCameraStripeBitmap.Height);
            pictureBox_TraversingCameraSearchSyncLeds_Zoom =
                Math.Min(pictureBox_TraversingCameraSearchSyncLeds_ZoomY, pictureBox_TraversingCameraSearchSyncLeds_ZoomX);
            double pictureBox_Modified_Width = masterCameraStripeBitmap.Width * pictureBox_TraversingCameraSearchSyncLeds_Zoom;
            pictureBox_Filler_X = Math.Abs((double) pictureBox_TraversingCameraSearchSyncLeds.Width - pictureBox_Modified_Width) / 2;
            ISyncLeds s = ServiceExtensions.Settings[SettingsType.SyncLedCoordinates] as ISyncLeds;
            SetupCross(nqCrossBox0, s.LedX[0], s.LedY[0]);
            SetupCross(nqCrossBox1, s.LedX[1], s.LedY[1]);
            SetupCross(nqCrossBox2, s.LedX[2], s.LedY[2]);
            SetupCross(nqCrossBox3, s.LedX[3], s.LedY[3]);
        }
        private void SetupCross(TubeControls.nqCrossBox crossBox, int middleX, int middleY)
        {
            // LED column relative to the crop, scaled, centred on the cross, then shifted by the
            // filler. Example: LedX=500, crop start 490, zoom 4, cross width 20 gives
            // 40-10+80=110.
            double x = (((middleX - bitmapStartX_Led) * pictureBox_TraversingCameraSearchSyncLeds_Zoom)) - (crossBox.Width / 2.0) + pictureBox_Filler_X;
            // Adds half the stripe height, so LedY is treated as an offset from the stripe's
            // vertical middle. Example: LedY=0, 100 lines, zoom 4, cross height 20 gives
            // 200-10=190.
            double y = (((middleY + (m_ScanModeInspectionSettings.CameraStripeHeight_lines / 2.0)) * pictureBox_TraversingCameraSearchSyncLeds_Zoom) - (crossBox.Height / 2.0));
            crossBox.Location = new System.Drawing.Point((int)Math.Round(x), (int)Math.Round(y));
        }

        /// <param name="newMasterCameraStripe">an unmanaged pointer to a buffer containing the new MasterCameraStripe</param>
        private void Production_NewMasterCameraStripeEvent(IntPtr newMasterCameraStripe)
        {
            if (IsHandleCreated == false)
            {
                return;
            }

            else if (_closing == true)
            {
                return;
            }

            else
            {
                var currentTimeUtc = DateTime.UtcNow;

                // The timestamp changes only when a stripe is shown. Example: stripes at 0, 100,
                // 200 and 300 ms are shown at 0 and 300 ms. Since Invoke blocks, the time is
                // recorded after the redraw finishes.
                if ((currentTimeUtc - masterCameraStripeBitmapLastDisplayTimeUtc) >= masterCameraStripeBitmapMinDisplayTime)
                {
                    ShowNewMasterCameraStripe(newMasterCameraStripe);
                    masterCameraStripeBitmapLastDisplayTimeUtc = currentTimeUtc;
                }
            }
        }

        /// <param name="newMasterCameraStripe">an unmanaged pointer to a buffer containing the new MasterCameraStripe</param>
        unsafe private void ShowNewMasterCameraStripe(IntPtr newMasterCameraStripe)
        {
            if (IsHandleCreated == false)
            {
                return;
            }

            else if (_closing == true)
            {
                return;
            }

            else if (this.InvokeRequired == true)
            {
                // Invoke waits for the UI thread to run the recursive call. Any exception from it
                // is discarded, so the caller's thread never sees one.
                try
                {
                    this.Invoke(new Action
                        (
                            () =>
                            {
                                ShowNewMasterCameraStripe(newMasterCameraStripe);
                                return;
                            }
                        )
                    );
                }

                catch
                { }
            }

            else
            {
                // The source rows are read as the full sensor width at 4 bytes per pixel, not just
                // the cropped width.
                int bitmapStride = m_StripeCameraSettings.StripeCameraSensorWidthPX * 4;

                // A new bitmap is made only when the crop width or stripe height changes, and the
                // crosses are placed again only then.
                if (((masterCameraStripeBitmap == null) || (masterCameraStripeBitmap.Width != bitmapWidth)) || (masterCameraStripeBitmap.Height != (m_ScanModeInspectionSettings.CameraStripeHeight_lines)))
                {
                    masterCameraStripeBitmap = new Bitmap(bitmapWidth, (m_ScanModeInspectionSettings.CameraStripeHeight_lines), PixelFormat.Format32bppRgb);
                    masterCameraStripeBitmapRectangle = new Rectangle(0, 0, bitmapWidth, (m_ScanModeInspectionSettings.CameraStripeHeight_lines));
                    masterCameraStripeBitmapDataLength = (ulong)(bitmapStride * (m_ScanModeInspectionSettings.CameraStripeHeight_lines));
                    pictureBox_TraversingCameraSearchSyncLeds.Image = masterCameraStripeBitmap;
                    SetupCrosses();
                }

                else if (pictureBox_TraversingCameraSearchSyncLeds.Image == null)
                {
                    pictureBox_TraversingCameraSearchSyncLeds.Image = masterCameraStripeBitmap;
                }

                // Destination rows advance by the locked Stride, while source rows advance by the
                // full sensor stride.
                BitmapData masterCameraStripeBitmapData = masterCameraStripeBitmap.LockBits(masterCameraStripeBitmapRectangle, ImageLockMode.WriteOnly, masterCameraStripeBitmap.PixelFormat);
                // Skips bitmapStartX pixels into each source row, which is the mirrored start if
                // mirroring is on.
                byte* masterCameraEagleViewPtr = ((byte*)(newMasterCameraStripe.ToPointer())) + (bitmapStartX * 4);
                byte* scan0_Ptr = (byte*)(void*)masterCameraStripeBitmapData.Scan0;

                for (int i = 0; i < (m_ScanModeInspectionSettings.CameraStripeHeight_lines); i++)
                {
                    // Copies only the cropped bitmapWidth pixels of each row.
                    Memory.memcpy(scan0_Ptr, masterCameraEagleViewPtr, ((ulong)bitmapWidth) * 4); ;
                    scan0_Ptr += masterCameraStripeBitmapData.Stride;
                    masterCameraEagleViewPtr += bitmapStride;
                }

                masterCameraStripeBitmap.UnlockBits(masterCameraStripeBitmapData);

                if (m_WebViewingSetting.MirrorLeftRight)
                {
                    // The copy took the mirrored region, and this flip turns its pixels so it
                    // reads as a left-right mirror of the sensor image.
                    masterCameraStripeBitmap.RotateFlip(RotateFlipType.RotateNoneFlipX);
                }

                if (m_WebViewingSetting.MirrorUpDown)
                {
                    // Rotate180FlipX is the same as a vertical flip.
                    masterCameraStripeBitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
                }

                // Refresh repaints at once, while still on the UI thread inside the throttled
                // call.
                pictureBox_TraversingCameraSearchSyncLeds.Refresh();
            }
        }

        private void SystemProvider_TraversingCamera_NewLedCode(long aLineAbsolutePosition, int aLineInSequence, int aRepeatCounterTotalOfSequenceStart, int aRepeatCounterTotalCurrent)
        {
        }

        public void ShowImage(ExclusiveNativeBuffer aBuffer)
        {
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
        /// The crosses are child controls of the picture box, so the Locations set by SetupCross
        /// are relative to it. Their sizes here (20x20) give the half-width offsets used there.
        /// </summary>
        private void InitializeComponent()
        {
            panel1 = new Panel();
            pictureBox_TraversingCameraSearchSyncLeds = new TubeControls.nqSimplePictureBox();
            nqCrossBox0 = new TubeControls.nqCrossBox();
            nqCrossBox1 = new TubeControls.nqCrossBox();
            nqCrossBox2 = new TubeControls.nqCrossBox();
            nqCrossBox3 = new TubeControls.nqCrossBox();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(pictureBox_TraversingCameraSearchSyncLeds)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            panel1.Controls.Add(pictureBox_TraversingCameraSearchSyncLeds);
            pictureBox_TraversingCameraSearchSyncLeds.Controls.Add(nqCrossBox3);
            pictureBox_TraversingCameraSearchSyncLeds.Controls.Add(nqCrossBox2);
            pictureBox_TraversingCameraSearchSyncLeds.Controls.Add(nqCrossBox1);
            pictureBox_TraversingCameraSearchSyncLeds.Controls.Add(nqCrossBox0);
            panel1.Location = new System.Drawing.Point(12, 12);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(800, 400);
            panel1.TabIndex = 0;
            // 
            // pictureBox_TraversingCameraSearchSyncLeds
            // 
            pictureBox_TraversingCameraSearchSyncLeds.Dock = System.Windows.Forms.DockStyle.Fill;
            pictureBox_TraversingCameraSearchSyncLeds.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
            pictureBox_TraversingCameraSearchSyncLeds.Location = new System.Drawing.Point(0, 0);
            pictureBox_TraversingCameraSearchSyncLeds.Name = "pictureBox_TraversingCameraSearchSyncLeds";
            pictureBox_TraversingCameraSearchSyncLeds.Size = new System.Drawing.Size(800, 400);
            pictureBox_TraversingCameraSearchSyncLeds.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            pictureBox_TraversingCameraSearchSyncLeds.TabIndex = 0;
            pictureBox_TraversingCameraSearchSyncLeds.TabStop = false;
            // 
            // nqCrossBox0
            // 
            nqCrossBox0.Location = new System.Drawing.Point(509, 158);
            nqCrossBox0.Name = "nqCrossBox0";
            nqCrossBox0.Size = new System.Drawing.Size(20, 20);
            nqCrossBox0.TabIndex = 1;
            nqCrossBox0.Text = "nqCrossBox0";
            // 
            // nqCrossBox1
            // 
            nqCrossBox1.Location = new System.Drawing.Point(551, 158);
            nqCrossBox1.Name = "nqCrossBox1";
            nqCrossBox1.Size = new System.Drawing.Size(20, 20);
            nqCrossBox1.TabIndex = 1;
            nqCrossBox1.Text = "nqCrossBox1";
            // 
            // nqCrossBox2
            // 
            nqCrossBox2.Location = new System.Drawing.Point(590, 158);
            nqCrossBox2.Name = "nqCrossBox2";
            nqCrossBox2.Size = new System.Drawing.Size(20, 20);
            nqCrossBox2.TabIndex = 1;
            nqCrossBox2.Text = "nqCrossBox2";
            // 
            // nqCrossBox3
            // 
            nqCrossBox3.Location = new System.Drawing.Point(632, 158);
            nqCrossBox3.Name = "nqCrossBox3";
            nqCrossBox3.Size = new System.Drawing.Size(20, 20);
            nqCrossBox3.TabIndex = 1;
            nqCrossBox3.Text = "nqCrossBox3";
            // 
            // nqLedStartupCalibrationWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(827, 502);
            this.Controls.Add(panel1);
            this.Name = "nqLedStartupCalibrationWindow";
            this.Text = "Eagle View LED Startup Calibration";
            panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(pictureBox_TraversingCameraSearchSyncLeds)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
