/*
 * Handles mouse dragging on the reference-image area of the main form, and opens the form's
 * secondary windows and the external workflow editor. The reference picture can be dragged
 * vertically, and so can the registration sample zone panel. Lane dividers can be dragged one at a
 * time, by either outer boundary, or all together. Every drag shares the mouseDown flag and a
 * stored mouse-down offset: MouseDown records the grab point and deactivates inspection, MouseMove
 * clamps the new position and writes it into GD.Settings, and MouseUp converts screen positions to
 * image coordinates and starts recomputation. The workflow editor is started as a process, or is
 * driven by posting window messages to a message-only window.
 */
using AuxiliaryFunctions;
using AuxiliaryFunctions.Extensions;
using CameraLogic;
using NLog;
using Brilato;
using Brilato.Core;
using static Brilato.Core.GD;
using JalbeNix.ServiceRegistry.ServiceContracts;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using TubeControls;
using TubeForms;
using TubeHardware;
using TubeInterop;
using TubeLog;
using TubeRecorder;
using TubeResources;
using TubeStorage;
using TubeSystem;
using TubeUtilities;
using TubeWpfControls;
using CommandLineParser = AuxiliaryFunctions.CommandLineParser;

namespace TubeScan
{
	public partial class TubeScanMain : Form, nqIHardwareInfo
	{
		private void panel_RegistrationSampleZone_MouseUp(object sender, MouseEventArgs e)
		{
			mouseDown = false;
			// The panel's final screen position is committed to image coordinates before the
			// overlay repaints, so the overlay draws the stored zone.
			RecomputeRegistrationSampleZoneXAndRegistrationSampleZoneYAfter_panel_RegistrationSampleZone_LocationHasChanged();
			pictureBox_ReferenceImageOverlay.Refresh();
		}

		/// <summary>
		/// Clamps a requested panel position. Horizontally the panel may overhang the reference
		/// picture by the scaled border on each side. Vertically the range follows the visible
		/// repeat zone, shifted by the picture's Top, and is widened by two thirds of the panel
		/// height. Example: Top -100, repeat height 300, panel height 60, border 5, not rotated:
		/// minTop = 100 - 5 = 95 and maxTop = 100 + 300 - 60 + 40 + 5 = 385.
		/// </summary>
		private void panel_RegistrationSampleZone_SetLocation(int left, int top)
		{
			int borderWidth = (int)Math.Round((double)GD.Settings.RegistrationSampleZoneBorderWidthUIScaled);
			int borderHeight = (int)Math.Round((double)GD.Settings.RegistrationSampleZoneBorderHeightUIScaled);
			panel_RegistrationSampleZone.Left = AuxMath.LimitValue<int>(left, -borderWidth, pictureBox_ReferenceImage.Width - panel_RegistrationSampleZone.Width + borderWidth);
			int minTop = -pictureBox_ReferenceImage.Top;
			int maxTop = -pictureBox_ReferenceImage.Top + panel_RepeatZone.Height - panel_RegistrationSampleZone.Height;
			// With rotation the extra two-thirds allowance extends above the range; without it,
			// below.
			if (GD.Settings.RotateLiveImage)
			{
				minTop -= (int)(0.6666666666666667 * (double)panel_RegistrationSampleZone.Height);
			}
			else
			{
				maxTop += (int)(0.6666666666666667 * (double)panel_RegistrationSampleZone.Height);
			}
			minTop -= borderHeight;
			maxTop += borderHeight;
			panel_RegistrationSampleZone.Top = AuxMath.LimitValue<int>(top, minTop, maxTop);
		}

		/// <summary>
		/// Converts the panel's screen position to image pixels. When rotated it is measured from
		/// the picture's right and bottom edges instead of left and top. It is then divided by the
		/// UI scale, and the unscaled border is added back, because the panel may overhang by the
		/// border. Example: Left 45, scale 0.5, border 10 gives 45 / 0.5 + 10 = 100. The flag set
		/// at the end asks for new reference template images.
		/// </summary>
		private void RecomputeRegistrationSampleZoneXAndRegistrationSampleZoneYAfter_panel_RegistrationSampleZone_LocationHasChanged()
		{
			GD.Production.CreateDynRegistrationY(GD.Settings.CameraRepeatHeightCorrected_lines);
			GD.Production.CreateDynBestMatchX();
			double zoneX = (float)(GD.Settings.RotateLiveImage ? (pictureBox_ReferenceImage.Width - panel_RegistrationSampleZone.Right) : panel_RegistrationSampleZone.Left);
			double zoneY = (float)(GD.Settings.RotateLiveImage ? (pictureBox_ReferenceImage.Height - panel_RegistrationSampleZone.Bottom) : panel_RegistrationSampleZone.Top);
			zoneX /= GD.Settings.UserControlWindowScaleWidth;
			zoneY /= GD.Settings.UserControlWindowScaleHeight;
			zoneX += GD.Settings.RegistrationSampleZoneBorderWidth;
			zoneY += GD.Settings.RegistrationSampleZoneBorderHeight;
			GD.Settings.RegistrationSampleZoneX = (int)Math.Round(zoneX);
			GD.Settings.RegistrationSampleZoneY = (int)Math.Round(zoneY);
			createNewReferenceTemplateImages = true;
		}

