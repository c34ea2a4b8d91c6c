/*
 * Builds a fixed 4 × 4 keypad form with a text box on top. Each button press, and Enter or Escape
 * from a physical keyboard, becomes one PressKey call. PressKey edits the text box at its caret,
 * or closes the form with OK or Cancel. OK is refused while the text does not parse in the form's
 * mode. The static entry points create the form, show it modally, parse the final text again and
 * dispose the form.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Media;
using System.Windows.Forms;

namespace TubeControls
{
    /// <summary>
    /// On-screen keypad for touch screens: a modal window with digits, sign, decimal point,
    /// backspace and clear. The static Get...FromNumericalKeyboard methods show it (through
    /// WindowHelper.ShowModal, so a host or test can answer instead) and return the number
    /// entered, or null when the user cancels.
    /// </summary>
    public class nqNumKeyboard : Form
    {
        private readonly TextBox m_Display;
        /// <summary>
        /// Chooses the parser used by the OK check, and whether the decimal point key is enabled.
        /// </summary>
        private readonly bool m_FloatingPoint;

        /// <param name="text">Text shown at the start; null starts empty.</param>
        /// <param name="floatingPoint">True to allow a decimal point.</param>
        public nqNumKeyboard(string text, bool floatingPoint)
        {
            m_FloatingPoint = floatingPoint;

            Text = floatingPoint ? "Number" : "Whole number";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            TopMost = true;
            KeyPreview = true;
            ClientSize = new Size(288, 360);

            var font = new Font(FontFamily.GenericSansSerif, 16f);

            m_Display = new TextBox
            {
                Dock = DockStyle.Top,
                Font = font,
                TextAlign = HorizontalAlignment.Right,
                Text = text ?? string.Empty
            };

            var keys = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 4,
                RowCount = 4,
                Padding = new Padding(4)
            };
            for (int i = 0; i < 4; i++)
            {
                keys.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25f));
                keys.RowStyles.Add(new RowStyle(SizeType.Percent, 25f));
            }

            string[,] layout =
            {
                { "7", "8", "9", "\u2190" },
                { "4", "5", "6", "C" },
                { "1", "2", "3", "\u00B1" },
                { "0", ".", "Cancel", "OK" }
            };
            for (int row = 0; row < 4; row++)
            {
                for (int column = 0; column < 4; column++)
                {
                    string key = layout[row, column];
                    // Labels longer than one character (Cancel and OK) get the smaller font. The
                    // decimal point key is disabled in whole-number mode.
                    var button = new Button
                    {
                        Text = key,
                        Dock = DockStyle.Fill,
                        Font = key.Length > 1 ? new Font(FontFamily.GenericSansSerif, 11f) : font,
                        Enabled = key != "." || floatingPoint
                    };
                    // key is declared inside the loop body, so each handler captures its own
                    // label.
                    button.Click += (s, e) => PressKey(key);
                    keys.Controls.Add(button, column, row);
                }
            }

            // The filled grid is added before the top-docked box. Docking lays out later-added
            // controls first, so the box takes the top strip and the grid only the rest.
            Controls.Add(keys);
            Controls.Add(m_Display);

            Shown += (s, e) =>
            {
                // Selecting the start text lets the first key press replace it instead of
                // appending to it.
                m_Display.Focus();
                m_Display.SelectAll();
            };
        }

        /// <summary>
        /// Shows the keypad for a whole number.
        /// </summary>
        /// <param name="text">Text shown at the start.</param>
        /// <returns>The number entered, or null when cancelled.</returns>
        public static int? GetIntFromNumericalKeyboard(string text = null)
        {
            using (var keyboard = new nqNumKeyboard(text, false))
            {
                // The text is read before the using block disposes the form, and parsing it again
                // yields the value.
                if (WindowHelper.ShowModal(keyboard) == DialogResult.OK && TryParseInt(keyboard.m_Display.Text, out int value))
                    return value;
                return null;
            }
        }

        /// <summary>
        /// Shows the keypad for a number with decimals; a comma is read as decimal point.
        /// </summary>
        /// <param name="text">Text shown at the start.</param>
        /// <returns>The number entered, or null when cancelled.</returns>
        public static double? GetDoubleFromNumericalKeyboard(string text = null)
        {
            using (var keyboard = new nqNumKeyboard(text, true))
            {
                if (WindowHelper.ShowModal(keyboard) == DialogResult.OK && TryParseDouble(keyboard.m_Display.Text, out double value))
                    return value;
                return null;
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Enter and Escape are taken before the text box sees them and go the same way as the
            // OK and Cancel buttons, so Enter with invalid text beeps instead of closing.
            switch (keyData)
            {
                case Keys.Enter:
                    PressKey("OK");
                    return true;
                case Keys.Escape:
                    PressKey("Cancel");
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void PressKey(string key)
        {
            switch (key)
            {
                case "OK":
                    // The keypad stays open until its text is a number of the asked kind.
                    if (IsValid(m_Display.Text))
                    {
                        // Setting DialogResult on a modal form closes it.
                        DialogResult = DialogResult.OK;
                    }
                    else
                    {
                        SystemSounds.Beep.Play();
                    }
                    // OK and Cancel return here. Editing keys fall through to refocus the box and
                    // move the caret to the end, so the next key appends.
                    return;
                case "Cancel":
                    DialogResult = DialogResult.Cancel;
                    return;
                case "C":
                    m_Display.Text = string.Empty;
                    break;
                case "\u2190":
                    RemoveBeforeCaret();
                    break;
                case "\u00B1":
                    // Toggles a leading minus, so "12" becomes "-12" and back. On empty text it
                    // leaves "-", which OK then rejects.
                    m_Display.Text = m_Display.Text.StartsWith("-", StringComparison.Ordinal)
                        ? m_Display.Text.Substring(1)
                        : "-" + m_Display.Text;
                    break;
                case ".":
                    // Skipped when the text already holds a point or a comma, as in "3,5", since
                    // parsing treats both as the decimal point.
                    if (m_Display.Text.IndexOfAny(new[] { '.', ',' }) < 0)
                        InsertAtCaret(".");
                    break;
                default:
                    InsertAtCaret(key);
                    break;
            }
            m_Display.Focus();
            m_Display.SelectionStart = m_Display.Text.Length;
        }

        private void InsertAtCaret(string key)
        {
            // Replaces any selection, or inserts at the caret when nothing is selected.
            m_Display.SelectedText = key;
        }

        private void RemoveBeforeCaret()
        {
            // A selection is removed as a whole. Otherwise the character before the caret is
            // removed, and at the start nothing happens.
            if (m_Display.SelectionLength > 0)
            {
                m_Display.SelectedText = string.Empty;
            }
            else if (m_Display.SelectionStart > 0)
            {
                int start = m_Display.SelectionStart - 1;
                m_Display.Text = m_Display.Text.Remove(start, 1);
                // Setting Text moves the caret, so it is put back: "123" with the caret at 3
                // becomes "12" with the caret at 2.
                m_Display.SelectionStart = start;
            }
        }

        private bool IsValid(string text)
        {
            return m_FloatingPoint ? TryParseDouble(text, out _) : TryParseInt(text, out _);
        }

        private static bool TryParseInt(string text, out int value)
        {
            // Apart from digits, only a leading sign is allowed, after trimming both ends. "+5"
            // and " -7 " parse; "1.0" and "1 000" do not. Null text fails without throwing.
            return int.TryParse(text?.Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value);
        }

        private static bool TryParseDouble(string text, out double value)
        {
            // The Float style accepts a sign, a decimal point and an exponent, but no group
            // separators. So "1,5" reads as 1.5 and "2e3" as 2000.
            return double.TryParse(text?.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }
    }
}
