/*
 * Wires the main form's handlers to the vision, production and settings objects reached through
 * GD. Small wrappers forward stripe and traversing camera commands to MyVision and return early
 * while GD.Vision is null. Event handlers apply changed view settings, license features, key
 * shortcuts, defect queue entries and job or order names to the UI. A web viewing change runs
 * inside a paused system: tf_PauseSystem, copying the flags, mirroring and AOI setup, color
 * correction and encoder direction, then tf_ResumeSystem and a traversing camera refresh. The data
 * processing thread and the dynamic roll map object are each created only while their field is
 * null and otherwise throw, and stopping the processing thread deactivates inspection first and
 * waits up to 5000 ms for it to end.
 */
#region Using Directives

using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.Linq.Expressions;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Forms;
using Apitron.PDF.Rasterizer;
using AuxiliaryFunctions;
using AuxiliaryFunctions.Extensions;
using AuxiliaryFunctions.IO;
using CameraLogic;
using Brilato.Core;
using Brilato.Core.DistanceMonitoring;
using static Brilato.Core.SequentialTasks;
using Brilato.Core.SystemQueues;
using JalbeNix.QLink;
using JalbeNix.QLink.Resources;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.ServiceRegistry.Services;
using RemotableObjects;
using RollCounter;
using TubeContracts;
using TubeControls;
using TubeForms;
using TubeHardware;
using TubeLog;
using TubeRecorder.DefectFile;
using TubeResources;
using TubeStorage;
using TubeSystem;
using TubeSystem.StateManager.Production;
using TubeUpdate;
using TubeUtilities;
using TubeWpfControls.Utilities;
using CommandLineParser = AuxiliaryFunctions.CommandLineParser;
using Hardware = TubeContracts.Hardware;

#endregion

namespace TubeScan
{
	/// <summary>
	/// Strobe Inspection class with complete system control.
	/// </summary>
	public partial class TubeScanMain : Form, nqIHardwareInfo
	{
		#region tf_StripeCameraThread commands

		/// <summary>
		/// Asks MyVision to switch the stripe camera thread to Alive and waits on the synchronous
		/// call; a call made while GD.Vision is null is ignored.
		/// </summary>
		private void tf_uEyeRequestResume()
		{
			if (Brilato.Core.GD.Vision == null)
			{
				return;
			}

			MyVision.ChangeStripeCameraStateSync(uEyeThreadState.Alive);
		}

		/// <summary>
		/// Same as the resume request, but moves the stripe camera thread to Paused.
		/// </summary>
		private void tf_uEyeRequestPause()
		{
			if (Brilato.Core.GD.Vision == null)
			{
				return;
			}

			MyVision.ChangeStripeCameraStateSync(uEyeThreadState.Paused);
		}

		/// <summary>
		/// Rebuilds the stripe AOIs from both mirror flags, sensor height, stripe width per camera,
		/// stripe height in lines, the global and per-stripe offsets, and the AOI start offset and
		/// expansion size, all read from GD at call time.
		/// </summary>
		private void tf_uEyeInitStripeAOI()
		{
			if (Brilato.Core.GD.Vision == null)
			{
				return;
			}

			MyVision.InitStripeAOIs(
				Brilato.Core.GD.Settings.MirrorLeftRight,
				Brilato.Core.GD.Settings.MirrorUpDown,
				Brilato.Core.GD.Settings.CameraSensorHeightOfStripeCameras,
				Brilato.Core.GD.Settings.StripeWidthPerCamera,
				Brilato.Core.GD.Settings.CameraStripeHeight_lines,
				Brilato.Core.GD.Settings.ScanModeInspectionSetting.GlobalStripeOffset,
				Brilato.Core.GD.Settings.StripeOffsets,
				Brilato.Core.GD.SystemSettings.AoiStartOffset,
				Brilato.Core.GD.SystemSettings.AoiExpansionSize);

			// The skip-line count for copying stripes is recomputed after the AOIs are rebuilt.
			Brilato.Core.GD.Production.UpdateNumberOfLinesToSkipFromTopDuringCopyStripe();
		}

		/// <summary>
		/// Applies only GD.Settings.MirrorLeftRight; unlike the up-down setter it does not refresh
		/// the skip-line count.
		/// </summary>
		private void tf_uEyeSetLeftRightMirrorForStripeCameras()
		{
			if (Brilato.Core.GD.Vision == null)
			{
				return;
			}

			MyVision.SetLeftRightMirrorForStripeCameras(Brilato.Core.GD.Settings.MirrorLeftRight);
		}

		private void tf_uEyeSetUpDownMirrorForStripeCameras()
		{
			if (Brilato.Core.GD.Vision == null)
			{
				return;
			}

			MyVision.SetUpDownMirrorForStripeCameras(Brilato.Core.GD.Settings.MirrorUpDown);
			// An up-down change also refreshes the number of lines skipped from the top when
			// stripes are copied.
			Brilato.Core.GD.Production.UpdateNumberOfLinesToSkipFromTopDuringCopyStripe();
		}

