/*
 * Request to name a roll of an order and article, at an optional position, with a description and
 * inspection machine; the response returns order, position, article, roll and machine.
 */
namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public class NameRollRequest
    {
        public string OrderID;
        public string ArticleID;
        public int Pos = -1;  // optional
        public string RollID;
        public string RollDescription;
        public string InspectionMachineName;

        public override string ToString()
        {
            return $"NameRollRequest: OrderID={OrderID}, ArticleID={ArticleID}, Pos={Pos}, RollID={RollID}";
        }
    }

    public class NameRollResponse
    {
        public string OrderID;
        public int Pos;
        public string ArticleID;
        public string RollID;
        public string InspectionMachineName;
    }
}
