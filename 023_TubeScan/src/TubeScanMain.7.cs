/*
 * Handles the main form's reactions to lane and repeat requests, to production and dialog events
 * and to camera events, and runs the startup sequence once settings are loaded. A lane request in
 * millimetres is scaled to window pixels and packed into a fixed 21-entry lane array. It is
 * applied only when it differs from the current layout, and inspection is deactivated before the
 * change. Handlers that can be raised off the UI thread pass themselves back to it through Invoke
 * or BeginInvoke before touching controls. InitializeAfterGDLoad wires events, creates and
 * initializes the camera thread object, and sizes memory from values that camera initialization
 * writes back. It then checks the license and starts the camera, processing and optional threads;
 * a second call throws while the camera thread object exists.
 */
using AuxiliaryFunctions;
using AuxiliaryFunctions.Extensions;
using NLog;
using Brilato.Core;
using TubeForms.Commands;
using Brilato.Core.DistanceMonitoring;
using JalbeNix.CameraLogic.CameraControl;
using JalbeNix.PdfValidation.HorizontalDistortion;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TubeContracts.Structs;
using TubeForms;
using TubeHardware;
using TubeHardware.StepperMotor.Parameters;
using TubeResources;
using TubeSystem;
using TubeSystem.Objects.Bookmarks;
using TubeSystem.StateManager.Production;
using CommandLineParser = AuxiliaryFunctions.CommandLineParser;

