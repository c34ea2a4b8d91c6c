using System;

namespace AuxiliaryFunctions
{
    /// <summary>
    /// Small arithmetic helpers.
    /// </summary>
    public static class AuxMath
    {
        /// <summary>
        /// value kept within min and max: 5.2 limited to 0..4 gives 4, -1 gives 0.
        /// </summary>
        public static T LimitValue<T>(T value, T min, T max) where T : IComparable<T>
        {
            if (value.CompareTo(min) < 0)
            {
                return min;
            }

            return value.CompareTo(max) > 0 ? max : value;
        }
    }
}
