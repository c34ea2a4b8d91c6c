using System;
using System.IO;
using Brilato.Core.Inspection;
using JalbeNix.ServiceRegistry;
using TubeSystem;

namespace Brilato.Core
{
    public static partial class GD
    {
        /// <summary>
        /// Folder of the loaded job; the configuration folder while none is loaded.
        /// </summary>
        private static string CurrentJobDirectory => string.IsNullOrWhiteSpace(Production.CurrentlyLoadedJobName)
            ? nqDirectory.pathNycamConfig : Path.Combine(nqDirectory.pathJobs, Production.CurrentlyLoadedJobName);

        /// <summary>
        /// Saves the settings of the loaded job (or of the configuration) into its folder: GD's
        /// own files and, through the job save event, the registered settings; with
        /// <paramref name="withBackup"/> GD's files also into the folder's backup sub folder.
        /// </summary>
        public static void SaveSettings(bool withBackup)
        {
            string directory = CurrentJobDirectory;
            string jobName = Production.CurrentlyLoadedJobNameOrNoName;
            SaveAllSettings(directory, jobName);
            if (withBackup)
            {
                SaveAllSettings(Path.Combine(directory, nqDirectory.BackupSuffix), jobName);
            }
            SystemProvider.RaiseSaveJobEvent(directory, jobName);
        }

        /// <summary>
        /// Writes the zone map into the folder of the loaded job.
        /// </summary>
        public static void SaveZonePixelMap()
        {
            (ServiceExtensions.Services[ServiceType.ZoneMapService] as ZoneMapService)?.Save(CurrentJobDirectory, Production.CurrentlyLoadedJobNameOrNoName);
        }

        /// <summary>
        /// Sends the camera thread's illumination settings to the FPGA again.
        /// </summary>
        public static void InitializeIlluminationOnFpga()
        {
            Vision.InitializeIlluminationOnFpga();
        }

        /// <summary>
        /// Camera lines from the queued line of a final stop (the whole repeats, at the dynamic
        /// repeat height, between camera and target) to the target: the rest of the camera to
        /// target distance. The machine is told to stop its deceleration distance earlier, so
        /// that it stands there.
        /// </summary>
        public static long DynFinalStopDistance_Lines
        {
            get
            {
                long cameraToTarget = Settings.CurrentCameraToTarget_lines;
                long repeat = (long)Math.Round(Production.DynRepeatHeight.AverageValue);
                if (repeat <= 0)
                {
                    return cameraToTarget;
                }
                // As the final stop is queued: an exact multiple keeps its repeats, else one less.
                long repeats = cameraToTarget / repeat;
                if (repeats * repeat < cameraToTarget)
                {
                    --repeats;
                }
                return cameraToTarget - repeats * repeat;
            }
        }

        public static long DynStopDistance_Lines => Math.Max(0L, DynFinalStopDistance_Lines - Settings.DecelerationDistance_lines);
    }
}