namespace TubeScan
{
	public partial class TubeScanMain : Form, nqIHardwareInfo
	{
		private void OnRepeatConfigurationChangeRequest(double repeatHeightMM, int imagesPerLane, double leftLaneOffset, double webWidth, double[] lanes)
		{
			// Images per lane is clamped to 1..4, so a request of 0 becomes 1 and a request of 7
			// becomes 4.
			if (imagesPerLane < 1)
			{
				imagesPerLane = 1;
			}
			else if (imagesPerLane > 4)
			{
				imagesPerLane = 4;
			}
			// Only a real change updates the button text and sets generateInspectionZones, so the
			// zones are rebuilt just when the count moved.
			if (imagesPerLane != m_RollSettings.ImagesPerLane)
			{
				m_RollSettings.ImagesPerLane = imagesPerLane;
				butImagesPerLane.Text = Convert.ToString(m_RollSettings.ImagesPerLane);
				generateInspectionZones = true;
			}
			// A null or empty lane array leaves the lane layout untouched; only images per lane
			// and repeat height can change then.
			if (lanes != null && lanes.Length > 0)
			{
				int stripeWidthTotalNumberOfUsedPixels = GD.Settings.StripeWidthTotalNumberOfUsedPixels;
				// laneScale converts millimetres to window pixels. Example: window width 1000,
				// 2000 used pixels and a resolution of 0.1 mm give 0.5 window pixels per used
				// pixel and a laneScale of 5, so a 50 mm lane is 250 pixels wide.
				double windowPixelsPerUsedPixel = (double)GD.Settings.UserControlWindowWidth / (double)stripeWidthTotalNumberOfUsedPixels;
				double laneScale = windowPixelsPerUsedPixel / GD.Settings.CameraResolution_mm;
				List<LANEstruc> list = new List<LANEstruc>();
				// Each lane is rounded on its own before summing, the same way the loop below
				// rounds it, so this total matches the widths actually placed.
				int requestedLanesWidth = (from l in lanes
					select (int)Math.Round(l * laneScale)).Sum();
				int boundariesWidth = GD.Settings.RightLaneBoundary - GD.Settings.LeftLaneBoundary;
				int lanePosition = (int)Math.Round(leftLaneOffset * laneScale);
				// A negative offset, or one past the stripe width, is treated as no offset.
				if (lanePosition < 0 || lanePosition > stripeWidthTotalNumberOfUsedPixels)
				{
					lanePosition = 0;
				}
				// With no offset, the lanes start at the left boundary if they fit between the
				// boundaries. Example: boundaries 200 and 1800 leave 1600 pixels, so lanes
				// totalling 1500 start at 200. Lanes totalling 1700 start at 0.
				if (lanePosition == 0 && requestedLanesWidth <= boundariesWidth)
				{
					lanePosition = GD.Settings.LeftLaneBoundary;
				}
				foreach (double laneWidthMM in lanes)
				{
					// Lanes beyond the stripe's right edge are dropped once the running position
					// reaches it.
					if (lanePosition >= stripeWidthTotalNumberOfUsedPixels)
					{
						break;
					}
					int laneWidth = (int)Math.Round(laneWidthMM * laneScale);
					// A lane rounding to zero or less is not added, but its width is still added
					// to the running position.
					if (lanePosition < stripeWidthTotalNumberOfUsedPixels && laneWidth > 0)
					{
						// The last lane that sticks out is clipped to end exactly at the stripe
						// width. Example: with a width of 2000, a lane at 1900 asking for 250
						// becomes 100 wide.
						if (lanePosition + laneWidth > stripeWidthTotalNumberOfUsedPixels)
						{
							laneWidth = stripeWidthTotalNumberOfUsedPixels - lanePosition;
						}
						list.Add(new LANEstruc
						{
							enabled = true,
							left_pos = lanePosition,
							width = laneWidth
						});
					}
					lanePosition += laneWidth;
				}
				// At most 20 lanes count as used. lastLaneRight is the right edge of the last used lane
				// and is compared with the right boundary below.
				int usedLanes = Math.Min(20, list.Count());
				int lastLaneRight = (usedLanes > 0) ? (list[usedLanes - 1].left_pos + list[usedLanes - 1].width) : 0;
				// Pads with disabled, zero-width entries placed at the final running position
				// until the list has at least 21 entries.
				for (int j = list.Count(); j <= 20; j++)
				{
					list.Add(new LANEstruc
					{
						enabled = false,
						left_pos = lanePosition,
						width = 0
					});
				}
				// The lane array handed on always has exactly 21 entries; any extra entries past
				// index 20 are cut off here.
				LANEstruc[] newLanes = list.GetRange(0, 21).ToArray();
				// The layout is applied only if at least one lane is used and something differs:
				// the first lane's left edge, the last used lane's right edge, the lane count, or
				// any of the used lanes themselves.
				if (usedLanes > 0 && (list[0].left_pos != GD.Settings.LeftLaneBoundary || lastLaneRight != GD.Settings.RightLaneBoundary || usedLanes != m_RollSettings.NumberOfLanes || !EqualLanes(GD.Settings.Lanes, newLanes, usedLanes)))
				{
					// Inspection is deactivated before lane count or lane positions change. The
					// lane dividers are then redrawn and the repeat count is reset so that they
					// match the new layout.
					DeactivateInspection(false, false);
					if (usedLanes != m_RollSettings.NumberOfLanes)
					{
						m_RollSettings.NumberOfLanes = usedLanes;
					}
					if (!EqualLanes(GD.Settings.Lanes, newLanes, usedLanes))
					{
						GD.Settings.Lanes = newLanes;
					}
					RefreshLaneDividers(true, false, false);
					RepeatCountResetEventHandler(false, false);
				}
			}
			// An exact double comparison: only a value that differs from the stored repeat height
			// calls SetNewRepeatHeight_mm.
			if (GD.Settings.PhysicalRepeatHeight_mm != repeatHeightMM)
			{
				SetNewRepeatHeight_mm(repeatHeightMM);
			}
		}

