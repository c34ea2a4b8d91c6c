/*
 * Gathers, for one illumination device, whether it is enabled and its flash duration and delay
 * from an illumination settings object, plus the exposure time offset that all devices share.
 */
using Brilato.Core;
using Brilato.Core.Illumination;
using System;
using TubeContracts.Enums;
using TubeContracts.Hardware;

namespace JalbeNix.CameraLogic.Illumination {
  internal class IlluminationDeviceInfo {
    /// <summary>
    /// The settings argument is dereferenced in every branch, so null throws
    /// NullReferenceException.
    /// </summary>
    public static IlluminationDeviceInfo FromSettings(IIlluminationSettings settings, IlluminationDevice device) {
      switch (device) {
        case IlluminationDevice.UV:
          return new IlluminationDeviceInfo {
            DeviceEnabled = settings.UVLightEnabled,
            FlashDuration = settings.UVLightFlashDuration,
            FlashDelay = settings.UVLightFlashDelay,
            ExposureTimeOffset = settings.ExposureTimeOffset
          };
        case IlluminationDevice.BackLight1:
          return new IlluminationDeviceInfo {
            DeviceEnabled = settings.BackLight1Enabled,
            FlashDuration = settings.BackLight1FlashDuration,
            FlashDelay = settings.BackLight1FlashDelay,
            ExposureTimeOffset = settings.ExposureTimeOffset
          };
        case IlluminationDevice.BackLight2:
          return new IlluminationDeviceInfo {
            DeviceEnabled = settings.BackLight2Enabled,
            FlashDuration = settings.BackLight2FlashDuration,
            FlashDelay = settings.BackLight2FlashDelay,
            ExposureTimeOffset = settings.ExposureTimeOffset
          };
        // Any value not listed here, as well as Front, reads the front light settings, so an added
        // enum member silently gets front light data.
        default:
        case IlluminationDevice.Front:
          return new IlluminationDeviceInfo {
            DeviceEnabled = settings.FrontLightEnabled,
            FlashDuration = settings.FrontLightFlashDuration,
            FlashDelay = settings.FrontLightFlashDelay,
            ExposureTimeOffset = settings.ExposureTimeOffset
          };
      }
    }

    /// <summary>
    /// The result is filled by object initializer and holds its own bool and TimeSpan values, so
    /// changing them does not touch the settings.
    /// </summary>
    public bool DeviceEnabled { get; set; }
    public TimeSpan FlashDelay { get; set; }
    public TimeSpan FlashDuration { get; set; }
    public TimeSpan ExposureTimeOffset { get; set; }
  }
}
