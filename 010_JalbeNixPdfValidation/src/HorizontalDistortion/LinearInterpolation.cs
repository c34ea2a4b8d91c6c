/*
 * Performs piecewise-linear lookup in a table of points ordered by X and extrapolates beyond
 * either end, so it needs at least two points.
 */
using System.Windows;

namespace JalbeNix.PdfValidation.HorizontalDistortion
{
    class LinearInterpolation
    {
        public static double LinearInterpolate(double val, Vector[] table)
        {
            // The first segment whose X range contains the value is used, so a value on a shared
            // end point takes the earlier segment.
            for (var i = 0; i < table.Length - 1; i++)
            {
                var x0 = table[i].X;
                var x1 = table[i + 1].X;
                if (val >= x0 && val <= x1)
                {
                    var y0 = table[i].Y;
                    var y1 = table[i + 1].Y;
                    return y0 + (y1 - y0) / (x1 - x0) * (val - x0);
                }
            }

            // Below the table, the line through the first two points is extended.
            if (val < table[0].X)
            {
                var x0 = table[0].X;
                var y0 = table[0].Y;
                var x1 = table[1].X;
                var y1 = table[1].Y;
                return y0 - (y1 - y0) / (x1 - x0) * (x0 - val);
            }

            // Above the table, the last segment is extended. For points (0,0) and (10,20), the
            // value 15 gives 20 + 2*5 = 30.
            var x0_ = table[table.Length - 2].X;
            var y0_ = table[table.Length - 2].Y;
            var x1_ = table[table.Length - 1].X;
            var y1_ = table[table.Length - 1].Y;
            return y1_ + (y1_ - y0_) / (x1_ - x0_) * (val - x1_);
        }
    }
}
