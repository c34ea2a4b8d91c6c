/*
 * Checks two parts of how the rewinder takes a roll. RollTicketTempCopy copies a roll's folder,
 * including subfolders, into a working area and deletes that copy when finished. RollUserList
 * admits any number of viewers but only one editing station, and only when no one else is
 * registered. Each test builds a roll folder inside a temporary folder that is removed on
 * disposal.
 */
using System;
using System.IO;
using TubeContracts.Configuration;
using TubeScan.Tests.Helpers;
using TubeScan.Tests.TubeSystem;
using TubeSystem.Objects.Orders;
using TubeSystem.Workflow;
using Xunit;

namespace TubeScan.Tests.QLinkUI
{
    /// <summary>
    /// How the rewinder takes a roll: it locks the roll against other users and reads it from a
    /// working copy.
    /// </summary>
    public class RollCopyAndUsersTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for every test and disposes it afterwards, so each test gets
        /// its own folder.
        /// </summary>
        private readonly TempFolder m_Folder = new TempFolder();

        public void Dispose() => m_Folder.Dispose();

        private RollTicket RollWithFolder()
        {
            RollTicket roll = RollTicketTests.CreateRoll(m_Folder.Path, m_Folder.Path);
            // The relative directory puts the roll's files in a subfolder of the temporary folder.
            // The nested images folder lets the tests check that copying reaches below the top
            // level.
            roll.RelativeDirectory = "4711-roll";
            Directory.CreateDirectory(Path.Combine(roll.AbsoluteDirectory, "images"));
            File.WriteAllText(Path.Combine(roll.AbsoluteDirectory, "rollmap.tdf"), "map");
            File.WriteAllText(Path.Combine(roll.AbsoluteDirectory, "images", "1.png"), "png");
            return roll;
        }

        [Fact]
        public void TheWorkingCopyHoldsTheRollsFilesUntilItIsFinished()
        {
            RollTicket roll = RollWithFolder();
            var copies = new RollTicketTempCopy(Path.Combine(m_Folder.Path, "Temp"));

            // The copy is the same roll by identity but points at a different directory under
            // Temp, holding the roll map and the nested image.
            RollTicket copy = copies.CopyStore(roll);
            Assert.True(copy.IsSameRollAs(roll));
            Assert.NotEqual(roll.AbsoluteDirectory, copy.AbsoluteDirectory);
            Assert.Equal("map", File.ReadAllText(Path.Combine(copy.AbsoluteDirectory, "rollmap.tdf")));
            Assert.True(File.Exists(Path.Combine(copy.AbsoluteDirectory, "images", "1.png")));

            // Finishing deletes only the copy's directory; the original roll's files remain.
            copies.FinishCopy();
            Assert.False(Directory.Exists(copy.AbsoluteDirectory));
            Assert.True(File.Exists(Path.Combine(roll.AbsoluteDirectory, "rollmap.tdf")));
        }

        [Fact]
        public void AViewerSharesTheRollAnEditingStationNeedsItForItself()
        {
            RollTicket roll = RollWithFolder();
            var users = new RollUserList(roll);

            Assert.True(users.TryRegisterRollUser("QLINK", WorkflowEditorMode.Viewer, TimeSpan.FromMilliseconds(500)));
            // The rewinder is refused while a viewer holds the roll, yet a second viewer is still
            // admitted. GetUsersString lists registered users in order, one per line.
            Assert.False(users.TryRegisterRollUser("Rewinder", WorkflowEditorMode.Rewinder, TimeSpan.FromMilliseconds(500)));
            Assert.True(users.TryRegisterRollUser("Viewer 2", WorkflowEditorMode.Viewer, TimeSpan.FromMilliseconds(500)));
            Assert.Equal("QLINK" + Environment.NewLine + "Viewer 2", users.GetUsersString());

            Assert.True(users.Unregister("QLINK", 500));
            Assert.True(users.Unregister("Viewer 2", 500));
            // Only after both viewers have unregistered does the rewinder get the roll, and it is
            // then listed alone.
            Assert.True(users.TryRegisterRollUser("Rewinder", WorkflowEditorMode.Rewinder, TimeSpan.FromMilliseconds(500)));
            Assert.Equal("Rewinder", users.GetUsersString());
        }
    }
}
