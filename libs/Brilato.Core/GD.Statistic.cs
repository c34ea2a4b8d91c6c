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
            /// Camera lines acquired by each stripe camera since the start.
            /// </summary>
            public static long[] AccumulatedLines { get; } = new long[StripeCameraSlots];

            /// <summary>
            /// Camera lines acquired by the master camera since the start (AccumulatedLines[0]).
            /// </summary>
            public static long AccumulatedLines0
            {
                get { return AccumulatedLines[0]; }
                set { AccumulatedLines[0] = value; }
            }

            /// <summary>
            /// Web speed averaged over the last stripes, in metres per second.
            /// </summary>
            public static double AverageMachineSpeed_m_per_sec { get; set; }
        }
    }
}
