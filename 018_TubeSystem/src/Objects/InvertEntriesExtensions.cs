using System.Collections.Generic;
using System.Linq;

namespace TubeSystem.Objects
{
    /// <summary>
    /// Mirroring of position ranges within 0..maximum, for rolls read from their end. Each range
    /// keeps start &lt;= stop and the lists stay in position order.
    /// </summary>
    public static class InvertEntriesExtensions
    {
        public static void InvertEntries(this List<nqWasteStartStop> list, double maximum)
        {
            foreach (var range in list)
            {
                var start = range.Start;
                range.Start = maximum - range.Stop;
                range.Stop = maximum - start;
            }
            list.Reverse();
        }

        public static void InvertEntries(this List<nqLaneDisabledStartStop> list, double maximum)
        {
            foreach (var range in list)
            {
                var start = range.Start;
                range.Start = maximum - range.Stop;
                range.Stop = maximum - start;
            }
            list.Reverse();
        }

        public static void InvertEntries(this List<nqOffOn> list, double maximum)
        {
            foreach (var range in list)
            {
                var off = range.Off;
                range.Off = maximum - range.On;
                range.On = maximum - off;
            }
            list.Reverse();
        }

        /// <summary>
        /// Number of repeats the error stands for: the length of the lane waste that starts at it,
        /// else 1. Open waste counts up to the end of the roll.
        /// </summary>
        public static int GetCount(this LaneError error, DefectsData defectsData)
        {
            if (error.Lane < 0 || error.Lane >= defectsData.LaneWaste.Length)
            {
                return 1;
            }
            var waste = defectsData.LaneWaste[error.Lane].FirstOrDefault(w => w.Start == error.DefectPosition);
            if (waste == null)
            {
                return 1;
            }
            var stop = waste.Stop > defectsData.Maximum ? defectsData.Maximum : waste.Stop;
            return System.Math.Max(1, (int)(stop - waste.Start) + 1);
        }
    }
}
