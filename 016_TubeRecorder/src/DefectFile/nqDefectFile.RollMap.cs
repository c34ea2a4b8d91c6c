using TubeContracts.Enums;
using TubeSystem;
using TubeSystem.Objects;

namespace TubeRecorder.DefectFile
{
    /// <summary>
    /// Fills the roll map data of a finished roll from its defect file.
    /// </summary>
    public partial class nqDefectFile
    {
        /// <summary>
        /// Clears the data and adds a lane defect for every defective lane of every defect entry,
        /// at the entry's repeat, sized by the entry's medium and large lanes, with the entry
        /// number as storage index (the entry the defect's images are read from). Maximum becomes
        /// the last repeat with an entry, Position 0; the presenters are told once at the end.
        /// </summary>
        public void ParseRollMap(DefectsData defectsData)
        {
            defectsData.Clear();
            double lastRepeat = 0;

            Rewind();
            while (ReadHeadersAndNext())
            {
                var entry = CurrentEntry;
                if (entry.CurrentRepeatNumber > lastRepeat)
                {
                    lastRepeat = entry.CurrentRepeatNumber;
                }

                if (entry.IsReference)
                {
                    continue;
                }

                defectsData.Position = entry.CurrentRepeatNumber;
                for (var lane = 0; lane < 32; lane++)
                {
                    var bit = 1u << lane;
                    if ((entry.DefectiveLanes & bit) == 0)
                    {
                        continue;
                    }

                    var size = (entry.LargeDefectiveLanes & bit) != 0 ? LaneDefectSize.Large
                        : (entry.MediumDefectiveLanes & bit) != 0 ? LaneDefectSize.Medium
                        : LaneDefectSize.Small;
                    defectsData.rmwAddLaneDefectOnCurrentPosition(lane + 1, (int) entry.CurrentEntryNumber, WasteState.Manual, size, 0, true);
                }
            }

            defectsData.Maximum = lastRepeat;
            defectsData.Position = 0;
            defectsData.ExternalUpdateAllPresenters(TubeWpfControls.NotifyAction.Reset);
            logger.Info("Roll map of {0} read: {1} repeats", fileName, lastRepeat + 1);
        }
    }
}
