using System;
using System.IO;
using System.Reflection;
using AuxiliaryFunctions.IO;

namespace TubeSystem
{
    /// <summary>
    /// Folders of the system, all below BasePath (the configuration below the configpath argument
    /// where it is given). Queue folders of roll tickets are given relative to the folder that
    /// holds them.
    /// </summary>
    public static class nqDirectory
    {
        /// <summary>
        /// Root of all data folders; without a value set, the path argument, else the folder of
        /// the program itself. The same value as AuxiliaryFunctions.IO.Directories.BasePath.
        /// </summary>
        public static string BasePath
        {
            get { return Directories.BasePath; }
            set { Directories.BasePath = value; }
        }

        /// <summary>
        /// Folder of the running TubeSystem assembly (fonts and plug-ins stand beside it).
        /// </summary>
        public static string AssemblyDirectory
        {
            get
            {
                var path = Uri.UnescapeDataString(new UriBuilder(Assembly.GetExecutingAssembly().CodeBase).Path);
                return Path.GetDirectoryName(path);
            }
        }

        /// <summary>
        /// Sub folder of a configuration or job folder that holds the copy of its settings.
        /// </summary>
        public const string BackupSuffix = "Backup";

        /// <summary>
        /// Configuration of the system and of the loaded job (settings, camera settings, white
        /// balance images); the configpath argument names another folder.
        /// </summary>
        public static string pathRenlatixConfig => Directories.PathConfig;
        public static string pathNycamConfig => pathRenlatixConfig;
        public static string pathBackupRenlatixConfig => Path.Combine(pathRenlatixConfig, BackupSuffix);
        public static string pathConfigArchive => Path.Combine(BasePath, "ConfigArchive");

        public const string pathJobs_subdir = "Jobs";
        public static string pathJobs => Directories.PathJobs;
        public static string pathNoJobInJobs => Path.Combine(pathJobs, noJob_subdir);
        public static string pathBackup => Path.Combine(BasePath, "Backup");
        public static string pathReports => Directories.PathReports;
        public static string pathLog => Path.Combine(BasePath, "Log");
        public static string pathDebug => Directories.PathDebug;
        public static string pathSnapshot => Path.Combine(BasePath, "Snapshot");
        public static string pathOutputSim => Directories.PathSimulationOutput;

        /// <summary>
        /// Junction to the order folder of the PDF comparison, in the configuration.
        /// </summary>
        public static string pathRenlatixPdfComparison => Path.Combine(pathRenlatixConfig, "PdfComparison");
        public static string pathNycamPdfComparison => pathRenlatixPdfComparison;

        /// <summary>
        /// Order folder the PDF comparison junction points at when no other is set.
        /// </summary>
        public static string DefaultOrderDirectory => PathOrders;

        public static string PathTemp => Path.Combine(BasePath, "Temp");
        public static string PathOrders => Path.Combine(BasePath, "Orders");
        public static string PathDebugDefectAreas => Path.Combine(BasePath, "Debug", "DefectAreas");

        /// <summary>
        /// Job folder name used when no job is loaded.
        /// </summary>
        public const string noJob_subdir = "NoJob";

        /// <summary>
        /// Folder below PathOrders that holds the roll ticket queues.
        /// </summary>
        public const string TicketSystem = "TicketSystem";

        public static readonly string PathTicketQueueProduction = Path.Combine(TicketSystem, "Production");
        public static readonly string PathTicketQueuePending = Path.Combine(TicketSystem, "Pending");
        public static readonly string PathTicketQueueSealed = Path.Combine(TicketSystem, "Sealed");
        public static readonly string PathTicketQueueSkipped = Path.Combine(TicketSystem, "Skipped");
        public static readonly string PathTicketQueueDeleted = Path.Combine(TicketSystem, "Deleted");
        public static readonly string PathTicketQueueFinished = Path.Combine(TicketSystem, "Finished");
    }
}
