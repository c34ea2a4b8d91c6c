/*
 * A waste zone covering either a lane range or the whole web over a repeat range. It reports
 * whether all its lanes are user-disabled, and whether a lane error lies inside it.
 */
using System.Linq;
using System.Xml.Serialization;
using TubeStorage.Binary;

namespace TubeSystem.Objects
{
    public class nqUserWasteZone : nqUserZone
    {
        public nqUserWasteZone() : base()
        {
        }

        /// <summary>
        /// Lanes are clamped to 0..31 by the base setters, and the positions are normalized by the
        /// base constructor.
        /// </summary>
        public nqUserWasteZone(double startPosition, double stopPosition, int startLane, int stopLane) : base(startPosition, stopPosition)
        {
            LaneStart = startLane;
            LaneStop = stopLane;
        }

        /// <summary>
        /// Only the flag is set; LaneStart and LaneStop stay 0 here.
        /// </summary>
        public nqUserWasteZone(double startPosition, double stopPosition) : base(startPosition, stopPosition)
        {
            IsWebZone = true;
        }

        public override string ToString()
        {
            return $"CutOut: {CutOut}, IsWebZone: {IsWebZone}, Start lane: {LaneStart}, Stop lane: {LaneStop}, Start repeat: {Start}, Stop repeat: {Stop}.";
        }

        /// <summary>
        /// True only when every lane from LaneStart to LaneStop has lsUserDisabled. For lanes 2..4
        /// with lane 3 enabled the result is false. laneStates needs at least LaneStop + 1 entries.
        /// </summary>
        public bool Ignore(nqLaneState[] laneStates)
        {
            var result = true;
            for (var lane = LaneStart; lane <= LaneStop; lane++)
            {
                if (!laneStates[lane].HasFlag(nqLaneState.lsUserDisabled))
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Both ranges are inclusive. With Start 10, Stop 12 and lanes 2..4, an error on lane 4 at
        /// position 12 is inside.
        /// </summary>
        public bool Includes(LaneError error)
        {
            return (error.Lane >= LaneStart) && (error.Lane <= LaneStop) && (error.DefectPosition >= Start) && (error.DefectPosition <= Stop);
        }

        public override void AssignFrom(IAssignable from)
        {
            base.AssignFrom(from);
            // Uses a type test, so a plain nqUserZone source copies only the base fields, CutOut
            // among them.
            if (from is nqUserWasteZone f)
            {
                LaneStart = f.LaneStart;
                LaneStop = f.LaneStop;
                CutOut = f.CutOut;
            }
        }
    }
}
