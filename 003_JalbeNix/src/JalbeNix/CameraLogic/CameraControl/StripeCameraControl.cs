/*
 * Runs a group of stripe cameras as one unit. It loads each camera by serial number and sets its
 * mirroring, AOI, exposure, trigger and saturation, and later setting changes go out to every
 * loaded camera. The first camera loaded becomes Master: it supplies the I2C bus and the sensor
 * size, and getters and definition checks read from it. IOControl is built on the master's I2C
 * after loading, and Pause/Resume drive the illumination pin through it, so those calls and
 * anything reading Master need LoadCameras to have run first. The single instance also saves all
 * camera settings whenever the system raises its save-job event.
 */
using Brilato.Core;
using JalbeNix.CameraLogic.Illumination;
using JalbeNix.CameraLogic.I2c;
using JalbeNix.Vision;
using JalbeNix.Vision.Contracts;
using JalbeNix.Vision.Data;
using System.Collections.Generic;

using JalbeNix.Vision.Extensions;
using System.Linq;
using AuxiliaryFunctions;
using TubeContracts.Hardware;
using JalbeNix.ServiceRegistry;
using System;

using System.Drawing;
using System.Threading;
using NLog;

namespace JalbeNix.CameraLogic.CameraControl
{
	public class StripeCameraControl
	{
		#region Subclass: AoiSettings
		/// <summary>
		/// Reads the start offset and expansion size from system settings on every get, so a later
		/// change to those settings reaches the cameras without reloading; LoadCamera gives each
		/// camera its own instance.
		/// </summary>
		class AoiSettings : IAoiSettings
		{
			public int StartOffset
			{
				get { return GD.SystemSettings.AoiStartOffset; }
			}

			public int ExpansionSize
			{
				get { return GD.SystemSettings.AoiExpansionSize; }
			}
		}
		#endregion

		#region Member variables
		private static readonly Logger log = LogManager.GetCurrentClassLogger();
		
		/// <summary>
		/// Loaded cameras in load order; a camera's position here is the cameraID taken by the
		/// per-camera methods and the index used into serials, stripe offsets and persistent
		/// saturation values.
		/// </summary>
		private List<IAcquisitionDevice> cameras = new List<IAcquisitionDevice>();
		#endregion

		#region Singleton

		private static StripeCameraControl instance;
		/// <summary>
		/// Created on first access; the constructor's subscription to the save-job event then lasts
		/// for the life of that instance.
		/// </summary>
		public static StripeCameraControl Instance { get { return instance ?? (instance = new StripeCameraControl()); } }

		/// <summary>
		/// Fetched from the service registry on every access; the as cast yields null if the
		/// registered camera service is not an IDeviceLoader.
		/// </summary>
		private static IDeviceLoader CameraService { get { return ServiceExtensions.Services[JalbeNix.ServiceRegistry.ServiceType.camera] as IDeviceLoader; } }

		private StripeCameraControl()
		{
			I2c = new I2cFlashControl();

			Brilato.Core.GD.SystemProvider.SaveJobEvent += OnSystemProviderSaveJob;
		}

		#endregion

		
		#region Properties
		public IOverloadHandlerSettings OverloadHandlerSettings { get; set; }
		
		public I2cFlashControl I2c { get; set; }

		public TubeContracts.Hardware.IIOControl IOControl { get; set; }

		public IAcquisitionDevice Master { get; private set; }

		private int IlluminationDelay_ms
		{
			get { return GD.SystemSettings.IlluminationDelayAtStartupInMilliseconds; }
		}
		#endregion

