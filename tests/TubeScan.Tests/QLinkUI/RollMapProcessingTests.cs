/*
 * Records one defect file with the shared recorder helper, then reads it back in several ways. The
 * roll map is parsed into DefectsData. A selected defect's images are loaded into
 * RewinderImageBuffer, and a ShowDefectImageTask is queued. A defect is taught from the file being
 * written, and teaching raises the event that rebuilds the min/max templates. The service
 * registry, task queues and GD are static, so each test resets or restores them, and the
 * collection keeps these tests from running in parallel with others in it.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Brilato.Core;
using Brilato.Licensing;
using JalbeNix.ServiceRegistry;
using Native;
using TubeRecorder;
using TubeRecorder.DefectFile;
using TubeScan.Tests.Helpers;
using TubeScan.Tests.TubeRecorder;
using TubeScan.Tests.TubeSystem;
using TubeSystem.Objects;
using TubeSystem.Objects.Orders;
using Xunit;

namespace TubeScan.Tests.QLinkUI
{
    /// <summary>
    /// A finished roll in the rewinder and the editor: its roll map read from the defect file, and
    /// the images of a selected defect read into the image buffers for the viewing thread.
    /// </summary>
    [Collection("nqDirectory")]
    public class RollMapProcessingTests : IDisposable
    {
        private readonly TempFolder m_Folder = new TempFolder();
        private readonly DefectFileService m_Service;

        public RollMapProcessingTests()
        {
            // Each test begins from an uninitialized registry, and the settings, license and
            // defect file services are made before Initialize is called. The roll map is then
            // written and closed, so every test reads the same recorded file.
            ServiceExtensions.Services.Uninitialize();
            new MemorySettingsService().Add(new RecorderSettings());
            new LicenseService();
            m_Service = new DefectFileService();
            ServiceExtensions.Services.Initialize();
            m_Service.OpenDefectStorageFileWrite(Path.Combine(m_Folder.Path, "rollmap.tdf"));
            DefectFileTests.Record(m_Service);
            m_Service.Close();
        }

        public void Dispose()
        {
            // Uninitializing again keeps this test's services from leaking into the next test that
            // uses the registry.
            ServiceExtensions.Services.Uninitialize();
            m_Folder.Dispose();
        }

        [Fact]
        public void TheRollMapHasTheDefectsOfTheFileAtTheirRepeatsWithTheirEntries()
        {
            var data = new DefectsData();
            using (var file = new nqDefectFile(m_Folder.Path, "rollmap.tdf"))
            {
                file.ParseRollMap(data);
            }

            // The recorded file spans repeats up to 11, and parsing leaves the position at 0.
            Assert.Equal(11, data.Maximum);
            Assert.Equal(0, data.Position);
            // Searching from -1 starts before the first repeat, so the first defect is found:
            // repeat 10 at storage index 1. Searching forward from 10 then finds repeat 11 at
            // storage index 2.
            LaneError first = data.FindNextDefectiveRepeat(-1, 4, DefectSearchTypes.AllDefects);
            Assert.Equal(10, first.DefectPosition);
            Assert.Equal(1, first.DefectStorageIndex);
            LaneError last = data.FindNextDefectiveRepeat(10, 4, DefectSearchTypes.forwarded);
            Assert.Equal(11, last.DefectPosition);
            Assert.Equal(2, last.DefectStorageIndex);
        }

        [Fact]
        public void ASelectedDefectIsReadIntoTheBuffersAndHandedToTheViewingThread()
        {
            RollTicket roll = RollTicketTests.CreateRoll(m_Folder.Path, m_Folder.Path);
            var buffers = new RewinderImageBuffer();
            // Draining the QLink task queue first ensures the task taken below comes from this
            // selection and not from an earlier test.
            while (SequentialTasks.ConcurrentTasksQLink.TryTake(out _)) { }

            using (var file = new nqDefectFile(m_Folder.Path, "rollmap.tdf"))
            using (var processing = new nQLinkDynamicRollMapProcessingClass(buffers, roll, file))
            {
                // The buffers are sized to the file's columns and rows before a defect is
                // selected, so the images read in have room.
                buffers.UpdateSize((int)file.MaxColumns, (int)file.MaxRows);
                processing.SelectStorageIndicies(new SelectedDefect(new LaneError(0, -1, 10, 1, 0), false), 0b10);

                // The task is handed over asynchronously, so the test waits up to 5 seconds for
                // it. The waste mask 0b10 passed to the selection comes back unchanged on the
                // task.
                Assert.True(SequentialTasks.ConcurrentTasksQLink.TryTake(out SequentialTask task, 5000));
                var show = Assert.IsType<ShowDefectImageTask>(task);
                Assert.Same(roll, show.RollTicket);
                Assert.Equal(0b10u, show.WasteMask);
            }

            Assert.Equal(50, buffers.ReferenceImage.ColumnsInUse);
            // The defect mask pixel at (11, 6) has all bits set, while (30, 20) lies outside the
            // defect and reads 0.
            Assert.Equal(-1, Pixel(buffers.DefectMaskImage, 11, 6));
            Assert.Equal(0, Pixel(buffers.DefectMaskImage, 30, 20));
        }

        /// <summary>
        /// The inspection program's roll map gets the defect file the running roll is writing.
        /// </summary>
        [Fact]
        public void ADefectOfTheRollBeingWrittenIsReadShownAndHandedOnToBeTaught()
        {
            // A second file is opened for writing in a "live" subfolder and left open, so the
            // processing reads the file the service is still writing.
            m_Service.OpenDefectStorageFileWrite(Path.Combine(m_Folder.Path, "live", "rollmap.tdf"));
            DefectFileTests.Record(m_Service);
            var buffers = new RewinderImageBuffer();
            buffers.UpdateSize(64, 32);
            DefectFileEntryData taught = null;
            using (var processing = new nqDynamicRollMapProcessingClass(buffers, null, m_Service.DefectFile, false))
            {
                processing.OnTeach += entry => taught = entry;
                // Teaching raises OnTeach with the entry of repeat 10.
                processing.Teach(new SelectedDefect(new LaneError(0, -1, 10, 1, 0), false), 0);
            }
            // The service is closed only after the processing is disposed, because the processing
            // reads from the service's open file.
            m_Service.Close();

            // The task is taken without waiting, so it must already be on the inspection program's
            // queue, not the QLink queue, by the time Teach returns.
            Assert.True(SequentialTasks.ConcurrentTasks.TryTake(out SequentialTask task));
            Assert.IsType<ShowDefectImageTask>(task);
            Assert.Equal(10ul, taught.CurrentRepeatNumber);
        }

        /// <summary>
        /// The main window makes the inspection's min/max templates anew when they are invalidated.
        /// </summary>
        [Fact]
        public void TeachingADefectMakesTheMinMaxTemplatesAnew()
        {
            // GD.Memory.mReference and the event subscription are static. Both are restored in the
            // finally block so later tests see neither the 64 x 32 buffer nor this handler.
            ExclusiveNativeBuffer previous = GD.Memory.mReference;
            int invalidated = 0;
            Action invalidate = () => invalidated++;
            GD.SystemProvider.InvalidateMinMaxImagesEvent += invalidate;
            try
            {
                GD.Memory.mReference = new ExclusiveNativeBuffer(0, 64, 32, false);
                using (var file = new nqDefectFile(m_Folder.Path, "rollmap.tdf"))
                {
                    // Entry 1 is the first recorded defect.
                    Assert.True(file.GotoAndReadEntry(1));
                    DefectTeaching.Teach(file.CurrentEntry, null);
                }
                // One teach raises the invalidation exactly once.
                Assert.Equal(1, invalidated);
            }
            finally
            {
                GD.SystemProvider.InvalidateMinMaxImagesEvent -= invalidate;
                GD.Memory.mReference = previous;
            }
        }

        private static int Pixel(Native.ExclusiveNativeBuffer buffer, int x, int y)
        {
            // Pixels are 32-bit and stored row by row. For example, (11, 6) in a 64-pixel-wide
            // buffer sits at byte (6 x 64 + 11) x 4 = 1580.
            return Marshal.ReadInt32(buffer.MemoryPtr, (y * buffer.Width + x) * 4);
        }
    }
}
