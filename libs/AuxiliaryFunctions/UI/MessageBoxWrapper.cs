using System;
using System.Windows.Forms;

namespace AuxiliaryFunctions.UI
{
    /// <summary>
    /// Message box of the program, optionally in front of every other window.
    /// </summary>
    public static class MessageBoxWrapper
    {
        public enum MessageBoxButtons
        {
            OK,
            OKCancel,
            YesNo
        }

        public enum MessageBoxIcon
        {
            None,
            Error
        }

        /// <summary>
        /// Shows the message and waits for the user's answer.
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, bool topMost)
        {
            // The names are those of the WinForms values.
            var formsButtons = (System.Windows.Forms.MessageBoxButtons)Enum.Parse(typeof(System.Windows.Forms.MessageBoxButtons), buttons.ToString());
            var formsIcon = (System.Windows.Forms.MessageBoxIcon)Enum.Parse(typeof(System.Windows.Forms.MessageBoxIcon), icon.ToString());
            if (!topMost)
            {
                return MessageBox.Show(text, caption, formsButtons, formsIcon);
            }

            // An invisible top-most owner keeps the box in front of the other windows.
            using (var owner = new Form { TopMost = true, ShowInTaskbar = false, Opacity = 0, FormBorderStyle = FormBorderStyle.None, Size = new System.Drawing.Size(1, 1) })
            {
                owner.Show();
                return MessageBox.Show(owner, text, caption, formsButtons, formsIcon);
            }
        }
    }
}
