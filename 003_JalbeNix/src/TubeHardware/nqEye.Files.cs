using System;
using System.Drawing;
using System.IO;
using System.Text;
using JalbeNix.CameraLogic.CameraControl;
using TubeSystem;

namespace TubeHardware
{
    public partial class nqEye
    {
        private const string WhiteBalancePrefix = "WhiteBalance";
        private const string WhiteBalanceCameraMode = "Stripe";

        /// <summary>
        /// Loads the camera's parameter file (GetIniFileName) when there is one and limits the
        /// pixel clock to maxPixelClock; pixelClock is the clock the camera runs with. A simulated
        /// camera has no parameter file. checkSimulationMode: a missing file is expected (only
        /// noted in the log).
        /// </summary>
        public void LoadIniFile(uint maxPixelClock, out uint pixelClock, bool checkSimulationMode = false)
        {
            if (camera != null)
            {
                string file = GetIniFileName();
                if (File.Exists(file))
                {
                    int result = camera.LoadParameters(file);
                    if (result != Native.IS_SUCCESS)
                    {
                        throw new CameraOperationException(result, $"LoadParameters ({file})");
                    }
                }
                else if (checkSimulationMode)
                {
                    log.Info("Camera {0}: no parameter file {1}; the camera keeps its parameters.", this, file);
                }
                else
                {
                    log.Warn("Camera {0}: parameter file {1} is missing; the camera keeps its parameters.", this, file);
                }
            }

            GetPixelClock(out uint current);
            if (current > maxPixelClock)
            {
                int result = SetPixelClock(maxPixelClock);
                if (result != Native.IS_SUCCESS)
                {
                    throw new CameraOperationException(result, $"SetPixelClock ({maxPixelClock} MHz)");
                }
            }

            GetPixelClock(out pixelClock);
        }

        /// <summary>
        /// Saves the camera's parameters to its parameter file; a simulated camera has none.
        /// </summary>
        public void SaveIniFile()
        {
            if (camera == null)
            {
                return;
            }

            string file = GetIniFileName();
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            int result = camera.SaveParameters(file);
            if (result != Native.IS_SUCCESS)
            {
                throw new CameraOperationException(result, $"SaveParameters ({file})");
            }
        }

        /// <summary>
        /// Parameter file of this camera in the system configuration: model_serial.ini.
        /// </summary>
        public string GetIniFileName()
        {
            return Path.Combine(nqDirectory.pathRenlatixConfig, AppendSerialNumberToFilename(model + ".ini", '_'));
        }

        /// <summary>
        /// Loads a parameter file; pFilename is the ASCII name, ending with a zero byte or not.
        /// </summary>
        public int LoadParameters(byte[] pFilename)
        {
            string file = FileNameOf(pFilename);
            return camera == null ? Native.IS_NO_SUCCESS : Driver(c => c.LoadParameters(file));
        }

        public int SaveParameters(byte[] pFilename)
        {
            string file = FileNameOf(pFilename);
            return camera == null ? Native.IS_NO_SUCCESS : Driver(c => c.SaveParameters(file));
        }

        private static string FileNameOf(byte[] name)
        {
            int length = Array.IndexOf(name, (byte)0);
            return Encoding.ASCII.GetString(name, 0, length < 0 ? name.Length : length);
        }

        /// <summary>
        /// filename with the serial number before the extension: "a.bmp" gives "a_123.bmp".
        /// </summary>
        public string AppendSerialNumberToFilename(string filename, char separator)
        {
            string extension = Path.GetExtension(filename);
            string name = filename.Substring(0, filename.Length - extension.Length);
            return $"{name}{separator}{serialNumber}{extension}";
        }

