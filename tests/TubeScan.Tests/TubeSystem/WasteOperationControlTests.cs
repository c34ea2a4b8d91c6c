/*
 * Drives one WasteOperationControl through repeated ProcessStates calls with the same arguments
 * and a lane mask, and checks the per-lane and web waste states after each call. The lane goes
 * into waste on the second call, moves from start to enabled to sample on the calls after, and
 * leaves through stop once the mask is empty.
 */
using TubeSystem;
using Xunit;

namespace TubeScan.Tests.TubeSystem
{
    public class WasteOperationControlTests
    {
        [Fact]
        public void LaneGoesIntoWasteAfterTheActivationCountTakesSamplesAndLeavesOnACleanRepeat()
        {
            var control = new WasteOperationControl();
            // Value 0x2 has only bit 1 set, so lane index 1 is the one that changes, while
            // control[0] stays None.
            var lane1 = new LaneMask { Value = 0x2 };

            Assert.Equal(WasteState.None, control.ProcessStates(2, 2, true, lane1, 3));
            Assert.Equal(WasteState.None, control[1]);

            // The second call with the same mask is the one that returns RequestApply and sets
            // WasteEnabled with Start on the lane and the web.
            Assert.Equal(WasteState.RequestApply, control.ProcessStates(2, 2, true, lane1, 3));
            Assert.Equal(WasteState.WasteEnabled | WasteState.Start, control[1]);
            Assert.Equal(WasteState.WasteEnabled | WasteState.Start, control.WebWasteState);

            control.ProcessStates(2, 2, true, lane1, 3);
            Assert.Equal(WasteState.WasteEnabled, control[1]);
            control.ProcessStates(2, 2, true, lane1, 3);
            Assert.Equal(WasteState.WasteEnabled | WasteState.Sample, control[1]);
            Assert.Equal(WasteState.None, control[0]);

            // An empty mask ends the waste: RequestRemove is returned, the lane shows Stop with
            // ManualAuto, and one call later it is back to None.
            Assert.Equal(WasteState.RequestRemove, control.ProcessStates(2, 2, true, new LaneMask(), 3));
            Assert.Equal(WasteState.Stop | WasteState.ManualAuto, control[1]);
            Assert.Equal(WasteState.Stop, control.WebWasteState);
            control.ProcessStates(2, 2, true, new LaneMask(), 3);
            Assert.Equal(WasteState.None, control[1]);
        }
    }
}
