using System.Collections.Generic;
using System.IO;
using System.Linq;
using TubeWpfControls;
using TubeStorage.Binary;

namespace TubeSystem.Objects
{
    /// <summary>
    /// Stored part of the workflow: the user's waste zones and lane states.
    /// </summary>
    public partial class DefectWorkflowData : IBinaryAccess
    {
        /// <summary>
        /// What a toggle does to the selected lanes: enable them, disable them or flip each.
        /// </summary>
        public enum ToggleBool
        {
            On,
            Off,
            Toggle
        }

        /// <summary>
        /// For reading from binary data.
        /// </summary>
        public DefectWorkflowData() : this(null)
        {
        }

        /// <summary>
        /// Mirrors the accepted defects within 0..maximum and, with reverseAll, the user's waste
        /// and ignore zones too.
        /// </summary>
        public void InvertEntries(double maximum, bool reverseAll)
        {
            foreach (var lane in _acceptedDefects)
            {
                lane.InvertEntries(maximum);
            }
            if (reverseAll)
            {
                lock (userWasteLock)
                {
                    UserWasteZoneCollection.ForEach(zone => InvertZone(zone, maximum));
                }
                lock (userIgnoreLock)
                {
                    UserIgnoreZoneCollection.ForEach(zone => InvertZone(zone, maximum));
                }
            }
        }

        /// <summary>
        /// Adds a waste zone over the whole web or over the lanes laneStart to laneStop; a
        /// selected new zone is the only selected one.
        /// </summary>
        public nqUserWasteZone AddUserWasteZone(bool isWebZone, double startPosition, double stopPosition, int laneStart, int laneStop, bool isSelected)
        {
            nqUserWasteZone zone = AddUserWasteZone(startPosition, stopPosition, isSelected);
            lock (userWasteLock)
            {
                zone.IsWebZone = isWebZone;
                zone.LaneStart = laneStart;
                zone.LaneStop = laneStop;
            }
            return zone;
        }

        /// <summary>
        /// The zones a new zone would merge with: those of the same kind (web, or the same lanes)
        /// that overlap or touch it. Null when there are none.
        /// </summary>
        public List<nqWasteStartStop> CheckWasteZoneUnion(bool isWebZone, double startPosition, double stopPosition, int laneStart, int laneStop)
        {
            lock (userWasteLock)
            {
                List<nqWasteStartStop> found = UserWasteZoneCollection
                    .Where(z => z.IsWebZone == isWebZone && (isWebZone || (z.LaneStart == laneStart && z.LaneStop == laneStop)))
                    .Where(z => z.Start <= stopPosition && z.Stop >= startPosition)
                    .Cast<nqWasteStartStop>()
                    .ToList();
                return found.Count > 0 ? found : null;
            }
        }

        /// <summary>
        /// Replaces the zones in unionWasteZones by one zone from startPosition to stopPosition of
        /// the given kind and lanes.
        /// </summary>
        public void ReplaceUserWasteZones(bool isWebZone, double startPosition, double stopPosition, List<nqWasteStartStop> unionWasteZones, int laneStart, int laneStop, bool isSelected)
        {
            lock (userWasteLock)
            {
                UserWasteZoneCollection.RemoveAll(z => unionWasteZones.Contains(z));
            }
            AddUserWasteZone(isWebZone, startPosition, stopPosition, laneStart, laneStop, isSelected);
        }

        /// <summary>
        /// The zone whose edge the user has just dragged on the roll map (its move is confirmed),
        /// or null.
        /// </summary>
        public nqUserWasteZone GetFirstMoveConfirmedUserWasteZone()
        {
            lock (userWasteLock)
            {
                return UserWasteZoneCollection.FirstOrDefault(z => z.IsMoveConfirmed);
            }
        }

        /// <summary>
        /// Enables the selected lanes that are disabled and disables the others that are selected.
        /// </summary>
        public void ToggleSelectedLanes()
        {
            for (int lane = 0; lane < UserLaneState.Length; lane++)
            {
                if (UserLaneState[lane].HasFlag(nqLaneState.lsUserSelected))
                {
                    UserLaneState[lane] ^= nqLaneState.lsUserDisabled;
                }
            }
            Parent.NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
            NotifyAllBookmarksPresentersToUpdate();
        }

        /// <summary>
        /// Accepts the defects in the selected ignore zone, or rejects them again when the zone's
        /// defects are accepted. False when no ignore zone is selected.
        /// </summary>
        public bool ToggleDefectsInIgnoreZone()
        {
            nqUserIgnoreZone zone;
            lock (userIgnoreLock)
            {
                zone = UserIgnoreZoneCollection.FirstOrDefault(z => z.IsSelected);
            }
            if (zone == null)
            {
                return false;
            }
            if (zone.IsMarkedAsAcceptedState)
            {
                RejectDefectsInIgnoreZone(zone);
            }
            else
            {
                AcceptDefectsInIgnoreZone(zone);
            }
            zone.IsMarkedAsAcceptedState = !zone.IsMarkedAsAcceptedState;
            Parent.NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
            return true;
        }

        private static void InvertZone(nqUserZone zone, double maximum)
        {
            var start = zone.Start;
            zone.Start = maximum - zone.Stop;
            zone.Stop = maximum - start;
        }

        int IBinaryAccess.BinaryRead(IBinaryTypeIO io, BinaryReader reader, short aObjectVersion)
        {
            nqListUserWasteZone zones = io.BinaryRead(reader);
            lock (userWasteLock)
            {
                UserWasteZoneCollection.Clear();
                UserWasteZoneCollection.AddRange(zones);
            }
            for (int lane = 0; lane < UserLaneState.Length; lane++)
            {
                UserLaneState[lane] = (nqLaneState)reader.ReadInt32();
            }
            return -1;
        }

        int IBinaryAccess.BinaryWrite(IBinaryTypeIO io, BinaryWriter writer)
        {
            var zones = new nqListUserWasteZone();
            lock (userWasteLock)
            {
                zones.AddRange(UserWasteZoneCollection);
            }
            io.BinaryWrite(writer, zones);
            foreach (var state in UserLaneState)
            {
                writer.Write((int)state);
            }
            return -1;
        }

        short IBinaryBase.Version { get => 0; set { } }

        bool IBinaryBase.IsFixedSize => false;

        int IBinaryBase.StorageSize => -1;
    }
}
