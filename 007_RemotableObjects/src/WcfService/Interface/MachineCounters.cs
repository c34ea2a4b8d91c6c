using System.Runtime.Serialization;
using TubeSystem.Objects.Orders;
using TubeSystem.StateManager.Production;

namespace RemotableObjects.WcfService.Interface
{
    /// <summary>
    /// One reading of TubeScan's machine state, roll counters and defect data positions. The
    /// update masks have one bit per lane (or track) whose list holds entries since the last
    /// clear.
    /// </summary>
    [DataContract]
    public class MachineCounters
    {
        [DataMember] public bool MachineStopped;
        [DataMember] public ProductionStateId ProductionState;
        /// <summary>
        /// Counts the clears of the defect data; a new value means a new roll.
        /// </summary>
        [DataMember] public int ClearCounter;
        [DataMember] public double Position;
        [DataMember] public double Maximum;
        [DataMember] public int RepeatCounterTotal;
        [DataMember] public int LabelCounterTotal;
        [DataMember] public int GoodLabelCounterTotal;
        [DataMember] public int DefectiveLabelCounterTotal;
        [DataMember] public int GoodRepeatCounterTotal;
        [DataMember] public int DefectiveRepeatCounterTotal;
        [DataMember] public long DefectsUpdateMask;
        [DataMember] public long TrackEventsUpdateMask;
        [DataMember] public long LaneWasteUpdateMask;
        [DataMember] public long LaneOffOnUpdateMask;
        /// <summary>
        /// State of the roll ticket TubeScan records.
        /// </summary>
        [DataMember] public RollState RollState;
    }
}
