using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TubeScan.Tests.Helpers;
using TubeSystem;
using TubeSystem.Objects.Orders;
using TubeSystem.StateManager.Production;
using TubeSystem.Workflow.DirectoryQueues;
using Xunit;

namespace TubeScan.Tests.TubeSystem
{
    [Collection("nqDirectory")]
    public class QueuesAndStatesTests : IDisposable
    {
        private readonly TempFolder m_Folder = new TempFolder();

        public QueuesAndStatesTests()
        {
            nqDirectory.BasePath = m_Folder.Path;
        }

        public void Dispose() => m_Folder.Dispose();

        [Fact]
        public void ProductionStateMovesThroughMakeReadyAndProductionAndTellsItsListeners()
        {
            var state = new ProductionState();
            var seen = new List<ProductionStateId>();
            state.StateChanged += s => seen.Add(s.Id);

            state.Reset();
            Assert.True(state.ChangeState());
            Assert.Same(ProductionStates.InProduction, state.Next);
            Assert.True(state.ChangeState());
            Assert.True(state.IsInProduction);
            Assert.True(state.ChangeState());

            Assert.Equal(new[] { ProductionStateId.NoWorkflow, ProductionStateId.MakeReady, ProductionStateId.InProduction, ProductionStateId.MakeReady }, seen.ToArray());
            Assert.False(state.IsInProduction);
        }

        [Fact]
        public void TicketQueueGivesTheRollItsStateAndFindsItByItsId()
        {
            var queue = new QLinkWatchingDirectoryQueue(nqDirectory.PathOrders, nqDirectory.PathTicketQueueSealed, RollState.Sealed);
            var roll = RollTicketTests.CreateRoll(nqDirectory.PathOrders, m_Folder.Path);

            queue.Enqueue(roll);

            Assert.Equal(RollState.Sealed, roll.State);
            var found = queue.GetRollAsync(roll.RollUniqueID).Result;
            Assert.NotNull(found);
            Assert.Equal(roll.RollID, found.RollID);
            Assert.True(queue.Contains(roll));
            Assert.Equal("Sealed", queue.Name);
            Assert.Equal(TubeResources.UserMessages.ROLL_STATE_SEALED, queue.Localized);
        }

        [Fact]
        public void FinishedRollMovesFromTheProductionMailQueueToTheInputQueue()
        {
            var queues = new ProductionRollTicketQueues();
            var roll = RollTicketTests.CreateRoll(nqDirectory.PathOrders, m_Folder.Path);
            var production = Path.Combine(nqDirectory.BasePath, nqDirectory.PathMailQueueProduction);
            var input = Path.Combine(nqDirectory.BasePath, nqDirectory.PathMailQueueInput);

            queues.StartNewRoll(roll);
            Assert.Single(Directory.GetFiles(production));

            queues.FinishRoll(roll);
            Assert.Empty(Directory.GetFiles(production));
            Assert.Single(Directory.GetFiles(input));
        }
    }
}
