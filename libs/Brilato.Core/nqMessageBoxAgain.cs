/*
 * Builds a small fixed-size dialog in code with a label, an optional check box and an OK button,
 * shows it modally, then reports the check box state through the callback. Bracketing the dialog
 * with Toggle calls in a try/finally keeps the true and false calls paired even when showing
 * fails.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Brilato.Core
{
    /// <summary>
    /// A message with a "Don't show again" box: the caller is told the choice, and while the
    /// message is open it is counted (the toggler is called with true when it opens and false when
    /// it closes, under the lock given).
    /// </summary>
    public static class nqMessageBoxAgain
    {
        public static DialogResult Show(string text)
        {
            // With no callbacks the check box stays hidden and no toggling happens.
            return Show(text, false, null, null, null);
        }

        public static DialogResult Show(string text, bool topMost, Action<bool> dontShowAgain, Action<bool> dialogToggler, object togglerLock)
        {
            Toggle(dialogToggler, togglerLock, true);
            try
            {
                using (var form = new Form
                {
                    Text = Application.ProductName,
                    TopMost = topMost,
                    ShowInTaskbar = false,
                    FormBorderStyle = FormBorderStyle.FixedDialog,
                    StartPosition = FormStartPosition.CenterScreen,
                    MinimizeBox = false,
                    MaximizeBox = false,
                    ClientSize = new Size(420, 150)
                })
                {
                    var label = new Label { Text = text, Location = new Point(12, 12), Size = new Size(396, 70) };
                    // The box is shown only when a callback exists that can receive its state.
                    var again = new CheckBox { Text = "Don't show again", Location = new Point(12, 100), AutoSize = true, Visible = dontShowAgain != null };
                    var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(333, 112) };
                    form.Controls.AddRange(new Control[] { label, again, ok });
                    form.AcceptButton = ok;
                    DialogResult result = form.ShowDialog();
                    // Reported after the dialog closes, whichever way it was closed.
                    dontShowAgain?.Invoke(again.Checked);
                    return result;
                }
            }
            finally
            {
                Toggle(dialogToggler, togglerLock, false);
            }
        }

        private static void Toggle(Action<bool> dialogToggler, object togglerLock, bool open)
        {
            if (dialogToggler == null)
            {
                return;
            }
            // Without a lock object the delegate instance itself is locked on, so calls passing
            // the same delegate still run one at a time.
            lock (togglerLock ?? dialogToggler)
            {
                dialogToggler(open);
            }
        }
    }
}
