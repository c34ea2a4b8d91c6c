using System;

namespace TubeHardware
{
    public abstract partial class uEyeThreadClass
    {
        /// <summary>
        /// Range of the digital gain of the stripe cameras, in percent: the master gain's range.
        /// </summary>
        public const int MinDigitalGain = 0;
        public const int MaxDigitalGain = 100;

        /// <summary>
        /// The range SetDigitalGain takes, as the settings window shows it.
        /// </summary>
        public string DigitalGainInfo => $"{MinDigitalGain} - {MaxDigitalGain} %";

        /// <summary>
        /// Sets the gain of one stripe camera (zero-based) as its master gain, limited to the
        /// range and rounded to whole percent; returns the gain set.
        /// </summary>
        public double SetDigitalGain(int cameraIDMinus1, double gain)
        {
            int masterGain = (int)Math.Round(Math.Max(MinDigitalGain, Math.Min(MaxDigitalGain, gain)));
            SetMasterGain(cameraIDMinus1 + 1, masterGain);
            return masterGain;
        }

        /// <summary>
        /// Sends the LED search modes with the resolution mode in use.
        /// </summary>
        public void SetLedsParams(bool aLocateLedsLive, bool aLocateLedsInCalibrationMode)
        {
            SetLedsParams(IsHardwareFullResolutionMode, aLocateLedsLive, aLocateLedsInCalibrationMode);
        }

        /// <summary>
        /// Writes the settings of one stripe camera (zero-based) of the camera service to the file.
        /// </summary>
        public void SaveCameraConfg(int cameraIDMinus1, string fileName)
        {
            stripeCameras.GetCamera(cameraIDMinus1).Settings.Save(fileName);
        }
    }
}
