/*
 * Describes, read-only, the data a roll ticket carries on top of what IDirectoryItem requires:
 * identity, article, order, machine, counters, a set of named timestamps, usage, hash, state,
 * version and repeat configuration.
 */
using System;
using TubeStorage.Persistence;
using TubeSystem.Objects.Orders;

namespace TubeSystem
{
    /// <summary>
    /// The data of one roll that is copied between tickets and stored in ticket queues.
    /// </summary>
    public interface IRollTicket : IDirectoryItem
    {
        /// <summary>
        /// Every member is get-only, so code holding only an IRollTicket can read a roll's data but
        /// cannot change it through this interface.
        /// </summary>
        string RollID { get; }
        string Operator { get; }
        string RollUniqueID { get; }
        string ArticleID { get; }
        string ArticleDescription { get; }
        int RollNumber { get; }
        string RelativeDirectory { get; }
        string AbsoluteDirectory { get; }
        string InspectionMachineName { get; }
        string InspectionMachineSerialNumber { get; }
        string OrderID { get; }
        string OrderDescription { get; }
        int OrderPosition { get; }
        string RollDescription { get; }
        int RepeatCounter { get; }
        int DefectCounter { get; }
        int InspectionOffCounter { get; }
        string CorrectedFileNameWithoutExt { get; }
        int LastAutoCreatedUserWasteIndex { get; }
        bool CountNotInsepctedAsBad { get; }
        DateTime CreationTime { get; }
        DateTime PendingTime { get; }
        DateTime DeletedTime { get; }
        DateTime SkippedTime { get; }
        DateTime SealedTime { get; }
        DateTime FinishedTime { get; }
        DateTime ArchivedTime { get; }
        RollTicketUsage AllowedUsage { get; }
        string RollHash { get; }
        RollState State { get; }
        string Version { get; }
        RepeatConfig RepeatConfig { get; }
    }
}
