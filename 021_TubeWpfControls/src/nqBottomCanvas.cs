using System.Windows;
using System.Windows.Controls;

namespace TubeWpfControls
{
    /// <summary>
    /// A canvas that stands its children on its bottom edge: a child without Canvas.Top ends
    /// where the canvas ends (the strobe window's web movement bar).
    /// </summary>
    public class nqBottomCanvas : Canvas
    {
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            foreach (UIElement child in InternalChildren)
            {
                double left = GetLeft(child);
                double top = GetTop(child);
                if (double.IsNaN(left)) left = 0;
                if (double.IsNaN(top)) top = arrangeSize.Height - child.DesiredSize.Height;
                child.Arrange(new Rect(new Point(left, top), child.DesiredSize));
            }
            return arrangeSize;
        }
    }
}
