/*
 * Checks how the defect data of a roll records defects, lane waste, web waste and lane on/off
 * states per repeat, and how it saves them beside a roll and reads them back. Most tests build one
 * recorded roll with Record, which steps the live position forward one repeat at a time and adds
 * entries at the current position, then compare the lists and masks against the repeats they were
 * added at. Save and load tests write into roll folders under the temporary base path the
 * constructor sets, and the inverted test loads the same file the way the rewinder does.
 */
using System;
using System.IO;
using System.Linq;
using TubeContracts.Enums;
using TubeScan.Tests.Helpers;
using TubeSystem;
using TubeSystem.Objects;
using TubeSystem.Objects.Orders;
using Xunit;

namespace TubeScan.Tests.TubeSystem
{
    /// <summary>
    /// nqDirectory.BasePath is static, so every test class that sets it shares this collection and
    /// xUnit runs them one after another rather than in parallel.
    /// </summary>
    [Collection("nqDirectory")]
    public class DefectsDataTests : IDisposable
    {
        private readonly TempFolder m_Folder = new TempFolder();

        public DefectsDataTests()
        {
            // Each instance points the order paths at its own empty temporary folder, so the rolls
            // created below land there.
            nqDirectory.BasePath = m_Folder.Path;
        }

        public void Dispose() => m_Folder.Dispose();

        /// <summary>
        /// Ten repeats of a roll: defects on lanes 1 and 2 at repeat 3, lane 2 in waste from repeat 5
        /// to 6, inspection of lane 1 off from repeat 4 to 6.
        /// </summary>
        private static DefectsData Record()
        {
            var data = new DefectsData();
            for (int repeat = 1; repeat <= 10; repeat++)
            {
                // The position starts at 0 and is raised before the entries are added, so each
                // entry sits at the repeat of this pass: the two defects at 3, the lane 2 waste
                // start at 5.
                data.LivePositionIncrementToMaximum();
                switch (repeat)
                {
                    case 3:
                        // Lane numbers are 1-based here but index the per-lane lists from 0, so
                        // this defect appears in Defects[0]; the 17 comes back as its defect
                        // storage index and the trailing 2 as its event storage index.
                        data.rmwAddLaneDefectOnCurrentPosition(1, 17, WasteState.Manual, LaneDefectSize.Large, 2);
                        data.rmwAddLaneDefectOnCurrentPosition(2, 18, WasteState.Manual, LaneDefectSize.Small);
                        break;
                    case 4:
                        data.rmwAddLaneInspectionDisabledBookmarkOnCurrentPosition(1);
                        break;
                    case 5:
                        data.rmwAddLaneDefectOnCurrentPosition(2, 19, WasteState.Start | WasteState.WasteEnabled, LaneDefectSize.Small);
                        break;
                    case 7:
                        // A stop at repeat 7 closes the lane 2 waste at 6, and the enable at 7
                        // closes lane 1's off range at 6, as the assertions below show.
                        data.rmwAddLaneDefectOnCurrentPosition(2, 20, WasteState.Stop, LaneDefectSize.Small);
                        data.rmwAddLaneInspectionEnabledBookmarkOnCurrentPosition(1);
                        break;
                }
            }
            return data;
        }

        [Fact]
        public void DefectsLaneWasteAndLaneStatesAreRecordedPerLane()
        {
            var data = Record();

            Assert.Equal(10, data.Maximum);
            var defect = data.Defects[0].Single();
            Assert.Equal(3, defect.DefectPosition);
            Assert.Equal(LaneDefectSize.Large, defect.DefectSize);
            Assert.Equal(17, defect.DefectStorageIndex);
            Assert.Equal(2, defect.EventStorageIndex);
            Assert.Single(data.Defects[1]);
            var waste = data.LaneWaste[1].Single();
            Assert.Equal(5, waste.Start);
            Assert.Equal(6, waste.Stop);
            var off = data.LaneOffOn[0].Single();
            Assert.Equal(4, off.Start);
            Assert.Equal(6, off.Stop);

            // The waste mask has one bit per lane: lane 2 in waste at repeat 6 gives bit 1, that
            // is 2, while repeats 3 and 7 lie outside its 5..6 range.
            Assert.Equal(0u, data.GetWasteMask(3));
            Assert.Equal(2u, data.GetWasteMask(6));
            Assert.Equal(0u, data.GetWasteMask(7));
            // Both recorded lanes have defects, so bits 0 and 1 are set in the defect update mask.
            Assert.Equal(1L | 2L, GetDefectsMask(data));
        }

