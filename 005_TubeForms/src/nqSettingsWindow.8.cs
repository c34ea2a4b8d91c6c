/*
 * Event handlers and helpers on the settings form for the traversing camera and its sync LEDs.
 * Most numeric text-box handlers follow one pattern: unbox the value, write it into a settings
 * object, refresh any dependent displays, and return the stored value through acceptedValue so the
 * box shows what was kept. Calibration drives the stepper motor asynchronously, and its callback
 * is marshalled back to the UI thread before the text boxes are touched. On the sync LED page,
 * image pixel positions are drawn at twice their value. The picture box and the two search buttons
 * share the mouseDown and mouseDownPositionX fields for dragging.
 */
using System;
using System.Windows.Forms;

using Apitron.PDF.Rasterizer;
using Apitron.PDF.Rasterizer.Configuration;

using TubeUpdate;

using AuxiliaryFunctions;
using TubeContracts;

using TubeControls;

using Brilato.Core;
using TubeHardware;



using System.Drawing;
using System.Drawing.Imaging;

namespace TubeForms
{
	/// <summary> Form to adjust setting values. </summary>
	public partial class nqSettingsWindow : Form, IDisposable
	{
		#region Traversing Camera Settings


		/// <summary>
		/// Each orientation and mirror checkbox handler passes its checked state to a shared
		/// Change_ method, along with a mode string ("NORMAL" or "ALT1") that selects which
		/// settings set the change belongs to.
		/// </summary>
		private void nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalYOrientations_CheckedChanged_norm(object sender, EventArgs e)
		{
			Change_TraversingCameraOppositeYOrientations(nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalYOrientations_norm.Checked, "NORMAL");
		}
		private void nqCheckBox_TraversingCameraLeftRightMirror_CheckedChanged_alt1(object sender, EventArgs e)
		{
			Change_TraversingCameraMirrorLeftRight(nqCheckBox_TraversingCameraLeftRightMirror_alt1.Checked, "ALT1");
		}

		private void nqCheckBox_TraversingCameraUpDownMirror_CheckedChanged_alt1(object sender, EventArgs e)
		{
			Change_TraversingCameraMirrorUpDown(nqCheckBox_TraversingCameraUpDownMirror_alt1.Checked, "ALT1");
		}

		private void nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalXOrientations_CheckedChanged_alt1(object sender, EventArgs e)
		{
			Change_TraversingCameraOppositeXOrientations(nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalXOrientations_alt1.Checked, "ALT1");
		}

		private void nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalYOrientations_CheckedChanged_alt1(object sender, EventArgs e)
		{
			Change_TraversingCameraOppositeYOrientations(nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalYOrientations_alt1.Checked, "ALT1");
		}


		/// <summary>
		/// The camera is paused around the change. The flag returned by PauseTraversingCamera is
		/// passed back to ResumeTraversingCamera, so a camera that was not running before is not
		/// started by this edit.
		/// </summary>
		private void nqNumericTextBox_TraversingCameraColorSaturationU_ValueChanged(object sender, object value, out object acceptedValue)
		{
			bool wasProcessing = PauseTraversingCamera();
			EagleViewCameraImageSettings.ColorSaturationU = (int)value;
			// Reads the value back from the settings object rather than echoing the input, so the
			// box shows whatever the property stored.
			acceptedValue = EagleViewCameraImageSettings.ColorSaturationU;
			uEyeSetColorSaturationForTraversingCamera();
			ResumeTraversingCamera(wasProcessing);
		}

		/// <summary>
		/// Same pause, store, apply, resume sequence as the U handler; the same saturation call is
		/// made after either component changes.
		/// </summary>
		private void nqNumericTextBox_TraversingCameraColorSaturationV_ValueChanged(object sender, object value, out object acceptedValue)
		{
			bool wasProcessing = PauseTraversingCamera();
			EagleViewCameraImageSettings.ColorSaturationV = (int)value;
			acceptedValue = EagleViewCameraImageSettings.ColorSaturationV;
			uEyeSetColorSaturationForTraversingCamera();
			ResumeTraversingCamera(wasProcessing);
		}

		/// <summary>
		/// Field of view and resolution are linked, so all three boxes are rewritten after the
		/// resolution is stored.
		/// </summary>
		private void nqNumericTextBox_TraversingCameraCameraResolution_mm_ValueChanged(object sender, object value, out object acceptedValue)
		{
			EagleViewCameraImageSettings.Resolution_mm = (double)value;
			UpdateTraversingCameraCameraResolutionAndFieldOfView();
			acceptedValue = (double)EagleViewCameraImageSettings.Resolution_mm;
		}

