using System;
using TubeContracts.Inspection;

namespace Brilato.Core.DistanceMonitoring
{
    /// <summary>
    /// The icon registration details of a failed measurement in the defect history: the zone, the
    /// repeat, its result and its partner's. Sorted, the newest repeat comes first, zones of one
    /// repeat by id, and empty entries last.
    /// </summary>
    public class DistanceMonitoringMetaData : IComparable<DistanceMonitoringMetaData>, IComparable
    {
        public int Repeat { get; set; }

        public int ZoneID { get; set; }

        public IIconBasedMeasurementResult Result { get; set; }

        public IIconBasedMeasurementResult PartnerResult { get; set; }

        /// <summary>
        /// True while no defect was stored in the entry.
        /// </summary>
        public bool IsEmpty => Result == null && PartnerResult == null;

        public int CompareTo(DistanceMonitoringMetaData other)
        {
            if (other is null)
            {
                return -1;
            }
            if (IsEmpty != other.IsEmpty)
            {
                return IsEmpty ? 1 : -1;
            }
            int byRepeat = other.Repeat.CompareTo(Repeat);
            return byRepeat != 0 ? byRepeat : ZoneID.CompareTo(other.ZoneID);
        }

        public int CompareTo(object obj)
        {
            return CompareTo(obj as DistanceMonitoringMetaData);
        }

        /// <summary>
        /// Example: "Repeat 120, zone 03: ↕ quality 0.93 (ok), ...; partner: ...".
        /// </summary>
        public override string ToString()
        {
            if (IsEmpty)
            {
                return string.Empty;
            }
            string text = string.Format("Repeat {0}, zone {1:D2}: {2}", Repeat, ZoneID, Result);
            return PartnerResult != null && PartnerResult.InUse ? text + "; partner: " + PartnerResult : text;
        }
    }
}
