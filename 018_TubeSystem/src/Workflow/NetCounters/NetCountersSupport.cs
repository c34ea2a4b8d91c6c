using System.IO;
using TubeStorage.Binary;

namespace TubeSystem.Workflow.NetCounters
{
    /// <summary>
    /// Net counters of the web as sent to other stations: which lanes are active, and whether the
    /// workflow holds lane information at all.
    /// </summary>
    public class WebNetCountersSupport : IBinaryAccess
    {
        public uint ActiveLanesState { get; set; }
        public bool HasLaneInformations { get; set; }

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