		/// <summary>
		/// Only the resolution is stored; the width is derived from it. Example: 64 mm entered with
		/// ImageWidth 1280 gives 0.05 mm per pixel, and the accepted value is the recomputed
		/// FieldOfViewWidth_mm.
		/// </summary>
		private void nqNumericTextBox_TraversingCameraFieldOfViewWidth_mm_ValueChanged(object sender, object value, out object acceptedValue)
		{
			EagleViewCameraImageSettings.Resolution_mm = (double)value / EagleViewCameraImageSettings.ImageWidth;
			UpdateTraversingCameraCameraResolutionAndFieldOfView();
			acceptedValue = (double)EagleViewCameraImageSettings.FieldOfViewWidth_mm;
		}

		/// <summary>
		/// Same derivation as the width handler, but divides by ImageHeight, so changing the height
		/// also changes the displayed width.
		/// </summary>
		private void nqNumericTextBox_TraversingCameraFieldOfViewHeight_mm_ValueChanged(object sender, object value, out object acceptedValue)
		{
			EagleViewCameraImageSettings.Resolution_mm = (double)value / EagleViewCameraImageSettings.ImageHeight;
			UpdateTraversingCameraCameraResolutionAndFieldOfView();
			acceptedValue = (double)EagleViewCameraImageSettings.FieldOfViewHeight_mm;
		}


		private void nqNumericTextBox_TraversingCameraWindowWPFMaxFps_ValueChanged(object sender, object value, out object acceptedValue)
		{
			// Stored and echoed back unchanged, with no other display to refresh.
			EagleViewViewWindowSettings.MaxFps = (int)value;
			acceptedValue = EagleViewViewWindowSettings.MaxFps;
		}


		private void nqNumericTextBox_TraversingCameraTraverseResolution_mm_ValueChanged(object sender, object value, out object acceptedValue)
		{
			// The new resolution is copied into the live stepper motor object as well as the
			// settings, so it takes effect without reloading. The traverse length display is then
			// refreshed.
			EagleViewStepperMotorSettings.TraverseResolution_mm = (double)value;
			MyVision.TraversingCameraStepperMotor.ResolutionInMM = EagleViewStepperMotorSettings.TraverseResolution_mm;
			acceptedValue = EagleViewStepperMotorSettings.TraverseResolution_mm;
			UpdateTraversingCameraLengthOfTraverse_mm();
		}

		private void nqTextButton_TraversingCameraCalibrate_Click(object sender, EventArgs e)
		{
			// Raises the started event with position 0.0 before the asynchronous calibration
			// begins. ActualiseStepperMotorTargetPosition is passed as the progress callback.
			SystemProvider.Instance.TraversingCamera.RaiseStepperMotorStartedEvent(0.0);
			MyVision.TraversingCameraStepperMotor.CalibrateAsync(true, 1, ActualiseStepperMotorTargetPosition);
		}

		/// <summary>
		/// Calibration progress callback. Calls that are not yet finished are ignored; only the
		/// final call stores the result and raises events.
		/// </summary>
		private void ActualiseStepperMotorTargetPosition(double aPositionInMm, bool finishedDrive, int currentTryCounter)
		{
			if (finishedDrive)
			{
				// The full travel in steps is stored as a short. It is stored before the UI update
				// and the events so that both see the new maximum.
				EagleViewStepperMotorSettings.MaxPositionX = (short)MyVision.TraversingCameraStepperMotor.FullDistanceInSteps;
				InternalActualiseStepperMotorTargetPosition(aPositionInMm, finishedDrive);
				// Invoke in the inner method is synchronous, so the text boxes are updated before
				// the stopped and calibration-ready events are raised.
				SystemProvider.Instance.TraversingCamera.RaiseStepperMotorStoppedEvent(aPositionInMm);
				SystemProvider.Instance.TraversingCamera.RaiseCalibrationReadyEvent(aPositionInMm);
			}
		}

		/// <summary>
		/// Can be called from the motor's callback thread. When needed, it re-enters itself through
		/// Invoke so the text box is only written on the UI thread.
		/// </summary>
		private void InternalActualiseStepperMotorTargetPosition(double aPositionInMm, bool finishedDrive)
		{
			if (InvokeRequired)
			{
				try
				{
					Invoke(new Action(
						delegate ()
						{
							InternalActualiseStepperMotorTargetPosition(aPositionInMm, finishedDrive);
						}));
				}
				catch (ObjectDisposedException) { }   // can happen if the application is closing while an update is processed 
			}
			else
			{
				if (finishedDrive)
				{
					textBox_TraversingCameraMaxPositionX.Text
						= EagleViewStepperMotorSettings.MaxPositionX.ToString();
					UpdateTraversingCameraLengthOfTraverse_mm();
				}
			}
		}

		/// <summary>
		/// Writes all three linked values at once, so editing any one of them keeps the other two
		/// consistent.
		/// </summary>
		private void UpdateTraversingCameraCameraResolutionAndFieldOfView()
		{
			nqNumericTextBox_TraversingCameraCameraResolution_mm.SetText(EagleViewCameraImageSettings.Resolution_mm);
			nqNumericTextBox_TraversingCameraFieldOfViewWidth_mm.SetText(EagleViewCameraImageSettings.FieldOfViewWidth_mm);
			nqNumericTextBox_TraversingCameraFieldOfViewHeight_mm.SetText(EagleViewCameraImageSettings.FieldOfViewHeight_mm);
		}

