using System.Runtime.Serialization;

namespace RemotableObjects.WcfService.Interface
{
    /// <summary>
    /// The lists of TubeScan's defect data a client mirrors.
    /// </summary>
    public enum DefectsDataList
    {
        /// <summary>
        /// Defects of a lane (index 0..31).
        /// </summary>
        Defects,
        /// <summary>
        /// Events of a track (index 0..3).
        /// </summary>
        TrackEvents,
        /// <summary>
        /// Waste ranges of a lane.
        /// </summary>
        LaneWaste,
        /// <summary>
        /// Ranges where a lane's inspection was off.
        /// </summary>
        LaneOffOn,
        /// <summary>
        /// Web waste ranges (index 0); the first is the placeholder the list starts with.
        /// </summary>
        WebWaste,
    }

    /// <summary>
    /// The entries of one list from Start on.
    /// </summary>
    [DataContract]
    public class ListRange
    {
        [DataMember] public DefectsDataList List;
        [DataMember] public int Index;
        [DataMember] public int Start;
    }
}
