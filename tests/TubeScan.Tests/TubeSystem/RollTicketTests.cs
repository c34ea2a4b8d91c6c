/*
 * Checks roll tickets: how one is built for an order, written as XML and read back, how its hash
 * and allowed use follow the licence, and how the ticket archiver deletes finished rolls in
 * background passes. CreateRoll is shared with the other test classes and always builds a roll of
 * order 4711 with two lanes. Each test points nqDirectory at its own temporary folder. The static
 * service registry is cleared both before and after each test, because services constructed in a
 * test are reached through it.
 */
using System;
using System.IO;
using Brilato.Licensing;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeScan.Tests.Helpers;
using TubeStorage.Xml;
using TubeSystem;
using TubeSystem.Objects.Orders;
using TubeSystem.Workflow.Archiving;
using TubeSystem.Workflow.NetCounters;
using Xunit;

namespace TubeScan.Tests.TubeSystem
{
    /// <summary>
    /// Tests that point nqDirectory at a folder of their own run one after another.
    /// </summary>
    [CollectionDefinition("nqDirectory")]
    public class DirectoryCollection { }

    [Collection("nqDirectory")]
    public class RollTicketTests : IDisposable
    {
        /// <summary>
        /// xUnit creates the class anew for each test, so each test gets its own folder, which
        /// Dispose removes.
        /// </summary>
        private readonly TempFolder m_Folder = new TempFolder();

        public RollTicketTests()
        {
            nqDirectory.BasePath = m_Folder.Path;
            ServiceExtensions.Services.Uninitialize();
        }

        public void Dispose()
        {
            ServiceExtensions.Services.Uninitialize();
            m_Folder.Dispose();
        }

        /// <summary>
        /// A roll of order 4711 as the program makes it: its ticket lives in a queue folder two
        /// levels below the orders folder, its data in a folder beside the order's folder.
        /// </summary>
        internal static RollTicket CreateRoll(string ordersFolder, string ticketFolder)
        {
            // A position that has already counted two rolls makes this ticket roll number 3.
            var order = new Order("4711", "Labels", Path.Combine(ordersFolder, "4711"), new OrderPosition(1, "A-1", "Article one") { CurrentRollCount = 2 });
            // The read-back checks rely on both lanes being 80 wide and on the total length of
            // 300.
            var config = new RepeatConfig(300, 200, 0.1, 2, 2, false, 250, new[] { new LaneSize(10, 80), new LaneSize(110, 80) });
            return new RollTicket("SN1", "Press 1", true, order, null, config, ordersFolder, ticketFolder, "Job 1");
        }

        [Fact]
        public void RollTicketOfAnOrderIsFilledWrittenAndReadBack()
        {
            var queue = Path.Combine(nqDirectory.PathOrders, nqDirectory.PathTicketQueueFinished);
            var ticket = CreateRoll(nqDirectory.PathOrders, queue);
            ticket.RepeatCounter = 1000;
            ticket.DefectCounter = 25;
            ticket.ChangeState(RollState.Finished);

            Assert.Equal(3, ticket.RollNumber);
            // The roll ID joins the order number, the position's article and the roll number
            // padded to three digits: 4711, A-1 and 003.
            Assert.Equal("4711.A-1-003", ticket.RollID);
            Assert.Equal(Path.Combine(nqDirectory.PathOrders, "4711", ticket.CorrectedFileNameWithoutExt), ticket.AbsoluteDirectory);
            // 25 defects in 1000 repeats give a rate of 2.5, which is defects per hundred repeats.
            Assert.Equal(2.5, ticket.DefectRate);
            Assert.Equal(300, ticket.TotalLength_m);

            // The item file is named for this ticket inside the queue folder, and that folder must
            // exist before the write.
            var file = ticket.GetCorrectedItemFile(queue);
            Directory.CreateDirectory(queue);
            Assert.True(ticket.WriteToDirectory(file, false));
            var loaded = CustomXmlDeserializer.DeserializeTypeFile<RollTicket>(file.FullName, 1, new object[] { queue });

            Assert.True(loaded.IsSameRollAs(ticket));
            Assert.Equal(ticket.RollID, loaded.RollID);
            Assert.Equal(RollState.Finished, loaded.State);
            Assert.Equal(ticket.FinishedTime, loaded.FinishedTime);
            Assert.Equal(1000, loaded.RepeatCounter);
            Assert.Equal(80, loaded.RepeatConfig.Lanes[1].Width);
            Assert.Equal(ticket.AbsoluteDirectory, loaded.AbsoluteDirectory);
            // Once loading has finished, IsDeserializing is false again.
            Assert.False(loaded.IsDeserializing);

            var copy = new RollTicket();
            // Store and Load copy a ticket in memory, with no file involved.
            copy.Load(ticket.Store());
            Assert.Equal("Press 1", copy.InspectionMachineName);
            Assert.Equal(25, copy.DefectCounter);
        }

