using System.Threading;
using System.Windows.Forms;
using NLog;

namespace TubeLog
{
    /// <summary>
    /// Tells the user something without stopping the caller: the message is logged and shown in
    /// a message box on a thread of its own, so camera and worker threads go on at once.
    /// </summary>
    public static class nqShowMessage
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        public static void Show(string message)
        {
            Show(message, Application.ProductName);
        }

        public static void Show(string message, string caption)
        {
            log.Warn("Message to the user: {0}", message);
            var thread = new Thread(() => MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information))
            {
                IsBackground = true,
                Name = "nqShowMessage"
            };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }
    }
}