		private void UpdateTraversingCameraLengthOfTraverse_mm()
		{
			// The "0.#" format keeps at most one decimal: 123.45 shows as "123.5", and 120 shows
			// as "120".
			textBox_TraversingCameraLengthOfTraverse_mm.Text
				= EagleViewStepperMotorSettings.LengthOfTraverse_mm.ToString("0.#");
		}

		#endregion


		#region Traversing Camera Syncleds

		/// <summary>
		/// Forwards the checkbox state to SetTraversingCameraSyncLedsCalibrationMode.
		/// </summary>
		private void nqCheckBox_TraversingCameraSyncLedsCalibrationMode_CheckedChanged(object sender, EventArgs e)
		{
			SetTraversingCameraSyncLedsCalibrationMode(nqCheckBox_TraversingCameraSyncLedsCalibrationMode.Checked);
		}

		/// <summary>
		/// After the start position changes, the LED picture is redrawn, the labels are
		/// repositioned and the thresholds are refreshed.
		/// </summary>
		private void nqNumericTextBox_TraversingCameraSyncLedsSearchStart_mm_ValueChanged(object sender, object value, out object acceptedValue)
		{
			EagleViewSyncLedsSettings.SearchStart_mm = (double)value;
			acceptedValue = (double)EagleViewSyncLedsSettings.SearchStart_mm;
			UpdateLedsDrawingsAndThresholds();
		}

		private void nqNumericTextBox_TraversingCameraSyncLedsSearchWidth_mm_ValueChanged(object sender, object value, out object acceptedValue)
		{
			EagleViewSyncLedsSettings.SearchWidth_mm = (double)value;
			acceptedValue = (double)EagleViewSyncLedsSettings.SearchWidth_mm;
			UpdateLedsDrawingsAndThresholds();
		}

		private void nqNumericTextBox_TraversingCameraSyncLedsSearchBrightnessThreshold_ValueChanged(object sender, object value, out object acceptedValue)
		{
			// A boxed value can only be unboxed to its exact type, so it is unboxed to int first
			// and then narrowed to byte.
			EagleViewSyncLedsSettings.LedsSearchBrightnessThreshold = (byte)(int)value;
			acceptedValue = (int)EagleViewSyncLedsSettings.LedsSearchBrightnessThreshold;
		}

		/// <summary>
		/// Image pixel positions are drawn at twice their value. X offsets are measured from the
		/// left edge, and Y offsets from the stripe centre. Example: with CameraStripeHeight_lines
		/// 100, half is 50, so a Y offset of -10 draws at (-10+50)*2 = 80.
		/// </summary>
		private void pictureBox_TraversingCameraSearchSyncLeds_Paint(object sender, PaintEventArgs e)
		{
			int stripeCameraImageHalfHeight = m_ScanModeInspectionSettings.CameraStripeHeight_lines / 2;

			int[] TraversingCameraSyncLedOffsetX = m_ScanModeInspectionSettings.TraversingCameraSyncLedOffsetX;
			int[] TraversingCameraSyncLedOffsetY = m_ScanModeInspectionSettings.TraversingCameraSyncLedOffsetY;

			// For LED 3, this draws a full-height red vertical line at its X position, and a
			// 10-pixel horizontal tick at its Y position. The blocks that follow repeat this for
			// LEDs 2, 1 and 0.
			int tcLedX3 = TraversingCameraSyncLedOffsetX[3] * 2;
			e.Graphics.DrawLine(Pens.Red, new Point(tcLedX3, 0), new Point(tcLedX3, pictureBox_TraversingCameraSearchSyncLeds.Height));
			int tcLedY3 = (TraversingCameraSyncLedOffsetY[3] + stripeCameraImageHalfHeight) * 2;
			e.Graphics.DrawLine(Pens.Red, new Point(tcLedX3 - 5, tcLedY3), new Point(tcLedX3 + 5, tcLedY3));

			int tcLedX2 = TraversingCameraSyncLedOffsetX[2] * 2;
			e.Graphics.DrawLine(Pens.Red, new Point(tcLedX2, 0), new Point(tcLedX2, pictureBox_TraversingCameraSearchSyncLeds.Height));
			int tcLedY2 = (TraversingCameraSyncLedOffsetY[2] + stripeCameraImageHalfHeight) * 2;
			e.Graphics.DrawLine(Pens.Red, new Point(tcLedX2 - 5, tcLedY2), new Point(tcLedX2 + 5, tcLedY2));

			int tcLedX1 = TraversingCameraSyncLedOffsetX[1] * 2;
			e.Graphics.DrawLine(Pens.Red, new Point(tcLedX1, 0), new Point(tcLedX1, pictureBox_TraversingCameraSearchSyncLeds.Height));
			int tcLedY1 = (TraversingCameraSyncLedOffsetY[1] + stripeCameraImageHalfHeight) * 2;
			e.Graphics.DrawLine(Pens.Red, new Point(tcLedX1 - 5, tcLedY1), new Point(tcLedX1 + 5, tcLedY1));

			int tcLedX0 = TraversingCameraSyncLedOffsetX[0] * 2;
			e.Graphics.DrawLine(Pens.Red, new Point(tcLedX0, 0), new Point(tcLedX0, pictureBox_TraversingCameraSearchSyncLeds.Height));
			int tcLedY0 = (TraversingCameraSyncLedOffsetY[0] + stripeCameraImageHalfHeight) * 2;
			e.Graphics.DrawLine(Pens.Red, new Point(tcLedX0 - 5, tcLedY0), new Point(tcLedX0 + 5, tcLedY0));

			// Two full-height cyan lines mark the search window, from SearchStart to SearchEnd,
			// also at twice the pixel value.
			int ledStart = EagleViewSyncLedsSettings.SearchStart * 2;
			e.Graphics.DrawLine(Pens.Cyan, new Point(ledStart, 0), new Point(ledStart, pictureBox_TraversingCameraSearchSyncLeds.Height));
			int ledEnd = EagleViewSyncLedsSettings.SearchEnd * 2;
			e.Graphics.DrawLine(Pens.Cyan, new Point(ledEnd, 0), new Point(ledEnd, pictureBox_TraversingCameraSearchSyncLeds.Height));

		}

