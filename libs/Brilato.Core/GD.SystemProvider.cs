using System;

namespace Brilato.Core
{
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
            /// Tells every listener that the job in the given folder is being saved.
            /// </summary>
            public static void RaiseSaveJobEvent(string directory, string jobName)
            {
                SaveJobEvent?.Invoke(directory, jobName);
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
