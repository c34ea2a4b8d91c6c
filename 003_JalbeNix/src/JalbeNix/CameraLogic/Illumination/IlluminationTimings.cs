/*
 * Carries the exposure time, flash duration and flash delay computed by GetIlluminationTimings.
 */
namespace JalbeNix.CameraLogic.Illumination {
  internal struct IlluminationTimings {
    public uint ExposureTimeInMicrons { get; set; }
    public uint FlashDurationInMicrons { get; set; }
    public int FlashDelayInMicrons { get; set; }
  }
}
