/*
 * Abstract camera settings that leave every hardware property to derived classes and add one piece
 * of shared state: the file last passed to Load. Save() with no argument writes back to that file
 * through the abstract Save(string). Load must therefore run first, or Save() throws
 * CameraSettingsException.
 */
using JalbeNix.Vision.Exceptions;
using System;
using System.Drawing;

namespace JalbeNix.Vision.Contracts
{
    public abstract class CameraSettingsBase : ICameraSettings
    {
        /// <summary>
        /// Set only by Load and null until then; Save(string) never changes it, so saving to
        /// another file does not redirect later Save() calls.
        /// </summary>
        private string lastLoadedSettingsFile;
        public abstract Rectangle Aoi { get; set; }
        public abstract bool MirrorUpDown { get; set; }
        public abstract bool MirrorLeftRight { get; set; }
        public abstract TimeSpan ExposureTime { get; set; }
        public abstract IBlackLevelSettings BlackLevelSettings { get; }
        public abstract IGainSettings GainSettings { get; }
        public abstract Size SensorSize { get; set; }
        public abstract Point SensorShift { get; }
        public abstract string SettingsFileExtension { get; }
        public abstract bool ExternalTriggerIsEnabled { get; set; }
        public abstract Data.HardwareDefinitionEntry ShutterMode { get; set; }
        public abstract int ShutterModeIndex { get; }
        public abstract Data.ColorSaturationUVParameter ColorSaturationUVChannelBased { get; set; }
        public abstract double ColorSaturationByMatrixCalculation { get; set; }
        public abstract double FrameRate { get; set; }
        public abstract Data.HardwareDefinitionEntry BayerDefinition { get; set; }
        public abstract AoiCalculator AoiCalculator { get; }
        public abstract void Save(string fileName);


        public abstract bool TurboModeEnabled { get; set; }
        public abstract IAoiSettings AoiSettings { get; set; }
        public abstract bool ApplyMirroringOnCamera { get; set; }
        public virtual void Save()
        {
            // Null and empty both count as no file, so after Load("") Save() still throws.
            if (string.IsNullOrEmpty(this.lastLoadedSettingsFile))
            {
                throw new CameraSettingsException("No file defined to save camera settings.");
            }

            Save(this.lastLoadedSettingsFile);
        }

        /// <summary>
        /// Records the name only and reads nothing; derived overrides must call base, or Save() has
        /// no target.
        /// </summary>
        public virtual void Load(string fileName)
        {
            this.lastLoadedSettingsFile = fileName;
        }

        public abstract void ApplyAoi(int desiredHeight, int verticalOffset, out int realHeight);
    }
}
