/*
 * A user-drawn ignore zone over a lane range and a repeat range. It has an accepted marker
 * excluded from XML, and its lane values are clamped by the base setters.
 */
using System.Xml.Serialization;

namespace TubeSystem.Objects
{
    public class nqUserIgnoreZone : nqUserZone
    {
        [XmlIgnore]
        public bool IsMarkedAsAcceptedState;

        /// <summary>
        /// Parameterless construction is limited to this class and subclasses.
        /// </summary>
        protected nqUserIgnoreZone()
        {
        }

        public nqUserIgnoreZone(double startPosition, double stopPosition, int startLane, int stopLane) : base(startPosition, stopPosition)
        {
            LaneStart = startLane;
            LaneStop = stopLane;
        }

        public override string ToString()
        {
            var result = this;
            return $"Start lane: {result.LaneStart}, Stop lane: {result.LaneStop}, Start repeat: {result.Start}, Stop repeat: {result.Stop} .";
        }

        /// <summary>
        /// base.AssignFrom already copies the lanes; the cast here throws when the source is not an
        /// nqUserIgnoreZone. IsMarkedAsAcceptedState is not copied.
        /// </summary>
        public override void AssignFrom(TubeStorage.Binary.IAssignable from)
        {
            base.AssignFrom(from);
            var f = (nqUserIgnoreZone)from;
            LaneStart = f.LaneStart;
            LaneStop = f.LaneStop;
        }
    }
}
