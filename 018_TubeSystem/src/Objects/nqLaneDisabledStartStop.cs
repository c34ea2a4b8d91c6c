/*
 * Stores a start and stop position pair. As a fixed 16-byte binary record it holds two doubles,
 * Start then Stop, and both are also marked for data contract serialization.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

using TubeStorage.Binary;

namespace TubeSystem.Objects
{
    [Serializable, DataContract]
    public class nqLaneDisabledStartStop : IBinaryAccess
    {
        /// <summary>
        /// Two 8-byte doubles.
        /// </summary>
        private int _storageSize = 16;
        private short _version = 0;
        [DataMember] public double Start, Stop;

        /// <summary>
        /// The cast throws when the source is another type.
        /// </summary>
        public void AssignFrom(IAssignable from)
        {
            var f = (nqLaneDisabledStartStop)from;
            Start = f.Start;
            Stop = f.Stop;
        }

        /// <summary>
        /// The object version is ignored, and the read order matches BinaryWrite.
        /// </summary>
        int IBinaryAccess.BinaryRead(IBinaryTypeIO io, BinaryReader reader, short aObjectVersion)
        {
            Start = reader.ReadDouble();
            Stop = reader.ReadDouble();
            return _storageSize;
        }

        int IBinaryAccess.BinaryWrite(IBinaryTypeIO io, BinaryWriter writer)
        {
            writer.Write(Start);
            writer.Write(Stop);
            return _storageSize;
        }

        /// <summary>
        /// The setter discards the value, so the version stays 0.
        /// </summary>
        short IBinaryBase.Version { get => _version; set { } }

        bool IBinaryBase.IsFixedSize => true;

        int IBinaryBase.StorageSize => _storageSize;
    }
}
