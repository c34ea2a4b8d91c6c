/*
 * Checks the production state machine, a directory queue of roll tickets, and how a roll moves
 * from the press's Production queue to Pending when it is finished. The last test drives the
 * shared static GD.Production. It saves the current ticket first and restores the ticket, state
 * and order in finally, so later tests start from the same object. The collection attribute
 * serializes these tests with the others that use nqDirectory's folders.
 */
using System.Collections.Generic;
using System.IO;
using Brilato.Core;
using JalbeNix.RollCounter;
using JalbeNix.ServiceRegistry;
using TubeContracts.Enums;
using TubeScan.Tests.Helpers;
using TubeSystem;
using TubeSystem.Objects.Orders;
using TubeSystem.StateManager.Production;
using TubeSystem.Workflow.DirectoryQueues;
using Xunit;

namespace TubeScan.Tests.TubeSystem
{
    [Collection("nqDirectory")]
    public class QueuesAndStatesTests : BaseFolderTests
    {
        [Fact]
        public void ProductionStateMovesThroughMakeReadyAndProductionAndTellsItsListeners()
        {
            var state = new ProductionState();
            var seen = new List<ProductionStateId>();
            state.StateChanged += s => seen.Add(s.Id);

            // Reset itself raises StateChanged, which is why NoWorkflow is the first recorded
            // entry. Each ChangeState then steps to the next state.
            state.Reset();
            Assert.True(state.ChangeState());
            // Next names the state that the coming ChangeState will enter.
            Assert.Same(ProductionStates.InProduction, state.Next);
            Assert.True(state.ChangeState());
            Assert.True(state.IsInProduction);
            // A third change leaves production and returns to MakeReady.
            Assert.True(state.ChangeState());

            Assert.Equal(new[] { ProductionStateId.NoWorkflow, ProductionStateId.MakeReady, ProductionStateId.InProduction, ProductionStateId.MakeReady }, seen.ToArray());
            Assert.False(state.IsInProduction);
        }

        [Fact]
        public void TicketQueueGivesTheRollItsStateAndFindsItByItsId()
        {
            var queue = new QLinkWatchingDirectoryQueue(nqDirectory.PathOrders, nqDirectory.PathTicketQueueSealed, RollState.Sealed);
            var roll = RollTicketTests.CreateRoll(nqDirectory.PathOrders, BaseFolder);

            // Enqueueing sets the roll's state to the state of its queue.
            queue.Enqueue(roll);

            Assert.Equal(RollState.Sealed, roll.State);
            // Result blocks until the lookup by unique ID has finished.
            var found = queue.GetRollAsync(roll.RollUniqueID).Result;
            Assert.NotNull(found);
            Assert.Equal(roll.RollID, found.RollID);
            Assert.True(queue.Contains(roll));
            // The queue is named after its state and shows the matching localized message.
            Assert.Equal("Sealed", queue.Name);
            Assert.Equal(TubeResources.UserMessages.ROLL_STATE_SEALED, queue.Localized);
        }

        /// <summary>
        /// A roll made in production with the workflow stands in the press's Production queue; at
        /// its end it moves to Pending with the roll counter's counts, where the editor's queues
        /// read it with its folder under its order's.
        /// </summary>
        [Fact]
        public void ARollInProductionMovesToPendingAtItsEndWithItsCountsAndFolder()
        {
            var counter = new RollCounterService();
            ProgramStart.RegisterServicesAndSettings();
            Assert.True(ServiceExtensions.Services.Initialize());
            // The ticket of the shared production object is kept so that finally can put it back.
            RollTicket previous = GD.Production.CurrentRollTicket;
            GD.Production.OrderManagement.Change("7001");
            // Reset and two changes bring the state to InProduction, as the first test shows,
            // before the roll is started.
            GD.Production.State.Reset();
            GD.Production.State.ChangeState();
            GD.Production.State.ChangeState();
            GD.Production.RunWorkflow = true;
            try
            {
                GD.Production.GenerateNewRollTicket();
                string id = GD.Production.CurrentRollTicket.RollUniqueID;
                // A fresh queue reader over the orders folder finds the new ticket by its unique
                // ID. For an ID it does not hold, the indexer gives null.
                Assert.Equal(RollState.InProduction, new EditorRollTicketQueues(nqDirectory.PathOrders).Production[id]?.State);
                var defect = new int[1, 2];
                defect[0, 1] = 1;
                uint mask = 0;
                // One inspected repeat with a defect and two uninspected repeats give the ticket 3
                // repeats, 1 defect and 2 inspection-off repeats.
                counter.AddInspectedRepeat(defect, new[] { true }, ref mask, new bool[1], new[] { LaneDefectSize.Large });
                counter.AddNotInspectedRepeat(new[] { false });
                counter.AddNotInspectedRepeat(new[] { false });
                GD.Production.FinishRoll();

                var press = new EditorRollTicketQueues(nqDirectory.PathOrders);
                RollTicket pending = press.Pending[id];
                Assert.Null(press.Production[id]);
                Assert.Equal(new[] { 3, 1, 2 }, new[] { pending.RepeatCounter, pending.DefectCounter, pending.InspectionOffCounter });
                // The roll's data folder lies under its order's folder, 7001.
                Assert.Equal(Path.Combine(nqDirectory.PathOrders, "7001", pending.CorrectedFileNameWithoutExt), pending.AbsoluteDirectory);
            }
            finally
            {
                GD.Production.RunWorkflow = false;
                GD.Production.State.Reset();
                GD.Production.OrderManagement.Reset();
                GD.Production.CurrentRollTicket = previous;
            }
        }
    }
}
