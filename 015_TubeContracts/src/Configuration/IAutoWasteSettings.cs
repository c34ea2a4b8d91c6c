namespace TubeContracts.Configuration
{
    /// <summary>
    /// The automatic waste marking (SettingsType.AutoWaste): when it is active, after how many
    /// defective repeats, and the samples of the web it stores meanwhile.
    /// </summary>
    public interface IAutoWasteSettings
    {
        AutoWasteMode AutoWasteMode { get; set; }

        /// <summary>
        /// True in every mode but Disabled.
        /// </summary>
        bool AutoWasteEnabled { get; }

        /// <summary>
        /// Defective repeats in a row that start the waste.
        /// </summary>
        int ActivationCount { get; set; }

        /// <summary>
        /// Repeats left uninspected after a stop (EnabledOnStopFalseDefect and
        /// EnabledAfterLastCleanStop).
        /// </summary>
        int SkipInspectionCount { get; set; }

        bool StoreSamples { get; set; }

        /// <summary>
        /// Repeats between two stored samples.
        /// </summary>
        int SampleDistance { get; set; }
    }

    /// <summary>
    /// The modes in the order the settings window lists them.
    /// </summary>
    public enum AutoWasteMode
    {
        Disabled,
        Enabled,
        EnabledOnStop,
        EnabledOnStopFalseDefect,
        EnabledAfterLastCleanStop
    }
}
