/*
 * Checks that ArchivingSettingAdapter.GetList makes one row per requested roll state, in the order
 * given. Each row writes straight through to the shared ArchivingSettings entry for its state. The
 * row's time is shown as a number plus a Multipliers unit, while the settings store it as seconds.
 */
using System.Linq;
using JalbeNix.QLink.UI.Settings;
using TubeSystem.Objects.Orders;
using TubeSystem.Workflow.Archiving;
using Xunit;

namespace TubeScan.Tests.QLinkUI
{
    /// <summary>
    /// The rows of the archiver settings view: one per roll state, editing the shared settings.
    /// </summary>
    public class ArchivingSettingAdapterTests
    {
        [Fact]
        public void GetListGivesOneRowPerStateThatEditsTheSharedSettings()
        {
            var settings = new ArchivingSettings();
            var rows = ArchivingSettingAdapter.GetList(settings, new[] { RollState.Sealed, RollState.Finished });

            Assert.Equal(new[] { RollState.Sealed, RollState.Finished }, rows.Select(r => r.RollState).ToArray());
            // The rows hold no copy of their own. Setting the mode and folder on the Finished row
            // changes settings[Finished] directly, and the Sealed entry keeps its default mode of
            // None.
            rows[1].Mode = ArchivingMode.Move;
            rows[1].DestinationFolder = @"\\nas\archive";
            Assert.Equal(ArchivingMode.Move, settings[RollState.Finished].Mode);
            Assert.Equal(@"\\nas\archive", settings[RollState.Finished].DestinationFolder);
            Assert.Equal(ArchivingMode.None, settings[RollState.Sealed].Mode);
        }

        [Fact]
        public void TheTimeIsEnteredInItsUnitAndStoredInSeconds()
        {
            var settings = new ArchivingSettings();
            settings[RollState.Sealed].ArchiveAfterSeconds = 5400;
            var row = ArchivingSettingAdapter.GetList(settings, new[] { RollState.Sealed }).Single();
            // 5400 seconds appears on the row as 90 in minutes, since 90 x 60 = 5400.
            Assert.Equal(90u, row.ArchiveTime);
            Assert.Equal(Multipliers.Minutes, row.ArchiveMultiplier);

            // Changing only the unit keeps the shown number, 90, and rescales the stored value to
            // 90 x 3600 = 324000 seconds.
            row.ArchiveMultiplier = Multipliers.Hours;
            Assert.Equal(90u * 3600, settings[RollState.Sealed].ArchiveAfterSeconds);
            row.ArchiveTime = 2;
            // With the unit now hours, entering 2 stores 2 x 3600 = 7200 seconds.
            Assert.Equal(7200u, settings[RollState.Sealed].ArchiveAfterSeconds);
        }

        [Fact]
        public void NeverShowsNoTimeAndZeroWithAUnitBecomesOne()
        {
            var settings = new ArchivingSettings();
            var row = ArchivingSettingAdapter.GetList(settings, new[] { RollState.Deleted }).Single();
            // A state never configured shows no time and the unit None.
            Assert.Null(row.ArchiveTime);
            Assert.Equal(Multipliers.None, row.ArchiveMultiplier);

            row.ArchiveMultiplier = Multipliers.Days;
            row.ArchiveTime = 0;
            // Once a unit is chosen, a time of 0 is raised to 1, so with days the stored value is
            // 1 x 86400 seconds.
            Assert.Equal(1u, row.ArchiveTime);
            Assert.Equal(86400u, settings[RollState.Deleted].ArchiveAfterSeconds);

            row.ArchiveTime = null;
            // Clearing the time to null leaves the stored seconds as they were.
            Assert.Equal(86400u, settings[RollState.Deleted].ArchiveAfterSeconds);
        }
    }
}