		/// <summary>
		/// Computes stripe camera color correction, passing the UseWhiteBalanceShadowBuffer flag
		/// with both white balance buffers, the stored blue, green and red averages, both mirror
		/// flags, the angled backing bar flag and the debug image flag.
		/// </summary>
		private void tf_uEyeCalculateColorCorr()
		{
			if (Brilato.Core.GD.Vision == null)
			{
				return;
			}

			MyVision.CalculateColorCorrForStripeCameras(
				Brilato.Core.GD.Production.UseWhiteBalanceShadowBuffer,
				Brilato.Core.GD.Memory.WhiteBalanceBuffer,
				Brilato.Core.GD.Memory.WhiteBalanceShadowBuffer,
				Brilato.Core.GD.Settings.WhiteBalBlueAverage,
				Brilato.Core.GD.Settings.WhiteBalGreenAverage,
				Brilato.Core.GD.Settings.WhiteBalRedAverage,
				Brilato.Core.GD.Settings.MirrorUpDown,
				Brilato.Core.GD.Settings.MirrorLeftRight,
				Brilato.Core.GD.Settings.ScanModeInspectionSetting.BackingBarIsAngled,
				Brilato.Core.GD.Settings.GenerateDebugImages);
		}


		#endregion

		#region tf_TraversingCameraThread commands

		private bool PauseTraversingCamera()
		{
			// Pauses only when vision exists and MyVision reports the traversing camera running;
			// the result tells the caller whether a resume is owed later.
			var res = Brilato.Core.GD.Vision != null &&
					  MyVision.IsTCRunning;

			if (res)
			{
				if (Brilato.Core.GD.Vision != null)
				{
					MyVision.ChangeTraversingCameraStateSync(uEyeThreadState.Paused);
				}
			}

			return res;
		}

		/// <summary>
		/// Applies the traversing camera mirror flags from WebViewingSetting while that camera is
		/// paused. If vision or the traversing camera is missing it returns before the mirror
		/// calls, so no resume is sent either.
		/// </summary>
		private void UpdateWebViewingSettingsForTraversingCamera()
		{
			var isTraversingCameraRunning = PauseTraversingCamera();

			if (Brilato.Core.GD.Vision == null ||
				MyVision.TraversingCamera == null)
			{
				return;
			}

			MyVision.SetLeftRightMirrorForTraversingCameras(
				Brilato.Core.GD.Settings.WebViewingSetting.TraversingCameraMirrorLeftRight);

			MyVision.SetUpDownMirrorForTraversingCameras(
				Brilato.Core.GD.Settings.WebViewingSetting.TraversingCameraMirrorUpDown);

			// Resumes only a camera that PauseTraversingCamera actually paused; a camera that was
			// already stopped stays stopped.
			if (isTraversingCameraRunning)
			{
				MyVision.ChangeTraversingCameraStateSync(uEyeThreadState.Alive);
			}
		}

		#endregion

		#region Event Handler Functions

		private void Update_WebViewingSettings(nqWebViewingSetting webViewingSetting, bool leftRightMirrorIsChanged)
		{
			#region Enter Pause State

			// The returned production state is kept and handed to tf_ResumeSystem below, so every
			// settings step in between runs while the system is paused.
			var productionState = tf_PauseSystem();

			#endregion

			// Inspection is deactivated (argument false) before any camera setting changes.
			Brilato.Core.GD.SystemProvider.RaiseDeactivateInspectionEvent(false);

			// The four flags are copied into GD.Settings first, because the tf_ stripe camera
			// methods below read the mirror flags from there, not from webViewingSetting.
			Brilato.Core.GD.Settings.MirrorLeftRight = webViewingSetting.MirrorLeftRight;
			Brilato.Core.GD.Settings.MirrorUpDown = webViewingSetting.MirrorUpDown;
			Brilato.Core.GD.Settings.RotateLiveImage = webViewingSetting.RotateLiveImage;
			Brilato.Core.GD.Settings.InvertEncoderDirection = webViewingSetting.InvertEncoderDirection;
			// Order matters: mirrors are set before the AOIs are rebuilt and before color
			// correction, both of which take the mirror flags as input.
			tf_uEyeSetLeftRightMirrorForStripeCameras();
			tf_uEyeSetUpDownMirrorForStripeCameras();
			tf_uEyeInitStripeAOI();
			tf_uEyeCalculateColorCorr();

			// Refresh encoder direction.
			IOController.SetIO(Hardware.IOPins.EncoderDirection, Brilato.Core.GD.Settings.InvertEncoderDirection, true);

			// Only a left-right change mirrors the lanes, clears zone data and refreshes the
			// camera sequence.
			if (leftRightMirrorIsChanged)
			{
				settingsWindow_EventChangeLeftRightMirrorMode();
				Brilato.Core.GD.Settings.RefreshCameraSequence();
			}

			// The rotation event runs while a reference may still exist; the discard event is
			// raised only after it.
			Brilato.Core.GD.SystemProvider.RaiseStripeCameraImageRotationChangedEvent();
			Brilato.Core.GD.SystemProvider.RaiseDiscardReferenceImageEvent();

			#region Leave Pause State

			tf_ResumeSystem(productionState);

			#endregion

			// Refresh traversing camera live image.
			UpdateWebViewingSettingsForTraversingCamera();
		}

		/// <summary>
		/// Applies the settings, then has the traversing camera control window re-import its
		/// calibration settings if that window exists.
		/// </summary>
		private void SystemProvider_ChangeWebViewingSetting(nqWebViewingSetting webViewingSetting, bool leftRightMirrorIsChanged)
		{
			Update_WebViewingSettings(webViewingSetting, leftRightMirrorIsChanged);

			traversingCameraControlWindow
						?.ImportCalibrationSettings();
		}

