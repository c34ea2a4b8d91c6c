/*
 * Stores one defect hit: its position plus indexes into stored defect and event data. It can copy
 * itself from another instance and persist as a fixed-size binary record. Only DefectPosition and
 * DefectStorageIndex are read and written, giving 12 bytes (8 for the double, 4 for the int).
 * EventStorageIndex is copied by AssignFrom but never stored.
 */
using System.IO;
using TubeStorage.Binary;


namespace TubeSystem.Objects
{
    public class nqLaneError : IBinaryAccess, IAssignable
    {
        public double DefectPosition;
        public int DefectStorageIndex;  // reference back to the NGData defectmeasurement this points to!
        public int EventStorageIndex;  // NGData Event as index
        
        public void AssignFrom(IAssignable from)
        {
            // Throws InvalidCastException when from is not an nqLaneError.
            nqLaneError aFrom = (nqLaneError)from;

            DefectPosition = aFrom.DefectPosition;
            DefectStorageIndex = aFrom.DefectStorageIndex;
            EventStorageIndex = aFrom.EventStorageIndex;
        }

        int IBinaryAccess.BinaryRead(IBinaryTypeIO io, BinaryReader reader, short aObjectVersion)
        {
            DefectPosition = reader.ReadDouble();
            DefectStorageIndex = reader.ReadInt32();
            return _storageSize;
        }

        int IBinaryAccess.BinaryWrite(IBinaryTypeIO io, BinaryWriter writer)
        {
            writer.Write(DefectPosition);
            writer.Write(DefectStorageIndex);

            return _storageSize;
        }

        private short _version;

        short IBinaryBase.Version
        {
            get { return _version; }
            // The setter discards its value, so _version keeps its default of 0.
            set {/*nothing*/}
        }

        bool IBinaryBase.IsFixedSize
        {
            get { return true; }
        }

        int IBinaryBase.StorageSize
        {
            get { return _storageSize; }
        }

        private int _storageSize = sizeof(double) + sizeof(int);
    }
}
