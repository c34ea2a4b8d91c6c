using JalbeNix.ServiceRegistry.ServiceContracts;
using Newtonsoft.Json;
using TubeSystem;
using TubeSystem.Workflow.NetCounters;

namespace Brilato.Core.Services.QLinkConnect
{
    /// <summary>
    /// The notification the inspection sends about a roll: its order and position from the order,
    /// the roll and its repeat counters from the roll ticket. ToString gives it as JSON, as the
    /// auto waste notifier takes it.
    /// </summary>
    public class ConnectNotification : ConnectNotificationBase
    {
        public ConnectNotification(ConnectNotificationType type, IRollTicket roll, IOrder order)
        {
            NotificationType = type;
            OrderID = order?.OrderID ?? roll?.OrderID;
            OrderDescription = order?.OrderDescription ?? roll?.OrderDescription;
            Pos = order?.CurrentPosition?.Index ?? roll?.OrderPosition ?? 0;
            Article = new ConnectArticleBase
            {
                ArticleID = order?.CurrentPosition?.ArticleID ?? roll?.ArticleID,
                ArticleDescription = order?.CurrentPosition?.ArticleDescription ?? roll?.ArticleDescription
            };
            if (roll != null)
            {
                Roll = new ConnectRollBase
                {
                    RollID = roll.RollID,
                    RollDescription = roll.RollDescription,
                    InspectionMachineName = roll.InspectionMachineName,
                    TotalRepeatCount = roll.RepeatCounter,
                    BadRepeatCount = roll.DefectCounter,
                    NotInspectedRepeatCount = roll.InspectionOffCounter,
                    GoodRepeatCount = roll.RepeatCounter - roll.DefectCounter - roll.InspectionOffCounter
                };
            }
        }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
