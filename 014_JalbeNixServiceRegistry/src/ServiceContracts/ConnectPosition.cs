/*
 * One order position: its number, its article and its rolls.
 */
namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public class ConnectPosition
    {
        public int Pos;
        public ConnectArticleBase Article;
        public ConnectRollBase[] Rolls;
    }
}
