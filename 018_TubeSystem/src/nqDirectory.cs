using System;
using System.IO;
using System.Reflection;

namespace TubeSystem
{
    /// <summary>
    /// Folders of the system, all below BasePath. Queue folders of roll tickets are given relative
    /// to the folder that holds them.
    /// </summary>
    public static class nqDirectory
    {
        private static string s_BasePath;

        /// <summary>
        /// Root of all data folders; without a value set, the folder of the program itself.
        /// </summary>
        public static string BasePath
        {
            get { return s_BasePath ?? AssemblyDirectory; }
            set { s_BasePath = value; }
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

        public static string pathRenlatixConfig => Path.Combine(BasePath, "Config");
        public static string pathBackupRenlatixConfig => Path.Combine(BasePath, "ConfigBackup");

        /// <summary>
        /// Configuration of the loaded job: camera settings and white balance images.
        /// </summary>
        public static string pathNycamConfig => Path.Combine(BasePath, "JobConfig");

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

        /// <summary>
        /// Mail queues of order parts, relative to BasePath.
        /// </summary>
        public static readonly string PathMailQueueInput = Path.Combine("MailQueue", "Input");
        public static readonly string PathMailQueueProduction = Path.Combine("MailQueue", "Production");
    }
}
