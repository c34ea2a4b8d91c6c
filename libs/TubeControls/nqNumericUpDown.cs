using System;
using System.Windows.Forms;

namespace TubeControls
{
    /// <summary>
    /// Up-down box for a whole number between Minimum and Maximum. A change by the user (arrows or
    /// typing) is handed to ValueChanged as an int; the handler's accepted value is then shown.
    /// SetValue shows a value from the program without raising ValueChanged.
    /// </summary>
    public class nqNumericUpDown : NumericUpDown
    {
        private bool m_Programmatic;

        /// <summary>
        /// Raised when the user changes the number; see ValueEventHandler.
        /// </summary>
        public new event ValueEventHandler ValueChanged;

        /// <summary>
        /// Shows a value, held to Minimum..Maximum, without raising ValueChanged.
        /// </summary>
        public void SetValue(int value)
        {
            m_Programmatic = true;
            try
            {
                Value = Math.Max(Minimum, Math.Min(Maximum, value));
            }
            finally
            {
                m_Programmatic = false;
            }
        }

        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged(e);
            if (m_Programmatic || ValueChanged == null)
                return;

            object accepted = (int)Value;
            ValueChanged(this, (int)Value, out accepted);
            if (accepted != null)
                SetValue(Convert.ToInt32(accepted));
        }
    }
}
