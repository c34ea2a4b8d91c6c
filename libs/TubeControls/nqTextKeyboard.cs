using System.Drawing;
using System.Windows.Forms;

namespace TubeControls
{
    /// <summary>
    /// On-screen keyboard for touch screens: a modal window with letters, digits, space,
    /// backspace and clear. GetStringFromTextKeyboard shows it and returns the text typed, or null
    /// when the user cancels.
    /// </summary>
    public class nqTextKeyboard : Form
    {
        private static readonly string[] Rows = { "1234567890", "QWERTYUIOP", "ASDFGHJKL-", "ZXCVBNM_.\u2190" };

        private readonly TextBox m_Display;
        private bool m_Shift;

        /// <param name="text">Text shown at the start; null starts empty.</param>
        public nqTextKeyboard(string text = null)
        {
            Text = "Text";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            TopMost = true;
            ClientSize = new Size(560, 300);

            var font = new Font(FontFamily.GenericSansSerif, 14f);
            m_Display = new TextBox { Dock = DockStyle.Top, Font = font, Text = text ?? string.Empty };

            var keys = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 10, RowCount = Rows.Length + 1, Padding = new Padding(4) };
            for (int column = 0; column < 10; column++)
                keys.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10f));
            for (int row = 0; row <= Rows.Length; row++)
                keys.RowStyles.Add(new RowStyle(SizeType.Percent, 100f / (Rows.Length + 1)));
            for (int row = 0; row < Rows.Length; row++)
            {
                for (int column = 0; column < Rows[row].Length; column++)
                    AddKey(keys, Rows[row][column].ToString(), column, row, 1, font);
            }
            int last = Rows.Length;
            AddKey(keys, "Shift", 0, last, 2, font);
            AddKey(keys, "Space", 2, last, 3, font);
            AddKey(keys, "C", 5, last, 1, font);
            AddKey(keys, "Cancel", 6, last, 2, font);
            AddKey(keys, "OK", 8, last, 2, font);

            Controls.Add(keys);
            Controls.Add(m_Display);
            Shown += (s, e) => { m_Display.Focus(); m_Display.SelectAll(); };
        }

        /// <summary>
        /// Shows the keyboard.
        /// </summary>
        /// <param name="text">Text shown at the start.</param>
        /// <returns>The text typed, or null when cancelled.</returns>
        public static string GetStringFromTextKeyboard(string text = null)
        {
            using (var keyboard = new nqTextKeyboard(text))
            {
                return keyboard.ShowDialog() == DialogResult.OK ? keyboard.m_Display.Text : null;
            }
        }

        private void AddKey(TableLayoutPanel keys, string key, int column, int row, int span, Font font)
        {
            var button = new Button { Text = key, Dock = DockStyle.Fill, Font = key.Length > 1 ? new Font(FontFamily.GenericSansSerif, 10f) : font };
            button.Click += (s, e) => PressKey(key);
            keys.Controls.Add(button, column, row);
            keys.SetColumnSpan(button, span);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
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

        /// <summary>
        /// Letters are lower case unless Shift was pressed just before.
        /// </summary>
        private void PressKey(string key)
        {
            switch (key)
            {
                case "OK":
                    DialogResult = DialogResult.OK;
                    return;
                case "Cancel":
                    DialogResult = DialogResult.Cancel;
                    return;
                case "Shift":
                    m_Shift = !m_Shift;
                    break;
                case "C":
                    m_Display.Text = string.Empty;
                    break;
                case "Space":
                    m_Display.SelectedText = " ";
                    break;
                case "\u2190":
                    if (m_Display.SelectionLength == 0)
                    {
                        if (m_Display.SelectionStart == 0)
                            break;
                        m_Display.SelectionStart--;
                        m_Display.SelectionLength = 1;
                    }
                    m_Display.SelectedText = string.Empty;
                    break;
                default:
                    m_Display.SelectedText = m_Shift ? key : key.ToLowerInvariant();
                    m_Shift = false;
                    break;
            }
            m_Display.Focus();
        }
    }
}
