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
            /// Raised when a job is saved, with the configuration folder and the job's sub folder.
            /// </summary>
            public static event Action<string, string> SaveJobEvent;

            /// <summary>
            /// Tells every listener that the job in the given folders is being saved.
            /// </summary>
            public static void RaiseSaveJobEvent(string configPath, string jobSubDirectory)
            {
                SaveJobEvent?.Invoke(configPath, jobSubDirectory);
            }
        }
    }
}