		#endregion

		/// <summary>
		/// Shows, hides and moves main form controls per licensed feature. Each feature is tested
		/// independently, so later blocks can override earlier ones: with both CounterEnable and
		/// ReportGeneration, lblControl.Left is set to 600 and then to button_Reports.Left.
		/// </summary>
		private void LicenseConfigurations()
		{
			if (s_licenseService.IsLicenseFeatureEnabled(Licenses.Signaling))
			{
				lblRepeatLength.Visible = true;
				butSetRepeatLength.Visible = true;
				label_TotalRepeats.Visible = true;
				button_TotalRepeats.Visible = true;
				button_SyncCorrection.Visible = false;
				butLiveView.Visible = true;
				butReference.Visible = true;
				button_VisualSettings.Visible = true;
				button_InspectionSettings.Visible = true;

				// The traversing camera button also appears when the TcGuiSimulation command line
				// argument is set, even if no traversing camera is expected.
				button_TraversingCamera.Visible = Brilato.Core.GD.SystemSettings.TraversingCameraExpected ||
												  CommandLineParser.Arguments.Instance["TcGuiSimulation"].IsSet;
			}

			if (s_licenseService.IsLicenseFeatureEnabled(Licenses.ExactLengthDetection))
			{
				lblControl.Left = 600;
			}

			// Without the DefectControl feature, defect control is switched on, rewinder control
			// off, and CameraToDefect_mm fixed at 1000.
			if (!s_licenseService.IsLicenseFeatureEnabled(Licenses.DefectControl))
			{
				IOControlSettings.DefectControlEnabled = true;
				IOControlSettings.RewinderControlEnabled = false;
				Brilato.Core.GD.Settings.CameraToDefect_mm = 1000;
			}

			if (s_licenseService.IsLicenseFeatureEnabled(Licenses.CounterEnable))
			{
				lblControl.Left = 600;
				button_Jobs.Visible = true;
			}

			if (s_licenseService.IsLicenseFeatureEnabled(Licenses.ReportGeneration))
			{
				// When the jobs button stayed hidden, the reports button moves into its position.
				if (!button_Jobs.Visible)
				{
					button_Reports.Left = button_Jobs.Left;
				}

				button_Reports.Visible = true;
				lblControl.Left = button_Reports.Left;
			}

			if (s_licenseService.IsDynamicRollmapEnabled())
			{
				button_DynamicRollMapWindow.Visible = false;
			}

			// Either MultiLane or ExactLengthDetection shows all lane related controls and
			// refreshes the lane dividers.
			if (s_licenseService.IsLicenseFeatureEnabled(Licenses.MultiLane) ||
				s_licenseService.IsLicenseFeatureEnabled(Licenses.ExactLengthDetection))
			{
				lblImagesPerLane.Visible = true;
				butImagesPerLane.Visible = true;
				lblSetNoOfLanes.Visible = true;
				butSetNoOfLanes.Visible = true;
				lblDefectsInQueue.Visible = true;
				button_Inspection.Visible = true;
				label_DefectiveRepeats.Visible = true;
				button_DefectiveRepeats.Visible = true;
				panel_LaneButtons.Visible = true;
				panel_LaneButtonsExtended.Visible = true;
				RefreshLaneDividers(true);
			}
			else
			{
				// Otherwise one lane is forced: lanes 0 to 19 are disabled and their count buttons
				// reset to red with text 0, so Lanes and defectCountButtons must each hold at
				// least 20 entries.
				m_RollSettings.NumberOfLanes = 1;
				for (var i = 0; i < 20; i++)
				{
					Brilato.Core.GD.Settings.Lanes[i].enabled = false;
					defectCountButtons[i].Image = Properties.Resources.button_50x30red;
					defectCountButtons[i].Text = "0";
				}

				// Lane dividers are set up for zero dividers and the first count button is hidden
				// as well.
				InitLaneDividers(0);
				defectCountButtons[0].Visible = false;
			}

			DeActivateQLinkControls();

			// Each window is shown once and at once hidden again (ExternalClose for the settings
			// window), leaving both not visible when the method returns.
			settingsWindow.Show();
			settingsWindow.ExternalClose();
			inspectionSettingsWindow.Show();
			inspectionSettingsWindow.Hide();
		}

		private void DeActivateQLinkControls()
		{
			// Edits require QLink and no rewinder; e.g. QLink licensed, no rewinder, no recipes
			// gives edits true, so the workflow button and both workflow label controls become
			// visible.
			var qLinkRecipes = s_licenseService.IsLicenseFeatureEnabled(Licenses.OnlineRecipes);
			var qLinkRewinder = s_licenseService.IsQLinkRewinder();
			var qLinkEdits = s_licenseService.IsLicenseFeatureEnabled(Licenses.QLink) &&
							 !qLinkRewinder;

			var showWorkflowStatus = qLinkEdits || qLinkRecipes || qLinkRewinder;
			// The workflow button needs any of the three flags but is always hidden when online
			// recipes are licensed.
			button_Workflow.Visible = showWorkflowStatus && !qLinkRecipes;

			label_WorkflowLabels.Visible = qLinkEdits;
			button_WorkflowLabels.Visible = qLinkEdits;

			// Only from the NoWorkflow state: the production state is advanced, the jobs button
			// follows UseJobManagement, and this form subscribes to later changes of that setting.
			if ((qLinkEdits || qLinkRecipes) && Brilato.Core.GD.Production.State.Current == ProductionStates.NoWorkflow)
			{
				Brilato.Core.GD.Production.State.ChangeState();
				button_Jobs.Visible = m_QLinkConfig.UseJobManagement;
				Brilato.Core.SystemSettings.QLink.QLinkConfiguration.UseJobManagementChanged += QLinkConfiguration_UseJobManagementChanged;
			}
		}