        /// <summary>
        /// White balance image of this camera in the job configuration:
        /// WhiteBalance_[Angled_]Model_Stripe[_Serial][_Expert].bmp. forceWithSerialNumber names
        /// the camera's own image, with its serial number and, in expert mode (StrobeModeIndex is
        /// CameraShutterMode.ExposureTime), _Expert; without it the model's default image.
        /// </summary>
        public string GetWhiteBalanceFilename(int StrobeModeIndex, bool backingBarIsAngled, bool forceWithSerialNumber)
        {
            bool expert = forceWithSerialNumber && StrobeModeIndex == (int)CameraShutterMode.ExposureTime;
            var name = new StringBuilder(WhiteBalancePrefix).Append('_');
            if (backingBarIsAngled)
            {
                name.Append("Angled_");
            }

            name.Append(model).Append('_').Append(WhiteBalanceCameraMode);
            if (forceWithSerialNumber)
            {
                name.Append('_').Append(serialNumber);
            }

            if (expert)
            {
                name.Append("_Expert");
            }

            return Path.Combine(nqDirectory.pathNycamConfig, name.Append(".bmp").ToString());
        }

        /// <summary>
        /// True when the job configuration has a white balance image of this camera for an
        /// angled backing bar.
        /// </summary>
        public bool HasBackingBarAngledConfiguration()
        {
            return File.Exists(GetWhiteBalanceFilename((int)shutterMode, true, true)) || File.Exists(GetWhiteBalanceFilename((int)shutterMode, true, false));
        }

        /// <summary>
        /// Fills the buffer with the white balance gains of this camera: its white balance image
        /// (the one with its serial number, else the model's), mirrored like the stripes, and
        /// per pixel and channel the gain that brings the image to the average, 128 meaning 1.
        /// With aGenerateDebugImages the gains are also saved as an image in the temp folder.
        /// </summary>
        public void CalculateColorCorr(global::Native.ExclusiveNativeBuffer aWhiteBalanceBuffer, int aBlueAverage, int aGreenAverage, int aRedAverage,
            bool aMirrorUpDown, bool aLeftRight, bool aBackingBarIsAngled, bool aGenerateDebugImages)
        {
            string file = GetWhiteBalanceFilename((int)shutterMode, aBackingBarIsAngled, true);
            if (!File.Exists(file))
            {
                file = GetWhiteBalanceFilename((int)shutterMode, aBackingBarIsAngled, false);
            }

            if (!File.Exists(file))
            {
                throw new FileNotFoundException("White balance file could not be found", file);
            }

            using (var bitmap = new Bitmap(file))
            {
                if (aLeftRight)
                {
                    bitmap.RotateFlip(RotateFlipType.RotateNoneFlipX);
                }

                if (aMirrorUpDown)
                {
                    bitmap.RotateFlip(RotateFlipType.RotateNoneFlipY);
                }

                aWhiteBalanceBuffer.FromBitmapARGB(bitmap);
            }

            aWhiteBalanceBuffer.Lock();
            try
            {
                ToGains(aWhiteBalanceBuffer, aBlueAverage, aGreenAverage, aRedAverage);
            }
            finally
            {
                aWhiteBalanceBuffer.Unlock();
            }

            if (aGenerateDebugImages)
            {
                Directory.CreateDirectory(nqDirectory.PathTemp);
                using (var gains = aWhiteBalanceBuffer.ToBitmap())
                {
                    gains.Save(Path.Combine(nqDirectory.PathTemp, AppendSerialNumberToFilename("WhiteBalanceGains.bmp", '_')));
                }
            }
        }

        private static unsafe void ToGains(global::Native.ExclusiveNativeBuffer buffer, int blueAverage, int greenAverage, int redAverage)
        {
            byte* row = (byte*)buffer.MemoryPtr.ToPointer();
            for (int y = 0; y < buffer.Height; y++, row += buffer.Stride)
            {
                byte* pixel = row;
                for (int x = 0; x < buffer.Width; x++, pixel += buffer.BytesPerPixel)
                {
                    // Bytes B, G, R; a dark channel counts as 1 so the gain stays finite.
                    pixel[0] = Gain(blueAverage, pixel[0]);
                    pixel[1] = Gain(greenAverage, pixel[1]);
                    pixel[2] = Gain(redAverage, pixel[2]);
                    pixel[3] = 0;
                }
            }
        }

        private static byte Gain(int average, byte value)
        {
            return (byte)Math.Min(255.0, average * 128.0 / Math.Max((byte)1, value));
        }
    }
}
