namespace TubeSystem.Workflow.Settings
{
    /// <summary>
    /// The roll information an operator confirms or types for the next roll: order, article and
    /// roll number, and whether the roll may be renamed.
    /// </summary>
    public class RollInfoInput
    {
        public RollInfoInput(bool allowRenaming, string orderID, string articleID, string rollNumber)
        {
            AllowRenaming = allowRenaming;
            OrderID = orderID ?? string.Empty;
            ArticleID = articleID ?? string.Empty;
            RollNumber = rollNumber ?? string.Empty;
        }

        public bool AllowRenaming { get; }
        public string OrderID { get; }
        public string ArticleID { get; }
        public string RollNumber { get; }

        /// <summary>
        /// No information, and no renaming.
        /// </summary>
        public static RollInfoInput CreateEmpty()
        {
            return new RollInfoInput(false, string.Empty, string.Empty, string.Empty);
        }
    }
}