		private void pictureBox_ReferenceImageOverlay_MouseDown(object sender, MouseEventArgs e)
		{
			// Drags are ignored until both a reference image and its masked version exist.
			if (!GD.Production.ReferenceImagePresent || maskedReferenceImage == null)
			{
				return;
			}
			mouseDown = true;
			// Only screen Y is stored, because this drag moves the picture vertically and is
			// applied in increments from this point.
			mouseDownPositionY = MousePosition.Y;
			DeactivateInspection(false, true);
			// Shapes are hidden while dragging and shown again on mouse up. The masked bitmap is
			// displayed during the drag.
			nqShapeManager1.ShapesSetVisibleState(false);
			pictureBox_ReferenceImage.Image = maskedReferenceImage.Bitmap;
		}

		/// <summary>
		/// Tests whether a point lies inside a rectangle by building a temporary GraphicsPath. The
		/// using block disposes the path after the test.
		/// </summary>
		private bool HitTest(Rectangle r, Point p)
		{
			bool result;
			using (GraphicsPath graphicsPath = new GraphicsPath())
			{
				graphicsPath.AddRectangle(r);
				result = graphicsPath.IsVisible(p);
			}
			return result;
		}

		private void pictureBox_ReferenceImageOverlay_MouseMove(object sender, MouseEventArgs e)
		{
			if (!GD.Production.ReferenceImagePresent)
			{
				return;
			}
			if (mouseDown)
			{
				int y = MousePosition.Y;
				// Adds only the movement since the last event; mouseDownPositionY is then moved to
				// the current Y. Top stays between -(Height - repeat zone height) and 0, so the
				// picture always covers the repeat zone. Example: height 1000 and repeat zone 300
				// limit Top to [-700, 0].
				int value = pictureBox_ReferenceImage.Top + y - mouseDownPositionY;
				pictureBox_ReferenceImage.Top = AuxMath.LimitValue<int>(value, -pictureBox_ReferenceImage.Height + panel_RepeatZone.Height, 0);
				// The sample zone's vertical limits depend on the picture's Top, so its current
				// position is clamped again after each scroll step.
				panel_RegistrationSampleZone_SetLocation(panel_RegistrationSampleZone.Left, panel_RegistrationSampleZone.Top);
				mouseDownPositionY = y;
			}
		}

		private void pictureBox_ReferenceImageOverlay_MouseUp(object sender, MouseEventArgs e)
		{
			mouseDown = false;
			if (!GD.Production.ReferenceImagePresent)
			{
				return;
			}
			// Turns the scroll offset into an image row. Without rotation it is -Top / scale; for
			// example Top -150 at scale 0.5 gives 300. With rotation it is measured from the
			// bottom edge as Bottom minus the repeat zone height.
			if (GD.Settings.RotateLiveImage)
			{
				GD.Production.CameraRepeatY = (int)((double)(pictureBox_ReferenceImage.Bottom - panel_RepeatZone.Height) / GD.Settings.UserControlWindowScaleHeight);
			}
			else
			{
				GD.Production.CameraRepeatY = (int)((double)(-(double)pictureBox_ReferenceImage.Top) / GD.Settings.UserControlWindowScaleHeight);
			}
			RecomputeRegistrationSampleZoneXAndRegistrationSampleZoneYAfter_panel_RegistrationSampleZone_LocationHasChanged();
			if (traversingCameraControlWindow != null)
			{
				traversingCameraControlWindow.ForceSequenceImageUpdate();
			}
			nqShapeManager1.ShapesSetVisibleState(true);
			// With the machine stopped or vision not running, the reference is refreshed here;
			// butLiveView is disabled first and its state is then reset from the camera status.
			// Otherwise only the showNewReference flag is set.
			if (GD.Production.MachineStopped || !MyVision.IsSCRunning)
			{
				butLiveView.Enabled = false;
				RefreshReferenceImageInTubeScanMain();
				ShowCameraStatusTextAndSetbutLiveViewEnabledProperty();
			}
			else
			{
				showNewReference = GD.Production.ReferenceImagePresent;
			}
			pictureBox_ReferenceImageOverlay.Refresh();
		}

		private void butLeftLaneBoundary_MouseDown(object sender, MouseEventArgs e)
		{
			// The offset between the mouse and the current left boundary is stored, so the grab
			// point stays under the cursor while moving. The left button is brought to front last
			// so it ends up on top.
			laneZoomTool.StoreButtonMouseDownInfo(butLeftLaneBoundary);
			mouseDown = true;
			mouseDownPositionX = MousePosition.X - GD.Settings.LeftLaneBoundary;
			butRightLaneBoundary.BringToFront();
			butLeftLaneBoundary.BringToFront();
			DeactivateInspection(false, false);
			refreshTimer.Start();
		}

