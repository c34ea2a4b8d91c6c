/*
 * Builds paths of white balance bitmaps in a config directory from the camera model, its serial
 * number, whether the backing bar is angled and whether expert (exposure time) shutter mode is on.
 * Names run WhiteBalance_[Angled_]<model>_Stripe, then _<serial> and an optional _Expert for the
 * camera-specific file, then .bmp; for model M, serial 7, angled and expert, that gives
 * WhiteBalance_Angled_M_Stripe_7_Expert.bmp. The default name stops after Stripe.
 */
using JalbeNix.Vision;
using JalbeNix.Vision.Contracts;
using JalbeNix.Vision.Extensions;
using System;
using System.Collections.Generic;
using System.IO;

namespace JalbeNix.CameraLogic.CameraControl {

  public class CameraSpec {
    private const char separator = '_';
    private const string whiteBalancePrefix = "WhiteBalance";
    private const string whiteBalanceFileExtension = ".bmp";
    private const string partAngled = "Angled";
    private const string partExpert = "Expert";
    private const string cameraMode = "Stripe"; // For now, this is the only valid valud for cameraMode.
    private readonly string configPath;
    private readonly bool isAngled;
    private readonly IAcquisitionDevice camera;

    public CameraSpec(IAcquisitionDevice camera, string configPath, bool isAngled) {
      this.camera = camera;
      this.configPath = configPath;
      this.isAngled = isAngled;
    }

    /// <summary>
    /// Expert mode means the camera's shutter mode index equals ExposureTime, and it is read live
    /// on each use.
    /// </summary>
    private bool ExpertModeEnabled => camera.Settings.ShutterModeIndex == (int)CameraShutterMode.ExposureTime;
    private bool ExpertModeSupported => camera.Settings.PropertyIsSupported("ShutterMode");

    /// <summary>
    /// Returns true when the directory holds files for this model: a normal one always, plus one
    /// with Expert in its path if the camera supports ShutterMode. foundAngleConfig is set by the
    /// Expert part.
    /// </summary>
    public bool HasBackingBarAngledConfiguration() {

      // Throws if the directory does not exist.
      var files = Directory.GetFiles(configPath);
      var prefix = GetStartOfWhiteBalanceFilename();

      var whiteBalanceFiles = new List<string>();
      var foundAngleConfig = false;
      var foundNormalConfig = false;

      foreach (var file in files) {
        if (Path.GetFileName(file).StartsWith(prefix)) {
          whiteBalanceFiles.Add(file);
        }
      }

      // No matching file at all gives false.
      if (whiteBalanceFiles.Count < 1) {  //Currently no white balance file for the camera
        return false;
      }

      foreach (var file in whiteBalanceFiles) {
        if (file.Contains(partExpert)) {
          foundAngleConfig = true;
        } else
          foundNormalConfig = true;
      }


      if (ExpertModeSupported)
        return foundNormalConfig && foundAngleConfig;
      else
        return foundNormalConfig;
    }

    /// <summary>
    /// Picks the expert or plain serial-specific name from the current shutter mode.
    /// </summary>
    public string GetWhiteBalanceFilename() {
      // Form the file name without the extension since ther might be more than one.
      var whiteBalanceFilename = GetWhiteBalanceFilenameWithoutExtension(ExpertModeEnabled);
      return MakeFullPathWithExtension(whiteBalanceFilename);
    }

    public string GetDefaultWhiteBalanceFilename() {
      return MakeFullPathWithExtension(GetStartOfWhiteBalanceFilename());
    }

    private string GetWhiteBalanceFilenameWithoutExtension(bool expertModeEnabled) {
      var filename = GetStartOfWhiteBalanceFilename();
      filename += $"{separator}{camera.SerialNumber}";

      if (expertModeEnabled) {
        filename += $"{separator}{partExpert}";
      }
      return filename;
    }

    private string GetStartOfWhiteBalanceFilename() {
      var model = camera.Model;
      var filename = $"{whiteBalancePrefix}{separator}";
      if (isAngled) {
        filename += $"{partAngled}{separator}";
      }
      filename += $"{model}{separator}{cameraMode}";
      return filename;
    }

    private string MakeFullPathWithExtension(string filename) {
      return Path.Combine(configPath, filename + whiteBalanceFileExtension);
    }
  }
}
