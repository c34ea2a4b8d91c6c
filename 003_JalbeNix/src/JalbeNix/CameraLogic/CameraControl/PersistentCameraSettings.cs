/*
 * Gives camera control code read access to the color saturation list held by the global Settings.
 */
using static Brilato.Core.GD;
using System.Collections.Generic;

namespace JalbeNix.CameraLogic.CameraControl {
  internal static class PersistentCameraSettings {
    public static List<double> ColorSaturationByMatrixCalculation {
      get => Settings.ColorSaturationByMatrixCalculation;
    }
  }
}
