/*
 * Request to add an article as a position of an order; the response names the order, position
 * number and article.
 */
namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public class AddOrderPositionRequest
    {
        public string OrderID;
        public ConnectArticleBase Article;

        public override string ToString()
        {
            // A null Article prints as empty brackets.
            return $"AddOrderPositionRequest: OrderID={OrderID}, Article=[{Article}]";
        }
    }

    public class AddOrderPositionResponse
    {
        public string OrderID;
        public int Pos;
        public string ArticleID;
    }
}