		private void butLeftLaneBoundary_MouseMove(object sender, MouseEventArgs e)
		{
			if (mouseDown)
			{
				// The left boundary is kept between 0 and the smaller of (next divider - 44) and
				// (right boundary - lanes × 44), so each lane keeps at least 44 units. Example:
				// next divider 200, right boundary 600, 4 lanes gives min(156, 424) = 156.
				int nextLeftPos = GD.Settings.Lanes[1].left_pos;
				int value = MousePosition.X - mouseDownPositionX;
				int maxLeft = Math.Min(nextLeftPos - 44, GD.Settings.RightLaneBoundary - m_RollSettings.NumberOfLanes * 44);
				int newLeft = AuxMath.LimitValue<int>(value, 0, maxLeft);
				GD.Settings.Lanes[0].left_pos = newLeft;
				// In move mode, toggled by a double click, the dividers are fully reinitialised
				// instead of just refreshed.
				if (ReInitLaneDividersMoveMode)
				{
					InitLaneDividers(null, null);
				}
				else
				{
					RefreshLaneDividers(false, true, false);
				}
				GD.Settings.LaneDividersChanged = true;
			}
		}

		/// <summary>
		/// Maps a button to a divider index: the left boundary maps to 0, the right boundary to
		/// NumberOfLanes, and laneButtons[i] to i + 1. A button that matches none of these gives
		/// -1.
		/// </summary>
		private int LaneDividerIndexFromButton(Button laneButton)
		{
			if (laneButton == butLeftLaneBoundary)
			{
				return 0;
			}
			if (laneButton == butRightLaneBoundary)
			{
				return m_RollSettings.NumberOfLanes;
			}
			for (int i = 0; i < laneButtons.Count<Button>(); i++)
			{
				if (laneButton == laneButtons[i])
				{
					return i + 1;
				}
			}
			return -1;
		}

		private void butLeftLaneBoundary_MouseUp(object sender, MouseEventArgs e)
		{
			// The zoom view opens only for a click that did not move the button. It is shown
			// before the lane recomputation runs.
			ShowLaneZoomed(e, 0, butLeftLaneBoundary);
			AfterLaneSeparatorChanged(false, false);
			GD.Settings.LaneDividersChanged = true;
		}

		/// <summary>
		/// Detaches the lane MouseUp handlers; AddLaneChangedEvents reattaches them.
		/// AfterLaneSeparatorChanged calls the two as a pair around its Application.DoEvents, so
		/// queued mouse-ups cannot re-enter the recomputation.
		/// </summary>
		private void RemoveLaneChangedEvents()
		{
			panel_LaneButtonsExtended.MouseUp -= new MouseEventHandler(panel_LaneButtons_MouseUp);
			panel_LaneButtons.MouseUp -= new MouseEventHandler(panel_LaneButtons_MouseUp);
			for (int i = 0; i < laneButtons.Length; i++)
			{
				laneButtons[i].MouseUp -= new MouseEventHandler(LaneButton_MouseUp);
			}
		}

		private void LaneControlsSetEnabledState(bool enabled)
		{
			butLeftLaneBoundary.Enabled = enabled;
			butRightLaneBoundary.Enabled = enabled;
			panel_LaneButtonsExtended.Enabled = enabled;
			panel_LaneButtons.Enabled = enabled;
			for (int i = 0; i < laneButtons.Length; i++)
			{
				laneButtons[i].Enabled = enabled;
			}
		}

		private void AddLaneChangedEvents()
		{
			panel_LaneButtonsExtended.MouseUp += new MouseEventHandler(panel_LaneButtons_MouseUp);
			panel_LaneButtons.MouseUp += new MouseEventHandler(panel_LaneButtons_MouseUp);
			for (int i = 0; i < laneButtons.Length; i++)
			{
				laneButtons[i].MouseUp += new MouseEventHandler(LaneButton_MouseUp);
			}
		}

		private void butRightLaneBoundary_MouseDown(object sender, MouseEventArgs e)
		{
			laneZoomTool.StoreButtonMouseDownInfo(butRightLaneBoundary);
			mouseDown = true;
			// The right boundary offset is taken from the button's Right edge. MouseMove adds it
			// back to get the new right position.
			mouseDownPositionX = MousePosition.X - butRightLaneBoundary.Right;
			butLeftLaneBoundary.BringToFront();
			butRightLaneBoundary.BringToFront();
			DeactivateInspection(false, false);
			refreshTimer.Start();
		}

