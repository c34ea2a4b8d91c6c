using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AuxiliaryFunctions.Extensions;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using NLog;
using TubeSystem;
using TubeSystem.Workflow.NetCounters;

namespace Brilato.Core.Services.QLinkConnect
{
    /// <summary>
    /// The requests a press or rewinder sends (QLink connect) and the inspection's answers. The
    /// orders the press announces are kept here as orders with positions (one article each) and
    /// the rolls made on each position; the roll of the position in production is the last one
    /// in production. Requests the inspection must carry out (splice, system states, loading a
    /// roll or a template, a new repeat layout) are raised as events of the notification side;
    /// the inspection's notifications go out through InspectionEvent. The order in production is
    /// the production's current order as well. The orders live as long as the program. A request that can't be served throws a QLinkConnectException.
    /// </summary>
    public class QLinkConnectService : IQLinkConnectService, IQLinkConnectNotificationService, IInitializableService
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// One position of an order: its article and its rolls.
        /// </summary>
        private class PositionData
        {
            public ConnectArticleBase Article;
            public readonly List<ConnectRollBase> Rolls = new List<ConnectRollBase>();
        }

        private readonly List<Order> m_Orders = new List<Order>();
        private readonly Dictionary<OrderPosition, PositionData> m_Positions = new Dictionary<OrderPosition, PositionData>();
        private readonly object m_Lock = new object();
        private Order m_CurrentOrder;
        private OrderPosition m_ProductionPosition;
        private SystemStates m_States = new SystemStates { Camera = SystemState.Off, Reference = SystemState.Off, Inspection = SystemState.Off, Production = SystemState.Off };
        private ILicenseService m_LicenseService;

        public QLinkConnectService()
        {
            this.Register();
        }

        /// <summary>
        /// Also found under QLinkConnectNotification, its other name.
        /// </summary>
        public ServiceType ServiceType => ServiceType.QLinkConnect;

        public bool Initialized => m_LicenseService != null;

        public event Action<ConnectNotificationBase> InspectionEvent = n => { };

        /// <summary>
        /// Repeat height, images per lane, repeat width, lane offset and lanes of the article now
        /// in production.
        /// </summary>
        public event Action<double, int, double, double, double[]> RepeatConfigurationChangeRequest = (h, i, w, o, l) => { };
        public event Action SpliceRequest = () => { };
        public event Action<SystemStates> SystemStateRequest;
        /// <summary>
        /// Roll ID and inspection machine name of the roll to load; true when it was loaded.
        /// </summary>
        public event Func<string, string, bool> LoadRollRequest;
        /// <summary>
        /// Template of the article now in production.
        /// </summary>
        public event Action<string> LoadTemplateRequest = t => { };

        /// <summary>
        /// Needs the licence service, which tells whether this machine is a press or a rewinder.
        /// </summary>
        public void Initialize()
        {
            m_LicenseService = this.GetRegistry()[ServiceType.License] as ILicenseService;
        }

        /// <summary>
        /// A QLink (master) licence without the rewinder licence, as the settings window tells a
        /// press.
        /// </summary>
        public bool IsPress()
        {
            return (License.IsLicenseFeatureEnabled(Licenses.QLinkLicense) || License.IsLicenseFeatureEnabled(Licenses.QLinkMasterLicense)) && !IsRewinder();
        }

        public bool IsRewinder()
        {
            return License.IsQLinkRewinder();
        }

        public AddOrderResponse AddOrder(AddOrderRequest request)
        {
            log.Info(request);
            string orderID = Required(request?.OrderID, "OrderID");
            lock (m_Lock)
            {
                if (FindOrder(orderID) != null)
                {
                    throw new QLinkConnectException($"Order {orderID} exists already.");
                }
                m_Orders.Add(new Order(orderID, request.OrderDescription, Path.Combine(nqDirectory.PathOrders, orderID)));
            }
            return new AddOrderResponse { OrderID = orderID };
        }

        /// <summary>
        /// Positions are numbered from 1 in the order they are added; the first one is the
        /// order's current position.
        /// </summary>
        public AddOrderPositionResponse AddOrderPosition(AddOrderPositionRequest request)
        {
            log.Info(request);
            string articleID = Required(request?.Article?.ArticleID, "Article.ArticleID");
            lock (m_Lock)
            {
                Order order = GetOrder(request.OrderID);
                var position = new OrderPosition(order.OrderPositions.Count + 1, articleID, request.Article.ArticleDescription)
                {
                    DieCut = request.Article.PdfDiecut, PdfReference = request.Article.PdfReferences
                };
                order.OrderPositions.Add(position);
                if (order.OrderPositions.Count == 1)
                {
                    order.CurrentPosition = position;
                }
                m_Positions[position] = new PositionData { Article = request.Article };
                return new AddOrderPositionResponse { OrderID = order.OrderID, Pos = position.Index, ArticleID = articleID };
            }
        }

