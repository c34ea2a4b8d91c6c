using System;
using System.Collections.Generic;
using System.Linq;
using JalbeNix.ServiceRegistry.ServiceContracts;

namespace Brilato.Core.SystemSettings
{
    /// <summary>
    /// Where the stripe cameras sit on the scan sled and how their pixel positions turn into
    /// millimetres, kept with the system. Without cameras the distortion is not corrected.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class DistortionOffsetSettings : ISettings
    {
        public SettingsType[] Type => new[] { SettingsType.DistortionOffsetSettings };

        public Settingsgroup Settingsgroup => Settingsgroup.PDFValidation;

        public string Name => "DistortionOffset";

        /// <summary>
        /// The stripe cameras from left to right.
        /// </summary>
        public List<DistortionCamera> Cameras { get; set; } = new List<DistortionCamera>();

        /// <summary>
        /// Per camera: serial number, first pixel of the calibrated range and width in pixel.
        /// </summary>
        public Tuple<string, int, int>[] CameraInfo => Cameras.Select(c => Tuple.Create(c.SerialNumber, c.LeftCalibration, c.Width)).ToArray();

        public int CameraCount => Cameras.Count;

        /// <summary>
        /// Position in mm of the stripe on the calibration bar.
        /// </summary>
        public double StripePosOnCalibrationBarMM { get; set; }

        /// <summary>
        /// Pixels the position is shifted by before it is converted.
        /// </summary>
        public double HShift { get; set; }

        /// <summary>
        /// Factor on the converted millimetres.
        /// </summary>
        public double CompensationFactor { get; set; } = 1.0;

        /// <summary>
        /// Positions are measured from the front wall of the tube instead of the back wall.
        /// </summary>
        public bool MeasureFromFront { get; set; }

        public double TubeScanWidthMM { get; set; }

        public double SledWallThicknessMM { get; set; }

        /// <summary>
        /// Distance from the outer wall of the sled to the reference edge of the machine.
        /// </summary>
        public double InstallationOffsetMM { get; set; }

        /// <summary>
        /// Copies the values of another DistortionOffsetSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is DistortionOffsetSettings source)
            {
                Cameras = (source.Cameras ?? new List<DistortionCamera>()).Select(c => new DistortionCamera { SerialNumber = c.SerialNumber, LeftCalibration = c.LeftCalibration, Width = c.Width }).ToList();
                StripePosOnCalibrationBarMM = source.StripePosOnCalibrationBarMM;
                HShift = source.HShift;
                CompensationFactor = source.CompensationFactor;
                MeasureFromFront = source.MeasureFromFront;
                TubeScanWidthMM = source.TubeScanWidthMM;
                SledWallThicknessMM = source.SledWallThicknessMM;
                InstallationOffsetMM = source.InstallationOffsetMM;
            }
        }
    }

    /// <summary>
    /// One stripe camera of the distortion correction.
    /// </summary>
    public class DistortionCamera
    {
        public string SerialNumber { get; set; } = string.Empty;

        public int LeftCalibration { get; set; }

        public int Width { get; set; }
    }
}