		private void butRightLaneBoundary_MouseMove(object sender, MouseEventArgs e)
		{
			if (mouseDown)
			{
				int numberOfLanes = m_RollSettings.NumberOfLanes;
				int lastLeftPos = GD.Settings.Lanes[numberOfLanes - 1].left_pos;
				int value = MousePosition.X - mouseDownPositionX;
				// The right boundary is kept between max(last lane left + 44, left boundary +
				// lanes × 44) and 1024. Example: 3 lanes, last lane left 500, left boundary 100
				// gives a minimum of max(544, 232) = 544.
				int minRight = Math.Max(lastLeftPos + 44, GD.Settings.LeftLaneBoundary + numberOfLanes * 44);
				int newRight = AuxMath.LimitValue<int>(value, minRight, 1024);
				GD.Settings.Lanes[numberOfLanes - 1].width = newRight - GD.Settings.Lanes[numberOfLanes - 1].left_pos;
				// Entries from NumberOfLanes through 20 collapse to zero width at the new right
				// edge, so Lanes needs at least 21 entries.
				for (int i = numberOfLanes; i <= 20; i++)
				{
					GD.Settings.Lanes[i].left_pos = newRight;
					GD.Settings.Lanes[i].width = 0;
				}
				if (ReInitLaneDividersMoveMode)
				{
					InitLaneDividers(null, null);
				}
				else
				{
					RefreshLaneDividers(false, true, false);
				}
				GD.Settings.LaneDividersChanged = true;
			}
		}

		private void butRightLaneBoundary_MouseUp(object sender, MouseEventArgs e)
		{
			ShowLaneZoomed(e, m_RollSettings.NumberOfLanes, butRightLaneBoundary);
			GD.Settings.LaneDividersChanged = true;
			AfterLaneSeparatorChanged(false, false);
		}

		private void LaneButton_MouseDown(object sender, MouseEventArgs e)
		{
			Button button = sender as Button;
			// The Tag holds a number t. The button is laneButtons[t - 2] and it drags the divider
			// Lanes[t - 1].
			int laneTag = (int)button.Tag;
			int buttonIndex = laneTag - 2;
			laneZoomTool.StoreButtonMouseDownInfo(button);
			mouseDown = true;
			mouseDownPositionX = MousePosition.X - GD.Settings.Lanes[laneTag - 1].left_pos;
			butLeftLaneBoundary.BringToFront();
			butRightLaneBoundary.BringToFront();
			laneButtons[buttonIndex].BringToFront();
			DeactivateInspection(false, false);
			refreshTimer.Start();
		}

		/// <summary>
		/// Shows the zoom tool for a divider only after a click without movement, and only while a
		/// reference image exists. The trigger X is the button's left edge in the panel: the full
		/// button width is added for the right boundary, half the width for inner buttons, and
		/// nothing for the left boundary.
		/// </summary>
		private void ShowLaneZoomed(MouseEventArgs e, int laneIndex, Button laneButton)
		{
			if (laneZoomTool.LaneButtonDidMove(laneButton) || !GD.Production.ReferenceImagePresent)
			{
				return;
			}
			var (accuratePosition, left, right) = GetLaneDividerInfo(laneIndex);
			int zoomTriggerPositionX = panel_LaneButtons.Left + laneButton.Left;
			if (butRightLaneBoundary == laneButton)
			{
				zoomTriggerPositionX += laneButton.Width;
			}
			else if (butLeftLaneBoundary != laneButton)
			{
				zoomTriggerPositionX += laneButton.Width / 2;
			}
			laneZoomTool.Show(referenceImageSingleRepeat, laneIndex, accuratePosition, left, right, zoomTriggerPositionX, panel_LaneButtons.Top);
		}

		/// <summary>
		/// Returns the divider's accurate position from LaneDividerMap, plus its allowed range in
		/// image coordinates. The range runs from the neighbouring dividers moved inward by 44
		/// screen units, or to 0 and the overlay width at the outer edges. Example: scale 0.5 and
		/// left neighbour 200 give left = 244 / 0.5 = 488.
		/// </summary>
		private (double accuratePosition, double left, double right) GetLaneDividerInfo(int laneIndex)
		{
			double accuratePosition = LaneDividerMap.Instance.GetAccuratePosition(laneIndex);
			double left = ((laneIndex > 0) ? ScreenToImageCoordinate(GD.Settings.Lanes[laneIndex - 1].left_pos + 44) : 0.0);
			double right = ((laneIndex < m_RollSettings.NumberOfLanes) ? ScreenToImageCoordinate(GD.Settings.Lanes[laneIndex + 1].left_pos - 44) : ScreenToImageCoordinate(pictureBox_ReferenceImageOverlay.Width));
			return (accuratePosition, left, right);
		}

		private double ScreenToImageCoordinate(int screenPosition)
		{
			// Example: screen position 300 at width scale 0.5 gives image coordinate 600.
			return (double)screenPosition / GD.Settings.UserControlWindowScaleWidth;
		}

		private void LaneButton_MouseMove(object sender, MouseEventArgs e)
		{
			if (mouseDown)
			{
				int laneTag = (int)((Button)sender).Tag;
				int previousIndex = laneTag - 2;
				int previousLeft = GD.Settings.Lanes[previousIndex].left_pos;
				int nextLeft = GD.Settings.Lanes[laneTag].left_pos;
				int value = MousePosition.X - mouseDownPositionX;
				// An inner divider stays at least 44 units from both neighbours; with neighbours
				// at 100 and 300 it is limited to [144, 256].
				int newLeft = AuxMath.LimitValue<int>(value, previousLeft + 44, nextLeft - 44);
				GD.Settings.Lanes[laneTag - 1].left_pos = newLeft;
				RefreshLaneDividers(false, true, false);
				GD.Settings.LaneDividersChanged = true;
			}
		}