        /// <summary>
        /// Finishes the roll in production on the position and starts a new one there (named
        /// later by NameRoll), then asks the inspection for the roll change.
        /// </summary>
        public SpliceResponse Splice(SpliceRequest request)
        {
            log.Info(request);
            int rollCount;
            ConnectArticleBase newArticle;
            lock (m_Lock)
            {
                Order order = GetOrder(request?.OrderID);
                OrderPosition position = GetPosition(order, request.Pos, request.ArticleID);
                List<ConnectRollBase> rolls = Data(position).Rolls;
                ConnectRollBase running = rolls.LastOrDefault();
                if (running != null && running.State == ConnectRollState.InProduction)
                {
                    running.State = ConnectRollState.Finished;
                }
                rolls.Add(new ConnectRollBase { State = ConnectRollState.InProduction });
                position.CurrentRollCount = rolls.Count;
                rollCount = rolls.Count;
                newArticle = MoveProductionTo(order, position);
            }

            RequestArticle(newArticle);
            SpliceRequest();
            return new SpliceResponse { RollCount = rollCount };
        }

        /// <summary>
        /// Raises SystemStateRequest for the inspection to carry out; the returned states are the
        /// known ones with the requested changes (DontChange keeps a state). Without a listener
        /// nothing changes.
        /// </summary>
        public SystemStates ChangeSystemState(SystemStates request)
        {
            log.Info(request);
            Action<SystemStates> changeStates = SystemStateRequest;
            if (changeStates == null)
            {
                log.Warn("No inspection listens for system state requests.");
                lock (m_Lock)
                {
                    return m_States;
                }
            }

            changeStates(request);
            lock (m_Lock)
            {
                m_States.Camera = Apply(m_States.Camera, request.Camera);
                m_States.Reference = Apply(m_States.Reference, request.Reference);
                m_States.Inspection = Apply(m_States.Inspection, request.Inspection);
                m_States.Production = Apply(m_States.Production, request.Production);
                return m_States;
            }
        }

        /// <summary>
        /// Names the roll in production on the position (a new one when none is), which puts the
        /// order and position in production. Roll IDs are unique within an order.
        /// </summary>
        public NameRollResponse NameRoll(NameRollRequest request)
        {
            log.Info(request);
            string rollID = Required(request?.RollID, "RollID");
            NameRollResponse response;
            ConnectArticleBase newArticle;
            lock (m_Lock)
            {
                Order order = GetOrder(request.OrderID);
                OrderPosition position = GetPosition(order, request.Pos, request.ArticleID);
                if (order.OrderPositions.SelectMany(p => Data(p).Rolls).Any(r => r.RollID == rollID))
                {
                    throw new QLinkConnectException($"Roll {rollID} exists already in order {order.OrderID}.");
                }

                List<ConnectRollBase> rolls = Data(position).Rolls;
                ConnectRollBase roll = rolls.LastOrDefault();
                if (roll == null || roll.State != ConnectRollState.InProduction)
                {
                    roll = new ConnectRollBase { State = ConnectRollState.InProduction };
                    rolls.Add(roll);
                    position.CurrentRollCount = rolls.Count;
                }
                roll.RollID = rollID;
                roll.RollDescription = request.RollDescription;
                roll.InspectionMachineName = request.InspectionMachineName;
                newArticle = MoveProductionTo(order, position);
                response = new NameRollResponse
                {
                    OrderID = order.OrderID, Pos = position.Index, ArticleID = position.ArticleID,
                    RollID = rollID, InspectionMachineName = request.InspectionMachineName
                };
            }

            RequestArticle(newArticle);
            return response;
        }

        public GetOrderResponse GetOrder(GetOrderRequest request)
        {
            string orderID = Required(request?.OrderID, "OrderID");
            lock (m_Lock)
            {
                return new GetOrderResponse { Order = ToConnectOrder(GetOrder(orderID)) };
            }
        }

        /// <summary>
        /// The order last put in production (Splice or NameRoll).
        /// </summary>
        public GetOrderResponse GetCurrentOrder()
        {
            lock (m_Lock)
            {
                if (m_CurrentOrder == null)
                {
                    throw new QLinkConnectException("No order is in production.");
                }
                return new GetOrderResponse { Order = ToConnectOrder(m_CurrentOrder) };
            }
        }

        /// <summary>
        /// Asks the inspection (LoadRollRequest) to load the roll.
        /// </summary>
        public LoadRollResponse LoadRoll(LoadRollRequest request)
        {
            log.Info(request);
            string rollID = Required(request?.RollID, "RollID");
            Func<string, string, bool> loadRoll = LoadRollRequest;
            if (loadRoll == null || !loadRoll(rollID, request.InspectionMachineName))
            {
                throw new QLinkConnectException($"Roll {rollID} could not be loaded.");
            }
            return new LoadRollResponse { RollID = rollID, InspectionMachineName = request.InspectionMachineName };
        }

