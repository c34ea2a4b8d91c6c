/*
 * Drives the QLink connect service through the registry as a press would. The first test announces
 * orders and positions, names rolls and splices, checking which requests reach the inspection side
 * and how the rolls end up. The second shows that the connect service's order is the production's
 * OrderManagement order, and that a job loaded outside production becomes a new position. The
 * third covers system state changes and roll loads, which only work once the inspection has
 * subscribed to the notification service's request events. Both interfaces come from the same
 * registry, so a request on m_Connect surfaces as an event on m_Inspection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brilato.Core.Services.QLinkConnect;
using Brilato.Licensing;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using Xunit;

namespace TubeScan.Tests.Services
{
    public class QLinkConnectServiceTests : IDisposable
    {
        /// <summary>
        /// The press-facing side, through which orders, rolls and splices come in.
        /// </summary>
        private readonly IQLinkConnectService m_Connect;
        /// <summary>
        /// The inspection-facing side, whose events carry the press's requests to the inspection
        /// and whose RaiseInspectionEvent sends inspection notifications back.
        /// </summary>
        private readonly IQLinkConnectNotificationService m_Inspection;

        public QLinkConnectServiceTests()
        {
            // LicenseService is started alongside the connect service; Initialize has to succeed
            // before either interface is read.
            ServiceExtensions.Services.Uninitialize();
            new LicenseService();
            new QLinkConnectService();
            Assert.True(ServiceExtensions.Services.Initialize());
            m_Connect = (IQLinkConnectService)ServiceExtensions.Services[ServiceType.QLinkConnect];
            m_Inspection = (IQLinkConnectNotificationService)ServiceExtensions.Services[ServiceType.QLinkConnectNotification];
        }

        public void Dispose()
        {
            // The production's order management is static and shared with the connect service, so
            // it is reset here to keep one test's order out of the next.
            Brilato.Core.GD.Production.OrderManagement.OnTemplateChanged(null);
            Brilato.Core.GD.Production.OrderManagement.Reset();
            ServiceExtensions.Services.Uninitialize();
        }

        /// <summary>
        /// Every article has two lanes of 100.0 and the same repeat figures, so each repeat request
        /// is logged as "repeat 300 2 200 5 2", the last number being the lane count.
        /// </summary>
        private static ConnectArticleBase Article(string id, string template) =>
            new ConnectArticleBase { ArticleID = id, TemplateName = template, RepeatHeight = 300, ImagesPerLane = 2, RepeatWidth = 200, LaneOffset = 5, Lanes = new[] { 100.0, 100.0 } };

        /// <summary>
        /// A press announces an order with two articles, names the roll in production, splices
        /// and moves on to the second article; the inspection is asked to load each article and to
        /// change the roll.
        /// </summary>
        [Fact]
        public void OrderRollsAndSplicesOfThePress()
        {
            var requests = new List<string>();
            m_Inspection.LoadTemplateRequest += t => requests.Add("template " + t);
            m_Inspection.RepeatConfigurationChangeRequest += (height, images, width, offset, lanes) => requests.Add($"repeat {height} {images} {width} {offset} {lanes.Length}");
            m_Inspection.SpliceRequest += () => requests.Add("splice");

            // No press or rewinder has identified itself yet.
            Assert.False(m_Connect.IsPress() || m_Connect.IsRewinder());
            m_Connect.AddOrder(new AddOrderRequest { OrderID = "O1", OrderDescription = "Labels" });
            // Positions are numbered from 1 in the order they are added.
            Assert.Equal(1, m_Connect.AddOrderPosition(new AddOrderPositionRequest { OrderID = "O1", Article = Article("A", "TplA") }).Pos);
            // Article B has no template name, so moving to it produces a repeat request but no
            // template request.
            Assert.Equal(2, m_Connect.AddOrderPosition(new AddOrderPositionRequest { OrderID = "O1", Article = Article("B", null) }).Pos);

            // Naming a roll in order O1 puts position 1, and so article A, into production.
            NameRollResponse named = m_Connect.NameRoll(new NameRollRequest { OrderID = "O1", RollID = "R1", InspectionMachineName = "M" });
            Assert.Equal(1, named.Pos);
            Assert.Equal("A", named.ArticleID);
            // The splice finishes R1 and starts a second roll on position 1, giving a roll count
            // of 2.
            Assert.Equal(2, m_Connect.Splice(new SpliceRequest { OrderID = "O1", Pos = 1 }).RollCount);
            // Without an order or position, the name goes to the roll currently in production.
            m_Connect.NameRoll(new NameRollRequest { RollID = "R2" });
            // A splice naming article B moves production to position 2, whose first roll gives a
            // count of 1, and finishes R2 on position 1.
            Assert.Equal(1, m_Connect.Splice(new SpliceRequest { ArticleID = "B" }).RollCount);

            Assert.Equal(new[] { "template TplA", "repeat 300 2 200 5 2", "splice", "repeat 300 2 200 5 2", "splice" }, requests);
            ConnectOrder order = m_Connect.GetCurrentOrder().Order;
            Assert.Equal("O1", order.OrderID);
            Assert.Equal(new[] { ConnectRollState.Finished, ConnectRollState.Finished }, order.Positions[0].Rolls.Select(r => r.State).ToArray());
            Assert.Equal(new[] { "R1", "R2" }, order.Positions[0].Rolls.Select(r => r.RollID));
            Assert.Equal(ConnectRollState.InProduction, order.Positions[1].Rolls.Single().State);

            // Rejected in turn: an order ID that already exists, a roll ID already named on that
            // position, an unknown order, and position 3 of an order that has only two.
            Assert.Throws<QLinkConnectException>(() => m_Connect.AddOrder(new AddOrderRequest { OrderID = "O1" }));
            Assert.Throws<QLinkConnectException>(() => m_Connect.NameRoll(new NameRollRequest { OrderID = "O1", Pos = 1, RollID = "R1" }));
            Assert.Throws<QLinkConnectException>(() => m_Connect.GetOrder(new GetOrderRequest { OrderID = "O2" }));
            Assert.Throws<QLinkConnectException>(() => m_Connect.Splice(new SpliceRequest { OrderID = "O1", Pos = 3 }));
        }

        /// <summary>
        /// The press's order is the production's order (the roll ticket and the PDF review read
        /// it); a job loaded outside production becomes a position of it, which a splice moves to
        /// without asking the inspection to load anything.
        /// </summary>
        [Fact]
        public void PressOrderIsTheProductionOrderAndTakesTheLoadedJob()
        {
            var requests = new List<string>();
            m_Inspection.RepeatConfigurationChangeRequest += (height, images, width, offset, lanes) => requests.Add("repeat");
            m_Connect.AddOrder(new AddOrderRequest { OrderID = "O1" });
            m_Connect.AddOrderPosition(new AddOrderPositionRequest { OrderID = "O1", Article = Article("A", null) });
            m_Connect.NameRoll(new NameRollRequest { OrderID = "O1", RollID = "R1" });

            var production = Brilato.Core.GD.Production.OrderManagement;
            // The order announced by the press is the one the production holds as current, with
            // position 1's article.
            Assert.Equal(("O1", "A"), (production.Current.OrderID, production.Current.CurrentPosition.ArticleID));
            // A job loaded outside the press's order.
            production.OnTemplateChanged("Job X");
            // The splice moves to a new position for the loaded job instead of to another article,
            // so the roll count starts again at 1.
            Assert.Equal(1, m_Connect.Splice(new SpliceRequest { OrderID = "O1" }).RollCount);

            // The only repeat request is the one for article A; moving to the loaded job asks
            // nothing of the inspection.
            Assert.Equal(new[] { "repeat" }, requests);
            ConnectPosition added = m_Connect.GetCurrentOrder().Order.Positions[1];
            // The new position is numbered 2 and carries no article.
            Assert.Equal((2, null), (added.Pos, added.Article));
            Assert.Equal(ConnectRollState.Finished, m_Connect.GetCurrentOrder().Order.Positions[0].Rolls.Single().State);
        }

        /// <summary>
        /// State changes and roll loads are carried out by the inspection; its notifications tell
        /// the states and go out to the press.
        /// </summary>
        [Fact]
        public void InspectionCarriesOutStateChangesAndRollLoads()
        {
            var off = new SystemStates { Camera = SystemState.Off, Reference = SystemState.Off, Inspection = SystemState.Off, Production = SystemState.Off };
            var cameraOn = new SystemStates { Camera = SystemState.On, Reference = SystemState.DontChange, Inspection = SystemState.DontChange, Production = SystemState.DontChange };
            // With no SystemStateRequest subscriber, the request is not carried out and every
            // state stays Off.
            Assert.Equal(off, m_Connect.ChangeSystemState(cameraOn));
            // Without a LoadRollRequest subscriber, a roll load fails with an exception.
            Assert.Throws<QLinkConnectException>(() => m_Connect.LoadRoll(new LoadRollRequest { RollID = "R1" }));

            var asked = new List<SystemStates>();
            m_Inspection.SystemStateRequest += asked.Add;
            // The inspection accepts only roll R1, so a load of any other roll is refused.
            m_Inspection.LoadRollRequest += (roll, machine) => roll == "R1";
            var sent = new List<ConnectNotificationType>();
            m_Connect.InspectionEvent += n => sent.Add(n.NotificationType);

            SystemStates states = m_Connect.ChangeSystemState(cameraOn);
            // The request reaches the inspection unchanged, DontChange fields included.
            Assert.Equal(new[] { cameraOn }, asked);
            Assert.Equal(SystemState.On, states.Camera);
            // A camera request alone leaves inspection Off; only the inspection's own notification
            // turns it on.
            Assert.Equal(SystemState.Off, states.Inspection);

            // The flags combine in a single notification, which both switches the inspection and
            // production states to On and is forwarded to the press through InspectionEvent.
            m_Inspection.RaiseInspectionEvent(new ConnectNotificationBase { NotificationType = ConnectNotificationType.InspectionStart | ConnectNotificationType.ProductionStart });
            states = m_Connect.ChangeSystemState(new SystemStates { Camera = SystemState.DontChange, Reference = SystemState.On, Inspection = SystemState.DontChange, Production = SystemState.DontChange });
            // The states accumulate: camera from the first request, inspection and production from
            // the notification, reference from this request.
            Assert.Equal(new SystemStates { Camera = SystemState.On, Reference = SystemState.On, Inspection = SystemState.On, Production = SystemState.On }, states);
            Assert.Equal(new[] { ConnectNotificationType.InspectionStart | ConnectNotificationType.ProductionStart }, sent.ToArray());

            Assert.Equal("R1", m_Connect.LoadRoll(new LoadRollRequest { RollID = "R1", InspectionMachineName = "M" }).RollID);
            // The inspection's handler returns false for R9, and the service turns that refusal
            // into an exception.
            Assert.Throws<QLinkConnectException>(() => m_Connect.LoadRoll(new LoadRollRequest { RollID = "R9" }));
        }
    }
}