		/// <summary>
		/// Records screen coordinates instead of e.X. The picture box moves while it is dragged, so
		/// control-relative coordinates would shift under the cursor.
		/// </summary>
		private void pictureBox_TraversingCameraSearchSyncLeds_MouseDown(object sender, MouseEventArgs e)
		{
			mouseDown = true;
			mouseDownPositionX = Control.MousePosition.X;
		}

		/// <summary>
		/// Pans the picture box inside its panel by the incremental mouse movement.
		/// </summary>
		private void pictureBox_TraversingCameraSearchSyncLeds_MouseMove(object sender, MouseEventArgs e)
		{
			if (mouseDown)
			{
				int mouseDraggingPositionX = Control.MousePosition.X;
				int mouseDelta = mouseDraggingPositionX - mouseDownPositionX;
				int pbNewLeft = pictureBox_TraversingCameraSearchSyncLeds.Left + mouseDelta;
				// The clamp keeps the image covering the panel. Example: a 2000-px picture in an
				// 800-px panel can have Left from -1200 to 0.
				pictureBox_TraversingCameraSearchSyncLeds.Left =
					AuxMath.LimitValue<int>(pbNewLeft,
						-(pictureBox_TraversingCameraSearchSyncLeds.Width - panel_TraversingCameraSearchSyncLeds.Width),
						0);

				// The pan position is saved in the settings. The search buttons and LED labels are
				// then moved by the same amount, because they are positioned relative to the
				// picture box's Left.
				EagleViewSyncLedsSettings.StripeShowLeftPosition = pictureBox_TraversingCameraSearchSyncLeds.Left;

				Layout_button_TraversingCameraSyncLedsSearchStart();
				Layout_label_TraversingCameraSyncLed_Position();

				// Resetting the reference point makes each move event apply only the delta since
				// the previous event.
				mouseDownPositionX = mouseDraggingPositionX;
			}
		}

		private void pictureBox_TraversingCameraSearchSyncLeds_MouseUp(object sender, MouseEventArgs e)
		{
			mouseDown = false;
		}

		private void button_TraversingCameraSyncLedsSearchStart_MouseDown(object sender, MouseEventArgs e)
		{
			mouseDown = true;
			mouseDownPositionX = Control.MousePosition.X;
		}

		/// <summary>
		/// Dragging the start button shifts SearchStart_mm. Screen pixels are halved to image
		/// pixels and then converted with the stripe camera resolution. Example: a 10-px drag at
		/// 0.1 mm gives 0.5 mm.
		/// </summary>
		private void button_TraversingCameraSyncLedsSearchStart_MouseMove(object sender, MouseEventArgs e)
		{
			if (mouseDown)
			{
				int mouseDraggingPositionX = Control.MousePosition.X;
				int mouseDelta = mouseDraggingPositionX - mouseDownPositionX;
				double deltaMM = ((double)mouseDelta / 2) * HardwareSettings.StripeCameraResolutionMM;
				EagleViewSyncLedsSettings.SearchStart_mm += deltaMM;
				mouseDownPositionX = mouseDraggingPositionX;
			}
		}

		private void button_TraversingCameraSyncLedsSearchStart_MouseUp(object sender, MouseEventArgs e)
		{
			mouseDown = false;
		}

		private void button_TraversingCameraSyncLedsSearchEnd_MouseDown(object sender, MouseEventArgs e)
		{
			mouseDown = true;
			mouseDownPositionX = Control.MousePosition.X;
		}

