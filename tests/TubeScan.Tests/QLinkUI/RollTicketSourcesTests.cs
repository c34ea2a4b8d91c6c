/*
 * Checks the roll ticket sources that roll management builds from the registry's roll ticket
 * source service, here replaced by an in-memory SourceInfoService. EditorRollTicketSources and
 * RewinderRollTicketSources each pick their kinds of source and give each one a queue.
 * EditorRollTicketQueues moves rolls between state queues and reports the changes. Tests first
 * clear the synchronization context, so events arrive on the calling thread and can be asserted
 * right after the change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeScan.Tests.Helpers;
using TubeScan.Tests.TubeSystem;
using TubeSystem;
using TubeSystem.Objects.Orders;
using TubeSystem.Workflow;
using TubeSystem.Workflow.DirectoryQueues;
using Xunit;

namespace TubeScan.Tests.QLinkUI
{
    /// <summary>
    /// The roll ticket sources roll management browses: the sources of the registry's source
    /// service, their state queues, moving rolls between states and finding a roll by its ID.
    /// </summary>
    [Collection("nqDirectory")]
    public class RollTicketSourcesTests : IDisposable
    {
        private readonly TempFolder m_Folder = new TempFolder();
        /// <summary>
        /// The source service is created after the registry is uninitialized, so the sources
        /// classes made in each test find this one.
        /// </summary>
        private readonly SourceInfoService m_Service;

        public RollTicketSourcesTests()
        {
            ServiceExtensions.Services.Uninitialize();
            m_Service = new SourceInfoService();
        }

        public void Dispose()
        {
            ServiceExtensions.Services.Uninitialize();
            m_Folder.Dispose();
        }

        /// <summary>
        /// Without a synchronization context the queues and sources made afterwards tell their
        /// listeners at once, on the thread of the change.
        /// </summary>
        private static void WithoutContext()
        {
            SynchronizationContext.SetSynchronizationContext(null);
        }

        private RollTicketSourceInfo Source(string name, SourceKind kind, bool isLocalPress = false)
        {
            // Each source's path is a subfolder of the temporary folder named after the source.
            return new RollTicketSourceInfo(name, Path.Combine(m_Folder.Path, name), kind, isLocalPress);
        }

        private RollTicket Enqueue(QLinkWatchingDirectoryQueue queue, string root)
        {
            // The roll's ticket files go in the ticket system subfolder of the queue's root.
            RollTicket roll = RollTicketTests.CreateRoll(root, Path.Combine(root, nqDirectory.TicketSystem));
            queue.Enqueue(roll);
            return roll;
        }

        [Fact]
        public void TheEditorTakesThePressesAndFoldersAndFollowsTheServiceWhenItsEventsAreOn()
        {
            WithoutContext();
            m_Service.Add(Source("Press", SourceKind.LocalPress, true));
            m_Service.Add(Source("Rewinder", SourceKind.Rewind));
            var sources = new EditorRollTicketSources();
            // Of a local press and a rewinder source, the editor takes only the press, and gives
            // it editor queues.
            Assert.Equal(new[] { "Press" }, sources.Sources.Select(s => s.Info.Name));
            Assert.True(sources.HasLocalPress);
            Assert.IsType<EditorRollTicketQueues>(sources.Sources[0].Queue);

            var folder = Source("Folder", SourceKind.Folder);
            m_Service.Add(folder);
            // While events are off, the editor ignores sources added to the service, so "Folder"
            // is never taken even later.
            Assert.Single(sources.Sources);
            sources.EventsEnabled = true;
            m_Service.Add(Source("Other", SourceKind.Folder));
            Assert.IsType<QLinkWatchingDirectoryQueue>(sources.Sources[1].Queue);
            m_Service.Remove(m_Service.GetAllSourceInfos()[0]);
            // With events on, the editor follows both adding and removing. Removing the press
            // leaves only "Other" and clears HasLocalPress.
            Assert.Equal(new[] { "Other" }, sources.Sources.Select(s => s.Info.Name));
            Assert.False(sources.HasLocalPress);
        }

        [Fact]
        public void ChangingTheStateMovesTheRollToTheTargetQueueAndTellsTheWatchers()
        {
            WithoutContext();
            var root = Path.Combine(m_Folder.Path, "Press");
            var queues = new EditorRollTicketQueues(root);
            var changes = new List<(int, int)>();
            queues.FileWatcherChanged += (hash, count) => changes.Add((hash, count));
            RollTicket roll = Enqueue(queues.Pending, root);
            // FileWatcherChanged reports the changed queue's hash code and its new count; here
            // Pending now holds one roll.
            Assert.Contains((queues.Pending.GetHashCode(), 1), changes);

            // A state change moves the roll out of Pending into Sealed and sets its state to match
            // the target queue.
            Assert.True(queues.ChangeRollState(queues.Sealed, roll));
            Assert.Equal(RollState.Sealed, roll.State);
            Assert.Equal(0, queues.Pending.Count);
            Assert.True(queues.Sealed.Contains(roll));
            Assert.Same(queues.Sealed, queues.GetQueue(RollState.Sealed));
            Assert.Contains(roll.RollUniqueID, queues.Sealed.Select(r => r.RollUniqueID));
            RollTicket other = RollTicketTests.CreateRoll(root, root);
            other.RollUniqueID = "not queued";
            // A roll whose unique ID is in no queue is refused, and ChangeRollState returns false.
            Assert.False(queues.ChangeRollState(queues.Deleted, other));
        }

        [Fact]
        public void TheRewinderFindsARollByItsIDInItsSealedAndFinishedQueuesOnly()
        {
            WithoutContext();
            var info = Source("Rewinder", SourceKind.Rewind);
            m_Service.Add(info);
            var sources = new RewinderRollTicketSources();
            var queues = (RewinderRollTicketQueues)sources.Sources.Single().Queue;
            RollTicket roll = Enqueue(queues.Deleted, info.UNCPath);

            // While the roll sits in Deleted, the rewinder does not find it.
            Assert.Null(sources.GetRollTicket(roll.RollID, string.Empty, QLinkOperationMode.Rewinder));
            Assert.True(queues.ChangeRollState(queues.Sealed, roll));
            // Once sealed, the roll is found by its ID in lower case with the press name "Press
            // 1". The same ID with "Press 2" gives null.
            Assert.True(sources.GetRollTicket(roll.RollID.ToLower(), "Press 1", QLinkOperationMode.Rewinder).IsSameRollAs(roll));
            Assert.Null(sources.GetRollTicket(roll.RollID, "Press 2", QLinkOperationMode.Rewinder));
        }

        /// <summary>
        /// Sources kept in memory.
        /// </summary>
        private class SourceInfoService : KeyService, IRollTicketSourceInfoService
        {
            /// <summary>
            /// Sources are kept in a plain list, in the order they were added.
            /// </summary>
            private readonly List<IRollTicketSourceInfo> m_Infos = new List<IRollTicketSourceInfo>();
            public SourceInfoService() : base(ServiceType.RollTicketSourceInfo) { }
            /// <summary>
            /// The empty handlers mean the events can be raised even before anyone subscribes.
            /// </summary>
            public event Action<IRollTicketSourceInfo> Added = i => { };
            public event Action<IRollTicketSourceInfo> Removed = i => { };
            public bool HasLocalPress => m_Infos.Any(i => i.IsLocalPress);
            public IRollTicketSourceInfo[] GetAllSourceInfos() => m_Infos.ToArray();
            /// <summary>
            /// Add accepts every source and always raises Added. Remove raises Removed whether or
            /// not the source was in the list.
            /// </summary>
            public bool Add(IRollTicketSourceInfo info) { m_Infos.Add(info); Added(info); return true; }
            public void Remove(IRollTicketSourceInfo info) { m_Infos.Remove(info); Removed(info); }
            public bool CanAdd(IRollTicketSourceInfo info) => true;
            public bool CanAdd(string path, string name, SourceKind kind, bool isLocalPress) => true;
            /// <summary>
            /// Editing is never accepted, while adding and validating always are.
            /// </summary>
            public bool Edit(IRollTicketSourceInfo oldInfo, IRollTicketSourceInfo newInfo) => false;
            public bool Validate(string path, string name, SourceKind kind, bool isLocalPress) => true;
        }
    }
}
