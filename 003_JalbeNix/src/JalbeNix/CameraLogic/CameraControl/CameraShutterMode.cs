namespace JalbeNix.CameraLogic.CameraControl {
  /// <summary>
  /// Shutter modes of a stripe camera by their index in the camera's shutter mode list: exposed
  /// by the strobe of the lights, or by an exposure time of the camera (expert mode).
  /// </summary>
  public enum CameraShutterMode {
    Strobe = 0,
    ExposureTime = 1
  }
}
