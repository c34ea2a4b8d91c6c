using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using Brilato.Core.InspectionConfig;
using TubeContracts.Hardware;
using TubeContracts.Structs;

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
        /// Camera lines of one repeat after the height compensation of the scan mode in use, as
        /// a stripe's lines are made.
        /// </summary>
        [XmlIgnore]
        public int CameraRepeatHeightCorrected_lines => (int)Math.Round(PhysicalRepeatHeight_mm * StripeCamera_StaticStripeCorrectionFactor / CameraResolution_mm);

        /// <summary>
        /// Width of each stripe camera's image and height of its sensor, in pixels, as the camera
        /// initialisation found them.
        /// </summary>
        [XmlIgnore]
        public int StripeWidthPerCamera;
        [XmlIgnore]
        public int CameraSensorHeightOfStripeCameras;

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

        /// <summary>
        /// Raised with the two zero-based camera IDs whose places were swapped, so that what is
        /// kept per camera (gains, stripe offsets, white balance) is swapped with them.
        /// </summary>
        public event Action<int, int> CameraIDsSwappedEvent;

        /// <summary>
        /// Raised when the reference image shown has to be drawn again.
        /// </summary>
        public event Action NeedReferenceImageViewRefresh;

        /// <summary>
        /// The lanes across the reference image, in pixels of the main window (0 to 1024): the
        /// used lanes first, the unused ones after them with their left edge on the right boundary
        /// and no width, so that there are always 21.
        /// </summary>
        public LANEstruc[] Lanes { get; set; } = new LANEstruc[21];

        /// <summary>
        /// The left edge of the first lane and the right edge of the last used lane, in pixels of
        /// the main window; the unused lanes stand on the right boundary.
        /// </summary>
        [XmlIgnore]
        public int LeftLaneBoundary => Lanes[0].left_pos;
        [XmlIgnore]
        public int RightLaneBoundary => Lanes[20].left_pos;

        /// <summary>
        /// A copy of the lanes that later changes of the settings leave as they are.
        /// </summary>
        public LANEstruc[] GetDeepLanesCopy() => (LANEstruc[])Lanes.Clone();

        /// <summary>
        /// Where each lane divider stands on the reference image, in its pixels; 0 while not set.
        /// </summary>
        public List<double> LaneDividerPositionsOnReferenceImage { get; set; } = new List<double>();

        /// <summary>
        /// True after the operator has moved a lane divider, until the change is taken up.
        /// </summary>
        [XmlIgnore]
        public bool LaneDividersChanged { get; set; }

        /// <summary>
        /// Width of the reference image in the main window, in screen pixels, and the scale from
        /// image to screen pixels (the same in both directions); 1 until the reference is shown.
        /// </summary>
        [XmlIgnore]
        public int UserControlWindowWidth => 1024;
        [XmlIgnore]
        public float UserControlWindowScaleWidth { get; set; } = 1f;
        [XmlIgnore]
        public float UserControlWindowScaleHeight => UserControlWindowScaleWidth;

        /// <summary>
        /// The registration sample zone: the 64 by 64 pixel template the fine registration
        /// searches for, with its top left corner in pixels of the reference image, and the border
        /// shown around it in the main window (image pixels and screen pixels).
        /// </summary>
        public int RegistrationSampleZoneX { get; set; }
        public int RegistrationSampleZoneY { get; set; }
        [XmlIgnore]
        public int RegistrationSampleZoneBorderWidth => 8;
        [XmlIgnore]
        public int RegistrationSampleZoneBorderHeight => 8;
        [XmlIgnore]
        public float RegistrationSampleZoneWidthUIScaled => 64 * UserControlWindowScaleWidth;
        [XmlIgnore]
        public float RegistrationSampleZoneHeightUIScaled => 64 * UserControlWindowScaleHeight;
        [XmlIgnore]
        public float RegistrationSampleZoneBorderWidthUIScaled => RegistrationSampleZoneBorderWidth * UserControlWindowScaleWidth;
        [XmlIgnore]
        public float RegistrationSampleZoneBorderHeightUIScaled => RegistrationSampleZoneBorderHeight * UserControlWindowScaleHeight;
        [XmlIgnore]
        public float RegistrationSampleZoneOnScreenWidthUIScaled => RegistrationSampleZoneWidthUIScaled + 2 * RegistrationSampleZoneBorderWidthUIScaled;
        [XmlIgnore]
        public float RegistrationSampleZoneOnScreenHeightUIScaled => RegistrationSampleZoneHeightUIScaled + 2 * RegistrationSampleZoneBorderHeightUIScaled;

        /// <summary>
        /// The columns of the coarse registration's histogram zone, in pixels of the image.
        /// </summary>
        public int HistogramX { get; set; }
        public int HistogramW { get; set; } = 256;

        /// <summary>
        /// The most the web may move across between two repeats, in pixels (WebMovementXMax_mm of
        /// the registration settings).
        /// </summary>
        [XmlIgnore]
        public int WebMovementXMax => (int)Math.Round(Registration.WebMovementXMax_mm / CameraResolution_mm);

        [XmlIgnore]
        public bool DisableXSynchronisation => Registration.DisableXSynchronisation;
        [XmlIgnore]
        public bool EnableRegistrationFineTuning => Registration.EnableRegistrationFineTuning;
        [XmlIgnore]
        public bool HistogramUseSquaresForX => Registration.HistogramUseSquaresForX;
        [XmlIgnore]
        public bool HistogramUseSquaresForY => Registration.HistogramUseSquaresForY;

        /// <summary>
        /// True: the encoder counts the other way, taken from the web viewing setting in use.
        /// </summary>
        [XmlIgnore]
        public bool InvertEncoderDirection { get; set; }

        /// <summary>
        /// The way of viewing the web in use (mWebViewingSettings by the chosen key); NORMAL while
        /// none is chosen.
        /// </summary>
        [XmlIgnore]
        public nqWebViewingSetting WebViewingSetting =>
            (ServiceExtensions.Settings?[SettingsType.WebViewing] as WebViewingSettings)?.GetSettings(
                (ServiceExtensions.Settings?[SettingsType.WebViewing] as WebViewingSettings)?.SelectedSettingsKey) as nqWebViewingSetting
            ?? (mWebViewingSettings.TryGetValue(nqWebViewingSettings.Normal, out nqWebViewingSetting normal) ? normal : new nqWebViewingSetting());

        /// <summary>
        /// Stripe cameras and all cameras (with the traversing camera) of the hardware settings.
        /// </summary>
        [XmlIgnore]
        public int NumberOfStripeCamerasExpected => Hardware.NumberOfStripeCamerasExpected;
        public int GetFullNumberOfCamerasExpected() => Hardware.FullNumberOfCamerasExpected;

        /// <summary>
        /// Serial numbers of the stripe cameras by camera ID (the first at index 0), and the serial
        /// number the traversing camera should have (hardware settings) and the one found.
        /// </summary>
        [XmlIgnore]
        public string[] CameraSerialNumberOfCameraIDMinus1 => Hardware.CameraSerialNumbers;
        [XmlIgnore]
        public string CameraSerialNumberOfTraversingCamera => Hardware.CameraSerialNumberOfTraversingCamera;
        [XmlIgnore]
        public string cameraSerialNumberOfTraversingCamera = string.Empty;

        /// <summary>
        /// Reverses the order of the stripe cameras across the web (after the left/right mirror
        /// changed): the serial numbers swap places and CameraIDsSwappedEvent is raised per pair.
        /// </summary>
        public void RefreshCameraSequence()
        {
            string[] serials = CameraSerialNumberOfCameraIDMinus1;
            int count = NumberOfStripeCamerasExpected;
            for (int first = 0, second = count - 1; first < second; first++, second--)
            {
                if (second < serials.Length)
                {
                    string serial = serials[first];
                    serials[first] = serials[second];
                    serials[second] = serial;
                }
                CameraIDsSwappedEvent?.Invoke(first, second);
            }
        }

        /// <summary>
        /// Takes up what the camera initialisation found: the columns in use of all expected
        /// stripe cameras together.
        /// </summary>
        public void InitAfterCameraInitialization()
        {
            StripeWidthTotalNumberOfUsedPixels = ScanMode.StripeWidthNumberOfUsedPixels.Take(NumberOfStripeCamerasExpected).Sum();
        }

        /// <summary>
        /// Width of the stripe image of all stripe cameras side by side; the columns left out at
        /// the left of each camera (their paddings), and those of the first camera, where the used
        /// part of the reference image starts.
        /// </summary>
        [XmlIgnore]
        public int StripeWidthTotal => StripeWidthPerCamera * NumberOfStripeCamerasExpected;
        [XmlIgnore]
        public int StripeWidthTotalNumberOfUnusedPixels => ScanMode.LeftPaddings.Take(NumberOfStripeCamerasExpected).Sum();
        [XmlIgnore]
        public int LeftOffsetInReferenceImage => ScanMode.LeftPaddings[0];

        /// <summary>
        /// The stripe geometry of the scan mode in use (ScanModeInspectionSettings).
        /// </summary>
        [XmlIgnore]
        public int CameraStripeHeight_lines => ScanMode.CameraStripeHeight_lines;
        [XmlIgnore]
        public int StripeCamera_EncoderStripeHeightWithOffset_pulses => ScanMode.StripeCamera_EncoderStripeHeightWithOffset_pulses;
        [XmlIgnore]
        public double StripeCamera_EncoderStripeHeightWithOffset_mm_per_stripe => ScanMode.StripeCamera_EncoderStripeHeightWithOffset_mm_per_stripe;
        [XmlIgnore]
        public double StripeCamera_StaticStripeCorrectionFactor => ScanModeInspectionSetting.HeightCompensationFactor;

        /// <summary>
        /// Lines each stripe camera's stripe is moved by (a copy of the scan mode's offsets, one
        /// per camera slot).
        /// </summary>
        [XmlIgnore]
        public int[] StripeOffsets => ScanMode.StripeOffsetArray();

        /// <summary>
        /// Repeats' lines per stripe lines.
        /// </summary>
        [XmlIgnore]
        public double CameraRepeatHeightCorrectedVsCameraStripeHeightRatio => (double)CameraRepeatHeightCorrected_lines / CameraStripeHeight_lines;

        /// <summary>
        /// Camera lines of one image of a lane (the repeat over the images per lane).
        /// </summary>
        [XmlIgnore]
        public int ImageHeight_lines => CameraRepeatHeightCorrected_lines / Math.Max(1, Placement.ImagesPerLane);

        /// <summary>
        /// The highest repeat the memory is made for, in camera lines.
        /// </summary>
        public int MaxCameraRepeatHeight_lines { get; set; } = 10000;

        /// <summary>
        /// Image buffers of the stripe cameras' driver, and of the traversing camera's driver and
        /// of the program for its images.
        /// </summary>
        public int NoOfStripeBuffers { get; set; } = 16;
        public int NumberOfCameraDriverImageBuffersForTraversingCamera { get; set; } = 10;
        public int NumberOfTubeScanImageBuffersForTraversingCamera { get; set; } = 4;

        /// <summary>
        /// True: the stripes are straightened (deskewed) as they are put together.
        /// </summary>
        public bool bDeSkew { get; set; }

        /// <summary>
        /// Index of the flash duration the controller of the digital strobe is sent.
        /// </summary>
        public int FlashDurationIndex { get; set; }

        /// <summary>
        /// The cylinder the job is printed with; null while the repeat is entered in millimetres.
        /// </summary>
        public nqCylinderSetting CurrentCylinderSetting { get; set; }

        /// <summary>
        /// Colour saturation of the stripe cameras per channel (StripeCameraSettings), in percent.
        /// </summary>
        [XmlIgnore]
        public int ColorSaturationU => StripeCamera.ColorSaturationU;
        [XmlIgnore]
        public int ColorSaturationV => StripeCamera.ColorSaturationV;

        /// <summary>
        /// The lights of the stripe cameras (digital strobe) and of the traversing camera
        /// (EagleView), as registered with the job.
        /// </summary>
        [XmlIgnore]
        public IIlluminationSettings IlluminationSettingsDigitalStrobe =>
            ServiceExtensions.Settings?[SettingsType.IlluminationSettings] as IIlluminationSettings ?? new nqIlluminationSetting(SettingsType.IlluminationSettings);
        [XmlIgnore]
        public IIlluminationSettings IlluminationSettingsEagleView =>
            ServiceExtensions.Settings?[SettingsType.EVIlluminationSettings] as IIlluminationSettings ?? new nqIlluminationSetting(SettingsType.EVIlluminationSettings);

        /// <summary>
        /// The defect sizes and the light and colour tolerances of the high resolution inspection
        /// (defect sizes of the primary, secondary and matrix zones), and the defect grid, light
        /// and colour tolerances of the low resolution inspection, as registered with the job.
        /// </summary>
        [XmlIgnore]
        public HRDefectInspectionSettings HRDefectInspectionSetting => Registered<HRDefectInspectionSettings>(SettingsType.HRDefectInspection);
        [XmlIgnore]
        public HRLightInspectionSettings HRLightInspectionSetting => Registered<HRLightInspectionSettings>(SettingsType.HRLightInspection);
        [XmlIgnore]
        public HRColorInspectionSettings HRColorInspectionSetting => Registered<HRColorInspectionSettings>(SettingsType.HRColorInspection);
        [XmlIgnore]
        public HRDefectInspectionSecondarySettings HRSecondaryDefectInspectionSetting => Registered<HRDefectInspectionSecondarySettings>(SettingsType.HRDefectInspectionSecondary);
        [XmlIgnore]
        public HRDefectInspectionMatrixSettings HRMatrixDefectInspectionSetting => Registered<HRDefectInspectionMatrixSettings>(SettingsType.HRDefectInspectionMatrix);
        [XmlIgnore]
        public LRDefectInspectionSettings DefectInspectionSetting => Registered<LRDefectInspectionSettings>(SettingsType.LRDefectInspection);
        [XmlIgnore]
        public LRLightInspectionSettings LightInspectionSetting => Registered<LRLightInspectionSettings>(SettingsType.LRLightInspection);
        [XmlIgnore]
        public LRColorInspectionSettings ColorInspectionSetting => Registered<LRColorInspectionSettings>(SettingsType.LRColorInspection);

        /// <summary>
        /// The zones of the job (ZoneSettings): not inspected, secondary and matrix zones.
        /// </summary>
        [XmlIgnore]
        public List<nqShape> ExclusionRegions => Zones.NoInspectionZones;
        [XmlIgnore]
        public List<nqShape> SecondaryInspectionZones => Zones.SecondaryZones;
        [XmlIgnore]
        public List<nqShape> MatrixInspectionZones => Zones.MatrixZones;

        public void SetZones(IEnumerable<nqShape> noInspectionZones, IEnumerable<nqShape> matrixZones, IEnumerable<nqShape> secondaryZones)
        {
            Zones.SetZones(noInspectionZones, matrixZones, secondaryZones);
        }

        /// <summary>
        /// The inspection settings of the job.
        /// </summary>
        [XmlIgnore]
        public bool UseFineInspection => Inspection.UseFineInspection;
        [XmlIgnore]
        public bool UseCoarseInspection => Inspection.UseCoarseInspection;
        [XmlIgnore]
        public bool GenerateDebugImages => Inspection.GenerateDebugImages;
        [XmlIgnore]
        public int NumberOfParallelFeedsInAlgorithms => Inspection.NumberOfParallelFeedsInAlgorithms;

        [XmlIgnore]
        public bool ManualDefectConfirmation => Registered<nqSystemSettingsDefectViewEnhancement>(SettingsType.DefectViewEnhancement).ManualDefectConfirmation;

        [XmlIgnore]
        public string SettingsDlgCode => Registered<UISettings>(SettingsType.UI).SettingsDlgCode;

        /// <summary>
        /// Stops by repeat counts (RollCounterSettings).
        /// </summary>
        [XmlIgnore]
        public bool TotalRepeatCountStopEnabled => RollCounter.TotalRepeatCountStopEnabled;
        [XmlIgnore]
        public bool GoodCountStopEnabled => RollCounter.GoodCountStopEnabled;
        [XmlIgnore]
        public int TotalRepeatCountStop => RollCounter.TotalRepeatCountStop;

        /// <summary>
        /// The signals of the placement settings: durations, the distance from the camera to the
        /// defect signal (in millimetres, in camera lines and in whole repeats) and to the target,
        /// the hold before a stop and the repeats after a start without signals.
        /// </summary>
        [XmlIgnore]
        public int AlarmSignalDuration_ms => Placement.AlarmSignalDuration_ms;
        [XmlIgnore]
        public int DefectSignalDuration_stripes => Placement.DefectSignalDuration_stripes;
        [XmlIgnore]
        public int DefectRepeatAccumulation => Placement.DefectRepeatAccumulation;
        [XmlIgnore]
        public double CameraToDefect_mm
        {
            get { return Placement.CameraToDefect; }
            set { Placement.CameraToDefect = value; }
        }
        [XmlIgnore]
        public long CurrentCameraToDefect_lines => (long)Math.Round(Placement.CameraToDefect / Placement.LineHeight);
        [XmlIgnore]
        public int CurrentCameraToDefectRepeatIndex => RepeatsIn(CurrentCameraToDefect_lines);
        [XmlIgnore]
        public int CurrentCameraToTargetRepeatIndex => RepeatsIn(CurrentCameraToTarget_lines);
        [XmlIgnore]
        public long HoldBeforeStop_lines => (long)Math.Round(Placement.HoldeBeforeStop / Placement.LineHeight);
        [XmlIgnore]
        public int ResumeAfterStart_repeats => PhysicalRepeatHeight_mm > 0 ? (int)Math.Ceiling(Placement.ResumeAfterStart_mm / PhysicalRepeatHeight_mm) : 0;

        /// <summary>
        /// Whole repeats in so many camera lines; 0 while no repeat is set.
        /// </summary>
        private int RepeatsIn(long lines) => CameraRepeatHeightCorrected_lines > 0 ? (int)(lines / CameraRepeatHeightCorrected_lines) : 0;

        /// <summary>
        /// The traversing camera's images (ImageAcquisitionSettings): their distance in millimetres,
        /// in encoder pulses and in stripe camera lines (corrected like the stripes), the most
        /// distance, the labels on the cylinder and the label repeat in lines.
        /// </summary>
        [XmlIgnore]
        public double TraversingCamera_DistanceBetweenImages_mm => ImageAcquisition.TraversingCamera_DistanceBetweenImages_mm;
        [XmlIgnore]
        public int TraversingCamera_DistanceBetweenImages_EncoderImpulses =>
            (int)Math.Round(TraversingCamera_DistanceBetweenImages_mm / Hardware.TraversingCamera_EncoderResolution_mm);
        [XmlIgnore]
        public double TraversingCamera_CorrectedDistanceBetweenImages_StripeCameraLinesDouble =>
            TraversingCamera_DistanceBetweenImages_mm / CameraResolution_mm * StripeCamera_StaticStripeCorrectionFactor;
        [XmlIgnore]
        public int TraversingCamera_CorrectedDistanceBetweenImages_StripeCameraLinesRounded =>
            (int)Math.Round(TraversingCamera_CorrectedDistanceBetweenImages_StripeCameraLinesDouble);
        [XmlIgnore]
        public int TraversingCamera_MaxDistanceBetweenImages_StripeCameraLines =>
            (int)Math.Round(ImageAcquisition.TraversingCamera_MaxDistanceBetweenImages_mm / CameraResolution_mm * StripeCamera_StaticStripeCorrectionFactor);
        [XmlIgnore]
        public int TraversingCamera_NumberOfLabelsOnCylinder => ImageAcquisition.TraversingCamera_NumberOfLabelsOnCylinder;
        [XmlIgnore]
        public bool TraversingCamera_IsHardwareFullResolutionMode => ImageAcquisition.TraversingCamera_IsHardwareFullResolutionMode;
        [XmlIgnore]
        public int TraversingCamera_CorrectedLabelRepeatHeight_linesInt => CameraRepeatHeightCorrected_lines;

        /// <summary>
        /// The system settings (GD.SystemSettings).
        /// </summary>
        [XmlIgnore]
        public nqSystemSettings mSystemSettings => GD.SystemSettings;

        /// <summary>
        /// Makes the lanes read from an older file 21 again (more are dropped, missing ones stand
        /// on the right boundary).
        /// </summary>
        public void RemoveObsoleteSettings()
        {
            if (Lanes == null || Lanes.Length == 0)
            {
                Lanes = new LANEstruc[21];
            }
            else if (Lanes.Length != 21)
            {
                int right = Lanes[Lanes.Length - 1].left_pos;
                LANEstruc[] lanes = new LANEstruc[21];
                for (int i = 0; i < lanes.Length; i++)
                {
                    lanes[i] = i < Lanes.Length ? Lanes[i] : new LANEstruc { left_pos = right };
                }
                Lanes = lanes;
            }
        }

        private static HardwareSettings Hardware => Registered<HardwareSettings>(SettingsType.Hardware);
        private static RegistrationSettings Registration => Registered<RegistrationSettings>(SettingsType.Registration);
        private static ScanModeInspectionSettings ScanMode => Registered<ScanModeInspectionSettings>(SettingsType.ScanModeInspection);
        private static ImageAcquisitionSettings ImageAcquisition => Registered<ImageAcquisitionSettings>(SettingsType.ImageAcquisition);
        private static InspectionSettings Inspection => Registered<InspectionSettings>(SettingsType.Inspection);
        private static RollCounterSettings RollCounter => Registered<RollCounterSettings>(SettingsType.RollCounter);
        private static StripeCameraSettings StripeCamera => Registered<StripeCameraSettings>(SettingsType.StripeCamera);
        private static ZoneSettings Zones => Registered<ZoneSettings>(SettingsType.Zone);

        /// <summary>
        /// The settings registered under the type, or their defaults while none are registered.
        /// </summary>
        private static T Registered<T>(SettingsType type) where T : class, new() => ServiceExtensions.Settings?[type] as T ?? new T();

        /// <summary>
        /// The live view's defect view settings: how long a found defect stays marked (ms) and
        /// whether the live image stands still meanwhile.
        /// </summary>
        public long DefectsAfterGlowTime => Registered<nqSystemSettingsDefectViewEnhancement>(SettingsType.DefectViewEnhancement).DefectsAfterGlowTime;

        public bool FreezeLiveViewDuringDefectsAfterGlowTime => Registered<nqSystemSettingsDefectViewEnhancement>(SettingsType.DefectViewEnhancement).FreezeLiveViewDuringDefectsAfterGlowTime;

        /// <summary>
        /// The sharpening of the live view at the chosen level.
        /// </summary>
        public SharpenVisualSettings SharpenVisualSetting => Registered<SharpenVisualSettings>(SettingsType.SharpenVisual);

        /// <summary>
        /// While a defect is marked, its overlay is shown so many milliseconds, then hidden so
        /// many.
        /// </summary>
        public int DefectBlinkingOnTime { get; set; } = 500;

        public int DefectBlinkingOffTime { get; set; } = 250;
    }
}