		private void LaneButton_MouseUp(object sender, MouseEventArgs e)
		{
			Button laneButton = sender as Button;
			int laneIndex = (int)laneButton.Tag - 2;
			ShowLaneZoomed(e, laneIndex + 1, laneButton);
			GD.Settings.LaneDividersChanged = true;
			AfterLaneSeparatorChanged(false, false);
		}

		private void button_VisualSettings_Click(object sender, EventArgs e)
		{
			CreateVisualSettingsWindow(true);
		}

		/// <summary>
		/// The window is created once and reused. An existing instance is reloaded instead of
		/// rebuilt. It is made topmost unless a debugger is attached, but the Topmost argument
		/// forces topmost even then.
		/// </summary>
		private void CreateVisualSettingsWindow(bool doShow = false)
		{
			if (visualSettingsWindow == null)
			{
				visualSettingsWindow = new nqVisualSettingsWindow();
				visualSettingsWindow.FormClosed += new FormClosedEventHandler(visualSettingsWindow_FormClosed);
			}
			else
			{
				visualSettingsWindow.Reload();
			}
			if (doShow)
			{
				visualSettingsWindow.Show();
			}
			visualSettingsWindow.TopMost = (!Debugger.IsAttached || CommandLineParser.Arguments.Instance["Topmost"].IsSet);
			visualSettingsWindow.BringToFront();
		}

		private void visualSettingsWindow_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Unsubscribing and clearing the field makes the next request create a fresh window.
			visualSettingsWindow.FormClosed -= new FormClosedEventHandler(visualSettingsWindow_FormClosed);
			visualSettingsWindow = null;
		}

		private void button_InspectionSettings_Click(object sender, EventArgs e)
		{
			if (inspectionSettingsWindow == null)
			{
				CreateInspectionSettingsWindow();
			}
			inspectionSettingsWindow.Show();
			MinimizeDynamicWindows();
			inspectionSettingsWindow.BringToFront();
		}

		/// <summary>
		/// Any previous instance is disposed before the new one is created. The PDF comparison
		/// request is routed back to this form.
		/// </summary>
		private void CreateInspectionSettingsWindow()
		{
			inspectionSettingsWindow?.Dispose();
			inspectionSettingsWindow = new nqInspectionSettingsWindow();
			inspectionSettingsWindow.PdfComparisonRequested += OnPdfComparisonRequested;
		}

		private void button_Reports_Click(object sender, EventArgs e)
		{
			// The reports window is shown only when it is created; later clicks only bring it to
			// front.
			if (reportManagementWindow == null)
			{
				reportManagementWindow = new nqReportManagementWindow();
				reportManagementWindow.FormClosed += new FormClosedEventHandler(reportManagementWindow_FormClosed);
				reportManagementWindow.Show();
			}
			MinimizeDynamicWindows();
			reportManagementWindow.BringToFront();
		}

		private bool IsTubeWorkflowEditorProcessRunning
		{
			get
			{
				// The second name is tried only when no process has the first name.
				Process[] processesByName = Process.GetProcessesByName("QLinkEditor");
				if (processesByName.Length == 0)
				{
					processesByName = Process.GetProcessesByName("QLinkEditor.vshost");
				}
				return processesByName.Length != 0;
			}
		}

		private void StartWorkflowApplication(bool visible)
		{
			// The editor executable is expected in this assembly's directory, under the manifest
			// module name of the editor window's assembly.
			string name = typeof(TubeWorkflowEditor.WorkflowEditorMainWindow).Assembly.ManifestModule.Name;
			string fileName = Path.Combine(nqDirectory.AssemblyDirectory, name);
			ProcessStartInfo processStartInfo = new ProcessStartInfo(fileName);
			processStartInfo.Arguments = GetQLinkEditorStartArgumentString(visible);
			log.Info<string, string>("Try to start qlink editor from {0} with arguments {1}", fileName, processStartInfo.Arguments);
			Process.Start(processStartInfo);
		}

