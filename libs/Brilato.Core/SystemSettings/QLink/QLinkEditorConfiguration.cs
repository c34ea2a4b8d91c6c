/*
 * Stores the workflow editor's own settings as observable properties and answers, each time it is
 * read, what the licence and the registered services say. Most properties write through SetValue,
 * but SettingsCode and ShowDefectImageWindow have no setter and read their private fields
 * directly. ViewerMode, LicenseID and RollTicketSourceInfos query the service registry on every
 * read and keep no state of their own. RollTicketSourceInfos builds a new list each time, which is
 * empty when the service is missing, so changes to the returned list are not kept. Assign copies
 * the stored values but not whether the mode follows the licence.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeStorage.Xml;

namespace Brilato.Core.SystemSettings.QLink
{
    /// <summary>
    /// Settings of the QLink workflow editor, kept with the system: start and update behaviour,
    /// the windows' places, the roll list switches and the code that opens the settings. Which
    /// mode the editor works in comes from the licence, not from the file.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class QLinkEditorConfiguration : ObservableSettings, ISettings, IQLinkEditorConfiguration
    {
        /// <summary>
        /// Set only by the constructor and left out of Assign, so copying another configuration
        /// never moves this instance between licence-driven mode and Config mode.
        /// </summary>
        private readonly bool m_ModeFromLicense;

        /// <summary>
        /// SettingsCode has no setter; within this class the field changes only in Assign. Because
        /// it starts empty, no code is asked by default.
        /// </summary>
        [XmlSerializeNonPublic]
        private string m_SettingsCode = string.Empty;

        /// <summary>
        /// Auto save every 5 minutes and auto update every 1000 ms both start enabled. The units
        /// are in the names, and no setter enforces a range.
        /// </summary>
        private bool m_AutoSave = true;
        private int m_AutoSaveInterval_min = 5;
        private bool m_AutoUpdate = true;
        private int m_AutoUpdateInterval_ms = 1000;
        private bool m_ShowTabIfHidden;
        private bool m_StartInvisible;
        /// <summary>
        /// All three window places start as Rect.Empty, which WPF reports through IsEmpty and which
        /// is not the same as a zero-sized rectangle at the origin.
        /// </summary>
        private Rect m_EditorWindowBounds = Rect.Empty;
        private Rect m_SettingsWindowBounds = Rect.Empty;
        private Rect m_DefectImageWindowBounds = Rect.Empty;
        /// <summary>
        /// Readable only from outside, like SettingsCode. It starts true and changes within this
        /// class only through Assign.
        /// </summary>
        [XmlSerializeNonPublic]
        private bool m_ShowDefectImageWindow = true;
        private Language m_Language;
        private bool m_ShowNextOnlineRoll = true;
        private bool m_GroupingEnabled;
        private bool m_FilterEnabled;
        /// <summary>
        /// CanSeal, ShowRollNumber and ShowNextOnlineRoll start on; grouping, filtering and
        /// single-lane processing start off.
        /// </summary>
        private bool m_CanSeal = true;
        private bool m_ShowRollNumber = true;
        private bool m_SingleLaneProcessing;

        /// <summary>
        /// For reading from the settings file.
        /// </summary>
        public QLinkEditorConfiguration() : this(false)
        {
        }

        /// <param name="modeFromLicense">True for the editor's own configuration, whose mode
        /// follows the licence; false leaves the mode at Config.</param>
        public QLinkEditorConfiguration(bool modeFromLicense)
        {
            // Being readonly, this flag can't change after construction.
            m_ModeFromLicense = modeFromLicense;
        }

        /// <summary>
        /// A new one-element array on each read, which registers this object as the QLinkEditor
        /// settings type.
        /// </summary>
        public SettingsType[] Type => new[] { SettingsType.QLinkEditor };

        public Settingsgroup Settingsgroup => Settingsgroup.QLink;

        public string Name => "QLinkEditor";

        public bool AutoSave { get { return m_AutoSave; } set { SetValue(ref m_AutoSave, value); } }
        public int AutoSaveInterval_min { get { return m_AutoSaveInterval_min; } set { SetValue(ref m_AutoSaveInterval_min, value); } }
        public bool AutoUpdate { get { return m_AutoUpdate; } set { SetValue(ref m_AutoUpdate, value); } }
        public int AutoUpdateInterval_ms { get { return m_AutoUpdateInterval_ms; } set { SetValue(ref m_AutoUpdateInterval_ms, value); } }
        public bool ShowTabIfHidden { get { return m_ShowTabIfHidden; } set { SetValue(ref m_ShowTabIfHidden, value); } }
        public bool StartInvisible { get { return m_StartInvisible; } set { SetValue(ref m_StartInvisible, value); } }
        public Rect EditorWindowBounds { get { return m_EditorWindowBounds; } set { SetValue(ref m_EditorWindowBounds, value); } }
        public Rect SettingsWindowBounds { get { return m_SettingsWindowBounds; } set { SetValue(ref m_SettingsWindowBounds, value); } }
        public Rect DefectImageWindowBounds { get { return m_DefectImageWindowBounds; } set { SetValue(ref m_DefectImageWindowBounds, value); } }
        public bool ShowDefectImageWindow => m_ShowDefectImageWindow;
        public Language Language { get { return m_Language; } set { SetValue(ref m_Language, value); } }
        public bool ShowNextOnlineRoll { get { return m_ShowNextOnlineRoll; } set { SetValue(ref m_ShowNextOnlineRoll, value); } }
        public bool GroupingEnabled { get { return m_GroupingEnabled; } set { SetValue(ref m_GroupingEnabled, value); } }
        public bool FilterEnabled { get { return m_FilterEnabled; } set { SetValue(ref m_FilterEnabled, value); } }
        public bool CanSeal { get { return m_CanSeal; } set { SetValue(ref m_CanSeal, value); } }
        public bool ShowRollNumber { get { return m_ShowRollNumber; } set { SetValue(ref m_ShowRollNumber, value); } }
        public bool SingleLaneProcessing { get { return m_SingleLaneProcessing; } set { SetValue(ref m_SingleLaneProcessing, value); } }

        /// <summary>
        /// Code asked before the settings open; empty asks nothing.
        /// </summary>
        public string SettingsCode => m_SettingsCode;

        /// <summary>
        /// Rework (edit workflows) with the QLink editor licence, Viewer with the viewer licence,
        /// else Config: only the settings.
        /// </summary>
        public WorkflowEditorMode ViewerMode
        {
            get
            {
                // The licence service is looked up on every read, so the mode follows whichever
                // service is registered at that moment.
                ILicenseService license = ServiceExtensions.Services[ServiceType.License] as ILicenseService;
                // A configuration built with false never consults the licence, even when a licence
                // service is registered.
                if (!m_ModeFromLicense || license == null)
                    return WorkflowEditorMode.Config;
                // The editor licence is tested first, so a licence with both features gives
                // Rework, not Viewer.
                if (license.IsLicenseFeatureEnabled(Licenses.QLinkEditor))
                    return WorkflowEditorMode.Rework;
                if (license.IsLicenseFeatureEnabled(Licenses.QLinkViewer))
                    return WorkflowEditorMode.Viewer;
                return WorkflowEditorMode.Config;
            }
        }

        /// <summary>
        /// Empty when no licence service is registered, or when the service returns null as the ID.
        /// </summary>
        public string LicenseID => (ServiceExtensions.Services[ServiceType.License] as ILicenseService)?.LicenseID ?? string.Empty;

        /// <summary>
        /// The roll ticket sources known to the source service.
        /// </summary>
        public List<IRollTicketSourceInfo> RollTicketSourceInfos =>
            (ServiceExtensions.Services[ServiceType.RollTicketSourceInfo] as IRollTicketSourceInfoService)?.GetAllSourceInfos().ToList() ?? new List<IRollTicketSourceInfo>();

        public void Assign(object other)
        {
            // Null and other types are ignored.
            if (other is QLinkEditorConfiguration source)
            {
                // The two values without setters are copied straight into their fields, so they
                // bypass SetValue; every other value goes through its setter.
                m_SettingsCode = source.m_SettingsCode;
                AutoSave = source.AutoSave;
                AutoSaveInterval_min = source.AutoSaveInterval_min;
                AutoUpdate = source.AutoUpdate;
                AutoUpdateInterval_ms = source.AutoUpdateInterval_ms;
                ShowTabIfHidden = source.ShowTabIfHidden;
                StartInvisible = source.StartInvisible;
                EditorWindowBounds = source.EditorWindowBounds;
                SettingsWindowBounds = source.SettingsWindowBounds;
                DefectImageWindowBounds = source.DefectImageWindowBounds;
                m_ShowDefectImageWindow = source.m_ShowDefectImageWindow;
                Language = source.Language;
                ShowNextOnlineRoll = source.ShowNextOnlineRoll;
                GroupingEnabled = source.GroupingEnabled;
                FilterEnabled = source.FilterEnabled;
                CanSeal = source.CanSeal;
                ShowRollNumber = source.ShowRollNumber;
                SingleLaneProcessing = source.SingleLaneProcessing;
            }
        }
    }
}