        /// <summary>
        /// Sends the inspection's notification out; its inspection and production start and stop
        /// flags update the known system states.
        /// </summary>
        public void RaiseInspectionEvent(ConnectNotificationBase notification)
        {
            if (notification == null)
            {
                throw new ArgumentNullException(nameof(notification));
            }

            ConnectNotificationType type = notification.NotificationType;
            lock (m_Lock)
            {
                m_States.Inspection = Flagged(m_States.Inspection, type, ConnectNotificationType.InspectionStart, ConnectNotificationType.InspectionStop);
                m_States.Production = Flagged(m_States.Production, type, ConnectNotificationType.ProductionStart, ConnectNotificationType.ProductionStop);
            }
            InspectionEvent(notification);
        }

        private ILicenseService License
        {
            get
            {
                if (m_LicenseService == null)
                {
                    throw new InvalidOperationException("QLinkConnectService not initialized");
                }
                return m_LicenseService;
            }
        }

        private static string Required(string value, string name)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new QLinkConnectException(name + " is missing.");
            }
            return value;
        }

        private Order FindOrder(string orderID)
        {
            return m_Orders.FirstOrDefault(o => o.OrderID == orderID);
        }

        /// <summary>
        /// The order with that ID; without an ID the order in production.
        /// </summary>
        private Order GetOrder(string orderID)
        {
            Order order = string.IsNullOrWhiteSpace(orderID) ? m_CurrentOrder : FindOrder(orderID);
            if (order == null)
            {
                throw new QLinkConnectException(string.IsNullOrWhiteSpace(orderID) ? "No order is in production." : $"Order {orderID} is unknown.");
            }
            return order;
        }

        /// <summary>
        /// The position numbered pos, else the first with the article, else the current one.
        /// </summary>
        private static OrderPosition GetPosition(Order order, int pos, string articleID)
        {
            OrderPosition position = pos >= 0 ? order.OrderPositions.FirstOrDefault(p => p.Index == pos)
                : !string.IsNullOrWhiteSpace(articleID) ? order.OrderPositions.FirstOrDefault(p => p.ArticleID == articleID)
                : order.CurrentPosition;
            if (position == null)
            {
                throw new QLinkConnectException($"Order {order.OrderID} has no position {(pos >= 0 ? pos.ToString() : articleID)}.");
            }
            return position;
        }

        /// <summary>
        /// Puts the position in production, its order being the production's current order
        /// (GD.Production.OrderManagement); the roll in production on the position before is
        /// finished. The article of a position that was not in production before is returned, for
        /// the inspection to load.
        /// </summary>
        private ConnectArticleBase MoveProductionTo(Order order, OrderPosition position)
        {
            m_CurrentOrder = order;
            order.CurrentPosition = position;
            GD.Production.OrderManagement.Change(order);
            if (ReferenceEquals(m_ProductionPosition, position))
            {
                return null;
            }

            ConnectRollBase running = m_ProductionPosition == null ? null : Data(m_ProductionPosition).Rolls.LastOrDefault();
            if (running != null && running.State == ConnectRollState.InProduction)
            {
                running.State = ConnectRollState.Finished;
            }
            m_ProductionPosition = position;
            return Data(position).Article;
        }

        private void RequestArticle(ConnectArticleBase article)
        {
            if (article == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(article.TemplateName))
            {
                LoadTemplateRequest(article.TemplateName);
            }
            RepeatConfigurationChangeRequest(article.RepeatHeight, article.ImagesPerLane, article.RepeatWidth, article.LaneOffset, article.Lanes);
        }

        /// <summary>
        /// The article and rolls of a position. A position the production added to the order
        /// (the job loaded outside production, OrderManagement.OnTemplateChanged) has no article
        /// of the press: its job is loaded already, so nothing is requested for it.
        /// </summary>
        private PositionData Data(OrderPosition position)
        {
            if (!m_Positions.TryGetValue(position, out PositionData data))
            {
                data = new PositionData();
                m_Positions[position] = data;
            }
            return data;
        }

        private ConnectOrder ToConnectOrder(Order order)
        {
            return new ConnectOrder
            {
                OrderID = order.OrderID,
                OrderDescription = order.OrderDescription,
                Positions = order.OrderPositions.Select(p => new ConnectPosition
                {
                    Pos = p.Index,
                    Article = Data(p).Article,
                    Rolls = Data(p).Rolls.ToArray()
                }).ToArray()
            };
        }

        private static SystemState Apply(SystemState state, SystemState requested)
        {
            return requested == SystemState.DontChange ? state : requested;
        }

        private static SystemState Flagged(SystemState state, ConnectNotificationType type, ConnectNotificationType on, ConnectNotificationType off)
        {
            if ((type & off) != 0)
            {
                return SystemState.Off;
            }
            return (type & on) != 0 ? SystemState.On : state;
        }
    }
}
