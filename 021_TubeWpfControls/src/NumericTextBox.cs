/*
 * Provides a text box that takes its value from a numerical keyboard on any mouse press instead of
 * typed input, clamping the result to Minimum and Maximum. The Input mode chooses integer or
 * floating-point entry, and switching to floating point widens the limits still at their integer
 * defaults to the full double range. The new text is written in invariant culture and only when it
 * differs from the current text.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace TubeWpfControls
{
    public class NumericTextBox : TextBox
    {
        public NumericTextBox()
        {
            // These integer limits act as "unset" markers that OnInputPropertyChanged recognises
            // when switching to floating point.
            Minimum = System.Int32.MinValue;
            Maximum = System.Int32.MaxValue;
        }

        public enum InputType
        {
            Integer,
            FloatingPoint,
        }

        public static readonly DependencyProperty InputProperty = DependencyProperty.Register("Input", typeof(InputType), typeof(NumericTextBox), new PropertyMetadata(InputType.Integer, new PropertyChangedCallback(OnInputPropertyChanged)));

        public InputType Input
        {
            get { return (InputType)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }

        private static void OnInputPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a limit still equal to its Int32 default is widened; for example, a Minimum of
            // 0 set earlier stays 0 while a Maximum left at Int32.MaxValue becomes
            // double.MaxValue.
            if (d is NumericTextBox tb
                && e.NewValue is InputType value
                && value == InputType.FloatingPoint
                )
            {
                // initialize Minimum/Maximum to maximum range of double in case Input is changed to InputType.FloatingPoint
                if (tb.Minimum == System.Int32.MinValue) tb.Minimum = double.MinValue;
                if (tb.Maximum == System.Int32.MaxValue) tb.Maximum = double.MaxValue;
            }
        }


        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(NumericTextBox));
        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(NumericTextBox));
        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        protected override void OnPreviewMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);

            string newText;

            // A null result leaves the text as it is.
            if (Input == InputType.FloatingPoint)
            {
                double? result = TubeControls.nqNumKeyboard.GetDoubleFromNumericalKeyboard(Text);
                if (result != null)
                {
                    // Clamps with Min then Max; with Minimum 0, Maximum 100 and a result of 150,
                    // Math.Min gives 100 and Math.Max keeps 100, so the text becomes "100".
                    newText = Math.Max(Minimum, Math.Min(Maximum, (double)result)).ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    newText = Text;
                }
            }
            else
            {
                int? result = TubeControls.nqNumKeyboard.GetIntFromNumericalKeyboard(Text);
                if (result != null)
                {
                    // Integer mode casts the double limits to int, so a fractional limit such as
                    // 2.7 truncates to 2 before clamping.
                    newText = Math.Max((int)Minimum, Math.Min((int)Maximum, (int)result)).ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    newText = Text;
                }
            }

            if (!newText.Equals(Text, StringComparison.Ordinal)) SetValue(TextProperty, newText);
            // Marking the press handled stops the mouse-down from being routed further, so the
            // text box never processes the click itself.
            e.Handled = true;
        }
    }
}
