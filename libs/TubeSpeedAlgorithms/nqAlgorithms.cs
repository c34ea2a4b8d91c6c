namespace TubeSpeedAlgorithms
{
    /// <summary>
    /// Options the inspection algorithms share.
    /// </summary>
    public static class nqAlgorithms
    {
        /// <summary>
        /// How many feeds (parallel parts of an image) the algorithms process at once; the settings
        /// window's NumberOfParallelFeedsInAlgorithms.
        /// </summary>
        public static int NumberOfFeeds { get; set; } = 1;
    }
}
