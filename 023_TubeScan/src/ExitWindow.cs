using System;
using System.Drawing;
using System.Windows.Forms;

namespace TubeScan
{
    /// <summary>
    /// Asks whether to end the program. Exit raises CloseProgram; Cancel only hides the window,
    /// so it can be shown again.
    /// </summary>
    public class ExitWindow : Form
    {
        public event Action CloseProgram;

        public ExitWindow()
        {
            Text = "Exit";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(300, 100);
            ControlBox = false;
            var label = new Label { Text = "End TubeScan?", Location = new Point(12, 12), AutoSize = true };
            var exit = new Button { Text = "Exit", Location = new Point(12, 50), Size = new Size(130, 36) };
            var cancel = new Button { Text = "Cancel", Location = new Point(158, 50), Size = new Size(130, 36) };
            exit.Click += (s, e) => { Hide(); CloseProgram?.Invoke(); };
            cancel.Click += (s, e) => Hide();
            Controls.AddRange(new Control[] { label, exit, cancel });
        }
    }
}
