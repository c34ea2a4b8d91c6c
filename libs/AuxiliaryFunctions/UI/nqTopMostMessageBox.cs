using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace AuxiliaryFunctions.UI
{
    /// <summary>
    /// A message that stays in front while the caller works on, for example "calibration in
    /// progress". The window runs on a thread of its own; close it through Invoke.
    /// </summary>
    public static class nqTopMostMessageBox
    {
        /// <summary>
        /// Shows text in a top-most window and returns the window once it is on screen.
        /// </summary>
        public static Form ShowAsync(string text, string title)
        {
            Form form = null;
            // Not disposed: the window thread may still signal it when the window closes.
            var shown = new ManualResetEventSlim(false);
            var thread = new Thread(() =>
            {
                form = CreateForm(text, title);
                form.Shown += (s, e) => shown.Set();
                form.FormClosed += (s, e) => shown.Set();
                Application.Run(form);
            })
            {
                IsBackground = true,
                Name = "nqTopMostMessageBox"
            };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            shown.Wait();

            return form;
        }

        private static Form CreateForm(string text, string title)
        {
            var form = new Form
            {
                Text = title,
                TopMost = true,
                ShowInTaskbar = false,
                ControlBox = false,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                StartPosition = FormStartPosition.CenterScreen,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Padding = new Padding(20)
            };
            form.Controls.Add(new Label { Text = text, AutoSize = true, MaximumSize = new Size(480, 0) });
            return form;
        }
    }
}