		/// <summary>
		/// Keeps the jobs button visibility equal to the new UseJobManagement value.
		/// </summary>
		void QLinkConfiguration_UseJobManagementChanged(bool activated)
		{
			button_Jobs.Visible = activated;
		}

		#region Event Handler Functions

		private void SystemProvider_UpdateInfosEvent()
		{
			// Called from another thread, it re-enters itself through a blocking Invoke on the UI
			// thread and returns, so UpdateInfos always runs on the UI thread.
			if (this.InvokeRequired)
			{
				this.Invoke(new Action(() => { SystemProvider_UpdateInfosEvent(); }));
				return;
			}

			UpdateInfos();
		}

		private void TraversingCamera_CylinderSettingsChangedEvent()
		{
			// Same UI thread marshalling as above, then refreshes the repeat information.
			if (InvokeRequired)
			{
				Invoke(new Action(() => { TraversingCamera_CylinderSettingsChangedEvent(); }));
				return;
			}

			UpdateRepeatInfo();
		}

		/// <summary>
		/// Sends the distance between traversing camera images in encoder impulses from settings;
		/// the overload below sends a caller-given pulse count. Both take the full resolution mode
		/// flag from settings.
		/// </summary>
		private void SendCylinderHeightToController(ResetTriggerOffsetControl resetTriggerOffsetControl)
		{
			mEyeThreadClassObject.SendDistanceBetweenImages_FullEncoderPulses(Brilato.Core.GD.Settings.TraversingCamera_DistanceBetweenImages_EncoderImpulses,
				Brilato.Core.GD.Settings.TraversingCamera_IsHardwareFullResolutionMode, resetTriggerOffsetControl);
		}

		private void SendCylinderHeightToController(int pulses, ResetTriggerOffsetControl resetTriggerOffsetControl)
		{
			mEyeThreadClassObject.SendDistanceBetweenImages_FullEncoderPulses(pulses,
				Brilato.Core.GD.Settings.TraversingCamera_IsHardwareFullResolutionMode, resetTriggerOffsetControl);
		}

		/// <summary>
		/// Forwards an absolute trigger offset in mm together with image distance, resolution mode,
		/// encoder resolution and a correction factor.
		/// </summary>
		private void TraversingCamera_SetTriggerOffsetInMm(double aTriggerOffset_mm, double aDistanceBetweenImages_mm, bool aIsHardwareFullResolutionMode, double aEncoderResolution_mm,
			double aCorrectionFactor)
		{
			mEyeThreadClassObject.SetTriggerOffset_mm(aTriggerOffset_mm, aDistanceBetweenImages_mm, aIsHardwareFullResolutionMode, aEncoderResolution_mm, aCorrectionFactor);
		}

		/// <summary>
		/// Forwards a relative change of the trigger offset; unlike the absolute setter it takes no
		/// correction factor.
		/// </summary>
		private void TraversingCamera_ChangeTriggerOffsetInMm(double aDelta_mm, double aDistanceBetweenImages_mm, bool aIsHardwareFullResolutionMode, double aEncoderResolution_mm)
		{
			mEyeThreadClassObject.ChangeTriggerOffset_mm(aDelta_mm, aDistanceBetweenImages_mm, aIsHardwareFullResolutionMode, aEncoderResolution_mm);
		}

		/// <summary>
		/// Runs from Update_WebViewingSettings when the left-right flag changed; lanes are mirrored
		/// before the zone data is cleared.
		/// </summary>
		private void settingsWindow_EventChangeLeftRightMirrorMode()
		{
			MirrorLanes();

			//invalidate reference, zone shape data becomes negative.
			ClearAllZoneData();
		}

		/// <summary>
		/// Rotates the WPF live image and mirrors the lanes in every case. Without a reference
		/// image it stops there; with one it clears zone data, rotates the measurement settings,
		/// rebuilds distance monitoring zones, refreshes measurement data and reruns automatic
		/// matrix detection, in that order.
		/// </summary>
		private void SystemProvider_StripeCameraImageRotationChanged()
		{
			_inv_WPFRotateLiveImage();

			//check whether to update reference before resetting it in the following
			showNewReference = Brilato.Core.GD.Production.ReferenceImagePresent;

			MirrorLanes();

			if (!showNewReference)
			{
				return;
			}

			//invalidate reference, zone shape data becomes negative.
			ClearAllZoneData();

			Brilato.Core.GD.Settings.mMeasurementSettings.Rotate();

			CreateDistanceMonitoringZones();

			RefreshMeasurementData();
			RunCompleteAutoMatrixDetection();
		}

		/// <summary>
		/// Discards the zone pixel map, sets all three zone sets to null, clears pixel map memory
		/// and reinitialises zone processing; measurement zones are cleared only if that list
		/// exists.
		/// </summary>
		private void ClearAllZoneData()
		{
			Brilato.Core.GD.Production.ZoneProcessing.DiscardZonePixelMap();
			Brilato.Core.GD.Settings.SetZones(null, null, null);
			Brilato.Core.GD.Production.ZoneProcessing.ClearPixelMapMemoryData();
			Brilato.Core.GD.Production.ZoneProcessing.ReInitialize();
			Brilato.Core.GD.Settings.mMeasurementSettings.MeasurementZones?.Clear();
		}

