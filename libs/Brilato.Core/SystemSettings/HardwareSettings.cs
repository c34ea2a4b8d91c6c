using System.Linq;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;

namespace Brilato.Core.SystemSettings
{
    /// <summary>
    /// The cameras and the controller of the machine, kept with the system.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class HardwareSettings : ISettings, IHardwareSettings
    {
        /// <summary>
        /// Millimetres one stripe camera pixel covers, until another is set.
        /// </summary>
        public const double DefaultStripeCameraResolutionMM = 0.1;

        public SettingsType[] Type => new[] { SettingsType.Hardware };

        public Settingsgroup Settingsgroup => Settingsgroup.Common;

        public string Name => "Hardware";

        public int NumberOfStripeCamerasExpected { get; set; } = 1;

        public bool TraversingCameraExpected { get; set; }

        /// <summary>
        /// The stripe cameras and, when expected, the traversing camera.
        /// </summary>
        public int FullNumberOfCamerasExpected => NumberOfStripeCamerasExpected + (TraversingCameraExpected ? 1 : 0);

        /// <summary>
        /// Serial numbers of the stripe cameras, by camera number minus one; a slot for every
        /// stripe camera, which the camera init fills with the camera found.
        /// </summary>
        public string[] CameraSerialNumbers { get; set; } = Enumerable.Repeat(string.Empty, GD.StripeCameraSlots).ToArray();

        public string CameraSerialNumberOfTraversingCamera { get; set; } = string.Empty;

        public double StripeCameraResolutionMM { get; set; } = DefaultStripeCameraResolutionMM;

        /// <summary>
        /// Millimetres between two sync LEDs of the traversing camera.
        /// </summary>
        public double TraversingCameraSyncLedsResolution_mm { get; set; } = 1.0;

        public double TraversingCamera_EncoderResolution_mm { get; set; } = 0.1;

        /// <summary>
        /// The stripe cameras are triggered by the software at SoftwareTriggerSpeed images per
        /// second instead of by the encoder.
        /// </summary>
        public bool SoftwareTrigger { get; set; }

        public double SoftwareTriggerSpeed { get; set; } = 5;

        public string ControllerVersion { get; set; } = string.Empty;

        /// <summary>
        /// Firmware revision of the IO controller; from 3 on it has the lane outputs.
        /// </summary>
        public int FirmwareRevision { get; set; }

        /// <summary>
        /// The lights built in on the stripe camera side; a machine has its front light unless
        /// set otherwise.
        /// </summary>
        public bool HasMainFrontLight { get; set; } = true;
        public bool HasMainUVLight { get; set; }
        public bool HasMainBackLight { get; set; }
        public bool HasMainBackLight2 { get; set; }

        /// <summary>
        /// Copies the values of another HardwareSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is HardwareSettings source)
            {
                NumberOfStripeCamerasExpected = source.NumberOfStripeCamerasExpected;
                TraversingCameraExpected = source.TraversingCameraExpected;
                CameraSerialNumbers = source.CameraSerialNumbers?.ToArray() ?? new string[0];
                CameraSerialNumberOfTraversingCamera = source.CameraSerialNumberOfTraversingCamera;
                StripeCameraResolutionMM = source.StripeCameraResolutionMM;
                TraversingCameraSyncLedsResolution_mm = source.TraversingCameraSyncLedsResolution_mm;
                TraversingCamera_EncoderResolution_mm = source.TraversingCamera_EncoderResolution_mm;
                SoftwareTrigger = source.SoftwareTrigger;
                SoftwareTriggerSpeed = source.SoftwareTriggerSpeed;
                ControllerVersion = source.ControllerVersion;
                FirmwareRevision = source.FirmwareRevision;
                HasMainFrontLight = source.HasMainFrontLight;
                HasMainUVLight = source.HasMainUVLight;
                HasMainBackLight = source.HasMainBackLight;
                HasMainBackLight2 = source.HasMainBackLight2;
                HasFpgaType5M570 = source.HasFpgaType5M570;
            }
        }

        /// <summary>
        /// True: the controller board has the 5M570 FPGA (its I2C instructions differ).
        /// </summary>
        public bool HasFpgaType5M570 { get; set; }
    }
}
