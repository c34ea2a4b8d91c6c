using System.Collections.Generic;
using System.Linq;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using TubeContracts.Configuration.QLink;
using TubeContracts.Enums;

namespace TubeSystem.Workflow.NetCounters
{
    /// <summary>
    /// The counters of one roll of an order, as the order's roll list shows them.
    /// </summary>
    public class OrderRollCounter
    {
        public OrderRollCounter(int rollNumber, string rollID, bool countNotInspectedAsDefect)
        {
            RollNumber = rollNumber;
            RollID = rollID ?? string.Empty;
            CountNotInspectedAsDefect = countNotInspectedAsDefect;
        }

        public int RollNumber { get; }
        public string RollID { get; }

        /// <summary>
        /// Repeats and labels not inspected count as defective (not net).
        /// </summary>
        public bool CountNotInspectedAsDefect { get; private set; }

        public long InspectionTotalRepeatCounter { get; private set; }
        public long NettoRepeatCounter { get; private set; }
        public long NettoLabelCounter { get; private set; }

        /// <summary>
        /// The roll and its counts in one line of text: the repeats and the labels as the settings
        /// window's net counter page turns them on (the slitter's roll counter with single lane
        /// processing, else the press's).
        /// </summary>
        public string Description
        {
            get
            {
                var settings = (IQLinkNetCounterSettings)ServiceExtensions.Settings[SettingsType.QLinkNetCounter];
                bool singleLane = (ServiceExtensions.Settings[SettingsType.RollManagement] as IRollManagementSettings)?.SingleLaneProcessing == true;
                var counts = new List<string>();
                if (singleLane ? settings.Slitter.ShowRollRepeats : settings.Press.ShowRepeats)
                    counts.Add(string.Format("{0} / {1} repeats", NettoRepeatCounter, InspectionTotalRepeatCounter));
                if (singleLane ? settings.Slitter.ShowRollLabels : settings.Press.ShowLabels)
                    counts.Add(string.Format("{0} labels", NettoLabelCounter));
                return string.Format("{0} ({1}): {2}", RollID, RollNumber, string.Join(", ", counts));
            }
        }

        /// <summary>
        /// Takes the counts of the roll counter service's current roll: all repeats, the good
        /// ones at the counter filter of the roll counter settings, and the good labels (images)
        /// of the lanes 0 to laneCount - 1. Without the service the counts stay.
        /// </summary>
        public void Update(int laneCount, bool countNotInspectedAsDefect)
        {
            var counter = ServiceExtensions.Services[ServiceType.RollCounterRead] as IRollCounterReadService;
            if (counter == null)
                return;

            var settings = ServiceExtensions.Settings?[SettingsType.RollCounter] as IRollCounterSettings;
            LaneDefectSize filter = settings?.TubeScanCounterFilter ?? default(LaneDefectSize);
            int repeats = counter.GetRepeatCount();

            CountNotInspectedAsDefect = countNotInspectedAsDefect;
            InspectionTotalRepeatCounter = repeats;
            NettoRepeatCounter = counter.GetGoodRepeatCount(countNotInspectedAsDefect, filter, repeats);
            NettoLabelCounter = Enumerable.Range(0, laneCount).Sum(lane => (long)counter.GetGoodImageCountOfLane(lane, countNotInspectedAsDefect, filter, repeats));
        }
    }
}
