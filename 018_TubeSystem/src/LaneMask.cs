namespace TubeSystem
{
    /// <summary>
    /// Defective lanes of one repeat, one bit per lane: bit n stands for lane n (0-based), so lanes
    /// 0 and 2 give 0b101.
    /// </summary>
    public struct LaneMask
    {
        /// <summary>
        /// The lane bits; a field, so the roll counter can update it by reference.
        /// </summary>
        public uint Value;

        /// <summary>
        /// Whether the roll counter counted the repeat as defective.
        /// </summary>
        public bool RepeatHasDefect;

        /// <summary>
        /// True when the bit of lane is set in mask; lanes outside 0 to 31 have no bit and give
        /// false.
        /// </summary>
        public static bool HasLaneDefect(uint mask, int lane)
        {
            if (lane < 0 || lane > 31)
            {
                return false;
            }

            return (mask & (1u << lane)) != 0;
        }
    }
}