		/// <summary>
		/// Builds arguments in the pattern " /name value". The config path is included, in quotes,
		/// only if that directory exists. The simulation pair is included only when both usesim and
		/// simser are set. A visible start with neither option gives " /L:&lt;culture&gt;
		/// /StartFullScreen ".
		/// </summary>
		private string GetQLinkEditorStartArgumentString(bool visible)
		{
			string format = " /{0} {1}";
			StringBuilder stringBuilder = new StringBuilder();
			CommandLineParser.IArgument configPathArgument = CommandLineParser.Arguments.Instance["configpath"];
			if (configPathArgument.IsSet && Directory.Exists(configPathArgument.Values[0]))
			{
				stringBuilder.AppendFormat(format, "configpath", "\"" + configPathArgument.Values[0] + "\"");
			}
			CommandLineParser.IArgument useSimArgument = CommandLineParser.Arguments.Instance["usesim"];
			CommandLineParser.IArgument simSerArgument = CommandLineParser.Arguments.Instance["simser"];
			if (useSimArgument.IsSet && simSerArgument.IsSet)
			{
				stringBuilder.AppendFormat(format, "usesim", "");
				stringBuilder.AppendFormat(format, "simser", simSerArgument.Values[0]);
			}
			if (!visible)
			{
				stringBuilder.AppendFormat(format, "StartInvisible", string.Empty);
			}
			stringBuilder.AppendFormat(" /L:{0}", CultureInfo.CurrentCulture);
			stringBuilder.AppendFormat(format, "StartFullScreen", string.Empty);
			return stringBuilder.ToString();
		}

		/// <summary>
		/// If the editor process exists, a shutdown message is posted to the message-only window
		/// found by title under HWND_MESSAGE. PostMessage does not wait for the editor to exit.
		/// </summary>
		internal protected static void ShutdownWorkflowApplication()
		{
			Process[] processesByName = Process.GetProcessesByName("QLinkEditor");
			if (processesByName.Length == 0)
			{
				processesByName = Process.GetProcessesByName("QLinkEditor.vshost");
			}
			if (processesByName.Length != 0)
			{
				IntPtr messageWindowHandle = IntPtr.Zero;
				if (messageWindowHandle == IntPtr.Zero)
				{
					messageWindowHandle = User32.FindWindowEx(User32.HWND_MESSAGE, IntPtr.Zero, null, "nqWpfMessageOnlyWindow");
				}
				User32.PostMessage(messageWindowHandle, TubeScanMain.workflowEditorIdProcessShutdown, IntPtr.Zero, IntPtr.Zero);
			}
		}

		/// <summary>
		/// Checks only the primary process name. It posts the shutdown message and then kills the
		/// first match at once. It waits up to 10 seconds and shows a message box if the process is
		/// still running; otherwise it logs a warning.
		/// </summary>
		internal protected static void StopHangingWorkflowEditor()
		{
			Process[] processesByName = Process.GetProcessesByName("QLinkEditor");
			if (processesByName.Length != 0)
			{
				IntPtr messageWindowHandle = IntPtr.Zero;
				if (messageWindowHandle == IntPtr.Zero)
				{
					messageWindowHandle = User32.FindWindowEx(User32.HWND_MESSAGE, IntPtr.Zero, null, "nqWpfMessageOnlyWindow");
				}
				User32.PostMessage(messageWindowHandle, TubeScanMain.workflowEditorIdProcessShutdown, IntPtr.Zero, IntPtr.Zero);
				processesByName[0].Kill();
				if (!processesByName[0].WaitForExit(10000))
				{
					nqMessageBox.Show("Tube Workflow Editor process is found, but can't be killed within 10 seconds, please use Windows Task Manager for it.", nqMessageBox.nqMessageBoxButtons.OK, true);
					return;
				}
				log.Warn("Pending Tube Workflow Editor process was found and killed.");
			}
		}

		private void ReactivateWorkflowApplication()
		{
			Process[] processesByName = Process.GetProcessesByName("QLinkEditor");
			if (processesByName.Length == 0)
			{
				processesByName = Process.GetProcessesByName("QLinkEditor.vshost");
			}
			if (processesByName.Length != 0)
			{
				IntPtr messageWindowHandle = IntPtr.Zero;
				if (messageWindowHandle == IntPtr.Zero)
				{
					messageWindowHandle = User32.FindWindowEx(User32.HWND_MESSAGE, IntPtr.Zero, null, "nqWpfMessageOnlyWindow");
				}
				// Uses the same lookup as shutdown, but posts the activate-main-window message
				// instead.
				User32.PostMessage(messageWindowHandle, TubeScanMain.workflowEditorIdActivateMainWindow, IntPtr.Zero, IntPtr.Zero);
			}
		}

		private void StartOrReactivateWorkflowApplication(bool visible)
		{
			if (!IsTubeWorkflowEditorProcessRunning)
			{
				StartWorkflowApplication(visible);
				return;
			}
			ReactivateWorkflowApplication();
		}

		private void button_Workflow_Click(object sender, EventArgs e)
		{
			// The license decides whether the rewinder tool or the workflow editor opens.
			if (s_licenseService.IsQLinkRewinder())
			{
				CreateOrStartQLinkRewinder();
			}
			else
			{
				StartOrReactivateWorkflowApplication(true);
			}
			MinimizeDynamicWindows();
		}

		private void reportManagementWindow_FormClosed(object sender, FormClosedEventArgs e)
		{
			reportManagementWindow.FormClosed -= new FormClosedEventHandler(reportManagementWindow_FormClosed);
			reportManagementWindow = null;
		}

		private void button_Jobs_Click(object sender, EventArgs e)
		{
			showJobsManagementWindow();
		}

