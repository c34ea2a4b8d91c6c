/*
 * Label shapes fill with one solid brush, made from the label color setting when the type
 * initializes.
 */
using System.Windows.Media;

namespace ImageUI.WpfControls.Shapes
{
    public class ShapeLabelLayout : ShapeLayout
    {
        public override Brush Fill => FillBrush;

        protected static Color FillColor = ZoneEditingControl.Settings.LabelColor.ToWpfColor();
        /// <summary>
        /// The brush is built once from FillColor, so reassigning FillColor later leaves Fill
        /// unchanged.
        /// </summary>
        protected static Brush FillBrush = new SolidColorBrush(FillColor);
    }
}
