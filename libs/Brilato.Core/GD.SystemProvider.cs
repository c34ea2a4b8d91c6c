using System;

namespace Brilato.Core
{
    /// <summary>
    /// Handler of an event that carries the name of what it is about, e.g. the job saved.
    /// </summary>
    public delegate void NamedSenderHandler(string name);

    public static partial class GD
    {
        /// <summary>
        /// Events about the job that all parts of the program follow.
        /// </summary>
        public static class SystemProvider
        {
            /// <summary>
            /// Raised when a job is saved, with the folder that holds the job's settings and the
            /// job's name. Without a job the folder is the configuration folder and the name
            /// nqDirectory.noJob_subdir.
            /// </summary>
            public static event Action<string, string> SaveJobEvent;

            /// <summary>
            /// Raised when a job is loaded, with the same two arguments as SaveJobEvent.
            /// </summary>
            public static event Action<string, string> LoadJobEvent;

            /// <summary>
            /// Raised after SaveJobEvent with the name of the job that was saved.
            /// </summary>
            public static event NamedSenderHandler JobSaved;

            /// <summary>
            /// Tells every listener that the job in the given folder is being saved.
            /// </summary>
            public static void RaiseSaveJobEvent(string directory, string jobName)
            {
                SaveJobEvent?.Invoke(directory, jobName);
                JobSaved?.Invoke(jobName);
            }

            /// <summary>
            /// Tells every listener that the job in the given folder is being loaded.
            /// </summary>
            public static void RaiseLoadJobEvent(string directory, string jobName)
            {
                LoadJobEvent?.Invoke(directory, jobName);
            }
        }
    }
}
