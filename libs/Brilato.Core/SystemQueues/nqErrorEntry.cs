namespace Brilato.Core.SystemQueues
{
    /// <summary>
    /// One defect waiting in the defect queue: where on the web it is (value, the camera line of
    /// its beginning), the repeat it was found in, and the registration it was found with, at
    /// the data line of the defect and at the one before.
    /// </summary>
    public struct nqErrorEntry
    {
        /// <summary>
        /// Camera line of the defect's beginning; the queue is ordered by it.
        /// </summary>
        public long value;

        /// <summary>
        /// Data line (row of the striped image) of the defect and its registration there.
        /// </summary>
        public long dataline;
        public int RegX;
        public int RegY;
        public double RegQuality;

        /// <summary>
        /// The data line before and the horizontal registration there.
        /// </summary>
        public long datalinePrev;
        public int RegXPrev;

        public int RepeatID;

        /// <summary>
        /// The operator may skip the defect when moving to it.
        /// </summary>
        public bool IsSkippable;
    }
}
