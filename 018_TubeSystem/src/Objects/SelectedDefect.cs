namespace TubeSystem.Objects
{
    /// <summary>
    /// The defect the user picked on the roll map, or the whole repeat it lies on.
    /// </summary>
    public class SelectedDefect
    {
        public SelectedDefect()
        {
        }

        public SelectedDefect(LaneError laneError, bool entireRepeatSelected)
        {
            LaneError = laneError ?? new LaneError();
            EntireRepeatSelected = entireRepeatSelected;
        }

        public LaneError LaneError { get; set; } = new LaneError();

        /// <summary>
        /// True when the whole repeat is selected, so a toggle applies to every lane.
        /// </summary>
        public bool EntireRepeatSelected { get; set; }

        public double DefectPosition => LaneError.DefectPosition;

        /// <summary>
        /// Lane (from 0) of the defect; -1 for none.
        /// </summary>
        public int Lane => LaneError.Lane;

        public bool Accepted => LaneError.Accepted;

        /// <summary>
        /// Where the defect and its event are stored in the defect file; -1 for none.
        /// </summary>
        public int DefectStorageIndex => LaneError.DefectStorageIndex;

        public int EventStorageIndex => LaneError.EventStorageIndex;
    }
}