		#region Public
		/// <summary>
		/// Unloads any current cameras, then loads cameras 0 to numberOfCameras-1, so every array
		/// must hold at least numberOfCameras entries. Each camera's AOI offset is its own offset
		/// plus the global one, e.g. stripeOffsets[1] = 12 and globalStripeOffset = 4 gives 16.
		/// With zero cameras, sensorSize stays an empty Size and Master is not assigned.
		/// </summary>
		public void LoadCameras(string[] serials, int[] stripeOffsets, int globalStripeOffset, int numberOfCameras, int numberOfStripeBuffers, int maxStripeHeight, int stripeHeight, int stripeHeightInEncoderPulses, bool mirrorLeftRight, bool mirrorUpDown, bool applyMirroringOnCamera, out Size sensorSize)
		{
			// Timings are read once, so every camera in this load gets the same exposure.
			var timings = IlluminationSettings.GetIlluminationTimingsForStripeCamera();
			sensorSize = new Size();

			UnloadCameras();

			for (int i = 0; i < numberOfCameras; i++)
			{
				var camera = LoadCamera(i, serials[i], numberOfStripeBuffers, maxStripeHeight);

				// Camera 0 is the master: its I2C is taken and the GPIO is switched to I2C mode
				// before IOControl is built from it after the loop.
				if (i == 0)
				{
					I2c.AssignFromCamera(camera);
					I2c.ConfigureGpioForI2c();

					sensorSize = camera.Settings.SensorSize;

					Master = camera;
				}

				camera.Settings.ApplyMirroringOnCamera = applyMirroringOnCamera;
				camera.Settings.MirrorLeftRight = mirrorLeftRight;
				camera.Settings.MirrorUpDown = mirrorUpDown;


				ApplyAoi(camera, stripeHeight, stripeOffsets[i] + globalStripeOffset);

				// Sleeps only for delays of 1 to 9999 ms; 0, negative or 10000+ skip it. The wait
				// repeats per camera, so three cameras with 500 ms wait 1.5 s in total.
				if (IlluminationDelay_ms > 0 && IlluminationDelay_ms < 10000)
				{
					Thread.Sleep(IlluminationDelay_ms);
				}
				ApplyIlluminationTimings(camera, timings);

				camera.Settings.ExternalTriggerIsEnabled = true;


				// Apply color saturation matrix value
				if (camera.Settings.PropertyIsSupported(nameof(camera.Settings.ColorSaturationByMatrixCalculation)) &&
				    PersistentCameraSettings.ColorSaturationByMatrixCalculation[0] != 1.0)
				{
					// Only slot 0 of the persistent saturation is applied, and to every camera. A
					// stored 1.0, or a camera without the property, leaves the camera's own value
					// in place.
					camera.Settings.ColorSaturationByMatrixCalculation = PersistentCameraSettings.ColorSaturationByMatrixCalculation[0];
				}


				cameras.Add(camera);
			}

            // A new IOControl replaces any earlier one on each load and is then given the physical
            // stripe height in encoder pulses.
            IOControl = new I2cIOControl(this.I2c.I2C, 1);
			IOControl.SetPhysicalStripeHeight(stripeHeightInEncoderPulses);
		}

		/// <summary>
		/// The setter writes every camera, but the getter reads only the master.
		/// </summary>
		public bool TurboModeEnabled
		{
			set { cameras.ForEach(cam => cam.Settings.TurboModeEnabled = value); }
			get { return Master.Settings.TurboModeEnabled; }
		}

		public void UnloadCameras()
		{
			foreach (var camera in cameras)
			{
				camera.ExitCamera();
				camera.Dispose();
			}

			cameras.Clear();
		}

		public void Pause()
		{
			//Set back to I2C because we might have switched to a digout channel earlier
			I2c.ConfigureGpioForI2c();
            // Illumination pin is set before the devices stop; Resume starts the devices first and
            // resets the pin afterwards, the reverse order.
            IOControl.SetIO(IOPins.Illumination, true);

            foreach (var camera in cameras)
			{
				camera.StopDevice();
			}
		}

		public void Resume()
		{
			foreach (var camera in cameras)
			{
				camera.StartDevice();
			}
            IOControl.ResetIO(IOPins.Illumination, true);
        }

		public string GetMasterCameraSettingsExtension()
		{
			return Master.Settings.SettingsFileExtension;
		}

		public void ApplyIlluminationTimings()
		{
			var timings = IlluminationSettings.GetIlluminationTimingsForStripeCamera();
			cameras.ForEach(cam => ApplyIlluminationTimings(cam, timings));
		}

		/// <summary>
		/// Returns the start offset reported by the last camera only, or 0 when no cameras are
		/// loaded. Camera i gets globalStripeOffset + stripeOffsetsInPixel[i].
		/// </summary>
		public int ApplyAoi(int stripeHeightInPixel, int globalStripeOffset, int[] stripeOffsetsInPixel)
		{
			var startOffset = 0;

			for (int i = 0; i < cameras.Count(); i++)
			{
				startOffset = ApplyAoi(cameras[i], stripeHeightInPixel, globalStripeOffset + stripeOffsetsInPixel[i]);
			}

			// Blocks the caller once for 200 ms, however many cameras were updated.
			Thread.Sleep(200);

			return startOffset;
		}

