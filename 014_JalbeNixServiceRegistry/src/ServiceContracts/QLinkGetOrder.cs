/*
 * Requests for one order by ID or for the current order, and the response carrying the order.
 */
namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public class GetOrderRequest
    {
        public string OrderID;

        public override string ToString()
        {
            return $"GetOrderRequest: OrderID=" + OrderID;
        }
    }

    public class GetCurrentOrderRequest
    {
        public override string ToString()
        {
            return $"GetCurrentOrderRequest";
        }
    }

    public class GetOrderResponse
    {
        public ConnectOrder Order;
    }
}
