using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace TubeWpfControls
{
    /// <summary>
    /// A rectangle laid over an image, e.g. over a waste lane. Place it on a Canvas with
    /// Canvas.Left/Top and give it Width and Height; its <see cref="Symbol"/> chooses the look.
    /// It does not take mouse input, so the image below stays usable.
    /// </summary>
    public class SelectionRectangle : FrameworkElement
    {
        public static readonly DependencyProperty SymbolProperty =
            DependencyProperty.Register("Symbol", typeof(SelectionSymbol), typeof(SelectionRectangle),
                new FrameworkPropertyMetadata(SelectionSymbol.AutoWasteScale, FrameworkPropertyMetadataOptions.AffectsRender));

        private static readonly Brush s_AutoWasteFill = CreateFrozenBrush(Color.FromArgb(0x50, 0xFF, 0x00, 0x00));
        private static readonly Pen s_AutoWastePen = CreateFrozenPen(Color.FromArgb(0xC0, 0xFF, 0x00, 0x00), 2);

        public SelectionRectangle()
        {
            IsHitTestVisible = false;
        }

        /// <summary>
        /// Chooses fill and border of the rectangle.
        /// </summary>
        public SelectionSymbol Symbol
        {
            get { return (SelectionSymbol)GetValue(SymbolProperty); }
            set { SetValue(SymbolProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            Rect area = new Rect(0, 0, ActualWidth, ActualHeight);
            if (area.IsEmpty || area.Width <= 0 || area.Height <= 0)
                return;

            switch (Symbol)
            {
                case SelectionSymbol.AutoWasteScale:
                    drawingContext.DrawRectangle(s_AutoWasteFill, s_AutoWastePen, area);
                    break;
                case SelectionSymbol.Exclamationmark:
                    drawingContext.DrawRectangle(null, s_AutoWastePen, area);
                    var mark = new FormattedText("!", CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
                        new Typeface("Arial"), Math.Max(1, Math.Min(area.Width, area.Height) / 2), s_AutoWastePen.Brush,
                        VisualTreeHelper.GetDpi(this).PixelsPerDip);
                    drawingContext.DrawText(mark, new Point((area.Width - mark.Width) / 2, (area.Height - mark.Height) / 2));
                    break;
            }
        }

        private static Brush CreateFrozenBrush(Color color)
        {
            var brush = new SolidColorBrush(color);
            brush.Freeze();
            return brush;
        }

        private static Pen CreateFrozenPen(Color color, double thickness)
        {
            var pen = new Pen(CreateFrozenBrush(color), thickness);
            pen.Freeze();
            return pen;
        }
    }
}
