using System;
using System.Drawing;
using System.Windows.Forms;

namespace TubeControls
{
    /// <summary>
    /// Keys a caller may ask for beyond the standard layout.
    /// </summary>
    public enum AdditionalKeys
    {
        /// <summary>The standard layout only.</summary>
        None
    }

    /// <summary>
    /// On-screen keyboard for touch screens: a window with letters, digits, space, backspace and
    /// clear. GetStringFromTextKeyboard shows it modally and returns the text typed, or null when
    /// the user cancels. Used as an instance, Text is the text typed (the window title stays
    /// apart), TextChanged follows every key, and OK or Cancel close a keyboard shown non-modally.
    /// </summary>
    public class nqTextKeyboard : Form
    {
        private static readonly string[] Rows = { "1234567890", "QWERTYUIOP", "ASDFGHJKL-", "ZXCVBNM_.\u2190" };

        private readonly TextBox m_Display;
        private readonly bool m_Constructed;
        private bool m_Shift;

        /// <param name="text">Text shown at the start; null starts empty.</param>
        public nqTextKeyboard(string text = null)
        {
            base.Text = "Text";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            TopMost = true;
            ClientSize = new Size(560, 300);

            var font = new Font(FontFamily.GenericSansSerif, 14f);
            m_Display = new TextBox { Dock = DockStyle.Top, Font = font, Text = text ?? string.Empty };
            m_Display.TextChanged += (s, e) => OnTextChanged(e);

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
            AddKey(keys, "Clear", 5, last, 1, font);
            AddKey(keys, "Cancel", 6, last, 2, font);
            AddKey(keys, "OK", 8, last, 2, font);

            Controls.Add(keys);
            Controls.Add(m_Display);
            Shown += (s, e) => { m_Display.Focus(); m_Display.SelectAll(); };
            m_Constructed = true;
        }

        /// <summary>
        /// The text typed (not the window title).
        /// </summary>
        public override string Text
        {
            get { return m_Display == null ? base.Text : m_Display.Text; }
            set
            {
                if (m_Display == null)
                    base.Text = value;
                else
                    m_Display.Text = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Shows the keyboard modally.
        /// </summary>
        /// <param name="text">Text shown at the start.</param>
        /// <param name="title">Window title; null keeps "Text".</param>
        /// <param name="textChanged">Called with the text after every change while the keyboard is open.</param>
        /// <param name="additionalKeys">Keys beyond the standard layout.</param>
        /// <returns>The text typed, or null when cancelled.</returns>
        public static string GetStringFromTextKeyboard(string text = null, string title = null, Action<string> textChanged = null, AdditionalKeys additionalKeys = AdditionalKeys.None)
        {
            using (var keyboard = new nqTextKeyboard(text))
            {
                if (title != null)
                    keyboard.SetTitle(title);
                if (textChanged != null)
                    keyboard.m_Display.TextChanged += (s, e) => textChanged(keyboard.m_Display.Text);
                return WindowHelper.ShowModal(keyboard) == DialogResult.OK ? keyboard.m_Display.Text : null;
            }
        }

        private void SetTitle(string title)
        {
            base.Text = title;
        }

        /// <summary>
        /// A position set before the keyboard is shown is kept instead of centring it.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            if (m_Constructed && !IsHandleCreated)
                StartPosition = FormStartPosition.Manual;
            base.OnLocationChanged(e);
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
                case "Cancel":
                    DialogResult = key == "OK" ? DialogResult.OK : DialogResult.Cancel;
                    if (!Modal)
                        Close();
                    return;
                case "Shift":
                    m_Shift = !m_Shift;
                    break;
                case "Clear":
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
