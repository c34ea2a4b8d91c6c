/*
 * Lane layout record: left position, width and enabled flag.
 */
namespace TubeContracts.Structs
{
    public struct LANEstruc
    {
        public int left_pos;
        public int width;
        public bool enabled;

        /// <summary>
        /// For example, a left_pos of 100 and a width of 50 give 150.
        /// </summary>
        public int Right => left_pos + width;
        /// <summary>
        /// Equal only when position, width and enabled flag all match; passing by ref avoids
        /// copying the struct.
        /// </summary>
        public bool IsEqual(ref LANEstruc other)
        {
            if (this.left_pos == other.left_pos && this.width == other.width)
            {
                return this.enabled == other.enabled;
            }
            return false;
        }
    }
}
