/*
 * Tests the roll-map defect file: DefectFileService writes it, and nqDefectFile, nqRollMapExplorer
 * and the explorer examples read it back. The constructor empties the service registry and
 * registers recorder settings and a licence service; each test then initializes services, opens a
 * .tdf in a temporary folder, records with Record, closes, and checks the files, the entries read
 * back, waste state or the presenters told. Dispose empties the registry again and deletes the
 * folder. Record writes one reference followed by two inspection entries, and several tests assert
 * on exactly that content.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Brilato.Licensing;
using JalbeNix.ServiceRegistry;
using Native;
using TubeContracts.Enums;
using TubeExplorer;
using TubeRecorder;
using TubeRecorder.DefectFile;
using TubeScan.Tests.Helpers;
using TubeContracts.Rollmap;
using TubeSpeedAlgorithms;
using TubeSystem;
using TubeSystem.Objects;
using TubeSystem.Objects.Orders;
using TubeWpfControls;
using Xunit;

namespace TubeScan.Tests.TubeRecorder
{
    /// <summary>
    /// Runs in the nqDirectory collection, so it never runs alongside other tests in that
    /// collection; one test here changes the static nqDirectory.BasePath.
    /// </summary>
    [Collection("nqDirectory")]
    public class DefectFileTests : IDisposable
    {
        private readonly TempFolder m_Folder = new TempFolder();
        /// <summary>
        /// The four lane widths add up to 20 + 20 + 5 + 15 = 60, the number of columns in use in
        /// every test image.
        /// </summary>
        private static readonly LaneSize[] s_Lanes = { new LaneSize(0, 20), new LaneSize(20, 20), new LaneSize(40, 5), new LaneSize(45, 15) };

        public DefectFileTests()
        {
            ServiceExtensions.Services.Uninitialize();
            new MemorySettingsService().Add(new RecorderSettings());
            // The licence service is created with nothing more set up; under it the first test
            // expects a bookmark file of length zero.
            new LicenseService();
        }

        public void Dispose()
        {
            ServiceExtensions.Services.Uninitialize();
            m_Folder.Dispose();
        }

        /// <summary>
        /// Builds a 64 by 32 buffer with 60 by 30 in use and writes each 32-bit pixel row by row
        /// with a stride of 64 × 4 bytes; pixel (3, 2), for example, goes to offset (2 × 64 + 3) ×
        /// 4 = 524. Pixels outside the in-use area are written too.
        /// </summary>
        internal static ExclusiveNativeBuffer Image(Func<int, int, int> pixel)
        {
            var buffer = new ExclusiveNativeBuffer(0, 64, 32, false) { ColumnsInUse = 60, RowsInUse = 30 };
            for (int y = 0; y < 32; y++)
                for (int x = 0; x < 64; x++)
                    Marshal.WriteInt32(buffer.MemoryPtr, (y * 64 + x) * 4, pixel(x, y));
            return buffer;
        }

        /// <summary>
        /// Two inspected repeats with one reference: a 4x4 defect in lane 1 and a line across lanes
        /// 3 and 4, then a single pixel.
        /// </summary>
        internal static void Record(DefectFileService service)
        {
            // Opaque pixels with green x × 4 and blue y × 8, at most 252 and 248, so neither
            // spills into the next byte; unchecked lets 0xFF000000 become a negative int.
            var reference = Image((x, y) => unchecked((int)0xFF000000) | (x * 4 << 8) | (y * 8));
            var live = Image((x, y) => unchecked((int)0xFF000000) | (200 << 16) | (y << 8) | x).CreateCircularSnapShot(0, 32);
            var results = new int[4, 33];
            results[0, 1] = 16;
            results[0, 3] = 5;
            var laneAreas = Enumerable.Repeat(600, 32).ToArray();
            var blobs = new nqBlobFilter(64, 32, 1);
            // The blob image holds a 4 by 4 square at x 10 to 13, y 5 to 8, and a 10-pixel line at
            // y 20, x 40 to 49; the second pass leaves only the pixel at (3, 3).
            blobs.Process(Image((x, y) => (x >= 10 && x < 14 && y >= 5 && y < 9) || (y == 20 && x >= 40 && x < 50) ? 0xFF : 0));
            service.AddInspectionEntry(1000, 10, 0, 1, 2, 0.9, 0.8, reference, 500, 5, live, Image((x, y) => 0), new[] { blobs }, results, laneAreas, 50, new WasteOperationControl(), s_Lanes, 0, false, null);
            // A manual lane defect is recorded between the two inspection entries.
            service.AddLaneDefect(1, WasteState.Manual, LaneDefectSize.Large);
            blobs.Process(Image((x, y) => x == 3 && y == 3 ? 0xFF : 0));
            // Both entries pass the same reference buffer; the readback tests find only one
            // reference entry stored.
            service.AddInspectionEntry(2000, 11, 0, 0, 0, 0.9, 0.7, reference, 500, 5, live, Image((x, y) => 0), new[] { blobs }, results, laneAreas, 50, new WasteOperationControl(), s_Lanes, 0, false, null);
        }

        [Fact]
        public void ServiceWritesTheDefectFileWhichReadsBackWithItsEntriesButNoBookmarksWithoutLicence()
        {
            var service = new DefectFileService();
            Assert.True(ServiceExtensions.Services.Initialize());
            service.OpenDefectStorageFileWrite(Path.Combine(m_Folder.Path, "rollmap.tdf"));
            Record(service);
            Assert.Equal(0, service.GetLastError().Lane);
            // A second reader opened on the writer's own file reads entry 2, the second inspection
            // with repeat number 11, while writing is still under way; it is disposed before Flush
            // and Close.
            var shared = new nqDefectFile(service.DefectFile);
            Assert.True(shared.ReadDefectEntry(2, null));
            Assert.Equal(11ul, shared.CurrentEntry.CurrentRepeatNumber);
            shared.Dispose();
            service.Flush();
            service.Close();

            using (var file = new nqDefectFile(m_Folder.Path, "rollmap.tdf"))
            {
                // Three entries: the shared reference plus the two inspections; entry 1 holds the
                // first inspection's two blobs with lane bits 0 and 2 set, and entry 0, the
                // reference, is not a defect entry, so reading it fails.
                Assert.Equal(3ul, file.TotalNumberOfEntries);
                Assert.Equal(1ul, file.NumberOfReferenceEntries);
                Assert.True(file.ReadDefectEntry(1, null));
                Assert.Equal(2u, file.CurrentEntry.NumberOfStoredBlobs);
                Assert.Equal(0b101u, file.CurrentEntry.DefectiveLanes);
                Assert.False(file.ReadDefectEntry(0, null));
            }
            // The index file is written next to the .tdf, and the bookmark file exists but is
            // empty.
            Assert.True(File.Exists(Path.Combine(m_Folder.Path, "rollmap.tdi")));
            Assert.Equal(0, new FileInfo(Path.Combine(m_Folder.Path, "rollmap.tbp")).Length);
        }

        /// <summary>
        /// Auto waste, activation count 1, lane 2 defective on the second repeat only, passed on as
        /// TubeScanMain's defect file writer does: a defective lane's state with Manual, Start or
        /// Sample (mask 13), a clean lane's with ManualAuto. The lane's waste ends where it went clean;
        /// the web's waste there, the roll's first, is in the waste mask.
        /// </summary>
        [Fact]
        public void AutoWasteOfALaneEndsOnTheRollMapWhereTheLaneWentClean()
        {
            var service = new DefectFileService();
            Assert.True(ServiceExtensions.Services.Initialize());
            service.OpenDefectStorageFileWrite(Path.Combine(m_Folder.Path, "rollmap.tdf"));
            var waste = new WasteOperationControl();
            // Four repeats in which only lane bit 1, the second lane, is defective, and only on
            // the second repeat.
            foreach (uint lanes in new uint[] { 0, 0b10, 0, 0 })
            {
                waste.ProcessStates(1, 0, false, new LaneMask { Value = lanes }, 2);
                for (int i = 0; i < 2; i++)
                {
                    // A defective lane is passed on if its state has any flag in 13 = 0b1101, a
                    // clean lane only if it carries ManualAuto; i + 1 gives the one-based lane
                    // number AddLaneDefect takes.
                    if (LaneMask.HasLaneDefect(lanes, i) ? ((int)waste[i] & 13) != 0 : waste[i].HasFlag(WasteState.ManualAuto))
                    {
                        service.AddLaneDefect(i + 1, waste[i], LaneDefectSize.Small);
                    }
                }
                service.AddWebWaste(waste.WebWasteState);
                // Moves the live position on after each repeat, so the waste ranges cover
                // successive repeats.
                service.LivePositionIncrementToMaximum();
            }
            // The second lane's waste is a single range that stops at 1, where that lane went
            // clean again.
            Assert.Equal(1, service.DefectsData.LaneWaste[1].Single().Stop);
            // Waste mask 1 has every bit set and waste mask 2 none.
            Assert.Equal(uint.MaxValue, service.GetWasteMask(1));
            Assert.Equal(0u, service.GetWasteMask(2));
            service.Close();
        }

        /// <summary>
        /// The roll map is written to rollmap.tdf in the running roll's folder: at the start (no
        /// ticket yet) and for each new roll.
        /// </summary>
        [Fact]
        public void TheRollMapIsOpenedInTheFolderOfTheRunningRoll()
        {
            // The current roll ticket and the base path are global; the finally block puts both
            // back even if an assert fails.
            var previous = Brilato.Core.GD.Production.CurrentRollTicket;
            nqDirectory.BasePath = m_Folder.Path;
            try
            {
                var service = new DefectFileService();
                ServiceExtensions.Services.Initialize();
                // A fresh ticket gives DefectFilm a path in that roll's folder, which is where the
                // file must then exist.
                Brilato.Core.GD.Production.GenerateNewRollTicket();
                service.OpenDefectStorageFileWrite(Brilato.Core.GD.Production.DefectFilm);
                service.Close();
                Assert.True(File.Exists(Path.Combine(Brilato.Core.GD.Production.CurrentRollTicket.AbsoluteDirectory, "rollmap.tdf")));
            }
            finally
            {
                Brilato.Core.GD.Production.CurrentRollTicket = previous;
                nqDirectory.BasePath = null;
            }
        }

        /// <summary>
        /// Records every object either NotifyUpdate overload receives; the lock keeps concurrent
        /// notifications from corrupting the list.
        /// </summary>
        private class RollMap : nqIDefectsPresenter, IDefectBookmarksPresenter
        {
            public readonly List<object> Told = new List<object>();

            public void NotifyUpdate(DefectsData aDefectsData, NotifyAction aNotifyAction) { lock (Told) Told.Add(aDefectsData); }

            public void NotifyUpdate(bool aReverseDirection, IDefectBookmarksData defectBookmarksData) { lock (Told) Told.Add(defectBookmarksData); }
        }

        [Fact]
        public void RecordedDefectsAndBookmarksReachThePresentersTubeScanRegisters()
        {
            var rollMap = new RollMap();
            // As TubeScan's main window registers its roll map window (TubeScanMain.2.cs).
            DefectsData.DefectPresentersRegistrarInstance.Presenter = rollMap;
            // Bookmark presenters are registered in a list, while defect presenters occupy a
            // single slot; the finally block undoes both so later tests notify nothing here.
            DefectsData.BookmarksPresentersRegistrarInstance.RegisterPresenter(rollMap);
            try
            {
                var service = new DefectFileService();
                ServiceExtensions.Services.Initialize();
                service.OpenDefectStorageFileWrite(Path.Combine(m_Folder.Path, "rollmap.tdf"));
                Record(service);
                service.Close();

                // Contains compares with the very DefectsData and Bookmarks objects of this
                // service, so the presenter must have been told about these instances.
                Assert.Contains(service.DefectsData, rollMap.Told);
                Assert.Contains(service.DefectsData.Bookmarks, rollMap.Told);
            }
            finally
            {
                DefectsData.DefectPresentersRegistrarInstance.Presenter = null;
                DefectsData.BookmarksPresentersRegistrarInstance.UnregisterPresenter(rollMap);
            }
        }

        [Fact]
        public void ExplorerWalksTheEntriesLanesAndBlobsOfARecordedRoll()
        {
            var service = new DefectFileService();
            ServiceExtensions.Services.Initialize();
            service.OpenDefectStorageFileWrite(Path.Combine(m_Folder.Path, "TestDefectFilm.tdf"));
            Record(service);
            service.Close();

            using (var explorer = new nqRollMapExplorer(m_Folder.Path, "TestDefectFilm.tdf"))
            {
                // Entry 0 is the reference, entries 1 and 2 the two inspections written by Record.
                Assert.Equal(new[] { nqRollMapExplorer.EntryType.Reference, nqRollMapExplorer.EntryType.Defect, nqRollMapExplorer.EntryType.Defect }, explorer.GetEntries());
                Assert.True(explorer.GotoAndReadEntry(1));
                var entry = explorer.CurrentEntry;
                Assert.Equal(new[] { 1, 3 }, entry.GetDefectiveLanes());
                Assert.Equal(50, entry.DefectBitmapReference.Width);
                // (11, 6) lies inside the 4 by 4 blob at x 10 to 13, y 5 to 8, so the masked
                // reference marks it red.
                Assert.Equal(System.Drawing.Color.Red.ToArgb(), entry.DefectBitmapReferenceWithMask.GetPixel(11, 6).ToArgb());
                // Blob 1 is the 10-pixel line from x 40 to 49, hence width 10.
                entry.SelectBlob(1);
                Assert.Equal(10, entry.CurrentBlob.Width);
            }

            // Points both example programs at the temporary roll map before running them.
            TubeExplorerDoc.nqRollMapExplorerSimpleExample.rollmapPath = m_Folder.Path;
            TubeExplorerDoc.nqRollMapExplorerImageExample.rollmapPath = m_Folder.Path;
            var output = new StringWriter();
            // Console output is captured, and two empty input lines are supplied for the examples
            // to read.
            Console.SetOut(output);
            Console.SetIn(new StringReader("\n\n"));
            new TubeExplorerDoc.nqRollMapExplorerSimpleExample().Run();
            new TubeExplorerDoc.nqRollMapExplorerImageExample().Run();
            // Standard output is reattached to the real stream, with AutoFlush so later writes are
            // not held back.
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
            Assert.Contains("Repeat Number    11", output.ToString());
            Assert.Contains("Ready: total 3 images written.", output.ToString());
            // The image example writes PNG files into the current directory; any name ending in an
            // underscore and three characters is deleted.
            foreach (var png in Directory.GetFiles(Environment.CurrentDirectory, "*_???.png"))
            {
                File.Delete(png);
            }
        }

        [Fact]
        public void MissingDamagedOrUnindexedDefectFilesAreRefused()
        {
            var service = new DefectFileService();
            ServiceExtensions.Services.Initialize();
            service.OpenDefectStorageFileWrite(Path.Combine(m_Folder.Path, "rollmap.tdf"));
            Record(service);
            service.Close();
            // Copies rollmap with the given extension to a new name in the same folder and returns
            // the new path.
            string Copy(string name, string extension) { var target = Path.Combine(m_Folder.Path, name + extension); File.Copy(Path.Combine(m_Folder.Path, "rollmap" + extension), target); return target; }

            // A missing file throws on opening, while ReadHeader on the same path returns a header
            // with zero entries instead.
            Assert.Throws<ArgumentException>(() => new nqDefectFile(m_Folder.Path, "missing.tdf"));
            Assert.Equal(0ul, nqDefectFile.ReadHeader(Path.Combine(m_Folder.Path, "missing.tdf")).TotalEntries);
            // Only the .tdf is copied, without its .tdi index, and opening it must throw.
            Copy("noindex", ".tdf");
            Assert.ThrowsAny<Exception>(() => new nqDefectFile(m_Folder.Path, "noindex.tdf"));
            // With the index present but the last 10 bytes of the .tdf cut off, opening must throw
            // as well.
            using (var truncated = new FileStream(Copy("truncated", ".tdf"), FileMode.Open)) truncated.SetLength(truncated.Length - 10);
            Copy("truncated", ".tdi");
            Assert.ThrowsAny<Exception>(() => new nqDefectFile(m_Folder.Path, "truncated.tdf"));
        }
    }
}
