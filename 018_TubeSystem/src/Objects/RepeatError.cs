/*
 * Groups every lane error that covers one position along the roll, and reports that position as
 * accepted only when all grouped errors are accepted. Errors are kept in a set ordered by defect
 * position and then lane.
 */
using System.Collections.Generic;

namespace TubeSystem.Objects
{
    public class RepeatError
    {
        public readonly double DefectPosition;

        public RepeatError(double defectPosition, LaneError err)
        {
            DefectPosition = defectPosition;
            laneErrors.Add(err);
        }

        public void Add(LaneError error)
        {
            laneErrors.Add(error);
        }

        /// <summary>
        /// The constructor always adds one error, so the empty case, which would return true, does
        /// not arise.
        /// </summary>
        public bool Accepted
        {
            get
            {
                foreach(var err in laneErrors)
                {
                    if(!err.Accepted)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Allow just handling errors that are on different lanes.
        /// </summary>
        class LaneErrorComparer : IComparer<LaneError>
        {
            public int Compare(LaneError x, LaneError y)
            {
                var c = x.DefectPosition.CompareTo(y.DefectPosition);
                // Two errors with equal position and lane compare as equal, so the set keeps only
                // the first of them.
                if(c == 0)
                {
                    return x.Lane.CompareTo(y.Lane);
                }
                return c;
            }
        }
        private SortedSet<LaneError> laneErrors = new SortedSet<LaneError>(new LaneErrorComparer());
    }
}
