/*
 * Holds the registered settings, looked up by SettingsType, and raises events on registration,
 * removal and changes of stored settings. Settings reach it through Add and Remove, which the
 * ISettings extensions call on the registry's settings service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public interface ISettingsService
    {
        event Action<ISettings> RegisteredEvent;
        event Action<ISettings> UnregisteredEvent;

        /// <summary>
        /// Raised when a property of a registered setting that is stored with a scope changes;
        /// the sender is the setting.
        /// </summary>
        event PropertyChangedEventHandler PersistentSettingChanged;
        IEnumerable<ISettings> RegisteredSettings { get; }

        /// <summary>
        /// Because aliases share values, this[SettingsType.QLink] and
        /// this[SettingsType.QLinkConfiguration] are the same lookup.
        /// </summary>
        ISettings this[SettingsType type] { get; }

        /// <summary>
        /// The same aliasing holds here: HasSetting(SettingsType.RollManager) asks for Roll.
        /// </summary>
        bool HasSetting(SettingsType type);
        void Add(ISettings setting);
        void Remove(ISettings setting);

        /// <summary>
        /// Tells the listeners of PersistentSettingChanged that every setting of the scope may
        /// have changed, e.g. after a window wrote them without their change events.
        /// </summary>
        void Invalidate(StoreIn scope);
    }

    /// <summary>
    /// Values are implicit and counted from 0 in declaration order: Averaging is 0,
    /// CameraImageLayout 1, and so on; inserting a member shifts every value after it, while
    /// aliases follow their target by name.
    /// </summary>
    public enum SettingsType
    {
        Averaging, CameraImageLayout, CCLWorkflow, DefectFile, DefectViewEnhancement, DistanceMonitoring,
        FastCut, Hardware, Hotfolder, IOControl, LaneZoomTool, PdfComparison, PdfReport, Placement, QLinkArchiver,
        QLinkConfiguration, QLinkEditor, RegistrationZoomTool, Roll, RollCounter, RollLengthVisualizing, RollMapBase,
        RollMapExtended, SignalQueue, StringFormatting, WasteRemoval, Zoom, SpeedLogger, Inspection,
        AutoMatrix, AutoMatrixMagicWand, AutoWaste, BrakingCurve, CameraSettings, ClearLabelInspection, Cylinders,
        DefectQueue, DistortionOffsetSettings, EagleViewCameraImage, EagleViewStepperMotor, EagleViewSyncLeds,
        EagleViewUserInterface, EagleViewViewWindow, EVIlluminationSettings, ExtensionSettings, FlashOffDetection,
        HRColorInspection, HRDefectInspection, HRDefectInspectionClearLabel, HRDefectInspectionMatrix,
        HRDefectInspectionSecondary, HRLightInspection, IDSCamera, IlluminationSettings, ImageAcquisition,
        LRColorInspection, LRDefectInspection, LRLightInspection, Measurement, QLinkNetCounter, QLinkRewinder,
        Registration, RollMapSettings, ScanModeInspection, SharpenVisual, SnapshotRecording,
        StripeCamera, StrobeIllumination, TextInspection, TextureInspection, UI, UserIO, WebViewing, Zone,
        ZoneProcessing,

        // Other names the callers use for the types above.
        Archive = QLinkArchiver, SoftwareOptions = QLinkArchiver,
        /// <summary>
        /// Every alias below has the value of the member it names, so Enum.ToString on a value with
        /// aliases may return any of its names, and Enum.Parse accepts each alias.
        /// </summary>
        AveragingSettings = Averaging, STYPE_AveragingSettings = Averaging, Generic_Averaging_SettingsType1 = Averaging,
        DefectView = DefectViewEnhancement, GeneralUi = DefectViewEnhancement,
        Generic_DefectView_SettingsType1 = DefectViewEnhancement,
        Generic_DefectViewEnhancement_SettingsType1 = DefectViewEnhancement,
        STYPE_DefectViewEnhancementSettings = DefectViewEnhancement,
        settingsDefectViewEnhancementSettings = DefectViewEnhancement,
        DistanceMonitoringSettings = DistanceMonitoring,
        HardwareSettings = Hardware, STYPE_HardwareSettings = Hardware,
        HotFolderExtensionSettings = Hotfolder,
        IOControlSettings = IOControl,
        IPdfReportSettings = PdfReport, PdfReporter = PdfReport,
        PdfComparisonConfiguration = PdfComparison, PdfComparisonSettings = PdfComparison,
        /// <summary>
        /// Three names here equal QLinkConfiguration, just as Archive and SoftwareOptions above
        /// both equal QLinkArchiver.
        /// </summary>
        QLink = QLinkConfiguration, QLinkSettings = QLinkConfiguration, SystemSettings = QLinkConfiguration,
        RollCounterSettings = RollCounter, RepeatCounterSettings = RollCounter,
        /// <summary>
        /// MarkingRollMap maps to RollMapSettings, not to RollMapBase like RollMap and RollMapView.
        /// </summary>
        RollMap = RollMapBase, RollMapView = RollMapBase, MarkingRollMap = RollMapSettings,
        RollSettings = Roll, RollManager = Roll,
        // The rewinder's configuration holds the roll management switches.
        RollManagement = QLinkRewinder,
        MachineSpeedLogger = SpeedLogger,
        SignalOutput = SignalQueue,
        WasteRemovalDetectionSettings = WasteRemoval,
        /// <summary>
        /// STYPE_OverloadHandlerSettings shares the Inspection value, so it cannot be told apart
        /// from Inspection at run time.
        /// </summary>
        Feature_Inspection_SettingsType1 = Inspection, STYPE_OverloadHandlerSettings = Inspection,
        AutoMatrixDetection = AutoMatrix, AutoMatrixMagicWandTool = AutoMatrixMagicWand,
        ClearLabelInspectionSetting = ClearLabelInspection, DefectQueueSettings = DefectQueue,
        /// <summary>
        /// Image and ViewWindow are short aliases for the EagleView camera image and view window
        /// types.
        /// </summary>
        Image = EagleViewCameraImage, ViewWindow = EagleViewViewWindow, SyncLedCoordinates = EagleViewSyncLeds,
        HRColorInspectionSetting = HRColorInspection, HRDefectInspectionSetting = HRDefectInspection,
        HRClearLabelDefectInspectionSetting = HRDefectInspectionClearLabel,
        HRDefectInspectionMatrixSetting = HRDefectInspectionMatrix,
        HRDefectInspectionSecondarySetting = HRDefectInspectionSecondary, HRLightInspectionSetting = HRLightInspection,
        LRColorInspectionSetting = LRColorInspection, LRDefectInspectionSetting = LRDefectInspection,
        LRLightInspectionSetting = LRLightInspection,
        /// <summary>
        /// MeasurementZones and MeasurementSettings both equal Measurement.
        /// </summary>
        MeasurementSettings = Measurement, MeasurementZones = Measurement,
        SystemDefaults_RegistrationSettings = Registration,
        ScanModeInspectionSetting = ScanModeInspection, Generic_ScanModeSettings_SettingsType1 = ScanModeInspection,
        SnapshotRecordingSettings = SnapshotRecording, StripeCameraSettings = StripeCamera,
        TextInspectionSettings = TextInspection,
        UISettings = UI, TubeControls_UI_SettingsType1 = UI,
        WebViewingSetting = WebViewing, Generic_WebViewingSettings_SettingsType1 = WebViewing,
        /// <summary>
        /// ZoneSettings and ZoneAndMatrixSettings map to different members: Zone and
        /// ZoneProcessing.
        /// </summary>
        ZoneSettings = Zone, ZoneAndMatrixSettings = ZoneProcessing
    }
    /// <summary>
    /// Groups for settings, numbered implicitly from Common at 0 to SignalQueue at 10.
    /// </summary>
    public enum Settingsgroup { Common, QLink, Inspection, PDFValidation, Placement, Rollmap, Report, UserInterface, DistanceMonitoring, Application, SignalQueue }
}
