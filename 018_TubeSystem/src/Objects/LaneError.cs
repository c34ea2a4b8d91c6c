/*
 * Records one defect at a position in a lane and track, with an accepted flag and a skipped flag,
 * and stores it as a fixed 24-byte binary record. That record holds the position, two storage
 * indexes, the lane and the track. Accepted, Skipped and DefectSize are left out of it. AssignFrom
 * copies DefectSize but neither flag, and Clone adds Accepted on top. Equality looks at the defect
 * position alone, and Intersects asks each user waste zone whether it includes the error.
 */
using System;

using System.IO;
using System.Linq;
using TubeContracts.Enums;
using TubeStorage.Binary;
using TubeResources;

namespace TubeSystem.Objects
{
    public class LaneError : IBinaryAccess, IAssignable, IEquatable<LaneError>
    {

        private bool m_Accepted;
        private short _version = 0;
        /// <summary>
        /// One 8-byte double plus four 4-byte ints make 24 bytes; BinaryRead, BinaryWrite and
        /// StorageSize all report this size.
        /// </summary>
        private const int m_storageSize = 24;

        public bool Accepted
        {
            get { return m_Accepted; }
        }

        public double DefectPosition
        {
            get { return m_DefectPosition; }
        }

        public int DefectStorageIndex
        {
            get { return m_DefectStorageIndex; }
        }

        public LaneDefectSize DefectSize = LaneDefectSize.Invalid;

        public int Lane
        {
            get { return m_Lane; }
            set { m_Lane = value; }
        }

        /// <summary>
        /// Single bit for the lane, for example lane 3 gives 8.
        /// </summary>
        public uint LaneMask
        {
            get { return 1u << m_Lane; }
        }

        public int Track
        {
            get { return m_Track; }
            set { m_Track = value; }
        }

        public bool Skipped
        {
            get;
            private set;
        }

        public int EventStorageIndex
        {
            get { return m_EventStorageIndex; }
        }

        private int m_Lane = -1;
        private int m_Track = -1;
        private double m_DefectPosition = -1;
        private int m_DefectStorageIndex = -1;
        private int m_EventStorageIndex = -1;

        public LaneError()
        {
        }

        public LaneError(int lane, int track)
        {
            m_Lane = lane;
            m_Track = track;
        }

        public LaneError(int lane, int track, double defectPosition) : this(lane, track)
        {
            m_DefectPosition = defectPosition;
        }

        public LaneError(int lane, int track, double defectPosition, int defectStorageIndex, int eventStorageIndex) : this(lane, track, defectPosition)
        {
            m_DefectStorageIndex = defectStorageIndex;
            m_EventStorageIndex = eventStorageIndex;
        }

        /// <summary>
        /// With toggleTo given, Accepted takes that value, otherwise it flips. Skipped changes only
        /// when skipped is true, and then mirrors the new Accepted. For example, Toggle(null, true)
        /// on an unaccepted error sets both to true.
        /// </summary>
        public bool Toggle(bool? toggleTo = null, bool skipped = false)
        {
            if (toggleTo.HasValue)
            {
                m_Accepted = toggleTo.Value;
            }
            else
            {
                m_Accepted = !m_Accepted;
            }
            if (skipped)
            {
                Skipped = m_Accepted;
            }
            return m_Accepted;
        }

        /// <summary>
        /// Mirrors the position inside 0..maximum: maximum 100 and position 30 give 70. Applying it
        /// twice with the same maximum restores the position.
        /// </summary>
        public void Invert(double maximum)
        {
            m_DefectPosition = maximum - m_DefectPosition;
        }

        /// <summary>
        /// Lane, track and the indexes are ignored, so errors on different lanes at the same
        /// position compare equal.
        /// </summary>
        public bool Equals(LaneError other)
        {
            if (other == null) return false;
            return other.DefectPosition == DefectPosition;
        }

        /// <summary>
        /// A null list counts as no intersection. Each zone checks the lane and position range
        /// inclusively.
        /// </summary>
        public bool Intersects(nqListUserWasteZone zonelist)
        {
            if (zonelist == null) return false;
            foreach (var w in zonelist)
            {
                if (w.Includes(this)) return true;
            }
            return false;
        }

        public override string ToString()
        {
            return string.Format("DefectPosition: {0}, Accepted: {1}, DefectStorageIndex: {2}, EventStorageIndex: {3}", DefectPosition, Accepted, DefectStorageIndex, EventStorageIndex);
        }

        /// <summary>
        /// AssignFrom leaves m_Accepted alone, so it is copied here; Skipped is not copied.
        /// </summary>
        public LaneError Clone()
        {
            var result = new LaneError();
            result.AssignFrom(this);
            result.m_Accepted = m_Accepted;
            return result;
        }

        /// <summary>
        /// The cast throws InvalidCastException when the source is not a LaneError. Accepted and
        /// Skipped keep their current values.
        /// </summary>
        public void AssignFrom(IAssignable from)
        {
            var f = (LaneError)from;
            m_DefectPosition = f.DefectPosition;
            m_DefectStorageIndex = f.DefectStorageIndex;
            m_EventStorageIndex = f.EventStorageIndex;
            m_Lane = f.Lane;
            m_Track = f.Track;
            DefectSize = f.DefectSize;
        }

        /// <summary>
        /// Fields are read in the order BinaryWrite writes them. The object version is not
        /// consulted.
        /// </summary>
        int IBinaryAccess.BinaryRead(IBinaryTypeIO io, BinaryReader reader, short aObjectVersion)
        {
            m_DefectPosition = reader.ReadDouble();
            m_DefectStorageIndex = reader.ReadInt32();
            m_EventStorageIndex = reader.ReadInt32();
            m_Lane = reader.ReadInt32();
            m_Track = reader.ReadInt32();
            return m_storageSize;
        }

        int IBinaryAccess.BinaryWrite(IBinaryTypeIO io, BinaryWriter writer)
        {
            writer.Write(DefectPosition);
            writer.Write(DefectStorageIndex);
            writer.Write(EventStorageIndex);
            writer.Write(Lane);
            writer.Write(Track);
            return m_storageSize;
        }

        /// <summary>
        /// The setter discards the value, so the version reported stays 0.
        /// </summary>
        short IBinaryBase.Version { get => _version; set { } }

        bool IBinaryBase.IsFixedSize => true;

        int IBinaryBase.StorageSize => m_storageSize;
    }
}
