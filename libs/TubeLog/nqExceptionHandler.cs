using System;
using NLog;

namespace TubeLog
{
    /// <summary>
    /// Last handling of exceptions that ended a thread of the program: they are logged with the
    /// thread they came from and shown to the user.
    /// </summary>
    public static class nqExceptionHandler
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Handles the exception that ended the thread threadName.
        /// </summary>
        public static void HandleException(string threadName, Exception exception)
        {
            log.Error(exception, "Thread '{0}' ended with an exception.", threadName);
            nqShowMessage.Show($"The thread '{threadName}' stopped because of an error:{Environment.NewLine}{exception.Message}", "Error");
        }

        /// <summary>
        /// Handles the exception that ended the thread threadName with the sequence ID threadID.
        /// </summary>
        public static void HandleExceptionWithID(string threadName, Exception exception, int threadID)
        {
            log.Error(exception, "Thread '{0}' (sequence ID {1}) ended with an exception.", threadName, threadID);
            nqShowMessage.Show($"The thread '{threadName}' (ID {threadID}) stopped because of an error:{Environment.NewLine}{exception.Message}", "Error");
        }
    }
}
