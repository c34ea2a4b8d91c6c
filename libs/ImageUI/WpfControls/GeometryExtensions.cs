namespace ImageUI.WpfControls
{
    /// <summary>
    /// Arithmetic on the geometry types the image views work with.
    /// </summary>
    public static class GeometryExtensions
    {
        /// <summary>
        /// The vector pointing the other way.
        /// </summary>
        public static System.Windows.Vector Invert(this System.Windows.Vector vector)
        {
            return new System.Windows.Vector(-vector.X, -vector.Y);
        }

        public static System.Windows.Point Center(this System.Windows.Rect rect)
        {
            return new System.Windows.Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
        }

        /// <summary>
        /// The rectangle turned by 180 degrees within an image of the given size: it keeps its size,
        /// its left edge goes to width - right and its top to height - bottom.
        /// </summary>
        public static System.Windows.Rect RotateInImage180(this System.Windows.Rect rect, double width, double height)
        {
            if (rect.IsEmpty)
            {
                return rect;
            }
            return new System.Windows.Rect(width - rect.Right, height - rect.Bottom, rect.Width, rect.Height);
        }

        public static System.Drawing.Point Add(this System.Drawing.Point point, System.Drawing.Point other)
        {
            return new System.Drawing.Point(point.X + other.X, point.Y + other.Y);
        }

        public static System.Drawing.Point Subtract(this System.Drawing.Point point, System.Drawing.Point other)
        {
            return new System.Drawing.Point(point.X - other.X, point.Y - other.Y);
        }
    }
}
