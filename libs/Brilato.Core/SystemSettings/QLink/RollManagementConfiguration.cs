/*
 * Collects what the roll management window needs into one object that is filled in the
 * constructor. Null inputs are replaced: a missing loaded roll becomes RollTicket.Empty, and a
 * missing QLink configuration gives input mode None, an empty expression and no named groups.
 */
using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeSystem.Objects.Orders;
using TubeSystem.Workflow;
using TubeSystem.Workflow.DirectoryQueues;

namespace Brilato.Core.SystemSettings.QLink
{
    /// <summary>
    /// The roll management window's configuration as a QLink program (the workflow editor, the
    /// rewinder) sets it up; the roll ID input follows the QLink configuration.
    /// </summary>
    public class RollManagementConfiguration : IRollManagementWindowConfiguration
    {
        /// <param name="qLinkConfiguration">Null: roll IDs cannot be entered.</param>
        public RollManagementConfiguration(QLinkOperationMode mode, RollTicketSources rollTicketSources, ProductionInfo jobInfo, RollTicket loadedRoll,
            IRollManagementSettings rollManagementSettings, bool loadInverted, QLinkConfiguration qLinkConfiguration)
        {
            Mode = mode;
            RollTicketSources = rollTicketSources;
            JobInfo = jobInfo;
            LoadedRoll = loadedRoll ?? RollTicket.Empty;
            RollManagementSettings = rollManagementSettings;
            LoadInverted = loadInverted;
            // Each QLink value falls back on its own, so a configuration whose expression is null
            // still keeps its input mode here.
            RollInfoInputMode = qLinkConfiguration?.RollInfoInputMode ?? global::QLinkExpressionInputMode.None;
            InputExpression = qLinkConfiguration?.InputExpression ?? string.Empty;
            // A supplied group array is stored by reference, so changes to it show through this
            // property.
            NamedGroups = qLinkConfiguration?.NamedCaptureGroups ?? new string[0];
        }

        public QLinkOperationMode Mode { get; }
        public RollTicketSources RollTicketSources { get; }
        public ProductionInfo JobInfo { get; }
        public RollTicket LoadedRoll { get; }
        public IRollManagementSettings RollManagementSettings { get; }
        /// <summary>
        /// The only property with a setter; all others are fixed once the constructor has run.
        /// </summary>
        public bool LoadInverted { get; set; }
        public global::QLinkExpressionInputMode RollInfoInputMode { get; }
        public string InputExpression { get; }
        public string[] NamedGroups { get; }
    }
}
