using System;
using System.Collections.Generic;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    /// <summary>
    /// Index of the registered settings by SettingsType.
    /// </summary>
    public interface ISettingsService
    {
        event Action<ISettings> RegisteredEvent;
        event Action<ISettings> UnregisteredEvent;
        IEnumerable<ISettings> RegisteredSettings { get; }

        /// <summary>
        /// Lookups are by type, so two settings with the same type would collide.
        /// </summary>
        ISettings this[SettingsType type] { get; }

        /// <summary>
        /// Lets callers check for a setting before reading it through the indexer.
        /// </summary>
        bool HasSetting(SettingsType type);
        void Add(ISettings setting);
        void Remove(ISettings setting);
    }

    /// <summary>
    /// The ordinals change when members are inserted, so any stored numbers would shift.
    /// </summary>
    public enum SettingsType
    {
        Averaging, CameraImageLayout, CCLWorkflow, DefectFile, DefectViewEnhancement, DistanceMonitoring,
        FastCut, Hardware, Hotfolder, IOControl, LaneZoomTool, PdfComparison, PdfReport, Placement, QLinkArchiver,
        QLinkConfiguration, QLinkEditor, RegistrationZoomTool, Roll, RollCounter, RollLengthVisualizing, RollMapBase,
        RollMapExtended, SignalQueue, StringFormatting, WasteRemoval, Zoom, SpeedLogger, Inspection
    }
    public enum Settingsgroup { Common, QLink, Inspection, PDFValidation, Placement, Rollmap, Report, UserInterface, DistanceMonitoring }
}