        [Fact]
        public void WithoutLicenceTheRollGetsNoHashAndNoHashMakesItValid()
        {
            new LicenseService();
            var ticket = CreateRoll(nqDirectory.PathOrders, nqDirectory.PathOrders);
            Directory.CreateDirectory(ticket.AbsoluteDirectory);
            // The roll folder gets a large roll map file, so a missing hash cannot come from a
            // missing file.
            File.WriteAllBytes(Path.Combine(ticket.AbsoluteDirectory, "rollmap.tdf"), new byte[100000]);

            ticket.UpdateHash();

            // Without a licence, UpdateHash sets no hash and no use is allowed.
            Assert.Null(ticket.RollHash);
            Assert.Equal(RollTicketUsage.None, ticket.AllowedUsage);
            Assert.False(ticket.IsValid);
            ticket.RollHash = "00-11";
            // A hash text set by hand does not make the ticket valid either.
            Assert.False(ticket.IsValid);
        }

        /// <summary>
        /// The archiver with the services it needs, set to delete finished rolls at once.
        /// </summary>
        private static TicketArchiver DeletingArchiver()
        {
            // Constructing each service makes it known to the registry. Initialize then succeeds
            // because everything the archiver needs is present, and the archive settings can be
            // read back from the registry.
            new MemorySettingsService();
            new LicenseService();
            new KeyService(ServiceType.UserIOConversion);
            var archiver = new TicketArchiver();
            Assert.True(ServiceExtensions.Services.Initialize());
            var settings = (ArchivingSettings)ServiceExtensions.Settings[SettingsType.Archive];
            settings[RollState.Finished].Mode = ArchivingMode.Delete;
            // Finished rolls are deleted as soon as a pass sees them, with no waiting time.
            settings[RollState.Finished].ArchiveAfterSeconds = 0;
            return archiver;
        }

        private static RollTicket FinishedRoll(out FileInfo finishedItem)
        {
            var finishedQueue = Path.Combine(nqDirectory.PathOrders, nqDirectory.PathTicketQueueFinished);
            var finished = CreateRoll(nqDirectory.PathOrders, finishedQueue);
            finished.ChangeState(RollState.Finished);
            Directory.CreateDirectory(finished.AbsoluteDirectory);
            // The roll folder gets a file, so the check below shows that the archiver removes the
            // folder together with its contents.
            File.WriteAllText(Path.Combine(finished.AbsoluteDirectory, "rollmap.tdf"), "data");
            Directory.CreateDirectory(finishedQueue);
            finishedItem = finished.GetCorrectedItemFile(finishedQueue);
            finished.WriteToDirectory(finishedItem, false);
            return finished;
        }

        private static void WaitWhileExists(FileInfo file)
        {
            // The wait polls every 50 ms and gives up after 20 seconds. A pass that never deletes
            // then fails the assertions instead of hanging the run.
            var end = DateTime.Now.AddSeconds(20);
            while (File.Exists(file.FullName) && DateTime.Now < end)
            {
                System.Threading.Thread.Sleep(50);
            }
        }

        [Fact]
        public void ArchiverDeletesFinishedRollsWhenTheirTimeHasComeAndLeavesTheOthers()
        {
            var archiver = DeletingArchiver();
            var finished = FinishedRoll(out FileInfo finishedItem);

            var pendingQueue = Path.Combine(nqDirectory.PathOrders, nqDirectory.PathTicketQueuePending);
            var pending = CreateRoll(nqDirectory.PathOrders, pendingQueue);
            // The pending roll gets its own ID, ending in 004, so the two tickets stay apart.
            pending.RollID = "4711.A-1-004";
            pending.ChangeState(RollState.Pending);
            Directory.CreateDirectory(pendingQueue);
            var pendingItem = pending.GetCorrectedItemFile(pendingQueue);
            pending.WriteToDirectory(pendingItem, false);

            // The archiver works in the background, so the test waits for the finished ticket to
            // vanish before stopping it.
            archiver.Start();
            WaitWhileExists(finishedItem);
            archiver.Stop();

            Assert.False(File.Exists(finishedItem.FullName));
            Assert.False(Directory.Exists(finished.AbsoluteDirectory));
            // The delete rule is set for finished rolls only, so the pending ticket stays.
            Assert.True(File.Exists(pendingItem.FullName));
        }

        [Fact]
        public void ArchiverStopsAndStartedAgainRunsAnotherPass()
        {
            var archiver = DeletingArchiver();
            archiver.Start();
            // The first pass finds no ticket; the loop then waits for the next.
            System.Threading.Thread.Sleep(500);
            Assert.True(archiver.IsRunning);
            archiver.Stop();
            Assert.False(archiver.IsRunning);

            // The ticket is written only after the stop, so only the pass of the second start can
            // delete it.
            FinishedRoll(out FileInfo finishedItem);
            archiver.Start();
            WaitWhileExists(finishedItem);
            archiver.Stop();

            Assert.False(File.Exists(finishedItem.FullName));
        }

        [Fact]
        public void ArchiverStartsOnlyOnceEveryServiceItNeedsIsThere()
        {
            // Unlike the archiver setup above, no key service is created here.
            new MemorySettingsService();
            new LicenseService();
            var archiver = new TicketArchiver();

            Assert.False(ServiceExtensions.Services.Initialize());
            // Initialize fails, and Start then throws instead of running.
            Assert.Throws<InvalidOperationException>(() => archiver.Start());
        }
    }
}
