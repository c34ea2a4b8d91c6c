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
    }
}
