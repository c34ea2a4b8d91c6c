/*
 * Quarter-turn rotation helpers: Add wraps the sum of two rotations to a value from 0 to 3, and
 * ToDegrees converts a rotation to degrees.
 */
namespace TubeContracts.Enums
{
    public static class Rotation4Extensions
    {
        /// <summary>
        /// Masking with 3 keeps the sum in 0 to 3: 3 plus 2 is 5, and 5 &amp; 3 is 1.
        /// </summary>
        public static Rotation4 Add(this Rotation4 a, Rotation4 b) => (Rotation4)(((int)a + (int)b) & 3);
        public static double ToDegrees(this Rotation4 r)
        {
            switch (r)
            {
                case Rotation4.Rotation90: return 90d;
                case Rotation4.Rotation180: return 180d;
                case Rotation4.Rotation270: return 270d;
                // Any other number also gives 0 degrees.
                case Rotation4.RotationNone: default: return 0d;
            }
        }
    }
}