        private static long GetDefectsMask(DefectsData data)
        {
            // Only the defect mask is needed; the other three masks are discarded.
            data.GetUpdateMasks(out long defects, out _, out _, out _);
            return defects;
        }

        [Fact]
        public void WasteAndBookmarksAreSavedBesideTheDefectFileAndReadBack()
        {
            var data = Record();
            data.Bookmarks.AddNewInspectionOnBookmark(2);
            data.Bookmarks.AddNewInspectionOffBookmark(9);
            var roll = RollTicketTests.CreateRoll(nqDirectory.PathOrders, nqDirectory.PathOrders);
            Directory.CreateDirectory(roll.AbsoluteDirectory);
            // The data is written under the name LoadWasteAndBookmarks looks for in the roll's
            // folder.
            using (var file = File.Create(Path.Combine(roll.AbsoluteDirectory, DefectsData.BookmarkFileName)))
            {
                data.SaveData(file);
            }

            var loaded = new DefectsData();
            Assert.True(loaded.LoadWasteAndBookmarks(roll));

            Assert.Equal(5, loaded.LaneWaste[1].Single().Start);
            Assert.Equal(6, loaded.LaneOffOn[0].Single().Stop);
            Assert.Equal(2, loaded.Bookmarks.InspectionOffOnCollection[0].On);
            Assert.Equal(9, loaded.Bookmarks.InspectionOffOnCollection[1].Off);
            Assert.Equal(2u, loaded.GetWasteMask(5));
            // A roll in the temporary folder whose directory holds no bookmark file makes the load
            // report false.
            Assert.False(new DefectsData().LoadWasteAndBookmarks(RollTicketTests.CreateRoll(m_Folder.Path, m_Folder.Path)));
        }

        /// <summary>
        /// A roll of 8 repeats with web waste 2..3 (a second start at 3 leaves it open) and 5..5,
        /// loaded inverted as the rewinder loads it: its web waste lies at 2..2 and 4..5 only.
        /// </summary>
        [Fact]
        public void ARollLoadedInvertedOnTheRewinderHasItsWebWasteAtTheMirroredRepeats()
        {
            var data = new DefectsData();
            // The second start while the first range is still open leaves the last range with a
            // stop of double.MaxValue until the stop at 3 closes it.
            data.AddWebWasteStartPosition(2);
            data.AddWebWasteStartPosition(3);
            Assert.Equal(double.MaxValue, data.WebWaste.Last().Stop);
            data.AddWebWasteStopPosition(3);
            data.AddWebWasteStartPosition(5);
            data.AddWebWasteStopPosition(5);
            var roll = RollTicketTests.CreateRoll(nqDirectory.PathOrders, nqDirectory.PathOrders);
            Directory.CreateDirectory(roll.AbsoluteDirectory);
            using (var file = File.Create(Path.Combine(roll.AbsoluteDirectory, DefectsData.BookmarkFileName)))
            {
                data.SaveData(file);
            }

            using (var rewinder = new RewinderDefectsData(new nqDefectPresentersRegistrar(), new nqBookmarksPresentersRegistrar()))
            {
                Assert.True(rewinder.LoadWasteAndBookmarks(roll));
                rewinder.Maximum = 7;
                // With maximum 7 each repeat r maps to 7 - r: the range 2..3 becomes 4..5 and 5..5
                // becomes 2..2, and web waste sets all lanes, hence uint.MaxValue at 2, 4 and 5.
                rewinder.InvertEntries(rewinder.Maximum, false);

                Assert.Equal(new[] { 0u, 0u, uint.MaxValue, 0u, uint.MaxValue, uint.MaxValue, 0u, 0u }, Enumerable.Range(0, 8).Select(r => rewinder.GetWasteMask(r)));

                // Inverting again, as the save does, restores the order, so a later save does not
                // invert it once more.
                rewinder.InvertEntries(rewinder.Maximum, false);
                Assert.False(rewinder.Inverted);
            }
        }