		/// <summary>
		/// Dragging the end button changes SearchWidth_mm, not an end position, so the start stays
		/// fixed.
		/// </summary>
		private void button_TraversingCameraSyncLedsSearchEnd_MouseMove(object sender, MouseEventArgs e)
		{
			if (mouseDown)
			{
				int mouseDraggingPositionX = Control.MousePosition.X;
				int mouseDelta = mouseDraggingPositionX - mouseDownPositionX;
				double deltaMM = ((double)mouseDelta / 2) * HardwareSettings.StripeCameraResolutionMM;
				// The minimum width is minDistanceBetweenLineButtonsFactor times the start
				// button's width, converted to mm the same way as the drag delta. Example: a
				// factor of 1.5, a 20-px button and 0.1 mm give 1.5 mm.
				double minDistanceBetweenLineMM = minDistanceBetweenLineButtonsFactor * (double)button_TraversingCameraSyncLedsSearchStart.Width / 2 * HardwareSettings.StripeCameraResolutionMM;
				// A drag that would shrink the window below that minimum leaves the width at the
				// minimum, so the two buttons cannot cross.
				EagleViewSyncLedsSettings.SearchWidth_mm = Math.Max(minDistanceBetweenLineMM, EagleViewSyncLedsSettings.SearchWidth_mm + deltaMM);
				mouseDownPositionX = mouseDraggingPositionX;
			}
		}

		private void button_TraversingCameraSyncLedsSearchEnd_MouseUp(object sender, MouseEventArgs e)
		{
			mouseDown = false;
		}

		/// <summary>
		/// Refresh repaints the picture box immediately. Labels and brightness thresholds are then
		/// brought up to date with the new offsets.
		/// </summary>
		private void UpdateLedsDrawingsAndThresholds()
		{
			pictureBox_TraversingCameraSearchSyncLeds.Refresh();
			Layout_label_TraversingCameraSyncLed_Position();
			UpdateSyncLedsBrightnessThresholds();
		}

		/// <summary>
		/// Each of the eight offset handlers writes one X or Y element of the offset arrays for its
		/// LED index, then redraws.
		/// </summary>
		private void nqNumericTextBox_TraversingCameraSyncLed3X_ValueChanged(object sender, object value, out object acceptedValue)
		{
			m_ScanModeInspectionSettings.TraversingCameraSyncLedOffsetX[3] = (int)value;
			UpdateLedsDrawingsAndThresholds();
			acceptedValue = m_ScanModeInspectionSettings.TraversingCameraSyncLedOffsetX[3];
		}

		private void nqNumericTextBox_TraversingCameraSyncLed3Y_ValueChanged(object sender, object value, out object acceptedValue)
		{
			m_ScanModeInspectionSettings.TraversingCameraSyncLedOffsetY[3] = (int)value;
			UpdateLedsDrawingsAndThresholds();
			acceptedValue = m_ScanModeInspectionSettings.TraversingCameraSyncLedOffsetY[3];
		}

		private void nqNumericTextBox_TraversingCameraSyncLed2X_ValueChanged(object sender, object value, out object acceptedValue)
		{
			m_ScanModeInspectionSettings.TraversingCameraSyncLedOffsetX[2] = (int)value;
			UpdateLedsDrawingsAndThresholds();
			acceptedValue = m_ScanModeInspectionSettings.TraversingCameraSyncLedOffsetX[2];
		}

		private void nqNumericTextBox_TraversingCameraSyncLed2Y_ValueChanged(object sender, object value, out object acceptedValue)
		{
			m_ScanModeInspectionSettings.TraversingCameraSyncLedOffsetY[2] = (int)value;
			UpdateLedsDrawingsAndThresholds();
			acceptedValue = m_ScanModeInspectionSettings.TraversingCameraSyncLedOffsetY[2];
		}

		private void nqNumericTextBox_TraversingCameraSyncLed1X_ValueChanged(object sender, object value, out object acceptedValue)
		{
			m_ScanModeInspectionSettings.TraversingCameraSyncLedOffsetX[1] = (int)value;
			UpdateLedsDrawingsAndThresholds();
			acceptedValue = m_ScanModeInspectionSettings.TraversingCameraSyncLedOffsetX[1];
		}

		private void nqNumericTextBox_TraversingCameraSyncLed1Y_ValueChanged(object sender, object value, out object acceptedValue)
		{
			m_ScanModeInspectionSettings.TraversingCameraSyncLedOffsetY[1] = (int)value;
			UpdateLedsDrawingsAndThresholds();
			acceptedValue = m_ScanModeInspectionSettings.TraversingCameraSyncLedOffsetY[1];
		}

		private void nqNumericTextBox_TraversingCameraSyncLed0X_ValueChanged(object sender, object value, out object acceptedValue)
		{
			m_ScanModeInspectionSettings.TraversingCameraSyncLedOffsetX[0] = (int)value;
			UpdateLedsDrawingsAndThresholds();
			acceptedValue = m_ScanModeInspectionSettings.TraversingCameraSyncLedOffsetX[0];
		}