		/// <summary>
		/// Does nothing unless distance monitoring is enabled. The reference image is assigned
		/// before CreateZones, which gets the measurement settings and the live image rotation
		/// flag, and defects are then hidden in the measurement results window.
		/// </summary>
		private void CreateDistanceMonitoringZones()
		{
			if (!DistanceMonitoring.Instance.Enabled)
			{
				return;
			}

			DistanceMonitoring.Instance.ReferenceImage = Brilato.Core.GD.Memory.mReference;
			DistanceMonitoring.Instance.CreateZones(Brilato.Core.GD.Settings.mMeasurementSettings, Brilato.Core.GD.Settings.RotateLiveImage);
			measurementResultsWindow.HideDefects = true;
		}

		private void settingsWindow_EventTerminateSystemThreads()
		{
			// Settings are saved (argument true) before the threads are terminated.
			Brilato.Core.GD.SaveSettings(true);
			TerminateSystemThreads();
		}

		/// <summary>
		/// Compares the raw Keys value: Control is 131072 and Shift is 65536, so Ctrl+Shift adds
		/// 196608 to the letter's key code, e.g. R (82) gives 196690. The first three checks are
		/// separate ifs and the rest form one else-if chain; since all codes differ, one key press
		/// triggers at most one action.
		/// </summary>
		private void CheckKey(Keys keyData)
		{
			var code = (int)keyData;

			if (code
				== 196676) //196676: ctrl & shift & D pressed: direct open of the settings window and go to the Logging configuration tab
			{
				OpenSettingsAndShowTab(nqSettingsWindow.PreSelectableTab.LogConfig, "D");
			}

			if (code
				== 196692) //196692: ctrl & shift & T pressed: direct open of the settings window and go to the sensor configuration tab
			{
				OpenSettingsAndShowTab(nqSettingsWindow.PreSelectableTab.Sensor, "T");
			}

			if (code
				== 196675) //196675: ctrl & shift & C pressed: direct open of the settings window and go to the camera tab
			{
				OpenSettingsAndShowTab(nqSettingsWindow.PreSelectableTab.Camera, "C");
			}

			if (code == 196690) // reset Stripe Camera thread
			{
				ResetCameraThread();
				DebugOutput.tbxBestMatch.AppendText($"Pressed CTRL+SHIFT+R\r\n");
			}
			else if (code == 196673) //save 1 frame image
			{
				DebugOutput.tbxBestMatch.AppendText($"Pressed CTRL+SHIFT+A\r\n");
				Brilato.Core.GD.Debug.RaiseEmergencySaveImagesEvent(1);
			}
			else if (code == 196679)
			{
				DebugOutput.tbxBestMatch.AppendText($"Pressed CTRL+SHIFT+G\r\n");
				Brilato.Core.GD.Debug.RaiseEmergencyGenerateDefectsEvent(1);
			}
			else if (code == 196691) //save 10 frame images
			{
				DebugOutput.tbxBestMatch.AppendText($"Pressed CTRL+SHIFT+S\r\n");
				Brilato.Core.GD.Debug.RaiseEmergencySaveImagesEvent(10);
			}
			else if (code == 196677) // toggle defect image update
			{
				// Flips mUpdateDefectImage on each Ctrl+Shift+E press.
				mUpdateDefectImage = !mUpdateDefectImage;
				DebugOutput.tbxBestMatch.AppendText($"Pressed CTRL+SHIFT+E\r\n");
			}
		}


		/// <summary>
		/// Selects the tab and shows the settings window only when it is hidden; an open window
		/// keeps its current tab. The debug output window is brought to front and the key is logged
		/// either way.
		/// </summary>
		private void OpenSettingsAndShowTab(nqSettingsWindow.PreSelectableTab tab, string controlCharacter)
		{
			if (!settingsWindow.Visible)
			{
				settingsWindow.SelectTab(tab);
				settingsWindow.Show();
			}

			DebugOutput.BringToFront();
			DebugOutput.tbxBestMatch.AppendText($"Pressed CTRL+SHIFT+{controlCharacter}\r\n");
		}

		private void DefectQueueWindow_EvtPositionSelected(nqErrorEntry e, bool teach, bool targetReached)
		{
			// Does not act on the defect here; the selected entry and its teach and target-reached
			// flags go as a task into ConcurrentTasks.
			ConcurrentTasks.Add(new SpecialFromDefectQueueTask(e) { Teach = teach, TargetReached = targetReached });
		}

		private void defectQueue_ClearDefectAndRewinderControlQueuesEvent(object sender, EventArgs e)
		{
			// The live view is reset first if the WPF window exists, then both queues are cleared.
			strobeWindowWPF?.ResetLiveView();
			ClearDefectAndRewinderControlQueuesAndInformI2C();
		}

