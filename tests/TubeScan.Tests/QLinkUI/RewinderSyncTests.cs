using System.IO;
using JalbeNix.QLink.UI.Settings.MVVM;
using TubeScan.Tests.TubeSystem;
using TubeSystem.Objects.Orders;
using TubeSystem.Workflow;
using Xunit;

namespace TubeScan.Tests.QLinkUI
{
    /// <summary>
    /// Syncing the rewinder's roll map: the manual sync dialog and the sync information the
    /// signal queues are filled with.
    /// </summary>
    public class RewinderSyncTests
    {
        [Fact]
        public void TheManualSyncTakesARepeatOnTheRollAndClosesItsView()
        {
            var vm = new ManualSyncPositionViewModel();
            int synced = -1;
            bool closed = false;
            vm.ManuallySynced += repeat => synced = repeat;
            vm.CloseRequested += () => closed = true;
            RollTicket roll = RollTicketTests.CreateRoll(Path.GetTempPath(), Path.GetTempPath());
            roll.RepeatCounter = 500;
            vm.Repeat = 499;
            Assert.False(vm.SyncCommand.CanExecute(null));

            vm.CurrentRollTicket = roll;
            Assert.True(vm.SyncCommand.CanExecute(null));
            vm.Repeat = 500;
            Assert.False(vm.SyncCommand.CanExecute(null));

            vm.Repeat = 120;
            vm.SyncCommand.Execute(null);
            Assert.Equal(120, synced);
            Assert.True(closed);
        }

        [Fact]
        public void TheSyncInfoTurnsTheLineDistancesIntoRepeats()
        {
            // Repeats of 1000 lines; the roll counter is at repeat 250, the rewinder at map
            // repeat 40 with its sync point 3000 lines on.
            var info = new QLinkRewinderSyncInfo(1000, 250, 12000, -2000, 40, 3000, 4500, 1000, 1.2);

            Assert.Equal(40, info.SyncPosition);
            Assert.Equal(250, info.TubeScanRepeatIndex);
            Assert.Equal(213, info.RepeatOffset);
            Assert.Equal(12, info.DefectFoundRepeat);
            Assert.Equal(-2, info.WorkflowWasteOffset_repeats);
            Assert.Equal(7, info.EnqueueRepeatNumber);
            Assert.Throws<System.ArgumentOutOfRangeException>(() => new QLinkRewinderSyncInfo(0, 250, 0, 0, 40, 0, 0, 0, 0));
        }
    }
}