		public void ApplyMirrorLeftRight(bool isMirrored)
		{
			cameras.ForEach(cam => cam.Settings.MirrorLeftRight = isMirrored);
		}

		public void ApplyMirrorUpDown(bool isMirrored)
		{
			cameras.ForEach(cam => cam.Settings.MirrorUpDown = isMirrored);
		}

		public void SetExternalTriggerState(bool isEnabled)
		{
			cameras.ForEach(cam => cam.Settings.ExternalTriggerIsEnabled = isEnabled);
		}

		public void SetFrameRate(double fps)
		{
			cameras.ForEach(cam => cam.Settings.FrameRate = fps);
		}
		#endregion

		#region Black level

		/// <summary>
		/// cameraID indexes the camera list, so an out-of-range ID throws
		/// ArgumentOutOfRangeException here and in the other per-camera accessors.
		/// </summary>
		public bool GetBlackLevelAutoModeIsAdjustable(int cameraID)
		{
			var camera = cameras[cameraID];
			return camera.Settings.BlackLevelSettings.PropertyIsSupported(nameof(camera.Settings.BlackLevelSettings.AutoModeEnabled));
		}

		public bool GetBlackLevelAutoMode(int cameraID)
		{
			return cameras[cameraID].Settings.BlackLevelSettings.AutoModeEnabled;
		}

		public double GetBlackLevelOffset(int cameraID)
		{
			return cameras[cameraID].Settings.BlackLevelSettings.Offset;
		}

		public void SetBlackLevelAutoMode(int cameraID, bool enabled)
		{
			cameras[cameraID].Settings.BlackLevelSettings.AutoModeEnabled = enabled;
		}

		public void SetBlackLevelAutoMode(bool enabled)
		{
			cameras.ForEach(cam => cam.Settings.BlackLevelSettings.AutoModeEnabled = enabled);
		}

		public void SetBlackLevelOffset(int cameraID, double offset)
		{
			cameras[cameraID].Settings.BlackLevelSettings.Offset = offset;
		}

		/// <summary>
		/// Returns the offset read back from the master, not the argument passed in.
		/// </summary>
		public double SetBlackLevelOffset(double offset)
		{
			cameras.ForEach(cam => cam.Settings.BlackLevelSettings.Offset = offset);

			return Master.Settings.BlackLevelSettings.Offset;
		}
		#endregion

		#region Bayer definition
		/// <summary>
		/// Returns an empty string when the master lacks the property or has no Bayer definitions.
		/// </summary>
		public string GetDisplayNameOfCurrentBayerDefinition()
		{
			var definitions = Master.DeviceDefinitions.BayerDefinitions;
			if (!Master.Settings.PropertyIsSupported(nameof(Master.Settings.BayerDefinition)) || definitions.Elements.Count == 0)
			{
				return string.Empty;
			}
			else
			{
				return Master.Settings.BayerDefinition.DisplayName;
			}
		}

		public string GetDisplayNameOfCurrentShutterMode()
		{
			return GetDisplayNameOfCurrentShutterMode(Master);
		}

		public string GetDisplayNameOfCurrentShutterMode(int cameraID)
		{
			return GetDisplayNameOfCurrentShutterMode(cameras[cameraID]);
		}

		private string GetDisplayNameOfCurrentShutterMode(IAcquisitionDevice camera)
		{
			var definitions = camera.DeviceDefinitions.ShutterModeDefinitions;
			if (!camera.Settings.PropertyIsSupported(nameof(camera.Settings.ShutterMode)) || definitions.Elements.Count == 0)
			{
				return string.Empty;
			}
			else
			{
				return camera.Settings.ShutterMode.DisplayName;
			}
		}

		public void SetCurrentBayerDefinitionFromDisplayName(string displayName)
		{
			SetDefinitionEntryFromSettings(Master.DeviceDefinitions.BayerDefinitions, nameof(Master.Settings.BayerDefinition), displayName);
		}

		public void SetCurrentShutterModeFromDisplayName(string displayName)
		{
			SetDefinitionEntryFromSettings(Master.DeviceDefinitions.ShutterModeDefinitions, nameof(Master.Settings.ShutterMode), displayName);
		}

