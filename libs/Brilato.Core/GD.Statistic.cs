namespace Brilato.Core
{
    public static partial class GD
    {
        /// <summary>
        /// Counters and measurements of the running production.
        /// </summary>
        public static class Statistic
        {
            /// <summary>
            /// Camera lines acquired by the master camera since the start.
            /// </summary>
            public static long AccumulatedLines0 { get; set; }

            /// <summary>
            /// Web speed averaged over the last stripes, in metres per second.
            /// </summary>
            public static double AverageMachineSpeed_m_per_sec { get; set; }
        }
    }
}
