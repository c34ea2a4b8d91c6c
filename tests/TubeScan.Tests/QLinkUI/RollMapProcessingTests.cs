using System;
using System.IO;
using System.Runtime.InteropServices;
using Brilato.Core;
using Brilato.Licensing;
using JalbeNix.ServiceRegistry;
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

        public RollMapProcessingTests()
        {
            ServiceExtensions.Services.Uninitialize();
            new MemorySettingsService().Add(new RecorderSettings());
            new LicenseService();
            var service = new DefectFileService();
            ServiceExtensions.Services.Initialize();
            service.OpenDefectStorageFileWrite(Path.Combine(m_Folder.Path, "rollmap.tdf"));
            DefectFileTests.Record(service);
            service.Close();
        }

        public void Dispose()
        {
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

            Assert.Equal(11, data.Maximum);
            Assert.Equal(0, data.Position);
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
            while (SequentialTasks.ConcurrentTasksQLink.TryTake(out _)) { }

            using (var file = new nqDefectFile(m_Folder.Path, "rollmap.tdf"))
            using (var processing = new nQLinkDynamicRollMapProcessingClass(buffers, roll, file))
            {
                buffers.UpdateSize((int)file.MaxColumns, (int)file.MaxRows);
                processing.SelectStorageIndicies(new SelectedDefect(new LaneError(0, -1, 10, 1, 0), false), 0b10);

                Assert.True(SequentialTasks.ConcurrentTasksQLink.TryTake(out SequentialTask task, 5000));
                var show = Assert.IsType<ShowDefectImageTask>(task);
                Assert.Same(roll, show.RollTicket);
                Assert.Equal(0b10u, show.WasteMask);
            }

            Assert.Equal(50, buffers.ReferenceImage.ColumnsInUse);
            Assert.Equal(-1, Pixel(buffers.DefectMaskImage, 11, 6));
            Assert.Equal(0, Pixel(buffers.DefectMaskImage, 30, 20));
        }

        private static int Pixel(Native.ExclusiveNativeBuffer buffer, int x, int y)
        {
            return Marshal.ReadInt32(buffer.MemoryPtr, (y * buffer.Width + x) * 4);
        }
    }
}
