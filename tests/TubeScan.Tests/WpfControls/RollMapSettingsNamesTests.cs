/*
 * Checks that roll direction and lane arrangement values convert from a stored name, a GUI text or
 * a combo box index to one shared instance, falling back to Default on anything unknown.
 */
using TubeSystem.Objects;
using TubeWpfControls.RollMap;
using Xunit;

namespace TubeScan.Tests.WpfControls
{
    /// <summary>
    /// The roll map settings store the direction and lane order by name, the combo boxes by index.
    /// </summary>
    public class RollMapSettingsNamesTests
    {
        [Fact]
        public void NamesTextsAndIndexesCastToTheOneDirectionAndTheRestToTheDefault()
        {
            Assert.Same(RollDirection.RightLeft, (RollDirection)"RightLeft");
            Assert.Same(RollDirection.RightLeft, (RollDirection)RollDirection.RightLeft.ToGuiString());
            Assert.Same(RollDirection.RightLeft, (RollDirection)1);
            Assert.Same(RollDirection.Default, (RollDirection)"sideways");
            // Index 5 matches no direction, so like an unknown name it yields Default rather than
            // failing.
            Assert.Same(RollDirection.Default, (RollDirection)5);
            Assert.Equal("RightLeft", (string)RollDirection.RightLeft);

            Assert.Same(LaneArrangement.DownUp, (LaneArrangement)"DownUp");
            Assert.Same(LaneArrangement.DownUp, (LaneArrangement)1);
            Assert.Same(LaneArrangement.Default, (LaneArrangement)"");
            // The GUI name list is ordered by the same index the casts use.
            Assert.Equal(LaneArrangement.GUINames()[1], LaneArrangement.DownUp.ToGuiString());
        }
    }
}
