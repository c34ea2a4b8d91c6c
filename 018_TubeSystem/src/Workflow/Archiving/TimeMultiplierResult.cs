using System;

namespace TubeSystem.Workflow.Archiving
{
    /// <summary>
    /// Units an archiving time is entered in, by their length in seconds; None means never.
    /// </summary>
    public enum Multipliers : uint
    {
        None = 0,
        Seconds = 1,
        Minutes = 60,
        Hours = 3600,
        Days = 86400,
        Weeks = 604800
    }

    /// <summary>
    /// A time in seconds as a number of units, as the archiver settings enter it: 7200 s are 2
    /// hours. UInt32.MaxValue seconds (never) is the unit None.
    /// </summary>
    public class TimeMultiplierResult
    {
        private static readonly Multipliers[] s_LargestFirst = { Multipliers.Weeks, Multipliers.Days, Multipliers.Hours, Multipliers.Minutes, Multipliers.Seconds };

        public uint Value { get; set; }

        public Multipliers Multiplier { get; set; }

        /// <summary>
        /// Value units in seconds, at most UInt32.MaxValue (never); never for the unit None.
        /// </summary>
        public uint Seconds
        {
            get
            {
                if (Multiplier == Multipliers.None)
                    return uint.MaxValue;
                return (uint)Math.Min((ulong)Value * (uint)Multiplier, uint.MaxValue);
            }
        }

        /// <summary>
        /// The time in the largest unit that gives a whole number: 7200 s are 2 hours, 90 s are
        /// 90 seconds, 0 s are 0 seconds; UInt32.MaxValue is never (unit None).
        /// </summary>
        public static TimeMultiplierResult Create(uint seconds)
        {
            if (seconds == uint.MaxValue)
                return new TimeMultiplierResult { Value = seconds, Multiplier = Multipliers.None };
            if (seconds == 0)
                return new TimeMultiplierResult { Value = 0, Multiplier = Multipliers.Seconds };

            foreach (Multipliers unit in s_LargestFirst)
            {
                if (seconds % (uint)unit == 0)
                    return new TimeMultiplierResult { Value = seconds / (uint)unit, Multiplier = unit };
            }
            return new TimeMultiplierResult { Value = seconds, Multiplier = Multipliers.Seconds };
        }
    }
}