		/// <summary>
		/// Compares only the first usedLanes entries with IsEqual and returns false at the first
		/// mismatch; with usedLanes 0 it returns true. Entries past usedLanes, such as the padding,
		/// are ignored.
		/// </summary>
		private bool EqualLanes(LANEstruc[] lanes, LANEstruc[] newLanes, int usedLanes)
		{
			for (int i = 0; i < usedLanes; i++)
			{
				if (!lanes[i].IsEqual(ref newLanes[i]))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// A request for a new calibration image from the horizontal distortion service results in
		/// a call to GrabNewReferenceImage.
		/// </summary>
		private void AttachServiceUIHandler()
		{
			(ServiceExtensions.Services[ServiceType.HorizontalDistortion] as DistortionUIService).NewCalibrationImageRequested += (Action)(Invoker)new Action(delegate
			{
				GrabNewReferenceImage();
			});
		}

		private void ProductionStateManager_StateChanged(IProductionState state)
		{
			// While in production, the repeat length, images per lane, lane count and jobs buttons
			// are disabled. The roll map window receives true in that state.
			bool enabled = state != ProductionStates.InProduction;
			butSetRepeatLength.Enabled = enabled;
			butImagesPerLane.Enabled = enabled;
			butSetNoOfLanes.Enabled = enabled;
			button_Jobs.Enabled = enabled;
			if (dynamicRollMapWindow != null)
			{
				dynamicRollMapWindow.setProductionState(!enabled);
			}
		}

		private void Production_MachineStoppedStateChanged(bool machineStopped)
		{
			// Only the transition to stopped does anything. The defect file is updated, and a stop
			// bookmark is added at the current repeat index plus AccumulatedRepeats.
			if (machineStopped)
			{
				m_DefectFileService.UpdateAllToMaximum();
				ICustomizableBookmark customizableBookmark = CustomizableBookmarkFactory.Create(CustomizableBookmarkType.Stop, m_RollCounter.RepeatIndex + AccumulatedRepeats);
				m_DefectFileService.AddBookmark(customizableBookmark);
				// The bookmark just added is also kept as the last stop bookmark.
				m_LastStopBookmark = customizableBookmark;
			}
		}

		private void SystemProvider_RequestStrobeWindowUpdateEvent()
		{
			// Redraws the strobe window from whichever source it last showed, reusing the stored
			// arguments; any other source leaves it as it is.
			switch (lastStrobeWindowImageSource)
			{
			case StrobeWindowImageSource.DefectQueue:
				ShowDefectQueueImage(wasDefectInShowDefectQueueImage, regXInShowDefectQueueImage);
				break;
			case StrobeWindowImageSource.RollmapDefect:
				ShowRollmapDefectImage(lastRollMapFreezeTask);
				break;
			case StrobeWindowImageSource.LiveImage:
				RestoreFromLiveImage();
				break;
			}
		}

		private void SystemProvider_RefreshReferenceImageEvent()
		{
			_inv_ShowNewReference();
		}

		private void SystemProvider_BeforeDialogShownEvent()
		{
			// Invoke blocks the raising thread until the dynamic windows have been minimized on
			// the UI thread, so they are down before the dialog appears.
			if (InvokeRequired)
			{
				Invoke((Action)delegate
				{
					SystemProvider_BeforeDialogShownEvent();
				});
			}
			else
			{
				MinimizeDynamicWindows();
			}
		}

		private void SystemProvider_AfterDialogClosedEvent(string name)
		{
			// Only the repeat overflow window's closing restores the windows; any other name is
			// ignored.
			if (!string.IsNullOrWhiteSpace(name) && name == "RepeatOverflowWindow")
			{
				if (InvokeRequired)
				{
					Invoke((Action)delegate
					{
						SystemProvider_AfterDialogClosedEvent(name);
					});
					return;
				}
				dynamicRollMapWindow?.VisualRestore();
				// The measurement results window comes back only if distance monitoring has
				// something to show and inspection is enabled.
				if (DistanceMonitoring.Instance.HasVisibleContent && GD.Production.InspectionEnabled)
				{
					measurementResultsWindow?.Show();
				}
			}
		}

		private void SystemProvider_CreateNewDistanceMonitoringResultFile()
		{
			DistanceMonitoring.Instance.ResetCsvFile();
		}

		private void SystemProvider_MeasurementZoneSettingsChangedEvent()
		{
			if (GD.Settings.mMeasurementSettings != null)
			{
				CreateDistanceMonitoringZones();
			}
		}

		private void Debug_EmergencyGenerateDefects(int count)
		{
			// The count is handed to the camera thread object; the debug output only records the
			// request.
			mEyeThreadClassObject.SetEmergencyGenerateDefects(count);
			DebugOutput.tbxBestMatch.AppendText(string.Format("Activate emergency defect generation for {0} errors.\r\n", count));
		}

		private void Debug_EmergencySaveImages(int count)
		{
			// Unlike defect generation, the image-save count is kept in a form field.
			mEmergencySaveImages = count;
			DebugOutput.tbxBestMatch.AppendText(string.Format("Activate emergency image save for {0} errors.\r\n", count));
		}

		/// <summary>
		/// With a traversing camera, its sync LEDs are calibrated once at start (an off and an on
		/// image of the master camera's stripe); the calibration window shows them until the camera
		/// thread reports the calibration complete.
		/// </summary>
		private void StartLedStartupCalibration()
		{
			// Also runs under the TcGuiSimulation argument, even when no traversing camera is
			// expected.
			if (GD.SystemSettings.TraversingCameraExpected || CommandLineParser.Arguments.Instance["TcGuiSimulation"].IsSet)
			{
				// The completion handler is subscribed before the calibration starts, so a
				// completion reported at once is not missed.
				GD.SystemProvider.TraversingCamera.SyncLedsCalibrationCompleteEvent += TraversingCamera_SyncLedsCalibrationCompleteEvent;
				LedStartupCalibrationWindow = new nqLedStartupCalibrationWindow();
				LedStartupCalibrationWindow.Show(this);
				mEyeThreadClassObject.StartLedSynchronistaionCalibration();
			}
		}

		private void TraversingCamera_SyncLedsCalibrationCompleteEvent()
		{
			if (InvokeRequired)
			{
				// BeginInvoke queues the call without blocking the thread that reported
				// completion.
				BeginInvoke(new Action(delegate
				{
					TraversingCamera_SyncLedsCalibrationCompleteEvent();
				}));
				return;
			}
			// Unsubscribing here makes the handler run once per calibration started.
			GD.SystemProvider.TraversingCamera.SyncLedsCalibrationCompleteEvent -= TraversingCamera_SyncLedsCalibrationCompleteEvent;
			if (LedStartupCalibrationWindow != null)
			{
				LedStartupCalibrationWindow.Close();
				LedStartupCalibrationWindow = null;
			}
		}

		private void Continuaion_FormClosing(int aThreadId)
		{
			try
			{
				// Posts the close to the current synchronization context. If there is none, the
				// resulting exception is logged as a warning and the form stays open.
				SynchronizationContext.Current.Post(delegate
				{
					_FormClosing();
				}, null);
			}
			catch (Exception arg)
			{
				log.Warn(arg, "Error shutting down TubeScan, because SynchronizationContext invalid.");
			}
		}

		private void _FormClosing()
		{
			if (InvokeRequired)
			{
				Invoke((Action)delegate
				{
					_FormClosing();
				});
				return;
			}
			// The flag is set before Close so that it is already true while the form closes.
			shouldOnlyClose = true;
			Close();
		}

		private void InitializeAfterGDLoad()
		{
			// Clears the remembered defect selection and strobe window state, with -1 as the index
			// for nothing selected.
			lastDefectSelectedDefectStorageIndex = -1;
			lastDefectSelectedEventStorageIndex = -1;
			queueDefectImageSnapshot = null;
			wasDefectInShowDefectQueueImage = false;
			regXInShowDefectQueueImage = 0;
			lastRollMapFreezeTask = null;
			// Obsolete settings are removed before any of the steps below read settings.
			HandleObsoleteSettings();
			GD.Production.VisualDefectEnhancement = new nqVisualDefectEnhancement();
			butSimulationDebugView.Visible = CommandLineParser.UseSimArg.UseSimulation;
			label_Version.Text = "Version: " + nqTubeScanVersion.TubeScanVersion;
			Update_LengthUnit_butSetRepeatLength_Text();
			butSetNoOfLanes.Text = Convert.ToString(m_RollSettings.NumberOfLanes);
			butImagesPerLane.Text = Convert.ToString(m_RollSettings.ImagesPerLane);
			UpdateCountersTexts();
			HandleBackgroundImage();
			GD.Settings.NeedReferenceImageViewRefresh += GD_Settings_NeedReferenceImageViewRefresh;
			((INotifyPropertyChanged)m_RollCounterSettings).PropertyChanged += ((Invoker<object, PropertyChangedEventArgs>)new Action<object, PropertyChangedEventArgs>(GD_Settings_CountModeChanged)).As<PropertyChangedEventHandler>();
			GD.Statistic.NewStoreStripeStatisticEvent += _inv_Statistic_NewStoreStripeStatisticEvent;
			GD.Statistic.NewGuiFrameTimeStatisticEvent += _inv_Statistic_NewGuiFrameTimeStatisticEvent;
			GD.Statistic.NewRegistrationHistogramMethodStatisticEvent += _inv_Statistic_NewRegistrationHistogramMethodStatisticEvent;
			GD.Statistic.NewRegistrationNCCMethodStatisticEvent += _inv_Statistic_NewRegistrationNCCMethodStatisticEvent;
			GD.Statistic.NewInspectionStatisticEvent += _inv_Statistic_NewInspectionStatisticEvent;
			GD.Statistic.NewProcessNewStripesStatisticEvent += _inv_Statistic_NewProcessNewStripesStatisticEvent;
			GD.Statistic.NewLineLagStatisticEvent += _inv_Statistic_NewLineLagStatisticEvent;
			GD.Statistic.NewDataOverrunEvent += _inv_Statistic_NewDataOverrunEvt;
			GD.Statistic.ResetStatusLedEvent += _inv_Statistic_ResetStatusLedEvent;
			GD.StatisticFI.fiCollectedStatisticEvent += _inv_StatisticFI_fiCollectedStatisticEvent;
			settingsWindow = new nqSettingsWindow(this, pictureBox_ReferenceImage.Width)
			{
				SaveSettingsOnClose = true
			};
			settingsWindow.NumberOfParallelFeedsInAlgorithmsChanged += Update_nqAlgorithms_NumberOfFeeds;
			settingsWindow.EventCatchLiveAverageImage += settingsWindow_EventCatchLiveAverageImage;
			settingsWindow.EventLiveAverageImage += settingsWindow_EventLiveAverageImage;
			settingsWindow.EventChangeLeftRightMirrorMode += settingsWindow_EventChangeLeftRightMirrorMode;
			settingsWindow.EventTerminateSystemThreads += settingsWindow_EventTerminateSystemThreads;
			settingsWindow.OpenPdfCalibration += OnOpenPdfCalibration;
			settingsWindow.DumpQLinkSignalQueue += SettingsWindow_DumpQLinkSignalQueue;
			CreateInspectionSettingsWindow();
			Update_nqAlgorithms_NumberOfFeeds();
			GuiUpdateTimer.Start();
			// A second call throws while the camera thread object exists. The object is registered
			// with GD before InitCameras uses it.
			if (mEyeThreadClassObject == null)
			{
				mEyeThreadClassObject = CreateCameraThreadClassObject();
				GD.SetThreadClassObject(mEyeThreadClassObject);
			}
			else
			{
				throw new InvalidOperationException("uEye thread class object already exists.");
			}
			// 864000000000 ticks is one day, so startup fails if the clock reads more than a day
			// earlier than SaveTicks.
			if (DateTime.UtcNow.Ticks < GD.SystemSettings.SaveTicks - 864000000000L)
			{
				throw new Exception(UserMessages.THE_SYSTEM_TIME_IS_INVALID);
			}
			I2C.RegisterAddressForI2COnStripeCamera = GD.SystemSettings.I2CRegisterAddress;
			// With VISION set, the count comes from the camera service's attached devices;
			// otherwise it comes from nqEye. Any mismatch with the expected count stops the
			// startup.
			int numberOfCameras = ((!VISION) ? nqEye.GetNumberOfCameras(!CommandLineParser.UseSimArg.UseSimulation, GD.Settings.GetFullNumberOfCamerasExpected()) : CameraService.GetAttachedDevices(false).Count());
			if (numberOfCameras != GD.Settings.GetFullNumberOfCamerasExpected())
			{
				throw new Exception(string.Format(UserMessages.WRONG_NUMBER_OF_CAMERAS, numberOfCameras, GD.Settings.GetFullNumberOfCamerasExpected()));
			}
			// Expert strobe mode passes 64 as the sync mode; every other mode passes 2.
			uint strobeSyncMode = ((GD.SystemSettings.StrobeMode == nqStrobeMode.Expert) ? 64u : 2u);
			nqEyeColorConverter stripeColorConverterMode = ((CameraLogic.nqBayerFilter)GD.SystemSettings.BayerFilter).ColorConversionMode;
			nqEyeColorConverter trvColorConverterMode = ((CameraLogic.nqBayerFilter)GD.SystemSettings.TraversingCameraConfiguration.CameraImage.BayerFilter).ColorConversionMode;
			uint traversingCameraSwVersion = 0u;
			// Maps three byte handles to serial port types: one to USB and two to UART0.
			Dictionary<byte, SerialPortType> dictionary = new Dictionary<byte, SerialPortType>();
			dictionary.Add(100, SerialPortType.USB);
			dictionary.Add(66, SerialPortType.UART0);
			dictionary.Add(98, SerialPortType.UART0);
			Dictionary<byte, SerialPortType> serialPortHandles = dictionary;
			StripeCameraControl.Instance.OverloadHandlerSettings = GD.SystemSettings.CameraBufferOverloadHandlerSettings;
			// InitCameras writes back the per-camera stripe width, the stripe camera sensor
			// height, the traversing camera image size and its software version. The memory
			// reinitialization and the speed strobe check below depend on these values.
			mEyeThreadClassObject.InitCameras(serialPortHandles, GD.SystemSettings.StripeCameraConfiguration.ReconnectTimeout_ms, CameraSettings.Instance, GD.Settings.IlluminationSettingsDigitalStrobe, GD.Settings.IlluminationSettingsEagleView, GD.SystemSettings.HardwareDefinition.HasFpgaType5M570, GD.Settings.ScanModeInspectionSetting.EncoderStripeOffset_pulses, GD.Settings.StripeCamera_EncoderStripeHeightWithOffset_pulses, strobeSyncMode, stripeColorConverterMode, trvColorConverterMode, defectSignalMaskAllLanes, GD.Settings.NoOfStripeBuffers, GD.Settings.MirrorLeftRight, GD.Settings.MirrorUpDown, GD.Production.SoftwareTriggerForStripeCamerasEnabled, GD.Settings.NumberOfStripeCamerasExpected, GD.Settings.GetFullNumberOfCamerasExpected(), out GD.Settings.StripeWidthPerCamera, GD.Settings.CameraStripeHeight_lines, GD.Settings.ScanModeInspectionSetting.GlobalStripeOffset, GD.Settings.StripeOffsets, GD.SystemSettings.StripeCameraConfiguration.HiddenCameraAoiExtensionBottom, 400, out traversingCameraSwVersion, CommandLineParser.UseSimArg.UseSimulation, CommandLineParser.Arguments.Instance["ForceUseRealTraversingCameraDuringSimulation"].IsSet, GD.SystemSettings.TraversingCameraExpected, CommandLineParser.Arguments.Instance["TcGuiSimulation"].IsSet, GD.Settings.CameraSerialNumberOfTraversingCamera, ref GD.Settings.cameraSerialNumberOfTraversingCamera, GD.Settings.CameraSerialNumberOfCameraIDMinus1, GD.SystemSettings.CameraMasterGains, GD.SystemSettings.CameraGainBoosts, out GD.Settings.CameraSensorHeightOfStripeCameras, GD.Settings.NumberOfCameraDriverImageBuffersForTraversingCamera, out GD.SystemSettings.TraversingCameraConfiguration.CameraImage.ImageWidth, out GD.SystemSettings.TraversingCameraConfiguration.CameraImage.ImageHeight, GD.Settings.StripeWidthTotal, GD.Settings.MaxCameraRepeatHeight_lines, GD.Settings.NumberOfTubeScanImageBuffersForTraversingCamera, GD.Settings.ColorSaturationU, GD.Settings.ColorSaturationV, GD.TCProduction.SoftwareTriggerEnabled, GD.Settings.WebViewingSetting.TraversingCameraMirrorLeftRight, GD.Settings.WebViewingSetting.TraversingCameraMirrorUpDown, GD.SystemSettings.TraversingCameraConfiguration.CameraImage.ColorSaturationU, GD.SystemSettings.TraversingCameraConfiguration.CameraImage.ColorSaturationV, GD.Settings.TraversingCameraCameraMasterGainFactor, (nqIStepperMotorParameters)GD.SystemSettings.TraversingCameraConfiguration.StepperMotor, GD.SystemSettings.StripeCameraConfiguration.CameraHShift, GD.SystemSettings.StripeCameraConfiguration.CameraVShift, GD.SystemSettings.AoiStartOffset, GD.SystemSettings.AoiExpansionSize, CommandLineParser.UseSimArg.DelayInMS, GD.Settings.CameraStripeHeight_lines, CommandLineParser.UseSimArg.WidthInPixel, CommandLineParser.UseSimArg.FileName);
			if (mEyeThreadClassObject is uEyeScanThreadClass)
			{
				(mEyeThreadClassObject as uEyeScanThreadClass).InitializeAveragingTask();
			}
			mEyeThreadClassObject.SetMissedTriggerAsEmergencyError(GD.SystemSettings.NumberOfMissingTriggerAsEmergencyError);
			// The traversing camera error label is hidden if no traversing camera is expected or
			// none was created.
			if (!GD.SystemSettings.TraversingCameraExpected || mEyeThreadClassObject.TraversingCamera == null)
			{
				label_TraversingCameraErrors.Visible = false;
			}
			GD.Settings.InitAfterCameraInitialization();
			GD.Production.InitAfterCameraInitializiation();
			// With /createsim each start and job load records anew, at the stripe width just found.
			OnArticleLoad(null);
			uEyeThread_ReinitMainMemory(GD.Settings.StripeWidthTotal, GD.Settings.MaxCameraRepeatHeight_lines, GD.Settings.NumberOfStripeCamerasExpected, GD.Settings.StripeWidthPerCamera, GD.Settings.CameraSensorHeightOfStripeCameras, GD.Settings.TraversingCamera_MaxDistanceBetweenImages_StripeCameraLines, GD.Settings.NumberOfTubeScanImageBuffersForTraversingCamera, GD.SystemSettings.TraversingCameraConfiguration.CameraImage.ImageWidth, GD.SystemSettings.TraversingCameraConfiguration.CameraImage.ImageHeight);
			mEyeThreadClassObject.stripedBitmapRingBufferSnapshot = GD.Memory.StripedBitmapRingBuffer.CreateCircularSnapShot(0L, GD.Memory.StripedBitmapRingBuffer.Height);
			GD.Settings.CameraIDsSwappedEvent += CameraIDsSwappedEventHandler;
			GD.Production.UpdateNumberOfLinesToSkipFromTopDuringCopyStripe();
			mEyeThreadClassObject.CalculateColorCorrForStripeCameras(GD.Production.UseWhiteBalanceShadowBuffer, GD.Memory.WhiteBalanceBuffer, GD.Memory.WhiteBalanceShadowBuffer, GD.Settings.WhiteBalBlueAverage, GD.Settings.WhiteBalGreenAverage, GD.Settings.WhiteBalRedAverage, GD.Settings.MirrorUpDown, GD.Settings.MirrorLeftRight, GD.Settings.ScanModeInspectionSetting.BackingBarIsAngled, GD.Settings.GenerateDebugImages);
			SequentialTasks.ConcurrentTasks.Add(new ReinitBlobFilterTask());
			CreatePdfComparisonJunction();
			GD.Production.ZoneProcessing = new nqZoneProcessing(new List<Color>
			{
				DrawContourCommand.EraseDrawingColor,
				DrawContourCommand.ContourDrawingColorBefore
			}, DrawPenCommand.PenColorMask);
			// Startup stops without a valid license; every license query below relies on
			// s_licenseService having passed this check.
			if (s_licenseService == null || !s_licenseService.IsValid)
			{
				throw new Exception(UserMessages.NO_VALID_LICENSE_FOUND);
			}
			LicenseConfigurations();
			SetRunFlags();
			RefreshLaneDividers(true, false, false);
			measurementResultsWindow?.Dispose();
			// Any previous measurement results window is disposed before a new one is made.
			measurementResultsWindow = new nqMeasurementResults(271, nqPresentation.MinimizedWindowIconTop, 64);
			// Speed strobe handling depends on the software version returned by InitCameras. Above
			// 75 with the license, the version label shows it and no monitoring runs. Above 75
			// without the license, monitoring is turned on. At 75 or below it is off.
			if (traversingCameraSwVersion > 75)
			{
				if (s_licenseService.IsLicenseFeatureEnabled(Licenses.SpeedStrobe))
				{
					SpeedStobeString = "Speed Strobe";
					label_Version.Text = string.Format("Version: {0} ({1})", nqTubeScanVersion.TubeScanVersion, SpeedStobeString);
					monitorSpeedStrobeOption = false;
				}
				else
				{
					monitorSpeedStrobeOption = true;
				}
			}
			else
			{
				monitorSpeedStrobeOption = false;
			}
			// The camera thread is started before the LED calibration, which asks the camera
			// thread object to begin calibrating.
			StartCameraThreadClassObject(mEyeThreadClassObject);
			StartLedStartupCalibration();
			if (GD.Production.RunDynamicRollMap)
			{
				CreateAndStartDynamicRollMapProcessingThread();
			}
			if (GD.Production.RunSnapshotRecording)
			{
				CreateAndStartSnapshotRecordingThread();
			}
			// The data processing thread runs unless the system is capture-only; roll map and
			// snapshot threads depend on their own flags.
			if (!GD.Production.CaptureOnly)
			{
				CreateAndStartDataProcessingThread();
			}
			// The counter window is created only with the QLink V3 license and when the system is
			// not a rewinder.
			if (s_licenseService.IsLicenseFeatureEnabled(Licenses.QLinkInterfaceV3) && !s_licenseService.IsQLinkRewinder())
			{
				CreateQLinkNetCounterWindow();
				SetWorkflowCounterText();
			}
			if (s_licenseService.IsQLinkRewinder())
			{
				GD.Memory.CreateRewinderImageBuffers();
			}
			// With the QLink V3 or HandScan license, the hand scan window is created. A system
			// already in production that is not a rewinder then has ChangeProductionState called.
			if (s_licenseService.IsLicenseFeatureEnabled(Licenses.QLinkInterfaceV3) || s_licenseService.IsLicenseFeatureEnabled(Licenses.HandScan))
			{
				CreateQLinkHandScanWindow();
				if (GD.Production.State.IsInProduction && !s_licenseService.IsQLinkRewinder())
				{
					ChangeProductionState();
				}
			}
		}

		private void SettingsWindow_DumpQLinkSignalQueue()
		{
			// Dump failures are only logged; if the first dump throws, the second is skipped.
			try
			{
				QLinkDefectSignalQueue.DumpQueue();
				QLinkFinalStopQueue.DumpQueue();
			}
			catch (Exception arg)
			{
				log.Warn(arg, "Failed to log debug dump");
			}
		}

		private static void HandleObsoleteSettings()
		{
			// System settings are cleaned before the other settings.
			GD.SystemSettings.RemoveObsoleteSettings();
			GD.Settings.RemoveObsoleteSettings();
		}
	}
}
