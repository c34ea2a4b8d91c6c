namespace TubeContracts.Configuration
{
    /// <summary>
    /// The roll map settings the counting window switches.
    /// </summary>
    public interface IRollMapSettings
    {
        /// <summary>
        /// Draw the roll map while the web passes (licence DynamicRollMap).
        /// </summary>
        bool UseDynamicRollMap { get; set; }

        /// <summary>
        /// Direction and lane arrangement of the map by name; empty for the default.
        /// </summary>
        string RollmapDirection { get; set; }
        string LaneArrangement { get; set; }

        int FlushIntervalSeconds { get; set; }
        bool HideWebDisplacementIndicator { get; set; }
        bool IconizeOnInspectionOff { get; set; }
        int MinimumUpdateIntervalInMilliseconds { get; set; }
        int MinimumVisualDefectSize { get; set; }

        /// <summary>
        /// True: the lanes are numbered from the other side of the web.
        /// </summary>
        bool MirrorLaneNumbers { get; set; }

        /// <summary>
        /// The size classes of the defects: relative (factors) or absolute (square millimetres).
        /// </summary>
        bool UseRelativeDefectSizeClassification { get; set; }
        int MediumSizeFactor { get; set; }
        int LargeSizeFactor { get; set; }
        int MediumSizeAbsoluteMM2 { get; set; }
        int LargeSizeAbsoluteMM2 { get; set; }
    }
}
