/*
 * Builds the list of rollmap tracks once, as a singleton. The constructor adds a measurement track
 * named "M" when the license enables distance monitoring and gives it the next track id, so track
 * ids index TrackNames.
 */
using AuxiliaryFunctions.Extensions;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using System.Collections.Generic;
using static JalbeNix.ServiceRegistry.ServiceExtensions;

namespace TubeScan
{
    public class RollmapTrackBuilder
    {
        private static RollmapTrackBuilder instance;

        private RollmapTrackBuilder()
        {
            // -1 means there is no measurement track. With distance monitoring licensed, the id is
            // 0, NumberOfTracks becomes 1 and TrackNames is ["M"]. Otherwise there are no tracks
            // and the array is empty.
            MeasurementTrackId = -1;
            List<string> result = new List<string>();
            if ((Services[ServiceType.License] as ILicenseService).IsDistanceMonitoringEnabled())
            {
                MeasurementTrackId = NumberOfTracks++;
                result.Add("M");
            }
            TrackNames = result.ToArray();
        }

        public static RollmapTrackBuilder Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RollmapTrackBuilder();
                }
                return instance;
            }
        }
        public int NumberOfTracks { get; private set; }
        public string[] TrackNames { get; private set; }
        public int MeasurementTrackId { get; private set; }
    }
}