		private void showJobsManagementWindow()
		{
			if (jobManagementWindow == null)
			{
				// The individual job property page is enabled when any one of the three
				// job-related license features is enabled.
				bool enableIndividualJobPropertyPage = s_licenseService.IsLicenseFeatureEnabled(Licenses.IndividualJobSettings) || s_licenseService.IsLicenseFeatureEnabled(Licenses.JobBarcodeSettings) || s_licenseService.IsLicenseFeatureEnabled(Licenses.JobPdfSettings);
				jobManagementWindow = new nqJobManagementWindow(enableIndividualJobPropertyPage);
				// A reset request from the jobs window first resets the repeat counts, then drops
				// back to no job.
				jobManagementWindow.ResetJob += delegate
				{
					RepeatCountResetEventHandler(false, false);
					ResetToNoJob();
				};
			}
			// The width is matched to this form on every show, not only when the window is
			// created.
			jobManagementWindow.Width = Width;
			jobManagementWindow.Show();
			MinimizeDynamicWindows();
			jobManagementWindow.BringToFront();
		}

		private void SystemProvider_LoadNewJobFinished(bool doRestartLiveView)
		{
			if (doRestartLiveView)
			{
				StartLiveView(false);
			}
		}

		private void button_TraversingCamera_Click(object sender, EventArgs e)
		{
			ShowTCControlWindow();
		}

		private void ShowTCControlWindow()
		{
			if (traversingCameraControlWindow == null)
			{
				return;
			}
			// The handler is removed before it is added, so repeated calls never register it
			// twice.
			traversingCameraControlWindow.FormClosed -= new FormClosedEventHandler(traversingCameraControlWindow_FormClosed);
			traversingCameraControlWindow.FormClosed += new FormClosedEventHandler(traversingCameraControlWindow_FormClosed);
			traversingCameraControlWindow.Show();
			traversingCameraControlWindow.BringToFront();
		}

		private void traversingCameraControlWindow_FormClosed(object sender, FormClosedEventArgs e)
		{
			traversingCameraControlWindow.FormClosed -= new FormClosedEventHandler(traversingCameraControlWindow_FormClosed);
			traversingCameraControlWindow = null;
		}

		private void traversingCameraWindowWPF_Closed(object sender, EventArgs e)
		{
			traversingCameraWindowWPF.Closed -= new EventHandler(traversingCameraWindowWPF_Closed);
			traversingCameraWindowWPF = null;
		}

		private void butLeftLaneBoundary_Click(object sender, EventArgs e)
		{
			// A second click within 500 ms toggles divider move mode.
			if (DoubleClickOccured())
			{
				ToggleLaneDividersMoveMode();
			}
		}

		private void butRightLaneBoundary_Click(object sender, EventArgs e)
		{
			if (DoubleClickOccured())
			{
				ToggleLaneDividersMoveMode();
			}
		}

		private void butLeftLaneBoundary_Leave(object sender, EventArgs e)
		{
			// Move mode stays on while focus passes from one boundary button to the other.
			if (!butRightLaneBoundary.Focused)
			{
				DeactivateLaneDividersMoveMode();
			}
		}

		private void butRightLaneBoundary_Leave(object sender, EventArgs e)
		{
			if (!butLeftLaneBoundary.Focused)
			{
				DeactivateLaneDividersMoveMode();
			}
		}

		/// <summary>
		/// Compares this click with the previous one and always stores the current time. Clicks at
		/// 0, 300 and 600 ms therefore report a double click on both the second and the third
		/// click.
		/// </summary>
		private bool DoubleClickOccured()
		{
			DateTime utcNow = DateTime.UtcNow;
			bool result = utcNow - lastTimeOfLaneButtonClick < new TimeSpan(0, 0, 0, 0, 500);
			lastTimeOfLaneButtonClick = utcNow;
			return result;
		}

		private void ToggleLaneDividersMoveMode()
		{
			ReInitLaneDividersMoveMode = !ReInitLaneDividersMoveMode;
			panel_LaneButtonsExtended.Refresh();
		}

		private void DeactivateLaneDividersMoveMode()
		{
			ReInitLaneDividersMoveMode = false;
			panel_LaneButtonsExtended.Refresh();
		}

		private void panel_LaneButtons_Paint(object sender, PaintEventArgs e)
		{
			// Move mode is marked by a two-pixel red frame.
			if (ReInitLaneDividersMoveMode)
			{
				e.Graphics.DrawRectangle(Pens.Red, 0, 0, panel_LaneButtons.Width - 1, panel_LaneButtons.Height - 1);
				e.Graphics.DrawRectangle(Pens.Red, 1, 1, panel_LaneButtons.Width - 3, panel_LaneButtons.Height - 3);
			}
		}

		private void refreshTimer_Tick(object sender, EventArgs e)
		{
			// Redraws are grouped on the timer tick instead of on every mouse move; they happen
			// only when needsRefresh is set. The timer starts on mouse down and stops in
			// AfterLaneSeparatorChanged.
			if (needsRefresh)
			{
				RefreshLaneCounters();
				panel_LaneButtonsExtended.Refresh();
				needsRefresh = false;
			}
		}

