using System.Collections.Generic;
using System.Windows.Media;

namespace ImageUI.WpfControls.Shapes
{
    /// <summary>
    /// The look of a zone editor shape, by the kind of zone it is: the colour it is filled with
    /// (drawn with the zone editor's overlay transparency) and outlined in.
    /// </summary>
    public abstract class ShapeLayout
    {
        private static readonly Dictionary<Color, Brush> BrushCache = new Dictionary<Color, Brush>();

        public abstract Brush Fill { get; }

        /// <summary>
        /// A frozen brush of the colour, made once per colour.
        /// </summary>
        internal static Brush BrushOf(System.Drawing.Color color)
        {
            Color wpfColor = color.ToWpfColor();
            if (!BrushCache.TryGetValue(wpfColor, out Brush brush))
            {
                brush = new SolidColorBrush(wpfColor);
                brush.Freeze();
                BrushCache[wpfColor] = brush;
            }
            return brush;
        }
    }

    /// <summary>
    /// A mask zone (not inspected), in the mask colour of ZoneEditingControl.Settings.
    /// </summary>
    public class ShapeMaskLayout : ShapeLayout
    {
        public override Brush Fill => BrushOf(ZoneEditingControl.Settings.MaskColor);
    }

    /// <summary>
    /// A matrix zone, in the matrix colour of ZoneEditingControl.Settings.
    /// </summary>
    public class ShapeMatrixLayout : ShapeLayout
    {
        public override Brush Fill => BrushOf(ZoneEditingControl.Settings.MatrixColor);
    }

    /// <summary>
    /// A secondary zone, in the secondary zone colour of ZoneEditingControl.Settings.
    /// </summary>
    public class ShapeSecondaryLayout : ShapeLayout
    {
        public override Brush Fill => BrushOf(ZoneEditingControl.Settings.SecondaryZoneColor);
    }
}
