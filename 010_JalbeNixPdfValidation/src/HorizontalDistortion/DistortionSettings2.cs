/*
 * Holds one camera's calibration: the pixel positions of transitions spaced 5 mm apart, the pixel
 * AbsolutePos, and the camera's orientation flags. After loading, Init must be called with the
 * camera's area start, its width and a millimetre position for AbsolutePos. Init then derives
 * Resolution from the transitions inside that area and builds the pixel-to-millimetre table and
 * the two pixel-mapping tables, none of which are serialized. DistortedWidth comes from the global
 * camera list by serial number, so Calibrated is false for a camera that is not listed.
 */
using System;
using System.Windows;
using System.Linq;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using System.Xml.Serialization;
using System.Reflection;
using Brilato.Core.SystemSettings;
using System.Xml.Schema;
using AuxiliaryFunctions.CommandLineParser;
using Brilato.Core.ImageProcessing;

namespace JalbeNix.PdfValidation.HorizontalDistortion
{
    public  class DistortionSettings2 : IDistortionSettings
    {
        public const int VERSION = 1;
        public int Version { get; } = 1;
        public string SerialNumber { get; set; } = string.Empty;
        public double Resolution { get; set; } = 0.111;
        public double AbsolutePos;
        public bool MeasuredFromLeft;
        public double[] UndistortionArray;
        public double CalibrationBitmapWidth;

        public DateTime CalibrationDate { get; set; } = DateTime.MaxValue;
        public bool LeftToRight => MeasuredFromLeft;

        public bool Rotated { get; set; }

        [XmlIgnore] public Vector[] UndistortionVectors { get; private set; }
        [XmlIgnore] public Vector[] DistortionVectors { get; private set; }
        [XmlIgnore] public Vector[] PositionVectors { get; private set; }

        /// <summary>
        /// cross is the first transition beyond AbsolutePos and cross1 the one before it. Example:
        /// transitions 100, 145 and 190 with AbsolutePos 160 give cross 2, cross1 1 and (160 −
        /// 145)·5/45 ≈ 1.67 mm, so pixel 160 maps exactly to the millimetre position passed in.
        /// Millimetres grow with the index when MeasuredFromLeft and shrink otherwise.
        /// </summary>
        private void UpdatePositionVectors(int padding, double AbsolutePositionOfDarkYellowStripeMM)
        {
            int cross = 0;
            for (; cross < UndistortionArray.Length; cross++)
            {
                if (UndistortionArray[cross] > AbsolutePos)
                    break;
            }
            var cross1 = cross;
            if (cross < UndistortionArray.Length && cross1 > 0)
                cross1--;
            PositionVectors = new Vector[UndistortionArray.Length];

            // A negative AbsolutePos numbers the transitions from cross in 5 mm steps, with no
            // offset added.
            if (AbsolutePos < 0)
            {
                for (int i = 0; i < UndistortionArray.Length; i++)
                {
                    PositionVectors[i].X = UndistortionArray[i] - padding;
                    PositionVectors[i].Y = (i - cross) * 5;
                }
            }
            else
            {
                // If no transition lies beyond AbsolutePos, PositionVectors stays all zero
                // vectors.
                if (cross1 >= UndistortionArray.Length)
                    return; // sometimes crashes here…. TS7-1053
                var result1 = UndistortionArray[cross1];
                var result2 = UndistortionArray[cross] - result1;
                // A zero gap, as when cross and cross1 are both 0, gives no offset.
                var distanceToTransitionMM = result2 != 0 ? (AbsolutePos - result1) * 5d / result2 : 0; // allowed distances
                //offset calculation
                if (MeasuredFromLeft) distanceToTransitionMM *= -1d;
                for (int i = 0; i < UndistortionArray.Length; i++)
                {
                    PositionVectors[i].X = UndistortionArray[i] - padding;
                    PositionVectors[i].Y =
                        (MeasuredFromLeft ? i - cross1 : cross1 - i) * 5 + distanceToTransitionMM +
                        AbsolutePositionOfDarkYellowStripeMM;
                }
            }
        }

        /// <summary>
        /// Only transitions within padding..padding+width count. Example: 11 of them from 100 to
        /// 550 px give 50 mm / 450 px ≈ 0.111 mm per pixel. With none in range, First throws; a
        /// single one gives 0/0, which is NaN.
        /// </summary>
        private void UpdateResolution(int padding,int width)
        {
            var undistortionArray = UndistortionArray.Where(d => d >= padding && d <= (width+padding)).ToArray();

            var count = undistortionArray.Length;
            var from = undistortionArray.First();
            var to = undistortionArray.Last();
            var distance = (count - 1) * 5;
            var distanceBigTransition = to - from;
            Resolution = distance / distanceBigTransition;
        }

        public void Init(int padding,int width, double AbsolutePosition)
        {
            // Resolution must be set first, because the undistortion vectors divide by it.
            UpdateResolution(padding,width);
            UpdatePositionVectors(padding,AbsolutePosition);

            var undistorted = GetUndistortionVectors();
            var offset = LinearInterpolation.LinearInterpolate(padding, undistorted);
            // Both axes are shifted so that the area start, padding, becomes column 0 in both the
            // distorted and the undistorted image.
            UndistortionVectors = undistorted.Select(v => v.Offset(-padding,-offset)).ToArray();
            DistortionVectors = UndistortionVectors.Select(v => new Vector(v.Y, v.X)).ToArray();
        }
        /// <summary>
        /// The service's two-camera check compares these against each camera's area.
        /// </summary>
        public int CalibrationLeft { get; set; }
        public int CalibrationRight { get; set; }
        public int DistortedWidth
        {
            get
            {
                // Returns the width of the camera entry whose serial number matches, and 0 when
                // none does.
                var settings = (JalbeNix.ServiceRegistry.ServiceExtensions.Services[ServiceType.SettingsService] as ISettingsService)[SettingsType.DistortionOffsetSettings]  as DistortionOffsetSettings;
                for (int i = 0; i < settings.CameraCount; i++)
                {
                    var val = settings.CameraInfo[i];
                    if (val.Item1 == SerialNumber)
                        return val.Item3;
                }
                return 0;
            }
        }


        public int UndistortedWidth => (int)System.Math.Ceiling(LinearInterpolation.LinearInterpolate(DistortedWidth - 1, UndistortionVectors));

        public static string GetFilePrefix(string serialNumber) => "DistortionCalibration_" + serialNumber;
        public string FilePrefix => GetFilePrefix(SerialNumber);

        private Vector[] GetUndistortionVectors()
        {
            var vectors = new Vector[UndistortionArray.Length];
            for (int i = 0; i < UndistortionArray.Length ; i++)
            {
                vectors[i].X = UndistortionArray[i];
                // Evenly spaced millimetres are turned into pixels; e.g. index 3 at 0.111 mm per
                // pixel gives 15/0.111 ≈ 135.
                vectors[i].Y = i * 5 / Resolution;
            }

            return vectors;
        }

        /// <summary>
        /// Example: assembly A and serial 123 give "A_DistortionCalibration_123_CameraImage.bmp".
        /// </summary>
        public string CalibrationBitmapName => Assembly.GetAssembly(this.GetType()).GetName().Name + "_" + FilePrefix + "_CameraImage.bmp";

        public bool Calibrated => CalibrationDate < DateTime.Now && DistortedWidth>0 && UndistortedWidth > 0;
    }
}
