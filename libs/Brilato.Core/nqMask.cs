using System.Drawing;

namespace Brilato.Core
{
    /// <summary>
    /// A mask drawn on the web image: a bitmap whose drawn pixels mark the masked area, placed
    /// with its top left corner at (X, Y) of the image, and the colour it is shown in.
    /// </summary>
    public class nqMask
    {
        public nqMask(int x, int y, Bitmap bitmap, Color color)
        {
            X = x;
            Y = y;
            Bitmap = bitmap;
            Color = color;
        }

        public int X { get; }

        public int Y { get; }

        public Bitmap Bitmap { get; }

        public Color Color { get; }
    }
}
