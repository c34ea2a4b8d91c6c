using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;

namespace Brilato.Core
{
    /// <summary>
    /// Settings of the loaded job (GD.Settings), written to the user settings file of the job or
    /// configuration folder. The web viewing and scan mode settings stand in files of their own.
    /// </summary>
    public class nqUserSettings
    {
        private bool m_DisableYSynchronisation;

        /// <summary>
        /// Raised with the new value when DisableYSynchronisation of any settings object changes.
        /// </summary>
        public static event Action<bool> DisableYSynchronisationChanged;

        /// <summary>
        /// True: the repeats are not synchronised in the web direction by the reference image.
        /// </summary>
        public bool DisableYSynchronisation
        {
            get { return m_DisableYSynchronisation; }
            set
            {
                if (value == m_DisableYSynchronisation)
                    return;
                m_DisableYSynchronisation = value;
                DisableYSynchronisationChanged?.Invoke(value);
            }
        }

        /// <summary>
        /// Camera lines the machine runs on while it stops from full speed: half the distance of
        /// MaxSpeed_mpmin over DecelTime_s of the placement settings (even deceleration).
        /// </summary>
        [XmlIgnore]
        public long DecelerationDistance_lines
        {
            get
            {
                PlacementSettings placement = Placement;
                double distance_mm = placement.MaxSpeed_mpmin * 1000.0 / 60.0 * placement.DecelTime_s / 2.0;
                return (long)Math.Round(distance_mm / placement.LineHeight);
            }
        }

        /// <summary>
        /// Camera lines the machine runs on from its slow-down speed until it stands
        /// (SlowDownDistance_mm of the placement settings).
        /// </summary>
        [XmlIgnore]
        public long SlowDownDistance_lines
        {
            get
            {
                PlacementSettings placement = Placement;
                return (long)Math.Round(placement.SlowDownDistance_mm / placement.LineHeight);
            }
        }

        /// <summary>
        /// Millimetres of web one camera line covers (LineHeight of the placement settings).
        /// </summary>
        [XmlIgnore]
        public double CameraResolution_mm => Placement.LineHeight;

        /// <summary>
        /// Camera lines from the camera to the target (the signal output): CameraToTarget of the
        /// placement settings, in millimetres, over the line height, rounded.
        /// </summary>
        [XmlIgnore]
        public long CurrentCameraToTarget_lines
        {
            get
            {
                PlacementSettings placement = Placement;
                return (long)Math.Round(placement.CameraToTarget / placement.LineHeight);
            }
        }

        /// <summary>
        /// The registered placement settings, or their defaults while none are registered.
        /// </summary>
        private static PlacementSettings Placement => ServiceExtensions.Settings?[SettingsType.Placement] as PlacementSettings ?? new PlacementSettings();

        /// <summary>
        /// Colour saturation by matrix calculation, one value per camera ID; 1.0 leaves the
        /// colours as the camera delivers them.
        /// </summary>
        public List<double> ColorSaturationByMatrixCalculation { get; set; } = Enumerable.Repeat(1.0, GD.StripeCameraSlots).ToList();

        /// <summary>
        /// Grey values (0 to 255) a white reference should have after white balance.
        /// </summary>
        public int WhiteBalRedAverage { get; set; } = 128;
        public int WhiteBalGreenAverage { get; set; } = 128;
        public int WhiteBalBlueAverage { get; set; } = 128;

        /// <summary>
        /// True when the white balance correction is applied to the stripes.
        /// </summary>
        public bool bWhiteBalance { get; set; }

        /// <summary>
        /// Mirroring of the stripe images in use, taken from the web viewing setting in use.
        /// </summary>
        [XmlIgnore]
        public bool MirrorLeftRight { get; set; }
        [XmlIgnore]
        public bool MirrorUpDown { get; set; }

        /// <summary>
        /// The live image is shown turned by half a turn, taken from the web viewing setting in use.
        /// </summary>
        [XmlIgnore]
        public bool RotateLiveImage { get; set; }

        /// <summary>
        /// Height of one repeat on the web, in millimetres.
        /// </summary>
        public double PhysicalRepeatHeight_mm { get; set; }

        /// <summary>
        /// Camera lines of one repeat after the encoder correction; set with the repeat.
        /// </summary>
        [XmlIgnore]
        public int CameraRepeatHeightCorrected_lines { get; set; }

        /// <summary>
        /// Width of each stripe camera's image and height of its sensor, in pixels, as the camera
        /// initialisation found them.
        /// </summary>
        [XmlIgnore]
        public int StripeWidthPerCamera { get; set; }
        [XmlIgnore]
        public int CameraSensorHeightOfStripeCameras { get; set; }

        /// <summary>
        /// Master gain of the traversing camera in percent (0 to 100).
        /// </summary>
        public int TraversingCameraCameraMasterGainFactor
        {
            get { return m_TraversingCameraCameraMasterGainFactor; }
            set { m_TraversingCameraCameraMasterGainFactor = Math.Max(0, Math.Min(100, value)); }
        }

        private int m_TraversingCameraCameraMasterGainFactor = 50;

        /// <summary>
        /// Columns in use of the stripe image, all stripe cameras together; set with the cameras.
        /// </summary>
        [XmlIgnore]
        public int StripeWidthTotalNumberOfUsedPixels { get; set; }

        /// <summary>
        /// The ways of viewing the web ("NORMAL", ...): mirroring, rotation, encoder direction.
        /// </summary>
        [XmlIgnore]
        public nqWebViewingSettings mWebViewingSettings { get; set; } = new nqWebViewingSettings();

        /// <summary>
        /// The scan modes ("REFLECTIVE", ...) with their stripe geometry.
        /// </summary>
        [XmlIgnore]
        public nqScanModeInspectionSettings mScanModeInspectionSettings { get; set; } = new nqScanModeInspectionSettings();

        /// <summary>
        /// Stripe geometry of the scan mode in use.
        /// </summary>
        [XmlIgnore]
        public nqScanModeInspectionSetting ScanModeInspectionSetting { get; set; } = new nqScanModeInspectionSetting();

        /// <summary>
        /// The measurement zones of the job: the MeasurementSettings registered as
        /// SettingsType.Measurement (kept in a file of their own); null while none is registered.
        /// </summary>
        [XmlIgnore]
        public DistanceMonitoring.MeasurementSettings mMeasurementSettings =>
            ServiceExtensions.Settings?[SettingsType.Measurement] as DistanceMonitoring.MeasurementSettings;
    }
}
