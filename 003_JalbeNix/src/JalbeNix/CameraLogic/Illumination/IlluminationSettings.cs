/*
 * Holds the illumination settings for the strobe camera and for the Eagle View camera, both of
 * which must be assigned before any method here is called. It turns them into per-device info or
 * into one set of timings for a camera.
 */
using Brilato.Core;
using Brilato.Core.Illumination;
using System;
using TubeContracts.Enums;
using TubeContracts.Hardware;

namespace JalbeNix.CameraLogic.Illumination {
  internal static class IlluminationSettings {
    public static IIlluminationSettings StrobeCameraSettings { get; set; }
    public static IIlluminationSettings EagleViewCameraSettings { get; set; }

    public static IlluminationDeviceInfo DeviceInfoFromStrobeCameraSettings(IlluminationDevice device) {
      return IlluminationDeviceInfo.FromSettings(StrobeCameraSettings, device);
    }

    public static IlluminationDeviceInfo DeviceInfoFromEagleViewCameraSettings(IlluminationDevice device) {
      return IlluminationDeviceInfo.FromSettings(EagleViewCameraSettings, device);
    }

    public static IlluminationTimings GetIlluminationTimingsForStripeCamera() {
      return GetIlluminationTimings(StrobeCameraSettings);
    }

    public static IlluminationTimings GetIlluminationTimingsForEagleViewCamera() {
      return GetIlluminationTimings(EagleViewCameraSettings);
    }

    /// <summary>
    /// Walks IlluminationDevice by index from 0 to the member count minus one. Exposure is the
    /// largest ceil(flash duration) plus offset among enabled devices, never below the minimum
    /// exposure, and flash delay is the largest delay among all devices, enabled or not. Example:
    /// enabled durations of 100.2 and 80 with an offset of 20 give 121, raised to the minimum if
    /// that is larger, and flash duration is set to the same value.
    /// </summary>
    internal static IlluminationTimings GetIlluminationTimings(IIlluminationSettings settings) {
      int numOfDevice = Enum.GetNames(typeof(IlluminationDevice)).Length;
      var result = new IlluminationTimings { FlashDelayInMicrons = int.MinValue };
      var timingsCalc = IlluminationTimingsCalculator.Instance;
      double min_Exp = timingsCalc.ToMicrons(nqConst.MinimumExposureTime);
      for (int i = 0; i < numOfDevice; i++) {
        IlluminationDevice device = (IlluminationDevice)i;
        var info = IlluminationDeviceInfo.FromSettings(settings, device);
        if (info.DeviceEnabled) {
          result.ExposureTimeInMicrons =
            Math.Max(result.ExposureTimeInMicrons,
                     (uint)((int)Math.Ceiling(timingsCalc.ToMicrons(info.FlashDuration)) + timingsCalc.ToMicrons(info.ExposureTimeOffset)));
        }
        result.ExposureTimeInMicrons = Math.Max((uint)min_Exp, result.ExposureTimeInMicrons);
        result.FlashDurationInMicrons = result.ExposureTimeInMicrons;

        result.FlashDelayInMicrons =
          Math.Max(result.FlashDelayInMicrons, (int)timingsCalc.ToMicrons(info.FlashDelay));
      }
      return result;
    }
  }
}
