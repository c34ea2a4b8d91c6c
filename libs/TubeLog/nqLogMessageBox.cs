using System;
using System.Windows.Forms;
using NLog;

namespace TubeLog
{
    /// <summary>
    /// Message box for errors: what it shows is also written to the log, and it waits until the
    /// user closes it.
    /// </summary>
    public static class nqLogMessageBox
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        public enum nqMessageBoxButtons
        {
            OK,
            /// <summary>
            /// The running operation is given up; the box only tells so.
            /// </summary>
            Abort
        }

        public static DialogResult Show(string text, nqMessageBoxButtons buttons)
        {
            log.Error(text);
            return MessageBox.Show(text, Application.ProductName, MessageBoxButtons.OK,
                buttons == nqMessageBoxButtons.Abort ? MessageBoxIcon.Stop : MessageBoxIcon.Error);
        }

        /// <summary>
        /// Shows the exception with its inner exceptions and call stack under the given title.
        /// </summary>
        public static void ShowException(Exception exception, string title)
        {
            log.Error(exception, title);
            MessageBox.Show(exception.ToString(), title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
