using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace ImageUI.WpfControls
{
    using DrawingContext = System.Windows.Media.DrawingContext;

    /// <summary>
    /// Three buttons side by side for the smallest defect size an inspection zone reports: large
    /// (index 0), medium (1) and small (2), each showing the zone's Symbol at that size. The
    /// selected button is framed in SelectedButtonBorderColor. A press on a button, or the left and
    /// right keys, select it and raise DefectSizeSelected; setting SelectedIndex does not. With
    /// SetEnabledState(false) the buttons are drawn grey and take no presses.
    /// </summary>
    public class DefectSizeSelector : FrameworkElement
    {
        private const int ButtonCount = 3;

        /// <summary>
        /// The symbol's size on each button, relative to the button.
        /// </summary>
        private static readonly double[] SymbolSizes = { 0.8, 0.55, 0.3 };

        private Color selectedButtonBorderColor = Colors.OrangeRed;
        private int selectedIndex = -1;
        private InspectionZoneSymbol symbol;
        private bool enabledState = true;

        public DefectSizeSelector()
        {
            Focusable = true;
            FocusVisualStyle = null;
        }

        /// <summary>
        /// The kind of inspection zone the selector is for: the primary inspection (a dot), the
        /// secondary zones (a plus) or the matrix zones (a grid).
        /// </summary>
        public enum InspectionZoneSymbol
        {
            Primary,
            Plus,
            Matrix
        }

        /// <summary>
        /// The button the operator chose.
        /// </summary>
        public class DefectSizeSelectedEventArgs : EventArgs
        {
            public DefectSizeSelectedEventArgs(int selectedIndex)
            {
                SelectedIndex = selectedIndex;
            }

            public int SelectedIndex { get; }
        }

        public event EventHandler<DefectSizeSelectedEventArgs> DefectSizeSelected;

        public Color SelectedButtonBorderColor
        {
            get { return selectedButtonBorderColor; }
            set
            {
                selectedButtonBorderColor = value;
                InvalidateVisual();
            }
        }

        /// <summary>
        /// The selected button, 0 (large) to 2 (small); -1 for none.
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                selectedIndex = value >= 0 && value < ButtonCount ? value : -1;
                InvalidateVisual();
            }
        }

        public InspectionZoneSymbol Symbol
        {
            get { return symbol; }
            set
            {
                symbol = value;
                InvalidateVisual();
            }
        }

        /// <summary>
        /// Shows the buttons usable (in colour, the selection framed) or not (grey, taking no presses).
        /// </summary>
        public void SetEnabledState(bool enabled)
        {
            enabledState = enabled;
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
            Brush symbolBrush = enabledState ? Brushes.Black : Brushes.LightGray;
            var buttonPen = new Pen(enabledState ? Brushes.Gray : Brushes.LightGray, 1);
            var selectedPen = new Pen(new SolidColorBrush(selectedButtonBorderColor), 3);
            for (int i = 0; i < ButtonCount; i++)
            {
                Rect button = ButtonRect(i);
                bool selected = enabledState && i == selectedIndex;
                drawingContext.DrawRoundedRectangle(Brushes.White, selected ? selectedPen : buttonPen, button, 4, 4);
                DrawSymbol(drawingContext, symbolBrush, new Point(button.X + button.Width / 2, button.Y + button.Height / 2),
                    Math.Min(button.Width, button.Height) * SymbolSizes[i]);
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            Focus();
            Point p = e.GetPosition(this);
            for (int i = 0; i < ButtonCount; i++)
            {
                if (ButtonRect(i).Contains(p))
                {
                    Choose(i);
                    return;
                }
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Left || e.Key == Key.Right)
            {
                int index = selectedIndex < 0 ? 0 : selectedIndex + (e.Key == Key.Right ? 1 : -1);
                Choose(Math.Max(0, Math.Min(ButtonCount - 1, index)));
                e.Handled = true;
            }
        }

        private Rect ButtonRect(int index)
        {
            const double gap = 6;
            double width = Math.Max(0, (ActualWidth - gap * (ButtonCount - 1)) / ButtonCount);
            return new Rect(index * (width + gap), 0, width, Math.Max(0, ActualHeight));
        }

        private void Choose(int index)
        {
            if (!enabledState || index == selectedIndex)
            {
                return;
            }
            SelectedIndex = index;
            DefectSizeSelected?.Invoke(this, new DefectSizeSelectedEventArgs(index));
        }

        private void DrawSymbol(DrawingContext drawingContext, Brush brush, Point center, double size)
        {
            double half = size / 2;
            switch (symbol)
            {
                case InspectionZoneSymbol.Plus:
                    double bar = Math.Max(1, size / 4);
                    drawingContext.DrawRectangle(brush, null, new Rect(center.X - half, center.Y - bar / 2, size, bar));
                    drawingContext.DrawRectangle(brush, null, new Rect(center.X - bar / 2, center.Y - half, bar, size));
                    break;
                case InspectionZoneSymbol.Matrix:
                    double cell = size / 3;
                    for (int row = 0; row < 3; row++)
                    {
                        for (int column = 0; column < 3; column++)
                        {
                            drawingContext.DrawRectangle(brush, null, new Rect(center.X - half + column * cell + cell * 0.15,
                                center.Y - half + row * cell + cell * 0.15, cell * 0.7, cell * 0.7));
                        }
                    }
                    break;
                default:
                    drawingContext.DrawEllipse(brush, null, center, half, half);
                    break;
            }
        }
    }
}