		private void nqNumericTextBox_TraversingCameraSyncLed0Y_ValueChanged(object sender, object value, out object acceptedValue)
		{
			m_ScanModeInspectionSettings.TraversingCameraSyncLedOffsetY[0] = (int)value;
			UpdateLedsDrawingsAndThresholds();
			acceptedValue = m_ScanModeInspectionSettings.TraversingCameraSyncLedOffsetY[0];
		}


		/// <summary>
		/// Clamps the requested max-off brightness against the min-on value at the same LED index,
		/// stores it, redraws, and returns it as the accepted value.
		/// </summary>
		private int SetValidMaxOff(int input, int index)
		{
			byte acceptedValue = GetValidMaxOff(input, EagleViewSyncLedsSettings.LedMinOnBrightness[index]);
			EagleViewSyncLedsSettings.LedMaxOffBrightness[index] = acceptedValue;
			UpdateLedsDrawingsAndThresholds();
			return acceptedValue;
		}

		/// <summary>
		/// Mirror of SetValidMaxOff: clamps min-on against the stored max-off at the same index.
		/// </summary>
		private int SetValidMinOn(int input, int index)
		{
			byte acceptedValue = GetValidMinOn(input, EagleViewSyncLedsSettings.LedMaxOffBrightness[index]);
			EagleViewSyncLedsSettings.LedMinOnBrightness[index] = acceptedValue;
			UpdateLedsDrawingsAndThresholds();
			return acceptedValue;
		}

		private byte GetValidMaxOff(int input, byte correspondingMinOn)
		{
			// The result stays between 0 and correspondingMinOn - MinMaxOffMinOnDist. Example:
			// min-on 150, gap 20, input 200 gives 130. If the upper bound is negative, the outer
			// Max makes it 0.
			return (byte)Math.Max(0, Math.Min(input, correspondingMinOn - MinMaxOffMinOnDist));
		}

		private byte GetValidMinOn(int input, byte correspondingMaxOff)
		{
			// The lower bound is the larger of 100 and correspondingMaxOff + MinMaxOffMinOnDist;
			// the input is capped at 255 first. Example: max-off 120, gap 20, input 90 gives
			// max(140, 90) = 140.
			return (byte)Math.Max(Math.Max(100, correspondingMaxOff + MinMaxOffMinOnDist), Math.Min(input, 255));
		}

		/// <summary>
		/// The eight brightness handlers only pick the LED index and which bound to set; all
		/// clamping happens in SetValidMaxOff and SetValidMinOn.
		/// </summary>
		private void nqNumericTextBox_TraversingCameraSyncLed3MaxOffBrightness_ValueChanged(object sender, object value, out object acceptedValue)
		{
			acceptedValue = SetValidMaxOff((int)value, 3);
		}
		private void nqNumericTextBox_TraversingCameraSyncLed3MinOnBrightness_ValueChanged(object sender, object value, out object acceptedValue)
		{
			acceptedValue = SetValidMinOn((int)value, 3);
		}
		private void nqNumericTextBox_TraversingCameraSyncLed2MaxOffBrightness_ValueChanged(object sender, object value, out object acceptedValue)
		{
			acceptedValue = SetValidMaxOff((int)value, 2);
		}
		private void nqNumericTextBox_TraversingCameraSyncLed2MinOnBrightness_ValueChanged(object sender, object value, out object acceptedValue)
		{
			acceptedValue = SetValidMinOn((int)value, 2);
		}
		private void nqNumericTextBox_TraversingCameraSyncLed1MaxOffBrightness_ValueChanged(object sender, object value, out object acceptedValue)
		{
			acceptedValue = SetValidMaxOff((int)value, 1);
		}
		private void nqNumericTextBox_TraversingCameraSyncLed1MinOnBrightness_ValueChanged(object sender, object value, out object acceptedValue)
		{
			acceptedValue = SetValidMinOn((int)value, 1);
		}
		private void nqNumericTextBox_TraversingCameraSyncLed0MaxOffBrightness_ValueChanged(object sender, object value, out object acceptedValue)
		{
			acceptedValue = SetValidMaxOff((int)value, 0);
		}
		private void nqNumericTextBox_TraversingCameraSyncLed0MinOnBrightness_ValueChanged(object sender, object value, out object acceptedValue)
		{
			acceptedValue = SetValidMinOn((int)value, 0);
		}

		private void nqNumericTextBox_TraversingCameraSyncLedsMaxOffVsMinOnBrightnessWeightPercent_ValueChanged(object sender, object value, out object acceptedValue)
		{
			// The box holds a whole percentage and the setting holds a fraction. 35 is stored as
			// 0.35 and shown back as Round(35.0) = 35.
			EagleViewSyncLedsSettings.MaxOffVsMinOnBrightnessWeight = ((int)value) / 100.0;
			acceptedValue = (int)Math.Round(EagleViewSyncLedsSettings.MaxOffVsMinOnBrightnessWeight * 100);
		}



