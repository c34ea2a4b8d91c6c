using System.IO;
using TubeStorage.Binary;

namespace TubeSystem.Objects
{
    /// <summary>
    /// Stored part of the workflow: the user's waste zones and lane states.
    /// </summary>
    public partial class DefectWorkflowData : IBinaryAccess
    {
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
