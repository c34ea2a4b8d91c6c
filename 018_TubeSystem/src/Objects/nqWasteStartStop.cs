/*
 * A start/stop position range with a cut-out flag. It finds whether the defect next to the range
 * start is accepted and computes the part of the range not covered by waste zones on a lane. The
 * binary record is versioned: version 1 puts a CutOut byte before the two doubles. Reading accepts
 * version 0 data without that byte.
 */
using System;
using System.Linq;
using TubeSystem.Objects;
using TubeStorage.Binary;

namespace TubeSystem.Objects
{
    public class nqWasteStartStop : IBinaryAccess
    {
        public bool CutOut { get; set; }
        public double Start, Stop;

        public virtual void AssignFrom(IAssignable from)
        {
            var f = (nqWasteStartStop)from;
            CutOut = f.CutOut;
            Start = f.Start;
            Stop = f.Stop;
        }

        /// <summary>
        /// Looks for a defect at exactly Start - 1, or at Start + 1 when the list is inverted;
        /// Start 10 checks 9, or 11. No match returns false.
        /// </summary>
        public bool IsAccepted(nqListLaneError defects)
        {
            LaneError match = null;
            if (defects.IsInverted)
            {
                match = defects.FirstOrDefault(x => x.DefectPosition == Start + 1);
            }
            else
            {
                match = defects.FirstOrDefault(x => x.DefectPosition == Start - 1);
            }
            return match != null && match.Accepted;
        }

        /// <summary>
        /// Zones covering the lane trim the range in array order, each using the already trimmed
        /// ends. Take range 5..15: zone 0..8 moves start to 8, and zone 12..20 then moves stop to
        /// 12. A zone containing both ends gives (0, 0) and stops the loop. A zone lying strictly
        /// inside the range changes nothing.
        /// </summary>
        public (double start, double stop) GetExposedRange(nqUserWasteZone[] wastezones, int lane)
        {
            double start = Start, stop = Stop;
            foreach (var w in wastezones)
            {
                if (lane >= w.LaneStart && lane <= w.LaneStop)
                {
                    var startIncluded = start >= w.Start && start <= w.Stop;
                    var stopIncluded = stop >= w.Start && stop <= w.Stop;
                    if (startIncluded && stopIncluded)
                    {
                        start = stop = 0;
                        break;
                    }
                    else if (startIncluded && !stopIncluded)
                    {
                        start = Math.Max(start, w.Stop);
                    }
                    else if (!startIncluded && stopIncluded)
                    {
                        stop = Math.Min(stop, w.Start);
                    }
                }
            }
            return (start, stop);
        }
        /// <summary>
        /// CutOut is present only for object version above 0. The returned size follows this
        /// object's Version, not aObjectVersion.
        /// </summary>
        public virtual int BinaryRead(IBinaryTypeIO io, System.IO.BinaryReader reader, short aObjectVersion)
        {
            if (aObjectVersion > 0)
            {
                CutOut = reader.ReadBoolean();
            }
            Start = reader.ReadDouble();
            Stop = reader.ReadDouble();
            return StorageSize;
        }
        /// <summary>
        /// CutOut is written unconditionally, so the output has the version-1 layout.
        /// </summary>
        public virtual int BinaryWrite(IBinaryTypeIO io, System.IO.BinaryWriter writer)
        {
            writer.Write(CutOut);
            writer.Write(Start);
            writer.Write(Stop);
            return StorageSize;
        }
        public virtual bool IsFixedSize => true;

        /// <summary>
        /// Two 8-byte doubles plus 1 byte for CutOut when Version is 1: 17, otherwise 16.
        /// </summary>
        public virtual int StorageSize => 16 + (Version == 1 ? 1 : 0);

        public virtual short Version { get; set; } = 1;
    }
}