		/// <summary>
		/// The search panel and the start/end panel accept input only in calibration mode. The four
		/// position labels are always visible.
		/// </summary>
		private void TraversingCameraSyncLedsConfigureComponents(bool aTraversingCameraSyncLedsCalibrationMode)
		{
			panel_TraversingCameraSearchSyncLeds.Enabled = aTraversingCameraSyncLedsCalibrationMode;
			label_TraversingCameraSyncLed1Position.Visible = label_TraversingCameraSyncLed2Position.Visible = label_TraversingCameraSyncLed3Position.Visible = label_TraversingCameraSyncLed0Position.Visible = true;

			panel_TraversingCameraSyncLedsSearchStartAndEnd.Enabled = aTraversingCameraSyncLedsCalibrationMode;

			bool traversingCameraSlicing = true;

			// traversingCameraSlicing is fixed at true, so all eight LED offset boxes are enabled
			// whatever the mode.
			nqNumericTextBox_TraversingCameraSyncLed0X.Enabled = nqNumericTextBox_TraversingCameraSyncLed0Y.Enabled = nqNumericTextBox_TraversingCameraSyncLed1Y.Enabled
															   = nqNumericTextBox_TraversingCameraSyncLed1X.Enabled = nqNumericTextBox_TraversingCameraSyncLed2X.Enabled = nqNumericTextBox_TraversingCameraSyncLed2Y.Enabled
															   = nqNumericTextBox_TraversingCameraSyncLed3Y.Enabled = nqNumericTextBox_TraversingCameraSyncLed3X.Enabled = traversingCameraSlicing;
		}

		/// <summary>
		/// If called off the UI thread, it re-invokes itself through Invoke and returns, so the
		/// body runs once, on the UI thread.
		/// </summary>
		private void UpdateTraversingCameraSyncLedsCalibrationMode()
		{
			if (InvokeRequired)
			{
				Invoke(new Action(
					delegate ()
					{
						UpdateTraversingCameraSyncLedsCalibrationMode();
					}));
				return;
			}

			// Sets the checkbox from TraversingCameraSyncLedsCalibrationMode, passing its
			// CheckedChanged handler to VisualHelper.SetCheckProgrammatically. The checkbox is
			// then disabled whenever MinimizeStripeWidth is set.
			VisualHelper.SetCheckProgrammatically(nqCheckBox_TraversingCameraSyncLedsCalibrationMode, nqCheckBox_TraversingCameraSyncLedsCalibrationMode_CheckedChanged, TraversingCameraSyncLedsCalibrationMode);
			nqCheckBox_TraversingCameraSyncLedsCalibrationMode.Enabled = !m_ScanModeInspectionSettings.MinimizeStripeWidth;
		}

		/// <summary>
		/// Same Invoke pattern. Writes the start value to its box and moves the start button, which
		/// in turn moves the end button.
		/// </summary>
		private void UpdateTraversingCameraSyncLedsSearchStart_mm()
		{
			if (InvokeRequired)
			{
				Invoke(new Action(
					delegate ()
					{
						UpdateTraversingCameraSyncLedsSearchStart_mm();
					}));
				return;
			}

			nqNumericTextBox_TraversingCameraSyncLedsSearchStart_mm.SetText(EagleViewSyncLedsSettings.SearchStart_mm);
			Layout_button_TraversingCameraSyncLedsSearchStart();
		}

		/// <summary>
		/// Same Invoke pattern. Only the end button moves, because the width does not affect the
		/// start.
		/// </summary>
		private void UpdateTraversingCameraSyncLedsSearchWidth_mm()
		{
			if (InvokeRequired)
			{
				Invoke(new Action(
					delegate ()
					{
						UpdateTraversingCameraSyncLedsSearchWidth_mm();
					}));
				return;
			}

			nqNumericTextBox_TraversingCameraSyncLedsSearchWidth_mm.SetText(EagleViewSyncLedsSettings.SearchWidth_mm);
			Layout_button_TraversingCameraSyncLedsSearchEnd();
		}

		/// <summary>
		/// Centres each label on its LED line. Every label uses label 3's width for centring.
		/// Example: picture Left -300, offset 400 (800 px), half width 15 gives Left 485.
		/// </summary>
		private void Layout_label_TraversingCameraSyncLed_Position()
		{
			int[] xOffsets = m_ScanModeInspectionSettings.TraversingCameraSyncLedOffsetX;
			int labelHalfWidth = label_TraversingCameraSyncLed3Position.Width / 2;
			int TCOffsetX3 = xOffsets[3] * 2;
			label_TraversingCameraSyncLed3Position.Left = pictureBox_TraversingCameraSearchSyncLeds.Left + TCOffsetX3 - labelHalfWidth;
			int TCOffsetX2 = xOffsets[2] * 2;
			label_TraversingCameraSyncLed2Position.Left = pictureBox_TraversingCameraSearchSyncLeds.Left + TCOffsetX2 - labelHalfWidth;
			int TCOffsetX1 = xOffsets[1] * 2;
			label_TraversingCameraSyncLed1Position.Left = pictureBox_TraversingCameraSearchSyncLeds.Left + TCOffsetX1 - labelHalfWidth;
			int TCOffsetX0 = xOffsets[0] * 2;
			label_TraversingCameraSyncLed0Position.Left = pictureBox_TraversingCameraSearchSyncLeds.Left + TCOffsetX0 - labelHalfWidth;
		}

