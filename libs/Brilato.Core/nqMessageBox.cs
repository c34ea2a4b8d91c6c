using System.Windows.Forms;
using AuxiliaryFunctions.UI;

namespace Brilato.Core
{
    /// <summary>
    /// The program's message box: shows a text with the given buttons and waits for the answer,
    /// optionally in front of every other window.
    /// </summary>
    public static class nqMessageBox
    {
        public enum nqMessageBoxButtons
        {
            OK,
            Ok = OK,
            OKCancel,
            YesNo
        }

        /// <summary>
        /// The same buttons under the name the forms use.
        /// </summary>
        public enum nqMessageBoxButton
        {
            OK,
            Ok = OK,
            OKCancel,
            YesNo
        }

        public static DialogResult Show(string text)
        {
            return Show(text, nqMessageBoxButtons.OK);
        }

        public static DialogResult Show(string text, nqMessageBoxButton buttons, bool topMost = false)
        {
            return Show(text, (nqMessageBoxButtons)buttons, topMost);
        }

        public static DialogResult Show(string text, nqMessageBoxButtons buttons, bool topMost = false)
        {
            // Ok is the same value as OK, so the names of the wrapper's buttons match.
            var wrapperButtons = buttons == nqMessageBoxButtons.YesNo ? MessageBoxWrapper.MessageBoxButtons.YesNo
                : buttons == nqMessageBoxButtons.OKCancel ? MessageBoxWrapper.MessageBoxButtons.OKCancel
                : MessageBoxWrapper.MessageBoxButtons.OK;
            return MessageBoxWrapper.Show(text, Application.ProductName, wrapperButtons, MessageBoxWrapper.MessageBoxIcon.None, topMost);
        }
    }
}
