/*
 * Base for user-drawn zones. It adds a web flag and a lane range clamped to 0..31 to the
 * start/stop range. It also holds editing state, excluded from XML: selected sides and corners,
 * drawing Y values and mouse flags. The binary record appends the web flag and both lanes after
 * the base fields. ArrangeStartStop snaps start and stop to whole positions, both on construction
 * and when a move is confirmed.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using TubeStorage.Binary;

namespace TubeSystem.Objects
{
    public class nqUserZone : nqWasteStartStop
    {
        public bool IsWebZone;

        private int m_laneStart;
        private int m_laneStop;

        public int LaneStart
        {
            get { return m_laneStart; }
            // Clamped so -2 becomes 0 and 40 becomes 31, which keeps lane bit shifts inside 32
            // bits.
            set { m_laneStart = ((value < 0) ? 0 : ((value > 31) ? 31 : value)); }
        }

        public int LaneStop
        {
            get { return m_laneStop; }
            set { m_laneStop = ((value < 0) ? 0 : ((value > 31) ? 31 : value)); }
        }

        /// <summary>
        /// Sets bits LaneStart..LaneStop inclusive: lanes 2..4 give 28. LaneStart above LaneStop
        /// gives 0. For lane 31 the int shift yields int.MinValue, which the cast turns into the
        /// top bit.
        /// </summary>
        public uint LaneMask
        {
            get
            {
                uint result = 0;
                for (var lane = LaneStart; lane <= LaneStop; lane++)
                {
                    result |= (uint)(1 << lane);
                }
                return result;
            }
        }

        [XmlIgnore]
        public bool IsSelected;

        [XmlIgnore]
        public bool IsLeftSiteSelected;

        [XmlIgnore]
        public bool IsRightSiteSelected;

        /// <summary>
        /// The "only" variants exclude the perpendicular sides, so a corner selection does not
        /// count as a single side.
        /// </summary>
        [XmlIgnore]
        public bool IsLeftOnlySiteSelected => IsLeftSiteSelected && !IsTopSiteSelected && !IsBottomSiteSelected;

        [XmlIgnore]
        public bool IsRightOnlySiteSelected => IsRightSiteSelected && !IsTopSiteSelected && !IsBottomSiteSelected;

        [XmlIgnore]
        public bool IsTopSiteSelected;

        [XmlIgnore]
        public bool IsBottomSiteSelected;

        [XmlIgnore]
        public bool IsTopOnlySiteSelected => IsTopSiteSelected && !IsLeftSiteSelected && !IsRightSiteSelected;

        [XmlIgnore]
        public bool IsBottomOnlySiteSelected => IsBottomSiteSelected && !IsLeftSiteSelected && !IsRightSiteSelected;

        /// <summary>
        /// Corner states combine one horizontal and one vertical side.
        /// </summary>
        [XmlIgnore]
        public bool IsLeftTopEdgeSelected => IsLeftSiteSelected && IsTopSiteSelected;

        [XmlIgnore]
        public bool IsLeftBottomEdgeSelected => IsLeftSiteSelected && IsBottomSiteSelected;

        [XmlIgnore]
        public bool IsRightTopEdgeSelected => IsRightSiteSelected && IsTopSiteSelected;

        [XmlIgnore]
        public bool IsRightBottomEdgeSelected => IsRightSiteSelected && IsBottomSiteSelected;

        /// <summary>
        /// Reset to 0 by ConfirmMove.
        /// </summary>
        [XmlIgnore]
        public double TopDrawingY;

        [XmlIgnore]
        public double BottomDrawingY;

        [XmlIgnore]
        public bool IsMouseDown;

        [XmlIgnore]
        public bool IsMouseMoved;

        [XmlIgnore]
        public bool IsMoveConfirmed;

        /// <summary>
        /// Adds 8 bytes for the two int lanes and 1 for IsWebZone; with a version-1 base of 17 this
        /// gives 26.
        /// </summary>
        public override int StorageSize => base.StorageSize + 8 + 1;

        /// <summary>
        /// The base reads its fields first, then the web flag and lanes in the order BinaryWrite
        /// uses. Lanes pass through the clamping setters.
        /// </summary>
        public override int BinaryRead(IBinaryTypeIO io, BinaryReader reader, short aObjectVersion)
        {
            base.BinaryRead(io, reader, aObjectVersion);
            IsWebZone = reader.ReadBoolean();
            LaneStart = reader.ReadInt32();
            LaneStop = reader.ReadInt32();
            return StorageSize;
        }

        public override int BinaryWrite(IBinaryTypeIO io, BinaryWriter writer)
        {
            base.BinaryWrite(io, writer);
            writer.Write(IsWebZone);
            writer.Write(LaneStart);
            writer.Write(LaneStop);
            return StorageSize;
        }

        /// <summary>
        /// The cast throws when the source is not an nqUserZone. Selection and mouse state are not
        /// copied.
        /// </summary>
        public override void AssignFrom(IAssignable from)
        {
            base.AssignFrom(from);
            var f = (nqUserZone)from;
            IsWebZone = f.IsWebZone;
            LaneStart = f.LaneStart;
            LaneStop = f.LaneStop;
        }

        public nqUserZone() : base()
        {
        }

        /// <summary>
        /// Normalizes the pair before storing it.
        /// </summary>
        public nqUserZone(double start, double stop) : base()
        {
            ArrangeStartStop(ref start, ref stop);
            Start = start;
            Stop = stop;
        }

        /// <summary>
        /// An ascending pair widens outward: 2.3, 5.6 give 2, 6. Otherwise the pair shrinks inward:
        /// start 5.6, stop 2.3 give 3, 5. A pair less than 1 apart collapses to one position: the
        /// whole-number end if either end is whole, else the rounded midpoint. So equal values 5, 5
        /// stay 5, 5, and 3.7, 3.2 give 3, 3. If shrinking crosses over, the ends are swapped:
        /// start 4, stop 3 give 4, 3, returned as 3, 4.
        /// </summary>
        public static void ArrangeStartStop(ref double aStart, ref double aStop)
        {
            var min = Math.Min(aStart, aStop);
            var max = Math.Max(aStart, aStop);
            if (aStart < aStop)
            {
                aStart = Math.Floor(min);
                aStop = Math.Ceiling(max);
            }
            else
            {
                aStart = Math.Floor(min) + 1;
                aStop = Math.Ceiling(max) - 1;
                if (Math.Abs(min - max) < 1)
                {
                    var stopIsDefect = Math.Floor(max) == max;
                    var startIsDefect = Math.Floor(min) == min;
                    if (stopIsDefect)
                    {
                        aStart = aStop = max;
                    }
                    else if (startIsDefect)
                    {
                        aStop = aStart = min;
                    }
                    else
                    {
                        aStart = aStop = Math.Round((max + min) / 2, MidpointRounding.AwayFromZero);
                    }
                }
                else
                {
                    if (aStart > aStop)
                    {
                        min = Math.Min(aStart, aStop);
                        max = Math.Max(aStart, aStop);
                        aStart = min;
                        aStop = max;
                    }
                }
            }
        }

        /// <summary>
        /// Clears every selection and mouse flag; the drawing Y values are left as they are.
        /// </summary>
        public virtual void Unselect()
        {
            IsSelected = IsLeftSiteSelected = IsRightSiteSelected = IsMouseDown = IsMouseMoved = IsMoveConfirmed = false;
            IsTopSiteSelected = IsBottomSiteSelected = false;
        }

        /// <summary>
        /// Normalizes the range in place and clears side and mouse state. IsSelected stays set, and
        /// IsMoveConfirmed is raised.
        /// </summary>
        public virtual void ConfirmMove()
        {
            ArrangeStartStop(ref Start, ref Stop);
            IsLeftSiteSelected = IsRightSiteSelected = IsMouseDown = IsMouseMoved = false;
            IsTopSiteSelected = IsBottomSiteSelected = false;
            TopDrawingY = BottomDrawingY = 0;
            IsMoveConfirmed = true;
        }
    }
}