		private void panel_LaneButtons_MouseDown(object sender, MouseEventArgs e)
		{
			mouseDown = true;
			// Dragging the panel background moves all dividers together. The offset is taken
			// relative to the left boundary.
			mouseDownPositionX = MousePosition.X - GD.Settings.LeftLaneBoundary;
			butRightLaneBoundary.BringToFront();
			butLeftLaneBoundary.BringToFront();
			DeactivateInspection(false, false);
			refreshTimer.Start();
		}

		private void panel_LaneButtons_MouseMove(object sender, MouseEventArgs e)
		{
			if (mouseDown)
			{
				// shift is the wanted left boundary minus the current one. It is clamped so the
				// left boundary stays at or above 0 and the right one at or below 1024; with
				// boundaries at 100 and 900 that is [-100, 124]. Positions are updated in place,
				// so the next move computes its delta from the new values.
				int value = MousePosition.X - mouseDownPositionX - GD.Settings.LeftLaneBoundary;
				int maxShift = 1024 - GD.Settings.RightLaneBoundary;
				int minShift = -GD.Settings.LeftLaneBoundary;
				int shift = AuxMath.LimitValue<int>(value, minShift, maxShift);
				for (int i = 0; i <= m_RollSettings.NumberOfLanes; i++)
				{
					GD.Settings.Lanes[i].left_pos += shift;
				}
				RefreshLaneDividers(false, true, false);
				// Divider positions have changed, so the accurate-position map is invalidated.
				LaneDividerMap.Instance.Invalidate();
			}
		}

		private void panel_LaneButtons_MouseUp(object sender, MouseEventArgs e)
		{
			// movedTogether is true here, so a shift of all lanes does not request a new lane
			// detection.
			AfterLaneSeparatorChanged(false, true);
		}

		/// <summary>
		/// Disables the lane controls and detaches their handlers, ends the drag and refreshes the
		/// counters. With a reference image, and if forced or LanesHaveChanged reports a change, it
		/// runs matrix detection and updates the repeat config. Lane detection and label-top
		/// correction are requested only when forced or when the lane count changed. Lane detection
		/// is skipped for a shift of all lanes; label-top correction is skipped when the settings
		/// disable it.
		/// </summary>
		public void AfterLaneSeparatorChanged(bool force = false, bool movedTogether = false)
		{
			LaneControlsSetEnabledState(false);
			RemoveLaneChangedEvents();
			mouseDown = false;
			refreshTimer.Stop();
			RefreshLaneCounters();
			bool laneCountChanged = false;
			if (GD.Production.ReferenceImagePresent)
			{
				if (force || LanesHaveChanged(ref laneCountChanged))
				{
					if (force || laneCountChanged)
					{
						laneDetectionRequested = !movedTogether;
						labelTopCorrectionRequested = !GD.SystemSettings.ZoneProcessingConfiguration.AutoMatrixDetectionSettings.DisableLabelTopCorrectionAfterLaneBoundaryChanged;
					}
					RunCompleteAutoMatrixDetection();
					RefreshLaneDividers(true, false, false);
					{
						GD.Production.UpdateRepeatConfig(true);
					}
				}
				panel_LaneButtonsExtended.Refresh();
				RefreshReferenceImageInTubeScanMain();
			}
			// Pending messages are processed while the handlers are detached. mouseDown is cleared
			// again afterwards, in case a queued event set it.
			Application.DoEvents();
			AddLaneChangedEvents();
			mouseDown = false;
			LaneControlsSetEnabledState(true);
		}

		private void panel_RegistrationSampleZone_LocationChanged(object sender, EventArgs e)
		{
			Place_panel_HistogramZone();
		}

		private void panel_RegistrationSampleZone_SizeChanged(object sender, EventArgs e)
		{
			Place_panel_HistogramZone();
		}

		private void Place_panel_HistogramZone()
		{
			// Centres the histogram panel horizontally on the sample zone; zone left 50, width 200
			// and histogram width 80 give 110.
			panel_HistogramZone.Left = panel_RegistrationSampleZone.Left + (panel_RegistrationSampleZone.Width - panel_HistogramZone.Width) / 2;
			panel_HistogramZone.Parent.Refresh();
		}

		private void pictureBox_ReferenceImageOverlay_Paint(object sender, PaintEventArgs e)
		{
			// During a drag only the lanes are drawn. Shape repositioning and measurement drawing
			// are skipped until the mouse is released.
			if (mouseDown)
			{
				DrawLanesOnGraphics(e.Graphics);
				return;
			}
			int verticalZoneShift = GetVerticalZoneShift();
			nqShapeManager1.RecalculateVerticalShapePosition(verticalZoneShift);
			DrawLanesOnGraphics(e.Graphics);
			DrawMeasurementData(e.Graphics, verticalZoneShift);
		}
	}
}
