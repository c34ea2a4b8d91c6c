/*
 * Runs the storage service and the settings service on a temporary configuration folder, with the
 * static production data GD.Production around them. The tests cover job saves with and without a
 * reference image, the default job, backups, and the storage events for new rolls and changed
 * orders. Further tests cover settings change notifications, job loads and the reference image
 * provider. The constructor points nqDirectory at the temporary folder and provides a camera
 * thread before starting the services. Dispose undoes each step, and tests that change other
 * static state restore it in their own finally blocks.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using Brilato.Core;
using Brilato.Core.Inspection;
using Brilato.Core.Services;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using Native;
using TubeHardware;
using TubeResources;
using TubeScan.Tests.Helpers;
using TubeSystem;
using TubeSystem.Objects.Orders;
using TubeSystem.Workflow.NetCounters;
using Xunit;

namespace TubeScan.Tests.Services
{
    /// <summary>
    /// The storage service's job (the job list saves and loads through it), roll and order, and
    /// the settings service's change event, on a configuration folder of their own.
    /// </summary>
    [Collection("nqDirectory")]
    public class StorageServiceTests : IDisposable
    {
        /// <summary>
        /// The temporary folder that nqDirectory.BasePath points to for the test's duration; it is
        /// disposed last, after the path is cleared.
        /// </summary>
        private readonly TempFolder m_Folder = new TempFolder();
        /// <summary>
        /// Kept so Dispose can put back the camera thread that was there before.
        /// </summary>
        private readonly IuEyeThreadClass m_PreviousVision = GD.Vision;

        public StorageServiceTests()
        {
            nqDirectory.BasePath = m_Folder.Path;
            Directory.CreateDirectory(nqDirectory.pathRenlatixConfig);
            // An idle camera thread stands in only when no camera thread exists yet.
            GD.Vision = m_PreviousVision ?? new IdleCameraThread();
            GD.Production.CurrentlyLoadedJobName = null;
            ServiceExtensions.Services.Uninitialize();
            new StorageService();
            new SettingsService();
            Assert.True(ServiceExtensions.Services.Initialize());
        }

        public void Dispose()
        {
            ServiceExtensions.Services.Uninitialize();
            GD.Production.CurrentlyLoadedJobName = null;
            GD.Vision = m_PreviousVision;
            nqDirectory.BasePath = null;
            m_Folder.Dispose();
        }

        private static IStorageService Storage => (IStorageService)ServiceExtensions.Services[ServiceType.StorageService];

        [Fact]
        public void SaveWritesTheCurrentJobIntoItsFolderAndTheSystemIntoTheConfiguration()
        {
            var roll = new RollSettings { NumberOfLanes = 5 };
            var placement = new PlacementSettings { CameraToDefect = 320 };
            ((ISettings)roll).Register();
            ((ISettings)placement).Register();

            // Leading and trailing spaces are trimmed from the name, which is used for both the
            // folder and the loaded job name.
            Storage.CurrentJobName = " Label 7 ";
            Storage.Save();

            Assert.Equal("Label 7", GD.Production.CurrentlyLoadedJobName);
            Assert.True(Storage.JobIsLoaded);
            Assert.Equal("Label 7", Storage.CurrentDisplayJobName);
            // Roll settings are saved with the job in its own folder, while placement settings go
            // into the system configuration folder.
            Assert.True(File.Exists(Path.Combine(nqDirectory.pathJobs, "Label 7", "Roll.xml")));
            Assert.True(File.Exists(Path.Combine(nqDirectory.pathRenlatixConfig, "Placement.xml")));
        }

        /// <summary>
        /// A job saved with its reference (web rows 3 to 16 taken: 2 extra lines, a repeat of 10)
        /// holds it as the job load reads it: the repeat's first row after the extra lines. The
        /// job load's zone map save keeps it; the job saved again without a reference holds none.
        /// </summary>
        [Fact]
        public void SaveWritesTheReferenceIntoTheJobFolderAsTheJobLoadReadsIt()
        {
            new ZoneMapService();
            ExclusiveNativeBuffer previous = GD.Memory.mReference;
            int previousExtra = GD.Production.NumberOfInvisibleExtraLinesBeforeAndAfterRepeat;
            // The reference buffer is 4 wide and 30 rows high; the old buffer and extra-line count
            // are restored in finally.
            GD.Memory.mReference = new ExclusiveNativeBuffer(0, 4, 30, false);
            GD.Production.NumberOfInvisibleExtraLinesBeforeAndAfterRepeat = 2;
            try
            {
                using (var rows = new Bitmap(4, 40))
                using (var web = new ExclusiveNativeBuffer(0, 4, 40, true))
                {
                    for (int row = 0; row < 40; row++)
                        rows.SetPixel(0, row, Color.FromArgb(row, 0, 0));
                    web.FromBitmap(rows, 0);
                    // Only the first 10 rows count as the repeat.
                    web.RowsInUse = 10;
                    nqUtilities.CopyBufferNTimesLength(web, GD.Memory.mReference, GD.SystemSettings.RepeatsInReferenceImage, 5, 2, 4);
                }
                GD.Production.ReferenceImagePresent = true;
                Storage.CurrentJobName = "A";
                Storage.Save();

                using (var saved = new Bitmap(Path.Combine(nqDirectory.pathJobs, "A", nqFile.ReferenceFileName)))
                {
                    // The height minus 2 extra lines at each end, divided by the repeat count,
                    // gives back the repeat height of 10.
                    Assert.Equal(10, (saved.Height - 2 * 2) / GD.SystemSettings.RepeatsInReferenceImage);
                    // Saved row 2 is the first after the extra lines, and its red value 5 shows it
                    // came from web row 5, which is web row 3 plus the 2 extra lines.
                    Assert.Equal(5, saved.GetPixel(0, 2).R);
                }
                GD.Production.ReferenceImagePresent = false;
                // Saving the zone map while no reference is marked present leaves the reference
                // file in place; only the next job save deletes it.
                GD.SaveZonePixelMap();
                Assert.True(File.Exists(Path.Combine(nqDirectory.pathJobs, "A", nqFile.ReferenceFileName)));
                Storage.Save();
                Assert.False(File.Exists(Path.Combine(nqDirectory.pathJobs, "A", nqFile.ReferenceFileName)));
            }
            finally
            {
                GD.Production.ReferenceImagePresent = false;
                GD.Production.NumberOfInvisibleExtraLinesBeforeAndAfterRepeat = previousExtra;
                GD.Memory.mReference = previous;
            }
        }

        [Fact]
        public void TheDefaultJobsTextNamesItsFolderAndNoJobIsTheConfiguration()
        {
            Assert.False(Storage.JobIsLoaded);
            // Without a job, the display name is empty while reports use the default job text.
            Assert.Equal(string.Empty, Storage.CurrentDisplayJobName);
            Assert.Equal(UserMessages.DEFAULT_JOB, Storage.CurrentReportJobName);

            Storage.CurrentJobName = UserMessages.DEFAULT_JOB;

            // Using the default job's text as the name selects the default job folder as the
            // loaded job.
            Assert.Equal(StorageService.DefaultJobFolderName, GD.Production.CurrentlyLoadedJobName);
            Assert.Equal(UserMessages.DEFAULT_JOB, Storage.CurrentDisplayJobName);
        }

        [Fact]
        public void BackupWritesSystemAndJobSettingsElsewhereAndKeepsTheJob()
        {
            ((ISettings)new RollSettings()).Register();
            ((ISettings)new PlacementSettings()).Register();
            Storage.CurrentJobName = "A";
            string backup = Path.Combine(m_Folder.Path, "sim", "run1");
            string saved = null;
            GD.SystemProvider.JobSaved += OnSaved;
            try
            {
                // A backup writes system and job settings side by side into the target folder,
                // without changing the current job or raising JobSaved.
                Storage.Backup(backup, "DEFAULT_JOB", null);
            }
            finally
            {
                GD.SystemProvider.JobSaved -= OnSaved;
            }

            Assert.True(File.Exists(Path.Combine(backup, "Roll.xml")));
            Assert.True(File.Exists(Path.Combine(backup, "Placement.xml")));
            Assert.Equal("A", Storage.CurrentJobName);
            Assert.Null(saved);

            // A local function is used so the same delegate can be unsubscribed in finally.
            void OnSaved(string name) => saved = name;
        }

        [Fact]
        public void ANewRollIsTheRollStorageWithItsFolderAndTicket()
        {
            RollTicket previous = GD.Production.CurrentRollTicket, roll;
            IStorage loaded = null;
            // A new roll ticket raises RollLoad with storage describing that roll.
            Storage.RollLoad += s => loaded = s;
            try
            {
                GD.Production.GenerateNewRollTicket();
                roll = GD.Production.CurrentRollTicket;
            }
            finally
            {
                // The generated ticket replaces the static current ticket, so the previous one is
                // restored whatever the outcome.
                GD.Production.CurrentRollTicket = previous;
            }

            var info = Assert.IsType<RollStorageEventArgs>(loaded.Info);
            Assert.Same(loaded, Storage.RollStorage);
            Assert.Equal(roll.AbsoluteDirectory, info.Directory);
            Assert.Same(roll, info.RollTicket);
        }

        /// <summary>
        /// A roll in production gets its folder one level under its order's folder, with its roll
        /// map and roll storage.
        /// </summary>
        [Fact]
        public void ARollInProductionHasItsFolderUnderItsOrdersFolder()
        {
            RollTicket previous = GD.Production.CurrentRollTicket;
            GD.Production.OrderManagement.Change("7001");
            // After a reset, two state changes bring production into the in-production state,
            // which the first assertion checks.
            GD.Production.State.Reset();
            GD.Production.State.ChangeState();
            GD.Production.State.ChangeState();
            try
            {
                Assert.True(GD.Production.State.IsInProduction);
                GD.Production.GenerateNewRollTicket();

                string orderFolder = Path.Combine(nqDirectory.PathOrders, "7001");
                Assert.Equal(orderFolder, Path.GetDirectoryName(GD.Production.CurrentRollTicket.AbsoluteDirectory));
                // The defect film lies two levels below the order folder, within the roll's
                // folder.
                Assert.Equal(orderFolder, Path.GetDirectoryName(Path.GetDirectoryName(GD.Production.DefectFilm)));
                Assert.Equal(GD.Production.CurrentRollTicket.AbsoluteDirectory, Storage.RollStorage.Info.Directory);
            }
            finally
            {
                GD.Production.State.Reset();
                GD.Production.OrderManagement.Reset();
                GD.Production.CurrentRollTicket = previous;
            }
        }

        [Fact]
        public void AChangedOrderIsLoadedAndBackedUpWithTheOrder()
        {
            IStorage loaded = null, saved = null;
            Storage.OrderLoad += s => loaded = s;
            Storage.OrderSave += s => saved = s;
            try
            {
                GD.Production.OrderManagement.Change("4711");
                // Changing the order raises OrderLoad; a backup given the order ID raises
                // OrderSave for the same order.
                Storage.Backup(Path.Combine(m_Folder.Path, "backup"), "DEFAULT_JOB", "4711");

                IOrder order = GD.Production.OrderManagement.Current;
                Assert.Same(order, Assert.IsType<OrderStorageEventArgs>(loaded.Info).Order);
                Assert.Equal(order.Directory, loaded.Info.Directory);
                Assert.Same(order, Assert.IsType<OrderStorageEventArgs>(saved.Info).Order);
            }
            finally
            {
                GD.Production.OrderManagement.Reset();
            }
        }

        [Fact]
        public void AChangeOfAStoredSettingIsPassedOnUntilItIsRemoved()
        {
            var counter = new RollCounterSettings();
            ((ISettings)counter).Register();
            object sender = null;
            string property = null;
            // The settings service forwards each property change of a registered setting, with the
            // setting itself as sender.
            ServiceExtensions.Settings.PersistentSettingChanged += (s, e) => { sender = s; property = e.PropertyName; };

            counter.CountGood = !counter.CountGood;
            Assert.Same(counter, sender);
            Assert.Equal(nameof(RollCounterSettings.CountGood), property);

            ServiceExtensions.Settings.Remove(counter);
            sender = null;
            counter.CountGood = !counter.CountGood;
            // Once removed, the setting's changes are no longer forwarded.
            Assert.Null(sender);
        }

        [Fact]
        public void LoadingAJobAsksTheMainWindowToLoadTheCurrentJob()
        {
            new JobService();
            int asked = 0;
            Action onLoad = () => asked++;
            GD.SystemProvider.LoadNewJob += onLoad;
            try
            {
                Storage.CurrentJobName = "B";
                ((IJobService)ServiceExtensions.Services[ServiceType.JobService]).LoadJob();
            }
            finally
            {
                GD.SystemProvider.LoadNewJob -= onLoad;
            }

            // Loading a job sets the loaded job name from the storage service's current name and
            // raises LoadNewJob exactly once.
            Assert.Equal(1, asked);
            Assert.Equal("B", GD.Production.CurrentlyLoadedJobName);
        }

        [Fact]
        public void TheReferenceImageProviderFollowsThePresenceAndAsksForTheDiscard()
        {
            var provider = new ReferenceImageProvider();
            int changes = 0, discards = 0;
            provider.ReferenceImagePresentChanged += () => changes++;
            Action onDiscard = () => discards++;
            GD.SystemProvider.DiscardReferenceImageEvent += onDiscard;
            try
            {
                GD.Production.ReferenceImagePresent = true;
                GD.Production.ReferenceImagePresent = true;
                Assert.True(provider.ReferenceImagePresent);
                provider.DiscardReferenceImage();
            }
            finally
            {
                GD.SystemProvider.DiscardReferenceImageEvent -= onDiscard;
                // The provider's handler is still attached here, so the count of 2 below is taken
                // after the presence has been set back to false.
                GD.Production.ReferenceImagePresent = false;
            }

            Assert.Equal(2, changes);
            Assert.Equal(1, discards);
        }

        [Fact]
        public void TheJobListsUpdateChoiceIsTheValueTheJobLoadReads()
        {
            // Both properties read and write the same value, so a change on either side shows on
            // the other.
            tsProductionData.Instance.UpdateJobBeforeLoad = true;
            Assert.True(GD.Production.UpdateJobBeforeLoad);
            GD.Production.UpdateJobBeforeLoad = false;
            Assert.False(tsProductionData.Instance.UpdateJobBeforeLoad);
        }
    }
}
