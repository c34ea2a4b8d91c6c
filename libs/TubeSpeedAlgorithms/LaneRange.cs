using TubeSystem.Objects.Orders;

namespace TubeSpeedAlgorithms
{
    /// <summary>
    /// Maps a horizontal pixel range of the image to the lanes it touches.
    /// </summary>
    public static class LaneRange
    {
        /// <summary>
        /// Gives the first and last index into laneConfig of the lanes whose pixels
        /// [Left, Left + Width) share a column with minX..maxX (inclusive). A rotationWidth above 0
        /// means the live image is turned by 180 degrees: column x lies at rotationWidth - 1 - x of
        /// the lane layout. When no lane is touched (or there are none) laneMin is 0 and laneMax
        /// -1, an empty range.
        /// </summary>
        public static void Calculate(LaneSize[] laneConfig, int rotationWidth, int minX, int maxX, out int laneMin, out int laneMax)
        {
            laneMin = 0;
            laneMax = -1;
            if (laneConfig == null)
            {
                return;
            }

            if (minX > maxX)
            {
                var swap = minX;
                minX = maxX;
                maxX = swap;
            }

            if (rotationWidth > 0)
            {
                var mirroredMin = rotationWidth - 1 - maxX;
                maxX = rotationWidth - 1 - minX;
                minX = mirroredMin;
            }

            var found = false;
            for (var lane = 0; lane < laneConfig.Length; lane++)
            {
                var left = laneConfig[lane].Left;
                var right = left + laneConfig[lane].Width;
                if (left < maxX + 1 && right > minX)
                {
                    if (!found)
                    {
                        laneMin = lane;
                        found = true;
                    }

                    laneMax = lane;
                }
            }
        }
    }
}