		/// <summary>
		/// Applies the same master-only support and empty-definition checks as the setter below and
		/// returns the given entry's display name.
		/// </summary>
		string GetDefinitionFromDisplayName(HardwareDefinitions definitions, HardwareDefinitionEntry entry, string propertyName)
		{
			if (!Master.Settings.PropertyIsSupported(propertyName) || definitions.Elements.Count == 0)
			{
				return string.Empty;
			}
			else
			{
				return entry.DisplayName;
			}
		}

		/// <summary>
		/// Support is checked on the master only. Display names are compared with ==, so matching
		/// is exact and case-sensitive. With no match, FirstOrDefault gives a default element whose
		/// Value is null, and that raises the ArgumentException.
		/// </summary>
		void SetDefinitionEntryFromSettings(HardwareDefinitions definitions, string propertyName, string displayName)
		{
			if (!Master.Settings.PropertyIsSupported(propertyName) || definitions.Elements.Count == 0)
			{
				return;
			}

			var currentPair = definitions.Elements.Where(bd => bd.Value.DisplayName == displayName).FirstOrDefault();

			if (currentPair.Value == null)
			{
				throw new ArgumentException($"No match found for display name '{displayName}'!");
			}

			for (int i = 0; i < cameras.Count(); i++)
			{
				// Sets the property by reflection on the ICameraSettings interface, so
				// propertyName must name a property of that interface. The same definition object
				// is assigned to every camera.
				typeof(JalbeNix.Vision.Contracts.ICameraSettings).GetProperty(propertyName).SetValue(cameras[i].Settings, currentPair.Value);
			}
		}
		#endregion

		#region Color Saturation Matrix
		/// <summary>
		/// Returns the clamped value applied to the last camera, or NaN when none are loaded. For
		/// example, 5.2 is clamped to 4.0 and stored for every camera.
		/// </summary>
		public double SetColorSaturationByMatrixCalculation(double saturation)
		{
			var valueSet = double.NaN;

			for (int i = 0; i < cameras.Count; i++)
			{
				valueSet = SetColorSaturationByMatrixCalculation(cameras[i], i, saturation);
			}

			return valueSet;
		}

		double SetColorSaturationByMatrixCalculation(IAcquisitionDevice camera, int cameraID, double saturation)
		{
			var settings = camera.Settings;
			var value = AuxMath.LimitValue(saturation, Constants.MinimumColorSaturationByMatrixValue, Constants.MaximumColorSaturationByMatrixValue);

			// Each camera's value is stored in its own slot, but LoadCameras reads back only slot
			// 0.
			PersistentCameraSettings.ColorSaturationByMatrixCalculation[cameraID] = value;
			settings.ColorSaturationByMatrixCalculation = value;

			return value;
		}
		#endregion

		public IGainSettings GetGainSettings(int cameraID)
		{
			return cameras[cameraID].Settings.GainSettings;
		}

		public IAcquisitionDevice GetCamera(int cameraID)
		{
			return cameras[cameraID];
		}

		/// <summary>
		/// Returns null when no loaded camera has that serial number.
		/// </summary>
		public IAcquisitionDevice GetCamera(string serialNumber)
		{
			return cameras.Where(cam => cam.SerialNumber == serialNumber).FirstOrDefault();
		}

		public string GetWhitebalanceFileName(int cameraID, string configPath, bool backingBarIsAngled)
		{
			var camSpec = new CameraSpec(cameras[cameraID], configPath, backingBarIsAngled);
			return camSpec.GetWhiteBalanceFilename();
		}

		/// <summary>
		/// True when cameras are loaded and each has a white balance file of its own or the
		/// default one of its model in the configuration folder.
		/// </summary>
		public bool WhiteBalanceFilesAvailable =>
			cameras.Count > 0 && cameras.All(cam =>
			{
				var spec = new CameraSpec(cam, TubeSystem.nqDirectory.pathNycamConfig, false);
				return System.IO.File.Exists(spec.GetWhiteBalanceFilename()) || System.IO.File.Exists(spec.GetDefaultWhiteBalanceFilename());
			});

