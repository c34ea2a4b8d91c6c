// Part of the stand-in for Apitron PDF Rasterizer: the resolution a page is rendered at.
using System;

namespace Apitron.PDF.Rasterizer.Configuration
{
    /// <summary>Horizontal and vertical resolution in dots per inch (a PDF point is 1/72 inch).</summary>
    public class Resolution
    {
        public Resolution(double horizontalDpi, double verticalDpi)
        {
            if (horizontalDpi <= 0 || verticalDpi <= 0 || double.IsNaN(horizontalDpi) || double.IsNaN(verticalDpi))
            {
                throw new ArgumentOutOfRangeException(horizontalDpi <= 0 || double.IsNaN(horizontalDpi) ? nameof(horizontalDpi) : nameof(verticalDpi), "A resolution is greater than 0.");
            }
            HorizontalDpi = horizontalDpi;
            VerticalDpi = verticalDpi;
        }

        public double HorizontalDpi { get; }

        public double VerticalDpi { get; }
    }
}
