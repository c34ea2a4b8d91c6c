/*
 * Stores an off and on position pair as a fixed 16-byte binary record, two doubles written as Off
 * then On.
 */
using System;
using System.IO;
using System.Linq;

using TubeStorage.Binary;

namespace TubeSystem.Objects
{
    public class nqOffOn : IBinaryAccess
    {
        /// <summary>
        /// Two 8-byte doubles.
        /// </summary>
        private int _storageSize = 16;
        private short _version = 0;

        public double Off, On;

        /// <summary>
        /// The cast throws when the source is another type.
        /// </summary>
        public void AssignFrom(IAssignable from)
        {
            var f = (nqOffOn)from;
            Off = f.Off;
            On = f.On;
        }

        /// <summary>
        /// The object version is ignored, and the read order matches BinaryWrite.
        /// </summary>
        int IBinaryAccess.BinaryRead(IBinaryTypeIO io, BinaryReader reader, short aObjectVersion)
        {
            Off = reader.ReadDouble();
            On = reader.ReadDouble();
            return _storageSize;
        }

        int IBinaryAccess.BinaryWrite(IBinaryTypeIO io, BinaryWriter writer)
        {
            writer.Write(Off);
            writer.Write(On);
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
