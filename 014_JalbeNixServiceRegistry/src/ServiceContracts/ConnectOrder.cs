/*
 * An order with its ID, its description and its positions.
 */
namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public class ConnectOrder
    {
        public string OrderID;
        public string OrderDescription;
        public ConnectPosition[] Positions;
    }
}
