namespace TubeContracts.Configuration.QLink
{
    /// <summary>
    /// What the QLink net counters show, at the press and at the slitter
    /// (SettingsType.QLinkNetCounter).
    /// </summary>
    public interface IQLinkNetCounterSettings
    {
        IPressNetCounterSettings Press { get; }
        ISlitterNetCounterSettings Slitter { get; }
    }

    /// <summary>
    /// The columns the press's net counter shows.
    /// </summary>
    public interface IPressNetCounterSettings
    {
        bool ShowLabels { get; set; }
        bool ShowLengthTotal { get; set; }
        bool ShowLengthNet { get; set; }
        bool ShowRepeats { get; set; }
        bool ShowDefects { get; set; }
        bool ShowDefectRate { get; set; }
    }

    /// <summary>
    /// The slitter's net counter: the columns it shows for the order, the roll and the lanes, and
    /// the limits between good, in between and waste, counted in labels (Absolute) or in percent
    /// (Relative) as CountMode says.
    /// </summary>
    public interface ISlitterNetCounterSettings
    {
        NetCounterMode CountMode { get; set; }
        int GoodLimitAbsolute { get; set; }
        int WasteLimitAbsolute { get; set; }
        double GoodLimitRelative { get; set; }
        double WasteLimitRelative { get; set; }
        bool ShowOrderLabels { get; set; }
        bool ShowOrderLengthTotal { get; set; }
        bool ShowOrderLengthNet { get; set; }
        bool ShowOrderDefectRate { get; set; }
        bool ShowOrderRepeats { get; set; }
        bool ShowRollLabels { get; set; }
        bool ShowRollLengthTotal { get; set; }
        bool ShowRollLengthNet { get; set; }
        bool ShowRollDefectRate { get; set; }
        bool ShowRollDefects { get; set; }
        bool ShowRollRepeats { get; set; }
        bool ShowLanesLabels { get; set; }
        bool ShowLanesLengthTotal { get; set; }
        bool ShowLanesLengthNet { get; set; }
        bool ShowLanesDefectRate { get; set; }
        bool ShowLanesDefects { get; set; }
    }

    /// <summary>
    /// How the slitter's limits count: in labels or in percent of the labels.
    /// </summary>
    public enum NetCounterMode { Absolute, Relative }
}
