/*
 * Turns a stored white balance bitmap into a per-pixel color correction buffer through one lazily
 * created shared instance. CalculateWhiteBalanceBuffer finds the file for the camera and loads it
 * into the given native buffer, mirrored as the global settings say. It then overwrites every
 * pixel in place with per-channel gains derived from the configured channel averages.
 */
using Native;
using static Brilato.Core.GD;
using JalbeNix.CameraLogic.CameraControl;
using JalbeNix.Vision.Contracts;
using System;
using System.Drawing;
using System.IO;
using TubeLog;
using TubeSystem;

namespace JalbeNix.CameraLogic {
  /// <summary>
  /// White balance settings
  /// </summary>
  public class WhiteBalanceSettings {
    private static WhiteBalanceSettings instance;
    public static WhiteBalanceSettings Instance => instance ?? (instance = new WhiteBalanceSettings());
    private WhiteBalanceSettings() { }

    public bool[] UseShadowBuffers => Production.UseWhiteBalanceShadowBuffer;
    public ExclusiveNativeBuffer[] Buffers => Memory.WhiteBalanceBuffer;
    public ExclusiveNativeBuffer[] ShadowBuffers => Memory.WhiteBalanceShadowBuffer;
    private int RedAverage => Settings.WhiteBalRedAverage;
    private int GreenAverage => Settings.WhiteBalGreenAverage;
    private int BlueAverage => Settings.WhiteBalBlueAverage;
    private bool MirrorLeftRight => Settings.MirrorLeftRight;
    private bool MirrorUpDown => Settings.MirrorUpDown;
    private bool BackingBarIsAngled => Settings.ScanModeInspectionSetting.BackingBarIsAngled;
    private string Directory => nqDirectory.pathNycamConfig;

    public void CalculateWhiteBalanceBuffer(IAcquisitionDevice camera, ExclusiveNativeBuffer buffer) {
      var fileName = GetWhiteBalanceFileName(camera);
      FillBufferWithImage(fileName, buffer);
      CalculateColorCorrection(buffer);
    }

    private unsafe void CalculateColorCorrection(ExclusiveNativeBuffer buffer) {
      buffer.Lock();
      IntPtr memoryPtr = buffer.MemoryPtr;
      int width = buffer.Width;
      int height = buffer.Height;
      uint* pixel = (uint*)memoryPtr.ToPointer();
      // Each gain is the average times 128 divided by the pixel's channel value, capped at 255. A
      // green average of 200 and a green byte of 128 give 200, while a green byte of 50 gives 512,
      // which is stored as 255.
      double avgR = RedAverage * 128;
      double avgG = GreenAverage * 128;
      double avgB = BlueAverage * 128;
      for (int y = 0; y < height; y++) {
        for (int x = 0; x < width; x++) {
          int idx = y * width + x;
          uint pixcol = pixel[idx];
          var R = (byte)Math.Max(1U, pixcol);
          var G = (byte)Math.Max(1U, pixcol >> 8);
          var B = (byte)Math.Max(1U, pixcol >> 16);
          // The low byte is divided into the blue average and the third byte into the red average,
          // and the alpha byte is dropped from the result.
          R = (byte)Math.Min(255.0, avgB / R);
          G = (byte)Math.Min(255.0, avgG / G);
          B = (byte)Math.Min(255.0, avgR / B);
          pixel[idx] = (uint)((B << 16) + (G << 8) + R);
        }
      }
      buffer.Unlock();
    }

    private void FillBufferWithImage(string fileName, ExclusiveNativeBuffer buffer) {
      using (var bitmap = new Bitmap(fileName)) {
        if (MirrorLeftRight)
          bitmap.RotateFlip(RotateFlipType.RotateNoneFlipX);
        // Rotate180FlipX amounts to a vertical flip, so both settings together mirror the image
        // both ways.
        if (MirrorUpDown)
          bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
        buffer.FromBitmapARGB(bitmap);
      }
    }

    /// <summary>
    /// Prefers the serial-specific file and falls back to the default name, showing a message if
    /// white balance is enabled. If neither file exists, it throws FileNotFoundException naming the
    /// specific file.
    /// </summary>
    private string GetWhiteBalanceFileName(IAcquisitionDevice camera) {
      var spec = new CameraSpec(camera, Directory, BackingBarIsAngled);
      var filename = spec.GetWhiteBalanceFilename();
      if (File.Exists(filename))
        return filename;
      // Expert mode files are specific to the serial number.
      // Fall back on a default file.
      var defaultFile = spec.GetDefaultWhiteBalanceFilename();
      if (File.Exists(defaultFile)) {
        if (Settings.bWhiteBalance)
          nqShowMessage.Show($"Could not find white balance file \"{filename}\". Using default \"{defaultFile}\" instead.");
        return defaultFile;
      }
      // No white balance file could be found.
      throw new FileNotFoundException("White balance file could not be found", filename);
    }
  }
}
