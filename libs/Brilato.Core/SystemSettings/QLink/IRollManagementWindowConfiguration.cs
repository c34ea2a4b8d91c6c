using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeSystem.Objects.Orders;
using TubeSystem.Workflow;
using TubeSystem.Workflow.DirectoryQueues;

namespace Brilato.Core.SystemSettings.QLink
{
    /// <summary>
    /// What the roll management window works with: the program's mode, the roll sources, the
    /// production of the inspection machine, the loaded roll and how a roll ID is entered.
    /// </summary>
    public interface IRollManagementWindowConfiguration
    {
        QLinkOperationMode Mode { get; }

        RollTicketSources RollTicketSources { get; }

        /// <summary>
        /// The job and the roll in production on the inspection machine.
        /// </summary>
        ProductionInfo JobInfo { get; }

        /// <summary>
        /// The roll loaded when the window opens.
        /// </summary>
        RollTicket LoadedRoll { get; }

        /// <summary>
        /// Grouping, filtering and sealing in the roll lists.
        /// </summary>
        IRollManagementSettings RollManagementSettings { get; }

        /// <summary>
        /// A roll is loaded inverted (its end first).
        /// </summary>
        bool LoadInverted { get; set; }

        /// <summary>
        /// How a roll ID is entered (None: not at all), and for a scanned code the expression and
        /// its named groups that take it apart.
        /// </summary>
        global::QLinkExpressionInputMode RollInfoInputMode { get; }
        string InputExpression { get; }
        string[] NamedGroups { get; }
    }
}
