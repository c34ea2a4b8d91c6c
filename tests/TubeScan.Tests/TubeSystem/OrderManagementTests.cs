/*
 * Checks the order handling: an order takes the job loaded before it as its article and keeps one
 * position per job, the roll counter's inspected repeats become the counts of the roll in
 * production and add up in the order's totals once the next roll starts, a roll line's text
 * follows the net counter settings, and each order status converts back from its stored value.
 * Tests that register services start and end with an empty service registry.
 */
using System;
using System.Linq;
using JalbeNix.RollCounter;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration.QLink;
using TubeContracts.Enums;
using TubeScan.Tests.Helpers;
using TubeSystem.Objects.Orders;
using TubeSystem.Workflow.NetCounters;
using Xunit;

namespace TubeScan.Tests.TubeSystem
{
    [Collection("nqDirectory")]
    public class OrderManagementTests : IDisposable
    {
        public OrderManagementTests()
        {
            ServiceExtensions.Services.Uninitialize();
        }

        public void Dispose()
        {
            ServiceExtensions.Services.Uninitialize();
        }

        /// <summary>
        /// The job loaded before the order is chosen becomes the order's article; a reset leaves
        /// the no order, which the production start refuses.
        /// </summary>
        [Fact]
        public void OrderTakesTheLoadedTemplateAsArticleAndResetLeavesNoOrder()
        {
            var management = new OrderManagement();
            IOrder changed = null;
            Action<IOrder> handler = o => changed = o;
            // OrderChanged is static, so the handler is removed in finally to keep it from
            // reacting in later tests.
            OrderManagement.OrderChanged += handler;
            try
            {
                Assert.True(management.Current.IsNoOrder);
                Assert.Equal(string.Empty, management.Current.CurrentPosition.ArticleID);

                management.OnTemplateChanged("Job A");
                management.Change("4711");
                Assert.Same(management.Current, changed);
                Assert.False(management.Current.IsNoOrder);
                Assert.Equal("Job A", management.Current.CurrentPosition.ArticleID);

                management.OnTemplateChanged("Job B");
                // Switching back to Job A adds no third position; the current position is then the
                // one with index 1.
                management.OnTemplateChanged("Job A");
                Assert.Equal(2, management.Current.OrderPositions.Count);
                Assert.Equal(1, management.Current.CurrentPosition.Index);

                management.Reset();
                Assert.True(changed.IsNoOrder);
                Assert.Empty(management.Current.OrderPositions);
            }
            finally
            {
                OrderManagement.OrderChanged -= handler;
            }
        }

        /// <summary>
        /// The roll in production counts on from the roll counter; a finished roll keeps its
        /// counts in the order's totals.
        /// </summary>
        [Fact]
        public void RollCountersOfThePositionAddUpToTheOrderTotals()
        {
            var settings = new MemorySettingsService();
            settings.Add(new MemoryRollSettings { NumberOfLanes = 2, ImagesPerLane = 1, MaxRepeatsPerRoll = 10 });
            settings.Add(new MemoryRollCounterSettings());
            settings.Add(new MemoryDistanceMonitoringSettings());
            // The roll counter service reads the settings registered above, so they are added
            // before Initialize.
            var counter = new RollCounterService();
            Assert.True(ServiceExtensions.Services.Initialize());

            var order = new Order("4711", "Labels", "4711", new OrderPosition(1, "A-1", "Article one"));
            Assert.Null(order.CurrentPosition.CurrentRollCounter);
            order.CurrentPosition.AddRoll(new RollTicket { RollID = "R1", RollNumber = 1 }, false);

            uint mask = 0;
            var defectInLane1 = new int[1, 3];
            defectInLane1[0, 2] = 1;
            // With two lanes of one image each, two inspected repeats give four labels; the defect
            // marked in the second repeat leaves one clean repeat and three clean labels, the
            // counts checked below.
            counter.AddInspectedRepeat(new int[1, 3], new[] { true, true }, ref mask, new bool[1], new[] { LaneDefectSize.Large, LaneDefectSize.Large });
            counter.AddInspectedRepeat(defectInLane1, new[] { true, true }, ref mask, new bool[1], new[] { LaneDefectSize.Large, LaneDefectSize.Large });
            order.UpdateRollCounters(2, false);

            OrderRollCounter roll = order.CurrentPosition.CurrentRollCounter;
            Assert.Equal(2, roll.InspectionTotalRepeatCounter);
            Assert.Equal(1, roll.NettoRepeatCounter);
            Assert.Equal(3, roll.NettoLabelCounter);

            // Starting the second roll keeps the first roll's counts in the order's totals, which
            // now sum two roll counters.
            order.CurrentPosition.AddRoll(new RollTicket { RollID = "R2", RollNumber = 2 }, false);
            Assert.Equal(2, order.CurrentPosition.CurrentRollCount);
            Assert.Equal(2, order.RollCounters.Count());
            Assert.Equal(1, order.TotalNettoRepeats);
            Assert.Equal(3, order.TotalNettoLabels);
        }

        /// <summary>
        /// The net counter window's roll lines show the counts the settings window's net counter
        /// page turns on (the press's, as the program registers them).
        /// </summary>
        [Fact]
        public void TheRollLineShowsTheCountsTheNetCounterPageTurnsOn()
        {
            var settings = new MemorySettingsService();
            // The program's own settings registration fills the memory settings service, so the
            // press counter settings read here are the ones the program uses.
            ProgramStart.RegisterSettings();
            var press = ((IQLinkNetCounterSettings)settings[SettingsType.QLinkNetCounter]).Press;
            var roll = new OrderRollCounter(1, "R1", false);
            Assert.Equal("R1 (1): 0 / 0 repeats, 0 labels", roll.Description);

            // Turning repeats off drops the repeat part from the line, leaving the roll, its
            // number and the labels.
            press.ShowRepeats = false;

            Assert.Equal("R1 (1): 0 labels", roll.Description);
        }

        [Fact]
        public void EachOrderStatusComesBackFromItsStoredValue()
        {
            foreach (var status in new[] { nqOrderStatus.None, nqOrderStatus.Sealed, nqOrderStatus.Skipped, nqOrderStatus.Deleted })
            {
                // Assert.Same requires the cast from the stored integer to return the very same
                // status object, not an equal one.
                Assert.Same(status, (nqOrderStatus)(int)status.InternalValue);
            }
        }
    }
}
