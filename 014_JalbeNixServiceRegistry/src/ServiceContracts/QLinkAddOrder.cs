/*
 * Request to add an order by ID and description, and the response carrying an order ID.
 */
namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public class AddOrderRequest
    {
        public string OrderID;
        public string OrderDescription;

        public override string ToString()
        {
            return "AddOrderRequest: OrderID=" + OrderID;
        }
    }

    public class AddOrderResponse
    {
        public string OrderID;
    }
}