		private void defectQueue_EvtErrorDetected(long aCurrentCameraPosition, long aPosIndex, long dataLinePrev, int RegXPrev, long dataLine, int RegX, int RegY, double RegQuality, int repeatID, bool isSkippable)
		{
			// aCurrentCameraPosition is used only for EnsureMaxDistance on the queue; the new
			// entry itself stores aPosIndex as value.
			Brilato.Core.GD.Production.qErrorQueue.EnsureMaxDistance(aCurrentCameraPosition);
			// Use the camera position of the defect's beginning, and not the end of the error region.
			var err = new nqErrorEntry
			{
				datalinePrev = dataLinePrev,
				RegXPrev = RegXPrev,
				dataline = dataLine,
				RegX = RegX,
				RegY = RegY,
				RegQuality = RegQuality,
				RepeatID = repeatID,
				IsSkippable = isSkippable,
				value = aPosIndex
			};
			Brilato.Core.GD.Production.qErrorQueue.Enqueue(ref err);
		}

		private void Production_CurrentlyLoadedJobNameChangedEvent(string jobName, bool modified)
		{
			// A null job name shows DEFAULT_JOB.
			var label_text = jobName ?? UserMessages.DEFAULT_JOB;

			// With OnlineRecipes or QLink licensed, the label is left unchanged; the template
			// change goes to order management only while not in production.
			if (s_licenseService.IsLicenseFeatureEnabled(Licenses.OnlineRecipes) ||
				s_licenseService.IsLicenseFeatureEnabled(Licenses.QLink))
			{
				if (!Brilato.Core.GD.Production.State.IsInProduction)
				{
					Brilato.Core.GD.Production.OrderManagement.OnTemplateChanged(jobName);
				}

				return;
			}

			// A modified job gets a trailing asterisk, e.g. "JobA" shows as "JobA*".
			if (modified)
			{
				label_text = label_text + "*";
			}

			label_CurrentlyLoadedJobName.Text = label_text;
		}

		/// <summary>
		/// Ignores a null order. Shows the order id and appends " | " plus the article id when the
		/// current position has a non-blank one, e.g. order "O1" with article "A7" gives "O1 | A7".
		/// </summary>
		private void OnOrderManagement_OrderChange(TubeSystem.Workflow.NetCounters.IOrder order)
		{
			if (order == null)
			{
				return;
			}

			string label_text = order.OrderID;

			if (order.CurrentPosition != null && !string.IsNullOrWhiteSpace(order.CurrentPosition.ArticleID))
			{
				label_text = label_text + " | " + order.CurrentPosition.ArticleID;
			}

			label_CurrentlyLoadedJobName.Text = label_text;
		}

		private void Production_ReplaceLiveViewByReferenceImageChanged()
		{
			// Nothing happens while strobeWindowWPF is null.
			if (strobeWindowWPF != null)
			{
				// Off the dispatcher thread the handler re-posts itself with a non-blocking
				// BeginInvoke, so the caller may return before the image changes.
				if (strobeWindowWPF.Dispatcher.CheckAccess())
				{
					if (Brilato.Core.GD.Production.ReplaceLiveViewByReferenceImage)
					{
						strobeWindowWPF.ShowReferenceImageAsLiveImage();
					}
					else
					{
						strobeWindowWPF.HideReferenceImageOnLiveImage();
					}
				}
				else
				{
					strobeWindowWPF.Dispatcher.BeginInvoke(new Action(() => { Production_ReplaceLiveViewByReferenceImageChanged(); }));
				}
			}
		}

		/// <summary>
		/// This and the next two handlers only pass production values on to mEyeThreadClassObject.
		/// </summary>
		private void Production_EvtSetSkipStripe(int[] aNumberOfStripes)
		{
			mEyeThreadClassObject.SetSkipStripes(aNumberOfStripes);
		}

		private void Production_EvtSetSimulationXOffset(int aSimulationXOffset)
		{
			mEyeThreadClassObject.SetSimulationXOffset(aSimulationXOffset);
		}

		private void Production_EvtSetMissedTriggerAsEmergencyError(int aNumberOfMissedTriggerAsEmergencyError)
		{
			mEyeThreadClassObject.SetMissedTriggerAsEmergencyError(aNumberOfMissedTriggerAsEmergencyError);
		}

		private void Production_ReferenceImageChanged(bool referenceImagePresent, ulong repeatNumber, double registrationQuality)
		{
			// Only a new reference is handled: its registration quality becomes the current fine
			// registration precision and, with dynamic roll map, a reference bookmark is added for
			// the repeat. A removed reference changes nothing here.
			if (referenceImagePresent)
			{
				Brilato.Core.GD.Production.CurrentFineRegistrationPrecisionReference = registrationQuality;

				if (IsDynamicRollMap)
				{
					m_DefectFileService.AddNewReferenceBookmark(repeatNumber);
				}
			}
		}

		private void Production_InspectionHasRunOnLastRepeatChanged(bool inspectionHasRunOnLastRepeat, ulong repeatNumber)
		{
			// With dynamic roll map, each report adds a bookmark recording whether inspection ran
			// on that repeat.
			if (IsDynamicRollMap)
			{
				m_DefectFileService.AddNewInspectionBookmark(repeatNumber, inspectionHasRunOnLastRepeat);
			}
		}

		#endregion

		#region Client Roller Speed Strobe

		private bool ReallyMonitorSpeedStrobeOption
		{
			get
			{
				// True only when the option flag is set and no traversing camera is expected.
				return monitorSpeedStrobeOption && !Brilato.Core.GD.SystemSettings.TraversingCameraExpected;
			}
		}