		private void Layout_button_TraversingCameraSyncLedsSearchStart()
		{
			// The start button's left edge sits on the start line. The end button is laid out
			// again afterwards because it is placed from SearchEnd.
			int searchStart = EagleViewSyncLedsSettings.SearchStart * 2;
			button_TraversingCameraSyncLedsSearchStart.Left = pictureBox_TraversingCameraSearchSyncLeds.Left + searchStart;
			Layout_button_TraversingCameraSyncLedsSearchEnd();
		}

		private void Layout_button_TraversingCameraSyncLedsSearchEnd()
		{
			// The end button's right edge, not its left, is aligned to the end line, so the two
			// buttons sit inside the search window.
			int searchEnd = EagleViewSyncLedsSettings.SearchEnd * 2;
			button_TraversingCameraSyncLedsSearchEnd.Left = pictureBox_TraversingCameraSearchSyncLeds.Left + searchEnd - button_TraversingCameraSyncLedsSearchEnd.Width;
		}

		/// <summary>
		/// Sets the valid ranges of the eight offset boxes, then loads their values. The ranges
		/// come first so that the loaded values fall inside the new ranges.
		/// </summary>
		private void UpdateTraversingCameraSyncLedsLocations()
		{
			if (InvokeRequired)
			{
				Invoke(new Action(
					delegate ()
					{
						UpdateTraversingCameraSyncLedsLocations();
					}));
				return;
			}

			// Without an image, Y is limited to ±100. With one, the limit is half the image height
			// minus one: a 200-px image gives ±99.
			int max = 100;
			if (pictureBox_TraversingCameraSearchSyncLeds.Image != null)
			{
				max = pictureBox_TraversingCameraSearchSyncLeds.Image.Height / 2 - 1;
			}

			nqNumericTextBox_TraversingCameraSyncLed0Y.Maximum = nqNumericTextBox_TraversingCameraSyncLed1Y.Maximum
															   = nqNumericTextBox_TraversingCameraSyncLed2Y.Maximum = nqNumericTextBox_TraversingCameraSyncLed3Y.Maximum = max;

			int min = -max;
			nqNumericTextBox_TraversingCameraSyncLed0Y.Minimum = nqNumericTextBox_TraversingCameraSyncLed1Y.Minimum
															   = nqNumericTextBox_TraversingCameraSyncLed2Y.Minimum = nqNumericTextBox_TraversingCameraSyncLed3Y.Minimum = min;

			// X runs from 0 to the summed stripe sensor width minus one, covering every pixel
			// column.
			int width = StripeCameraSettings.StripeCameraSensorWidthSumPX - 1;
			nqNumericTextBox_TraversingCameraSyncLed0X.Maximum = nqNumericTextBox_TraversingCameraSyncLed1X.Maximum
															   = nqNumericTextBox_TraversingCameraSyncLed2X.Maximum = nqNumericTextBox_TraversingCameraSyncLed3X.Maximum = width;
			int zero = 0;
			nqNumericTextBox_TraversingCameraSyncLed0X.Minimum = nqNumericTextBox_TraversingCameraSyncLed1X.Minimum
															   = nqNumericTextBox_TraversingCameraSyncLed2X.Minimum = nqNumericTextBox_TraversingCameraSyncLed3X.Minimum = zero;

			int[] traversingCameraLeds_x = m_ScanModeInspectionSettings.TraversingCameraSyncLedOffsetX;
			int[] traversingCameraLeds_y = m_ScanModeInspectionSettings.TraversingCameraSyncLedOffsetY;

			nqNumericTextBox_TraversingCameraSyncLed3X.SetValue(traversingCameraLeds_x[3]);
			nqNumericTextBox_TraversingCameraSyncLed3Y.SetValue(traversingCameraLeds_y[3]);

			nqNumericTextBox_TraversingCameraSyncLed2X.SetValue(traversingCameraLeds_x[2]);
			nqNumericTextBox_TraversingCameraSyncLed2Y.SetValue(traversingCameraLeds_y[2]);

			nqNumericTextBox_TraversingCameraSyncLed1X.SetValue(traversingCameraLeds_x[1]);
			nqNumericTextBox_TraversingCameraSyncLed1Y.SetValue(traversingCameraLeds_y[1]);

			nqNumericTextBox_TraversingCameraSyncLed0X.SetValue(traversingCameraLeds_x[0]);
			nqNumericTextBox_TraversingCameraSyncLed0Y.SetValue(traversingCameraLeds_y[0]);

			// Labels are repositioned last so they match the offsets just loaded.
			Layout_label_TraversingCameraSyncLed_Position();
		}

		#endregion
	}
}
