using TubeContracts.Inspection.RollCounter;

namespace RollCounter.Objects
{
    public class Interval : IInterval
    {
        /// <summary>
        /// Gets or sets the start index of the interval (included in interval).
        /// </summary>
        public int Start { get; set; }

        /// <summary>
        /// Gets or sets the stop of the interval (included in interval).
        /// </summary>
        public int Stop { get; set; }

        /// <summary>
        /// Both ends are included, so Start 3 and Stop 5 give a Length of 3.
        /// </summary>
        public int Length => Stop + 1 - Start;
    }
}
