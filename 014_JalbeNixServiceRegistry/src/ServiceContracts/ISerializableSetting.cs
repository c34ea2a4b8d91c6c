/*
 * Declares a contract through which an implementer reports its setting kinds, group and name and
 * accepts another object via Assign, alongside the enumeration of those kinds.
 */
namespace JalbeNix.ServiceRegistry.ServiceContracts {
    public interface ISerializableSetting {
        /// <summary>
        /// An array, so one implementer can report several kinds at once.
        /// </summary>
        SettingType[] Type { get; }
        Settingsgroup Settingsgroup { get; }
        string Name { get; }
        /// <summary>
        /// Typed as object, so the interface itself places no restriction on what is passed.
        /// </summary>
        void Assign(object other);
    }

    /// <summary>
    /// No explicit values are given, so members number 0 (QLinkEditor) through 21 (Hardware) by
    /// position, and inserting or reordering members shifts those numbers.
    /// </summary>
    public enum SettingType {
        QLinkEditor,
        QLinkArchiver,
        DefectViewEnhancement,
        RollMapBase,
        RollMapExtended,
        CameraImageLayout,
        WasteRemoval,
        IOControl,
        StringFormatting,
        RollLengthVisualizing,
        Averaging,
        PdfComparison,
        SignalQueue,
        PdfReport,
        Placement,
        Zoom,
        LaneZoomTool,
        RegistrationZoomTool,
        Roll,
        RollCounter,
        DistanceMonitoring,
        Hardware
    }
}
