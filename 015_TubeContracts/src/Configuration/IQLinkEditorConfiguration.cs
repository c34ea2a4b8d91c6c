/*
 * Editor configuration that joins the defect image window and roll management contracts and adds
 * autosave and autoupdate intervals, window bounds, language and roll ticket sources.
 */
using System.Collections.Generic;
using System.Windows;
using TubeContracts.Enums;

namespace TubeContracts.Configuration
{

    public interface IQLinkEditorConfiguration : IDefectImageViewControllerConfig, IRollManagementSettings
    {
        bool AutoSave { get; set; }
        int AutoSaveInterval_min { get; set; }
        bool AutoUpdate { get; set; }
        int AutoUpdateInterval_ms { get; set; }
        bool ShowTabIfHidden { get; set; }
        bool StartInvisible { get; set; }

        /// <summary>
        /// Read-only here; WorkflowEditorModeExtensions.GetGUIName maps this value to a display
        /// name.
        /// </summary>
        WorkflowEditorMode ViewerMode { get; }
        string LicenseID { get; }
        Rect EditorWindowBounds { get; set; }
        Rect SettingsWindowBounds { get; set; }
        string SettingsCode { get; }
        Language Language { get; set; }
        List<IRollTicketSourceInfo> RollTicketSourceInfos { get; }
        bool ShowNextOnlineRoll { get; set; }
    }
}