        [Fact]
        public void ClearStartsTheNextRollEmptyButKeepsALaneThatIsStillOff()
        {
            var data = Record();
            // Lane 2 is switched off and never on again before Clear.
            data.rmwAddLaneInspectionDisabledBookmarkOnCurrentPosition(2);

            data.Clear();

            Assert.All(data.Defects, lane => Assert.Empty(lane));
            Assert.Empty(data.LaneWaste[1]);
            Assert.Empty(data.LaneOffOn[0]);
            // The lane still off after Clear opens a new off range at repeat 0, while closed
            // ranges, defects and the position are gone.
            Assert.Equal(0, data.LaneOffOn[1].Single().Start);
            Assert.Equal(0, data.Position);
            Assert.Equal(-1, data._lastLaneNumber);
            Assert.Equal(0L, GetDefectsMask(data));
        }

        [Fact]
        public void UserAcceptsDefectsAndWasteZonesAndTheWorkflowIsSavedWithTheRoll()
        {
            var data = Record();
            var selected = new SelectedDefect { LaneError = data.Defects[0][0] };
            // Accepting the lane 1 defect leaves the lane 2 defect at the same repeat as the next
            // one not accepted from repeat 0.
            Assert.True(data.ToggleDefect(selected, 2));
            Assert.Same(data.Defects[1][0], data.FindNextDefectiveRepeat(0, 2, DefectSearchTypes.NotAccepted));
            // With the entire repeat selected the remaining defect is accepted too, so no
            // unaccepted defect is found anymore.
            Assert.True(data.ToggleDefect(new SelectedDefect { LaneError = data.Defects[1][0], EntireRepeatSelected = true }, 2));
            Assert.True(data.Defects[1][0].Accepted);
            Assert.Null(data.FindNextDefectiveRepeat(0, 2, DefectSearchTypes.NotAccepted));

            // The fractional bounds 2.3 and 4.6 are stored as repeats 2 and 5, and a user zone
            // covers all lanes, so the mask at 4 is uint.MaxValue.
            var zone = data.Workflow.AddUserWasteZone(2.3, 4.6);
            Assert.Equal(2, zone.Start);
            Assert.Equal(5, zone.Stop);
            Assert.Equal(uint.MaxValue, data.GetWasteMask(4));
            data.Workflow.SelectLane(3);
            data.Workflow.DisableSelectedLanes();

            var roll = RollTicketTests.CreateRoll(nqDirectory.PathOrders, nqDirectory.PathOrders);
            Directory.CreateDirectory(roll.AbsoluteDirectory);
            // The accepted defects, the waste zone and the disabled lane 3 go into the roll's
            // workflow file and come back in a new instance.
            Assert.True(data.SaveWorkflow(roll));
            var loaded = new DefectsData();
            Assert.True(loaded.LoadWorkflow(roll));

            Assert.Equal(5, loaded.Workflow.UserWasteZoneCollection.Single().Stop);
            Assert.True(loaded.Workflow.UserLaneState[3].HasFlag(nqLaneState.lsUserDisabled));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("not a workflow")]
        public void ARollWithoutAReadableWorkflowFileStartsWithNoWasteZonesAndAllLanesOn(string workflowFile)
        {
            // As the editor loads offline rolls in turn into its one defect data.
            var data = new DefectsData();
            data.Workflow.AddUserWasteZone(2, 5);
            data.Workflow.DisableLanes(new[] { 3 });
            var roll = RollTicketTests.CreateRoll(nqDirectory.PathOrders, nqDirectory.PathOrders);
            Directory.CreateDirectory(roll.AbsoluteDirectory);
            if (workflowFile != null)
            {
                // With null no workflow file exists; otherwise the file holds text that is not a
                // workflow.
                File.WriteAllText(Path.Combine(roll.AbsoluteDirectory, DefectsData.WorkflowFileName), workflowFile);
            }

            data.Clear();
            // After Clear and a failed load the zone and lane 3's user-disabled state from before
            // are gone.
            Assert.False(data.LoadWorkflow(roll));

            Assert.Empty(data.Workflow.UserWasteZoneCollection);
            Assert.False(data.Workflow.UserLaneState[3].HasFlag(nqLaneState.lsUserDisabled));
        }
    }
}
