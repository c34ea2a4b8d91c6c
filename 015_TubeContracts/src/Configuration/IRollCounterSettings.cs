using TubeContracts.Enums;

namespace TubeContracts.Configuration
{
    /// <summary>
    /// Which results the roll counter counts and shows.
    /// </summary>
    public interface IRollCounterSettings
    {
        bool ShowImages { get; set; }
        bool ShowLength { get; set; }
        bool CountGood { get; set; }
        bool CountNotInspectedAsDefect { get; set; }
        bool CountMeasurmentAsDefect { get; set; }
        LaneDefectSize TubeScanCounterFilter { get; set; }

        /// <summary>
        /// Stop the machine when the repeat count reaches TotalRepeatCountStop.
        /// </summary>
        bool TotalRepeatCountStopEnabled { get; set; }

        /// <summary>
        /// Stop the machine when the good count reaches TotalRepeatCountStop.
        /// </summary>
        bool GoodCountStopEnabled { get; set; }

        /// <summary>
        /// The final count the stops compare with; 0 stops never.
        /// </summary>
        int TotalRepeatCountStop { get; set; }
    }
}