		public bool HasBackingBarAngledConfiguration(string configPath)
		{
			// Checks the first camera only, so at least one camera must be loaded.
			var camSpec = new CameraSpec(cameras[0], configPath, true);
			return camSpec.HasBackingBarAngledConfiguration();
		}

		public double GetFps(int cameraID)
		{
			return cameras[cameraID].Statistics.FramesPerSecond;
		}

		/// <summary>
		/// Double-buffers per camera. A true flag fills Buffers[i] and a false flag fills
		/// ShadowBuffers[i], then the flag flips. So false fills the shadow buffer and sets the
		/// flag true, and the next call fills Buffers[i]. The calculation runs through
		/// WhiteBalanceSettings.Instance, not the settings argument.
		/// </summary>
		public void FillWhiteBalanceBuffers(WhiteBalanceSettings settings)
		{
			for (int i = 0; i < cameras.Count(); i++)
			{
				var buffer = settings.UseShadowBuffers[i] ? settings.Buffers[i] : settings.ShadowBuffers[i];
				// The as cast gives null if the buffer is not an ExclusiveNativeBuffer.
				Native.ExclusiveNativeBuffer currBuffer = buffer as Native.ExclusiveNativeBuffer;
				WhiteBalanceSettings.Instance.CalculateWhiteBalanceBuffer(cameras[i], currBuffer);
				settings.UseShadowBuffers[i] = !settings.UseShadowBuffers[i];
			}
		}

		public void SaveAllSettings()
		{
			cameras.ForEach(cam => cam.Settings.Save());
		}

		#region Private
		private void ApplyIlluminationTimings(IAcquisitionDevice camera, IlluminationTimings timings)
		{
			// Converts the micron-based exposure from the timings into the camera's exposure time
			// through the shared calculator.
			camera.Settings.ExposureTime = Brilato.Core.Illumination.IlluminationTimingsCalculator.Instance.FromMicrons(timings.ExposureTimeInMicrons);
		}

		private int ApplyAoi(IAcquisitionDevice camera, int stripeHeightInPixel, int stripeOffsetInPixel)
		{
			int startOffset = 0;
			camera.Settings.ApplyAoi(stripeHeightInPixel, stripeOffsetInPixel, out startOffset);

			return startOffset;
		}
		
		/// <summary>
		/// Picks the first attached device with a matching serial and throws if none is found. The
		/// settings directory is set before LoadDevice so the device loads its settings from the
		/// config path. Image memory is sized for numberOfStripeBuffers stripes of maxStripeHeight.
		/// </summary>
		private IAcquisitionDevice LoadCamera(int index, string serialNumber, int numberOfStripeBuffers, int maxStripeHeight)
		{
			// Find the device by the serial number
			var attachedDevice = CameraService.GetAttachedDevices(false).Where(x => x.SerialNumber == serialNumber).FirstOrDefault();

			if (attachedDevice == null)
			{
				throw new Exception($"Could not find camera {serialNumber}!");
			}

			// Load the device
			CameraService.SettingsDirectory = TubeSystem.nqDirectory.pathNycamConfig;
			var result = CameraService.LoadDevice(attachedDevice, JalbeNix.Vision.Enums.DeviceUsage.Standard, OverloadHandlerSettings);
			result.InitializeImageMemory(numberOfStripeBuffers, maxStripeHeight);

			result.Settings.AoiSettings = new AoiSettings();

			return result;
		}

		/// <summary>
		/// Both event arguments are ignored. If the stripe camera is running and the master cannot
		/// save while running, the handler skips saving entirely during inspection. Otherwise it
		/// puts the camera to sleep synchronously, saves, and then sets the state to Inspecting,
		/// not back to whatever state it had before.
		/// </summary>
		private void OnSystemProviderSaveJob(string arg1, string arg2)
		{
			var stripeCameraWasRunning = false;
			if (GD.Vision.IsSCRunning && !Master.CanSaveSettingsWhenCameraIsRunning())
			{
				if (GD.Production.InspectionEnabled)
				{
					return;
				}

				GD.Vision.ChangeStripeCameraStateSync(TubeHardware.uEyeThreadState.DeviceSleep, false);
				stripeCameraWasRunning = true;
			}

			SaveAllSettings();

			if (stripeCameraWasRunning)
			{
				GD.Vision.ChangeStripeCameraStateSync(TubeHardware.uEyeThreadState.Inspecting, false);
			}
		}
		#endregion
	}
}
