namespace Brilato.Core.TextInspection
{
    /// <summary>
    /// How the features found in text zones are drawn.
    /// </summary>
    public static class FeatureDetection
    {
        private static int s_GridLineThickness = 1;

        /// <summary>
        /// Width in image pixels of the lines around the characters found; at least 1. The zone
        /// editor makes it thicker when zoomed out, so the lines stay visible.
        /// </summary>
        public static int GridLineThickness
        {
            get { return s_GridLineThickness; }
            set { s_GridLineThickness = value < 1 ? 1 : value; }
        }
    }
}
