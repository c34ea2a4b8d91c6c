/*
 * Checks how the roll map's data store records defects and lane waste ranges per lane at the
 * current roll position, and that the bookmark store survives a clear.
 */
using System.Linq;
using TubeSystem;
using TubeWpfControls;
using Xunit;

namespace TubeScan.Tests.WpfControls
{
    /// <summary>
    /// The roll map's own defect store: defects and lane waste recorded per lane as the roll runs.
    /// </summary>
    public class RollMapDataStoreTests
    {
        [Fact]
        public void DefectsAndLaneWasteAreRecordedAtTheCurrentPositionOfTheirLane()
        {
            var data = new nqDefectsProviderData();
            data.IncrementCurrentPositionAndMaximum(false, 3);
            data.rmwAddLaneDefectOnCurrentPosition(2, 17, nqLaneWasteState.OnCurrentWaste, 4);
            data.rmwAddLaneDefectOnCurrentPosition(1, 18, nqLaneWasteState.StartBookmark);
            data.IncrementCurrentPositionAndMaximum(false, 5);
            data.rmwAddLaneDefectOnCurrentPosition(1, 19, nqLaneWasteState.StopBookmark);

            // Lane 2's defect lands in Defects[1] and lane 1's waste in LaneWaste[0], so lanes
            // passed in count from one; the start at position 3 and the stop after the second
            // increment give the range 3 to 7.
            var defect = data.Defects[1].Single();
            Assert.Equal(3, defect.DefectPosition);
            Assert.Equal(17, defect.DefectStorageIndex);
            Assert.Equal(4, defect.EventStorageIndex);
            Assert.Empty(data.Defects[0]);
            var waste = data.LaneWaste[0].Single();
            Assert.Equal(3, waste.Start);
            Assert.Equal(7, waste.Stop);
        }

        [Fact]
        public void AStartInsideAClosedWasteRangeCutsItAndAStartWhileOpenIsIgnored()
        {
            var data = new nqDefectsProviderData();
            data.AddLaneWasteStartBookmark(0, 10);
            // Ignored, since the range begun at 10 is still open.
            data.AddLaneWasteStartBookmark(0, 12);
            data.AddLaneWasteStopBookmark(0, 20);
            // 15 falls inside the closed range 10 to 20 and cuts it to 10 to 14 without opening a
            // range of its own, which is why the start at 20 then opens one running to
            // double.MaxValue.
            data.AddLaneWasteStartBookmark(0, 15);
            data.AddLaneWasteStartBookmark(0, 20);

            var ranges = data.LaneWaste[0].Select(r => (r.Start, r.Stop)).ToArray();
            Assert.Equal(new[] { (10d, 14d), (20d, double.MaxValue) }, ranges);
        }

        [Fact]
        public void AnInspectionOnAfterAClearWithTheLastStretchClosedIsIgnored()
        {
            var bookmarks = new nqDefectBookmarksProviderData();
            bookmarks.AddNewInspectionOnBookmark(5);
            bookmarks.Clear();

            // Only requires that no exception is thrown.
            Assert.Null(Record.Exception(() => bookmarks.AddNewInspectionOnBookmark(7)));
        }
    }
}
