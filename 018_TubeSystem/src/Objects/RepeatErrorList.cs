/*
 * Builds an index from roll positions to the lane errors whose repeats cover them, and answers
 * which of those entries fall inside or outside user waste zones. InitializeErrors rebuilds the
 * index from the defect data, and AddLaneErrors spreads each error over consecutive positions.
 * Errors whose span reaches the roll maximum are also kept in a cache, which
 * FlushWasteLaneErrorCache sends through AddLaneErrors again.
 */
using System.Collections.Generic;
using System.Linq;

using TubeSystem.Workflow.NetCounters;

namespace TubeSystem.Objects
{
    public class RepeatErrorList
    {
        public RepeatErrorList(DefectsData defectData)
        {
            m_defectsData = defectData;
        }

        public void InitializeErrors()
        {
            m_repeats.Clear();

            foreach (var lane in m_defectsData.Defects)
            {
                AddLaneErrors(lane);
            }
        }

        public void AddLaneErrors(IEnumerable<LaneError> errors)
        {
            foreach (var err in errors)
            {
                // Example: an error at 10.0 with a count of 3 is entered at positions 10, 11 and
                // 12; a count of zero or less adds nothing.
                var repeats = err.GetCount(m_defectsData);

                // With Maximum 12 the same error gives 3 + 10 >= 12, so it is cached as well as
                // indexed.
                if (repeats + err.DefectPosition >= m_defectsData.Maximum)
                {
                    m_wasteLaneErrorCache.Add(err);
                }

                for (int i = 0; i < repeats; ++i)
                {
                    var repeatPosition = err.DefectPosition + i;

                    if (m_repeats.ContainsKey(repeatPosition))
                    {
                        m_repeats[repeatPosition].Add(err);
                    }
                    else
                    {
                        m_repeats.Add(repeatPosition, new RepeatError(repeatPosition, err));
                    }
                }
            }
        }

        public void FlushWasteLaneErrorCache()
        {
            var cache = m_wasteLaneErrorCache;

            // The cache is replaced before re-adding, so errors that are cached again during
            // AddLaneErrors go to the new list rather than to the list being enumerated.
            m_wasteLaneErrorCache = new List<LaneError>();

            AddLaneErrors(cache);
        }

        /// <summary>
        /// Important this is not recalculated on every call. Also the repeat list is currently not being updated, once the defects change. 
        /// </summary>
        public IEnumerable<RepeatError> In(IEnumerable<nqUserWasteZone> wasteZones)
        {
            // The sorted set yields each matching position once, in ascending order, even when
            // zones overlap; both zone bounds are inclusive.
            SortedSet<double> positions = new SortedSet<double>();

            foreach(var wasteZone in wasteZones)
            {
                foreach (var staticZone in m_repeats.Keys.Where(p => p >= wasteZone.Start && p <= wasteZone.Stop))
                {
                    positions.Add(staticZone);
                }
            }

            foreach (var position in positions)
            {
                yield return m_repeats[position];
            }
        }

        public IEnumerable<RepeatError> NotIn(IEnumerable<nqUserWasteZone> wasteZones)
        {
            var repeats = new List<RepeatError>(m_repeats.Values);

            foreach (var userWasteZone in wasteZones)
            {
                // Walking backwards keeps RemoveAt from shifting entries that have not been
                // checked yet; both zone bounds are inclusive.
                for (int i = repeats.Count - 1; i >= 0; i--)
                {
                    if (userWasteZone.Start <= repeats[i].DefectPosition && repeats[i].DefectPosition <= userWasteZone.Stop)
                        repeats.RemoveAt(i);
                }
            }

            return repeats;
        }

        private Dictionary<double, RepeatError> m_repeats = new Dictionary<double, RepeatError>();
        private List<LaneError> m_wasteLaneErrorCache = new List<LaneError>();
        private DefectsData m_defectsData;
    }
}
