using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace TubeControls
{
    /// <summary>
    /// Kind of number an nqNumericTextBox holds.
    /// </summary>
    public enum nqValueType
    {
        /// <summary>Whole numbers; the value is an int.</summary>
        Int,
        /// <summary>Numbers with decimals; the value is a double, shown in FloatingPointFormat.</summary>
        Double
    }

    /// <summary>
    /// Raised when the user commits a number. The handler returns in acceptedValue the value the
    /// box shows afterwards: the entered one, a corrected one, or the old one to refuse the entry;
    /// null leaves the box as it was.
    /// </summary>
    public delegate void ValueEventHandler(object sender, object value, out object acceptedValue);

    /// <summary>
    /// Text box for a number, entered on the on-screen keypad (nqNumKeyboard) that a press on the
    /// box opens, or typed and committed with Enter when the box is not read-only. A committed
    /// number is held to MinimumValue..MaximumValue (when the maximum is above the minimum) and
    /// handed to ValueChanged, whose accepted value is then shown.
    /// </summary>
    public class nqNumericTextBox : TextBox
    {
        /// <summary>
        /// Kind of number: Int hands an int to ValueChanged, Double a double.
        /// </summary>
        [DefaultValue(nqValueType.Int)]
        public nqValueType ValueType { get; set; } = nqValueType.Int;

        /// <summary>
        /// Smallest number accepted, as text ("0" by default). Limits apply only when the maximum
        /// is above the minimum, so "0".."0" means no limits.
        /// </summary>
        public string MinimumValue { get; set; } = "0";

        /// <summary>
        /// Largest number accepted, as text ("0" by default); see MinimumValue.
        /// </summary>
        public string MaximumValue { get; set; } = "0";

        /// <summary>
        /// Format of a Double value, e.g. "0.000"; whole numbers are shown without decimals.
        /// </summary>
        public string FloatingPointFormat { get; set; } = "0.000";

        /// <summary>
        /// Raised when the user commits a number; see ValueEventHandler.
        /// </summary>
        public event ValueEventHandler ValueChanged;

        /// <summary>
        /// The number shown: an int or a double as ValueType says (0 when the text is no number).
        /// Setting it shows the value without raising ValueChanged.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Value
        {
            get
            {
                double number = TryParse(Text, out double parsed) ? parsed : 0d;
                return ValueType == nqValueType.Double ? (object)number : (int)Math.Round(number);
            }
            set { SetText(value); }
        }

        /// <summary>
        /// Shows a value (a number or a number's text) in the box's format without raising
        /// ValueChanged.
        /// </summary>
        public void SetText(object value)
        {
            Text = Format(value);
        }

        /// <summary>
        /// A left press on an enabled box opens the keypad, after the MouseDown handlers have run
        /// (they may ask for an access code first).
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left || !Enabled)
                return;

            object entered = ValueType == nqValueType.Double
                ? (object)nqNumKeyboard.GetDoubleFromNumericalKeyboard(Text)
                : nqNumKeyboard.GetIntFromNumericalKeyboard(Text);
            if (entered != null)
                Commit(entered);
        }

        /// <summary>
        /// Enter commits a number typed into a box that is not read-only.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Enter && !ReadOnly && TryParse(Text, out double number))
            {
                e.SuppressKeyPress = true;
                Commit(ValueType == nqValueType.Double ? (object)number : (int)Math.Round(number));
            }
        }

        /// <summary>
        /// Holds the number to the limits, lets ValueChanged accept or correct it and shows the
        /// accepted value.
        /// </summary>
        private void Commit(object entered)
        {
            double number = Convert.ToDouble(entered, CultureInfo.InvariantCulture);
            if (TryParse(MinimumValue, out double minimum) && TryParse(MaximumValue, out double maximum) && maximum > minimum)
                number = Math.Max(minimum, Math.Min(maximum, number));

            object value = ValueType == nqValueType.Double ? (object)number : (int)Math.Round(number);
            object accepted = value;
            ValueChanged?.Invoke(this, value, out accepted);
            if (accepted != null)
                SetText(accepted);
        }

        private string Format(object value)
        {
            if (value == null)
                return string.Empty;
            double number;
            if (value is string text)
            {
                if (!TryParse(text, out number))
                    return text;
            }
            else
            {
                number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            return ValueType == nqValueType.Double
                ? number.ToString(FloatingPointFormat, CultureInfo.CurrentCulture)
                : Math.Round(number).ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Reads a number in the current culture (as the box shows it), else with a decimal point.
        /// </summary>
        private static bool TryParse(string text, out double number)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out number)
                || double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }
    }
}
