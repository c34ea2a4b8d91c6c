using JalbeNix.Vision.Data;
using JalbeNix.Vision.Exceptions;
using System;
using System.Drawing;

namespace JalbeNix.Vision.Contracts
{
    public interface ICameraSettings
    {
        /// <summary>
        /// Gets or sets the area of interest. set-able properties are x and width. y and height are dependent on camera settings.
        /// </summary>
        /// <exception cref="CameraSettingsException">From derived class when the <see cref="Rectangle.X"/> and <see cref="Rectangle.Width"/> are incorrect or cannot be accepted b the camera.</exception>
        Rectangle Aoi { get; set; }


        /// <summary>
        /// Gets or sets the mirror up down
        /// </summary>
        bool MirrorUpDown { get; set; }


        /// <summary>
        /// Gets or sets the left-right mirror.
        /// </summary>
        bool MirrorLeftRight { get; set; }
        /// <summary>
        /// Gets or sets the time for one exposure.
        /// </summary>
        /// <exception cref="CameraSettingsException">When an incorrect value cannot be accepted by hardware, settings on connected cameraSettings is unchanged.</exception>
        TimeSpan ExposureTime { get; set; }


        /// <summary>
        /// Gets the <see cref="BlackLevelSettings"/> if the current connected cameraSettings model supports it.
        /// </summary>
        /// <exception cref="UnsupportedPropertyException">Not all derived classes implement this.</exception>
        IBlackLevelSettings BlackLevelSettings { get; }


        /// <summary>
        /// Gets the <see cref="GainSettings"/> if the current connected cameraSettings model supports it.
        /// </summary>
        IGainSettings GainSettings { get; }


        /// <summary>
        /// Gets the sensor size.
        /// </summary>
        Size SensorSize { get; set; }


        /// <summary>
        /// Gets if the current connected cameraSettings supports shifting the center of the sensor used to capture.
        /// </summary>
        Point SensorShift { get; }


        /// <summary>
        /// File extension used for the settings files of this camera type.
        /// </summary>
        string SettingsFileExtension { get; }

        bool ExternalTriggerIsEnabled { get; set; }

        /// <summary>
        /// Must be an entry from the device's shutter mode definitions.
        /// </summary>
        HardwareDefinitionEntry ShutterMode { get; set; }

        int ShutterModeIndex { get; }

        ColorSaturationUVParameter ColorSaturationUVChannelBased { get; set; }

        double ColorSaturationByMatrixCalculation { get; set; }

        double FrameRate { get; set; }

        /// <summary>
        /// Must be an entry from the device's Bayer definitions.
        /// </summary>
        HardwareDefinitionEntry BayerDefinition { get; set; }
        AoiCalculator AoiCalculator { get; }
        /// <summary>
        /// Writes to the file last loaded; see CameraSettingsBase.
        /// </summary>
        void Save ();
        void Save(string fileName);
        void Load(string fileName);
        /// <summary>
        /// The height actually applied may differ from the one requested and is returned in
        /// realHeight.
        /// </summary>
        void ApplyAoi(int desiredHeight, int verticalOffset, out int realHeight);

        bool TurboModeEnabled { get; set; }
        IAoiSettings AoiSettings { get; set; }
        bool ApplyMirroringOnCamera { get; set; }
    }
}
