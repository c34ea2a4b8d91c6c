using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TubeSystem.Objects;
using TubeSystem.Objects.Orders;
using TubeStorage.Binary;

namespace TubeSystem.Workflow.NetCounters
{
    /// <summary>
    /// Net counters of the web as sent to other stations: which lanes are active, and whether the
    /// workflow holds lane information at all.
    /// </summary>
    public class WebNetCountersSupport : IBinaryAccess
    {
        /// <summary>
        /// The counters the workflow editor last sent to this program; the main window reads them
        /// from here.
        /// </summary>
        public static WebNetCountersSupport CommunicationInstance { get; } = new WebNetCountersSupport();

        public uint ActiveLanesState { get; set; }
        public bool HasLaneInformations { get; set; }

        /// <summary>
        /// The roll the counters are for.
        /// </summary>
        public RollTicket Roll { get; private set; }

        /// <summary>
        /// Defects not accepted that lie in a user waste zone.
        /// </summary>
        public int NotAcceptedTotalDefectsCount { get; private set; }

        /// <summary>
        /// Accepted defects that lie in a user waste zone.
        /// </summary>
        public int AcceptedLabelsCount { get; private set; }

        /// <summary>
        /// Labels (one a lane and repeat) the user waste zones cover.
        /// </summary>
        public int ZonesSpaceInLabels { get; private set; }

        /// <summary>
        /// Labels without a defect that the user waste zones throw away.
        /// </summary>
        public int LostLabelsInUserWasteZones { get; private set; }

        /// <summary>
        /// Labels with an accepted defect outside the waste zones: kept by the user.
        /// </summary>
        public int WonLabelsByAcceptedErrorCount { get; private set; }

        /// <summary>
        /// Labels won less labels lost.
        /// </summary>
        public int TotalDifference => WonLabelsByAcceptedErrorCount - LostLabelsInUserWasteZones;

        /// <summary>
        /// The difference the waste zones alone make, without the single accepted defects.
        /// </summary>
        public int TotalDifferenceExclSingleAccepted => -LostLabelsInUserWasteZones;

        public void SetRollDescription(RollTicket roll)
        {
            Roll = roll;
        }

        /// <summary>
        /// Counts the workflow of the roll over its first activeLanes lanes: which lanes are
        /// enabled, and the labels the user waste zones and accepted defects lose and win.
        /// </summary>
        public void calculateNetCounters(DefectsData data, int activeLanes)
        {
            activeLanes = Math.Max(0, Math.Min(activeLanes, data.Defects.Length));
            uint enabled = 0;
            for (int lane = 0; lane < activeLanes; lane++)
            {
                if (!data.Workflow.UserLaneState[lane].HasFlag(nqLaneState.lsUserDisabled))
                {
                    enabled |= 1u << lane;
                }
            }
            ActiveLanesState = enabled;
            HasLaneInformations = data.Workflow.UserLaneState.Take(activeLanes).Any(s => s.HasFlag(nqLaneState.lsUserDisabled));

            nqUserWasteZone[] zones;
            lock (data.Workflow.userWasteLock)
            {
                zones = data.Workflow.UserWasteZoneCollection.ToArray();
            }
            int notAccepted = 0, accepted = 0, space = 0, defectiveInZones = 0, won = 0;
            for (int lane = 0; lane < activeLanes; lane++)
            {
                nqUserWasteZone[] laneZones = zones.Where(z => z.IsWebZone || (lane >= z.LaneStart && lane <= z.LaneStop)).ToArray();
                space += laneZones.Sum(z => (int)(Math.Floor(z.Stop) - Math.Ceiling(z.Start)) + 1);
                List<LaneError> acceptedList = data.Workflow.AcceptedDefects[lane];
                List<LaneError> defects = data.Defects[lane].Concat(acceptedList).ToList();
                Func<LaneError, bool> inZone = d => laneZones.Any(z => d.DefectPosition >= z.Start && d.DefectPosition <= z.Stop);
                Func<LaneError, bool> isAccepted = d => d.Accepted || acceptedList.Contains(d);
                Func<LaneError, double> label = d => Math.Floor(d.DefectPosition);
                notAccepted += defects.Count(d => inZone(d) && !isAccepted(d));
                accepted += defects.Where(d => inZone(d) && isAccepted(d)).Select(label).Distinct().Count();
                won += defects.Where(d => !inZone(d) && isAccepted(d)).Select(label).Distinct().Count();
                defectiveInZones += defects.Where(inZone).Select(label).Distinct().Count();
            }
            NotAcceptedTotalDefectsCount = notAccepted;
            AcceptedLabelsCount = accepted;
            ZonesSpaceInLabels = space;
            LostLabelsInUserWasteZones = space - defectiveInZones;
            WonLabelsByAcceptedErrorCount = won;
        }

        int IBinaryAccess.BinaryRead(IBinaryTypeIO io, BinaryReader reader, short aObjectVersion)
        {
            ActiveLanesState = reader.ReadUInt32();
            HasLaneInformations = reader.ReadBoolean();
            return 5;
        }

        int IBinaryAccess.BinaryWrite(IBinaryTypeIO io, BinaryWriter writer)
        {
            writer.Write(ActiveLanesState);
            writer.Write(HasLaneInformations);
            return 5;
        }

        short IBinaryBase.Version { get => 0; set { } }
        bool IBinaryBase.IsFixedSize => true;
        int IBinaryBase.StorageSize => 5;
    }

    /// <summary>
    /// Net counters of one lane, registered for binary transfer; it carries no values of its own
    /// yet, the lane counters travel in the roll counter.
    /// </summary>
    public class LaneNetCountersSupport : IBinaryAccess
    {
        int IBinaryAccess.BinaryRead(IBinaryTypeIO io, BinaryReader reader, short aObjectVersion) => 0;

        int IBinaryAccess.BinaryWrite(IBinaryTypeIO io, BinaryWriter writer) => 0;

        short IBinaryBase.Version { get => 0; set { } }
        bool IBinaryBase.IsFixedSize => true;
        int IBinaryBase.StorageSize => 0;
    }
}