		private void ResetSpeedStrobeStatistic()
		{
			// Zeros the accumulated interval, the last snapshot ticks and both threshold counters
			// together.
			accumulatedSpeedMesurementIntervalInTicks = 0;
			lastLongSpeedMesurementSnapshotTicks = 0;
			measurementsBelowSpeedStrobeThreshold = 0;
			measurementsAboveSpeedStrobeThreshold = 0;
		}

		private void ShowSpeedStrobeRequired()
		{
			// The flag stays true from before the synchronous inspection stop until the message
			// box call returns.
			isInShowShowSpeedStrobeRequired = true;
			DeactivateInspection(false, false);
			nqMessageBox.Show("Licensing of Speed Strobe option is required!",
							  nqMessageBox.nqMessageBoxButtons.OK, true);
			isInShowShowSpeedStrobeRequired = false;
		}
		#endregion

		#region UpdateInfos

		private void UpdateInfos()
		{
			ShowCameraStatusTextAndSetbutLiveViewEnabledProperty();
			settingsWindow.UpdateInfos();
		}

		private void ShowCameraStatusTextAndSetbutLiveViewEnabledProperty()
		{
			// The status text and the live view button both follow CameraInitializedOK.
			lblCameraStatus.Text = Brilato.Core.GD.Production.CameraInitializedOK ? UserMessages.CAMERA_READY : UserMessages.CAMERA_NOT_INITIALIZED_SHORT;
			butLiveView.Enabled = Brilato.Core.GD.Production.CameraInitializedOK;
		}

		#endregion

		private void settingsWindow_EventLiveAverageImage()
		{
			// Toggles the average image window; the button text always names the action the next
			// click will do.
			if (ShowLiveAverageImage == false)
			{
				liveAverageWindowWPF.Show();
				ShowLiveAverageImage = true;
				settingsWindow.butLiveAverageImage.Text = "Hide Average Image";
			}
			else
			{
				liveAverageWindowWPF.Hide();
				ShowLiveAverageImage = false;
				settingsWindow.butLiveAverageImage.Text = "Show Average Image";
			}
		}

		private void settingsWindow_EventCatchLiveAverageImage()
		{
			// Only sets the flag; the next live average image is caught wherever that flag is
			// read.
			bCatchNextLiveAverageImage = true;
		}

		private void Update_nqAlgorithms_NumberOfFeeds()
		{
			TubeSpeedAlgorithms.nqAlgorithms.NumberOfFeeds = Brilato.Core.GD.Settings.NumberOfParallelFeedsInAlgorithms;
		}

		private void UpdateCountersTexts()
		{
			// Length display takes priority over images, images over repeats; in each branch
			// CountGood picks the good wording instead of the defective one.
			if (m_RollCounterSettings.ShowLength)
			{
				label_TotalRepeats.Text = UserMessages.TOTAL_LENGTH;
				label_DefectiveRepeats.Text = m_RollCounterSettings.CountGood ? UserMessages.GOOD_LENGTH : UserMessages.DEFECTIVE_LENGTH;
				label_WorkflowLabels.Text = Translations.LENGTH_NET;
			}
			else if (m_RollCounterSettings.ShowImages)
			{
				label_TotalRepeats.Text = UserMessages.TOTAL_LABELS;
				label_DefectiveRepeats.Text = m_RollCounterSettings.CountGood ? UserMessages.GOOD_LABELS : UserMessages.DEFECTIVE_LABELS;
				label_WorkflowLabels.Text = Translations.LABELS_NET;
			}
			else
			{
				label_TotalRepeats.Text = UserMessages.TOTAL_REPEATS;
				label_DefectiveRepeats.Text = m_RollCounterSettings.CountGood ? UserMessages.GOOD_REPEATS : UserMessages.DEFECTIVE_REPEATS;
				label_WorkflowLabels.Text = Translations.REPEATS_NET;
			}
		}

		#region Program Exit

		private void exitWindow_CloseProgram()
		{
			// The QLink NAS is shut down before anything else on exit.
			QLinkManager.Instance.ShutDownQLinkNAS();

			// Here a System.Windows.Forms.Form.Close() event gets fired.
			if (Brilato.Core.GD.Production.GotoOSOnExit == false &&
				!System.Diagnostics.Debugger.IsAttached)
			{
				ShouldShutdownSystem = true;
			}
			else
			{
				ShouldShutdownSystem = false;
			}

			QLinkRewinder?.ForceClose();

			Close();

		}

		/// <summary>
		/// Shows the error window, sets GotoOSOnExit so the exit path below leaves
		/// ShouldShutdownSystem false, then runs the normal exit sequence.
		/// </summary>
		private void EmergencyExitProgram()
		{
			new InteractionWindow("Unrecoverable TubeScan Error. Trying to terminate TubeScan.").Show();
			Brilato.Core.GD.Production.GotoOSOnExit = true;
			exitWindow_CloseProgram();
		}

		#endregion

		#region Data Processing

		/// <summary>
		/// Creates and starts the data processing thread.
		/// </summary>
		private void CreateAndStartDataProcessingThread()
		{
			// Creates a thread only while the field is null; the StopDataProcessingThread call in
			// this branch then finds a null field and does nothing.
			if (dataProcessingThread == null)
			{
				StopDataProcessingThread();

				dataProcessingClassObject = new nqDataProcessingClass(this);
				dataProcessingThread = nqDataProcessingThreadFactory.Instance.CreateThread(dataProcessingClassObject.DataProcessingThread);

				log.Info("New data processing thread with sequency ID {0} is created.", dataProcessingThread.uniqueSequencyID);
				dataProcessingThread.Start();

				// The caller blocks for one second after the thread starts.
				Thread.Sleep(1000);
			}
			else
			{
				throw new InvalidOperationException("Data processing thread already running (dataProcessingThread != null).");
			}
		}

