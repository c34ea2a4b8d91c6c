using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AuxiliaryFunctions.CommandLineParser;

namespace AuxiliaryFunctions.IO
{
    /// <summary>
    /// The data folders of the program below BasePath (TubeSystem.nqDirectory names the same
    /// folders): the path argument's folder, else the program's own; the configpath argument
    /// names another configuration folder.
    /// </summary>
    public static class Directories
    {
        private static string s_BasePath;

        /// <summary>
        /// Root of all data folders; without a value set, the path argument, else the folder of
        /// the program itself.
        /// </summary>
        public static string BasePath
        {
            get { return s_BasePath ?? ArgumentValue("path") ?? AssemblyDirectory; }
            set { s_BasePath = value; }
        }

        /// <summary>
        /// Folder of the running assembly (the program's folder).
        /// </summary>
        public static string AssemblyDirectory
        {
            get
            {
                var path = Uri.UnescapeDataString(new UriBuilder(Assembly.GetExecutingAssembly().CodeBase).Path);
                return Path.GetDirectoryName(path);
            }
        }

        public static string PathConfig => ArgumentValue("configpath") ?? Path.Combine(BasePath, "Config");

        public static string PathJobs => Path.Combine(BasePath, "Jobs");

        public static string PathReports => Path.Combine(BasePath, "Reports");

        public static string PathDebug => Path.Combine(BasePath, "Debug");

        public static string PathSimulationOutput => Path.Combine(BasePath, "Simulation");

        /// <summary>
        /// The folders of the saved jobs; none while the jobs folder is missing.
        /// </summary>
        public static IEnumerable<string> JobDirectories =>
            Directory.Exists(PathJobs) ? Directory.GetDirectories(PathJobs).Where(d => Path.GetFileName(d) != "NoJob") : Enumerable.Empty<string>();

        /// <summary>
        /// Makes a new folder below parent named prefix plus the current time in format (e.g.
        /// "2024-03-01_12-00-00-000"); a name taken already gets "_2", "_3"... Null when the
        /// folder can't be made.
        /// </summary>
        public static string CreateDateTimeSubDir(string parent, string prefix, string format)
        {
            try
            {
                string name = (prefix ?? string.Empty) + DateTime.Now.ToString(format);
                string path = Path.Combine(parent, name);
                for (int i = 2; Directory.Exists(path); i++)
                {
                    path = Path.Combine(parent, name + "_" + i);
                }
                Directory.CreateDirectory(path);
                return path;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                return null;
            }
        }

        private static string ArgumentValue(string name)
        {
            IArgument argument = Arguments.Instance[name];
            return argument.IsSet && argument.Values.Count > 0 ? argument.Values[0] : null;
        }
    }
}
