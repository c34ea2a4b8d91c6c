/*
 * Splice request for an order and article at an optional position; the response gives a roll
 * count.
 */
namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public class SpliceRequest
    {
        public string OrderID;
        public string ArticleID;
        public int Pos = -1;  // optional

        public override string ToString()
        {
            return $"SpliceRequest: OrderID={OrderID}, ArticleID={ArticleID}, Pos={Pos}";
        }

    }

    public class SpliceResponse
    {
        public int RollCount;
    }
}
