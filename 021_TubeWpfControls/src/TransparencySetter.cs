using System.Windows;
using System.Windows.Media;

namespace TubeWpfControls
{
    public static class TransparencySetter
    {
        /// <summary>
        /// Applies transparency to a color returning a new instance.
        /// </summary>
        /// <param name="cur">color</param>
        /// <param name="A">alpha value for transparency</param>
        /// <returns>new color</returns>
        public static Color SetTransparency(this Color cur, byte A)
        {
            // RGB channels are kept and only alpha is replaced; 0 is fully transparent and 255
            // fully opaque.
            return Color.FromArgb(A, cur.R, cur.G, cur.B);
        }
    }
}