		/// <summary>
		/// Stops the data processing thread.
		/// </summary>
		private void StopDataProcessingThread()
		{
			if (dataProcessingThread != null)
			{
				// Inspection is stopped synchronously before the thread is asked to finish.
				DeactivateInspection(async: false, performNotCompleteShutdown: true);

				int sequencyID = dataProcessingThread.uniqueSequencyID;

				// When the watchdog reports the thread running, processing is told to finish and
				// TerminateThread waits up to 5000 ms; a true result is logged as an abort.
				if (tsThreadWatchDog.IsDataProcessingThreadRunning)
				{
					log.Info("Try to set finished state for data processing with sequency ID {0} to Stopped.", sequencyID);

					dataProcessingClassObject.FinishDataProcessing();

					log.Info("Finished state is set for data processing with sequency ID {0} to Stopped.", sequencyID);

					if (nqBaseThread.TerminateThread(ref dataProcessingThread, 5000))
					{
						log.Warn("Data processing thread with sequency ID {0} is aborted after {1} milliseconds because not reacting fast enough.", sequencyID, 5000);
					}
					else
					{
						log.Info("Data processing thread with sequency ID {0} is terminated normally.", sequencyID);
					}
				}
				else
				{
					log.Warn("Data processing thread with sequency ID {0} is already unexpected terminated.", sequencyID);
				}
			}
		}

		/// <summary>
		/// Stops the Dynamic Roll Map Processing thread.
		/// </summary>
		private void StopDynamicRollMapProcessingThread()
		{
			// The object is disposed through SafeDispose, which takes the field by ref.
			if (dynamicRollMapProcessingClassObject != null)
			{
				Termination.SafeDispose(ref dynamicRollMapProcessingClassObject);
			}
		}

		/// <summary>
		/// Creates and starts the Dynamic Roll Map Processing thread.
		/// </summary>
		private void CreateAndStartDynamicRollMapProcessingThread()
		{
			// The defect file is opened for writing and exposed before the null check, so this
			// happens even when the method then throws.
			m_DefectFileService.OpenDefectStorageFileWrite(Brilato.Core.GD.Production.DefectFilm);
			ExposeDefectFileToService(m_DefectFileService.DefectFile);

			if (dynamicRollMapProcessingClassObject == null)
			{
				// Built from the three roll map defect buffers, the current roll ticket, the open
				// defect file and the zone color option; its OnTeach event is wired to
				// OnTeachDefectEntry.
				dynamicRollMapProcessingClassObject = new nqDynamicRollMapProcessingClass(
					new DefectImageBuffers(Brilato.Core.GD.Memory.mRollMapDefectMaskBuffer, Brilato.Core.GD.Memory.mRollMapDefectImageBuffer, Brilato.Core.GD.Memory.mRollMapDefectReferenceBuffer),
					Brilato.Core.GD.Production.CurrentRollTicket,
					m_DefectFileService.DefectFile, Brilato.Core.GD.SystemSettings.ZoneProcessingConfiguration.ShowBlobsInZoneColorsAfterSelectionOfRollmapDefect);
				dynamicRollMapProcessingClassObject.OnTeach += OnTeachDefectEntry;
			}
			else
			{
				throw new InvalidOperationException("Dynamic Roll Map UI handling thread is already running (dynamicRollMapProcessingClassObject != null).");
			}
		}

		/// <summary>
		/// Makes up to three attempts, 50 ms apart. Each attempt refreshes the masked reference
		/// image, adds a LEARNED_DEFECT bookmark at the entry's repeat number, teaches the defect,
		/// and sets the picture box on the UI thread through a blocking Invoke. If all three fail,
		/// the user is asked to retry.
		/// </summary>
		private void OnTeachDefectEntry(DefectFileEntryData entry)
		{
			bool success = false;
			for (var i = 0; i < 3; i++)
			{
				try
				{
					UpdateMaskedReferenceImage(maskedReferenceImage.Height);
					// The repeat number is cast to int for the bookmark.
					m_DefectFileService.AddBookmark(TubeSystem.Objects.Bookmarks.CustomizableBookmarkFactory.Create(TubeSystem.Objects.Bookmarks.CustomizableBookmarkType.LEARNED_DEFECT, (int)entry.CurrentRepeatNumber));
					DefectTeaching.Teach(entry, maskedReferenceImage);
					this.Invoke(new Action(() =>
					{
						pictureBox_ReferenceImage.Image = maskedReferenceImage.Bitmap;
					}));
					success = true;
				}
				catch (Exception e)
				{
					// Any exception counts as the reference image being in use and leads to
					// another attempt.
					log.Warn(e, "Couldn't learn defect, because reference image is currently in use. Retrying.");
					Thread.Sleep(50);
					continue;
				}
				// Reached only after a successful attempt, ending the retry loop.
				break;
			}
			if (success == false)
			{
				log.Warn("Couldn't learn defect, because reference image is currently in use. Wait for user retry.");
				m_statusMessageService.PopupMessage("Couldn't learn defect, because reference image is currently in use. Please retry.");
			}
		}
	}

	#endregion
}
