using System.Windows.Forms;

namespace TubeControls.Utilities
{
    /// <summary>
    /// Shows windows for the main window: a modal one in front of the active window.
    /// </summary>
    public class nqWindowManager
    {
        public static nqWindowManager Instance { get; } = new nqWindowManager();

        private nqWindowManager()
        {
        }

        /// <summary>
        /// Shows the window modally and disposes it once closed.
        /// </summary>
        public DialogResult ShowModal(Form window)
        {
            using (window)
            {
                return window.ShowDialog(Form.ActiveForm);
            }
        }
    }
}
