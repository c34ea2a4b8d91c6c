/*
 * Read-only view of a defect store. It exposes per-lane arrays of defects, track events, waste and
 * on/off records, and returns machine counters and four update masks through out parameters.
 * Counters and masks arrive in one call each, so a caller gets them together rather than property
 * by property.
 */
using System.Collections.Generic;
using TubeWpfControls.EventDefinition;

namespace TubeSystem.Objects
{
    public interface nqIDefectsData
    {
        nqListLaneDisabled[] LaneOffOn { get; }
        nqListLaneError[] Defects { get; }
        nqListLaneError[] TrackEvents { get; }
        nqListLaneWaste[] LaneWaste { get; }

        void GetAllMachineCounters(out int aClearCounter, out double aPosition, out int aRepeatCounterTotal, out int aLabelCounterTotal, out int aGoodLabelCounterTotal, out int aDefectiveLabelCounterTotal, out int aGoodRepeatCounterTotal, out int aDefectiveRepeatCounterTotal);
        void GetUpdateMasks(out long aDefectsUpdateMask, out long aTrackEventsUpdateMask, out long aLaneWasteUpdateMask, out long aLaneOffOnUpdateMask);

        List<double> ListDoubles { get; }
        nqListLaneDisabled LaneDisabled { get; }
        int IntValue { get; }

        int LaneDisabled_Count2 { get; }
        int ListDoubles_Count2 { get; }
    }
}
