/*
 * Reads a defect file through an nqDefectFile reader and exposes its entries, lanes, blobs and
 * rendered images through nested view classes. nqRollMapExplorer owns both the reader and one
 * rmeCurrentEntry. Every per-entry, per-lane and per-blob property reads the reader's current
 * cursor at the moment it is accessed, so values change whenever the cursor moves.
 * GotoAndReadEntry and SelectBlob move that cursor and then redraw the images into native buffers
 * held by a GDMemory. Callers read the Bitmap properties only after one of those calls, because
 * the bitmaps are replaced each time.
 */
using System;
using System.Drawing;
using AuxiliaryFunctions;
using TubeRecorder.DefectFile;

namespace TubeExplorer
{
    /// <summary>
    /// Wraps one nqDefectFile opened in the constructor and disposes it together with the
    /// current-entry view.
    /// </summary>
    public class nqRollMapExplorer : IDisposable
    {
        /// <summary>
        /// Set after the first Dispose call so later calls, including the finalizer, do nothing.
        /// </summary>
        private bool disposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Managed members are released only when disposing is true; the finalizer path only sets
        /// the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Release your resources here.
                    Termination.SafeDispose(ref this.defectFileR);
                    Termination.SafeDispose(ref this.currentEntry);
                }

                disposed = true;
            }
        }

        /// <summary>
        /// Finalizer path: passes false, so the reader and the current-entry view are left to their
        /// own finalization.
        /// </summary>
        ~nqRollMapExplorer()
        {
            Dispose(false);
        }

        /// <summary>
        /// These counters are forwarded live from the reader, and the array-building methods below
        /// size their arrays with them.
        /// </summary>
        public uint NumberOfActiveLanes { get { return defectFileR.NumberOfActiveLanes; } }
        public ulong TotalNumberOfEntries { get { return defectFileR.TotalNumberOfEntries; } }
        public ulong NumberOfReferenceEntries { get { return defectFileR.NumberOfReferenceEntries; } }
        public ulong NumberOfDefectEntries { get { return defectFileR.NumberOfDefectEntries; } }
        public uint MaxSizeOfStoredBlobsData { get { return defectFileR.MaxSizeOfStoredBlobsData; } }
        public uint MaxSizeOfStoredReferenceData { get { return defectFileR.MaxSizeOfStoredReferenceData; } }
        public ulong TotalSize { get { return defectFileR.TotalSize; } }
        public string FileName { get { return defectFileR.FileName; } }
        /// <summary>
        /// Returns the same instance on every call; its contents follow the reader's cursor and are
        /// not a snapshot.
        /// </summary>
        public rmeCurrentEntry CurrentEntry { get { return currentEntry; } }

        /// <summary>
        /// The reader created in the constructor; the nested classes read its CurrentEntry
        /// directly.
        /// </summary>
        private nqDefectFile defectFileR;
        /// <summary>
        /// Created once in the constructor and given a reference back to this explorer so it can
        /// reach the reader.
        /// </summary>
        private rmeCurrentEntry currentEntry;

        /// <summary>
        /// The reader is created before the view, because the view's properties read from that
        /// reader.
        /// </summary>
        public nqRollMapExplorer(string aFilePath, string aFileName)
        {
            defectFileR = new nqDefectFile(aFilePath, aFileName);
            currentEntry = new rmeCurrentEntry(this);
        }

        /// <summary>
        /// Lists the type of every entry reached by stepping the reader's cursor with
        /// ReadHeadersAndNext until it returns false.
        /// </summary>
        public EntryType[] GetEntries()
        {
            // Sized from the header total; slots never reached keep the default value 0.
            var entries = new EntryType[TotalNumberOfEntries];

            var numberOfEntries = 0;

            // Each call advances the shared reader cursor, so this loop leaves the cursor wherever
            // the reading stopped.
            while (defectFileR.ReadHeadersAndNext())
            {
                // Any reader type other than Reference is recorded as Defect.
                entries[numberOfEntries] = defectFileR.CurrentEntry.Type == nqDefectFileEntryType.Reference ? EntryType.Reference : EntryType.Defect;
                numberOfEntries++;
            }

            return entries;
        }

        /// <summary>
        /// Collects the entry numbers of reference entries only, using the same stepping loop as
        /// GetEntries.
        /// </summary>
        public ulong[] GetReferenceEntries()
        {
            var entries = new ulong[NumberOfReferenceEntries];

            var numberOfEntries = 0;

            while (defectFileR.ReadHeadersAndNext())
            {
                if (defectFileR.CurrentEntry.Type == nqDefectFileEntryType.Reference)
                {
                    // Read through the wrapper's CurrentEntry, which takes the number from the
                    // reader entry that was just read.
                    entries[numberOfEntries] = CurrentEntry.EntryNumber;
                    numberOfEntries++;
                }
            }

            return entries;
        }

        /// <summary>
        /// Same loop as GetReferenceEntries but keeps defect entries; the array is sized from
        /// NumberOfDefectEntries.
        /// </summary>
        public ulong[] GetDefectiveEntries()
        {
            var entries = new ulong[NumberOfDefectEntries];

            var numberOfEntries = 0;

            while (defectFileR.ReadHeadersAndNext())
            {
                if (defectFileR.CurrentEntry.Type == nqDefectFileEntryType.Defect)
                {
                    entries[numberOfEntries] = CurrentEntry.EntryNumber;
                    numberOfEntries++;
                }
            }

            return entries;
        }

        /// <summary>
        /// Moves the reader to an entry and rebuilds the entry images. The returned flag comes from
        /// the reader unchanged.
        /// </summary>
        public bool GotoAndReadEntry(ulong aReadIndex, bool suppressLastUsedReferenceCheck = false)
        {
            var result = defectFileR.GotoAndReadEntry(aReadIndex, suppressLastUsedReferenceCheck);
            // Runs even when the reader returns false, so the images always show whatever the
            // reader currently holds.
            CurrentEntry.PrepareImages();
            return result;
        }

        /// <summary>
        /// Starts at 1, so the value 0 matches neither member.
        /// </summary>
        public enum EntryType : ushort
        {
            Reference = 1,
            Defect,
        }

        /// <summary>
        /// View of the reader's current entry. It owns the GDMemory that holds the image buffers,
        /// and it builds the lane and blob views that share that memory.
        /// </summary>
        public class rmeCurrentEntry : IDisposable
        {
            /// <summary>
            /// Implemented explicitly, so callers must cast to IDisposable; the explorer's
            /// SafeDispose call goes through that interface.
            /// </summary>
            void IDisposable.Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            private bool disposed = false;

            /// <summary>
            /// Releases the GDMemory only on the disposing path and only once, guarded by the flag.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (!this.disposed)
                {
                    if (disposing)
                    {
                        if (Memory != null)
                        {
                            Memory.Dispose();                            
                        }
                    }

                    // Change disposed flag last  
                    disposed = true;
                }
            }

            ~rmeCurrentEntry()
            {
                Dispose(false);
            }

            /// <summary>
            /// Buffers are allocated once, when this view is built, at 3200 by 6500; GDMemory adds
            /// 102 rows to each buffer.
            /// </summary>
            private readonly GDMemory Memory = new GDMemory(3200, 6500);

            /// <summary>
            /// Back-reference used by every property to reach the reader.
            /// </summary>
            nqRollMapExplorer rollMapExplorer;
            public readonly rmeCurrentLane CurrentLane;
            public readonly rmeCurrentBlob CurrentBlob;
            /// <summary>
            /// Each of these properties returns the reader's current entry values at the time of
            /// access; nothing is cached.
            /// </summary>
            public ulong EntryNumber { get { return rollMapExplorer.defectFileR.CurrentEntry.CurrentEntryNumber; } }
            public ulong ProcessedLine { get { return rollMapExplorer.defectFileR.CurrentEntry.CurrentProcessedLine; } }
            public ulong RepeatNumber { get { return rollMapExplorer.defectFileR.CurrentEntry.CurrentRepeatNumber; } }
            public ulong CustomRepeatAttributes { get { return rollMapExplorer.defectFileR.CurrentEntry.CustomRepeatAttributes; } }
            public ulong EntrySize { get { return rollMapExplorer.defectFileR.CurrentEntry.CurrentEntrySize; } }
            public bool IsReference { get { return rollMapExplorer.defectFileR.CurrentEntry.IsReference; } }
            /// <summary>
            /// Anything that is not Defect is reported as Reference.
            /// </summary>
            public EntryType Type { get { return rollMapExplorer.defectFileR.CurrentEntry.Type == nqDefectFileEntryType.Defect ? EntryType.Defect : EntryType.Reference; } }
            public uint SizeOfStoredBlobsOrReferenceData { get { return rollMapExplorer.defectFileR.CurrentEntry.SizeOfStoredBlobsOrReferenceData; } }
            public uint TotalNumberOfBlobs { get { return rollMapExplorer.defectFileR.CurrentEntry.TotalNumberOfBlobs; } }
            public uint NumberOfStoredBlobs { get { return rollMapExplorer.defectFileR.CurrentEntry.NumberOfStoredBlobs; } }
            public uint ReferenceColumnsInUse { get { return rollMapExplorer.defectFileR.CurrentEntry.ReferenceColumnsInUse; } }
            public uint ReferenceRowsInUse { get { return rollMapExplorer.defectFileR.CurrentEntry.ReferenceRowsInUse; } }
            public uint ReferenceWidth { get { return rollMapExplorer.defectFileR.CurrentEntry.ReferenceWidth; } }
            public uint ReferenceHeight { get { return rollMapExplorer.defectFileR.CurrentEntry.ReferenceHeight; } }
            public int RegX { get { return rollMapExplorer.defectFileR.CurrentEntry.RegX; } }
            public int RegY { get { return rollMapExplorer.defectFileR.CurrentEntry.RegY; } }
            public double RegQuality { get { return rollMapExplorer.defectFileR.CurrentEntry.RegQuality; } }
            public uint NumberOfDefectiveLanes { get { return rollMapExplorer.defectFileR.CurrentEntry.NumberOfDefectiveLanes; } }
            /// <summary>
            /// These bitmaps are replaced by PrepareImages, so a reference kept by a caller is
            /// disposed on the next entry change.
            /// </summary>
            public Bitmap DefectBitmapReference { get { return Memory.mDefectBitmapReference; } }
            public Bitmap DefectBitmapReferenceWithMask { get { return Memory.mDefectBitmapReferenceWithMask; } }
            public Bitmap DefectBitmapImage { get { return Memory.mDefectBitmapImage; } }
            public Bitmap DefectBitmapMask { get { return Memory.mDefectBitmapMask; } }

            /// <summary>
            /// Shared with the nested lane and blob views, so both read the reader's currently
            /// selected lane and blob.
            /// </summary>
            protected nqDefectFile.EntryData.Lane baseCurrentLane { get { return rollMapExplorer.defectFileR.CurrentEntry.CurrentLane; } }
            protected nqDefectFile.EntryData.Blob baseCurrentBlob { get { return rollMapExplorer.defectFileR.CurrentEntry.CurrentBlob; } }

            private rmeCurrentEntry()
            {
            }

            /// <summary>
            /// Builds the lane and blob views after the explorer reference is set; they reach the
            /// reader only through this instance.
            /// </summary>
            protected internal rmeCurrentEntry(nqRollMapExplorer aRollMapExplorer)
            {
                this.rollMapExplorer = aRollMapExplorer;

                this.CurrentLane = new rmeCurrentLane(this);
                this.CurrentBlob = new rmeCurrentBlob(this);
            }

            /// <summary>
            /// Returns the real lane number at each indexed position from 0 up to
            /// NumberOfDefectiveLanes minus one. A count of 0 gives an empty array.
            /// </summary>
            public int[] GetDefectiveLanes()
            {
                var lanes = this.NumberOfDefectiveLanes;
                var realLanes = new int[lanes];
                var currentEntry = rollMapExplorer.defectFileR.CurrentEntry;

                for (uint ix = 0; ix < lanes; ix++)
                {
                    // Moves the reader's lane cursor, so after the loop CurrentLane refers to the
                    // last defective lane.
                    currentEntry.CurrentLane.SelectIndexedPosition(ix);
                    realLanes[ix] = currentEntry.CurrentLane.RealLaneNumber;
                }

                return realLanes;
            }

            /// <summary>
            /// Selects a lane by its index among the defective lanes, not by its real lane number.
            /// </summary>
            public void SelectLane(uint aLaneIndex)
            {
                rollMapExplorer.defectFileR.CurrentEntry.CurrentLane.SelectIndexedPosition(aLaneIndex);
            }

            /// <summary>
            /// Reads the blob header first, because the blob image is rebuilt from that header's
            /// data stream and size.
            /// </summary>
            public void SelectBlob(uint aBlobIndex)
            {
                rollMapExplorer.defectFileR.CurrentEntry.GotoAndReadBlobHeader(aBlobIndex);
                CurrentBlob.PrepareImages();
            }

            /// <summary>
            /// Fills the native buffers from the reader's current entry and turns each into a new
            /// Bitmap.
            /// </summary>
            protected internal void PrepareImages()
            {
                // A reference entry refreshes only the reference bitmap; the other three keep
                // whatever an earlier defect entry left.
                if (IsReference)
                {
                    AsReferenceImageToBuffer(Memory.mRollMapDefectReferenceBuffer);

                    // The previous Bitmap is disposed before being replaced; the last one
                    // assigned is released in DestroyBuffers.
                    Termination.SafeDispose(ref Memory.mDefectBitmapReference);
                    Memory.mDefectBitmapReference = Memory.mRollMapDefectReferenceBuffer.ToBitmap();
                }
                else
                {
                    // Defect entries render all four buffers before any bitmap is replaced.
                    AsReferenceImageToBuffer(Memory.mRollMapDefectReferenceBuffer);
                    AsReferenceWithMaskImageToBuffer(Memory.mRollMapDefectReferenceWithMaskBuffer);
                    AsDefectImageToBuffer(Memory.mRollMapDefectImageBuffer);
                    AsDefectMaskToBgraBuffer(Memory.mRollMapDefectMaskBuffer);

                    Termination.SafeDispose(ref Memory.mDefectBitmapReference);
                    Termination.SafeDispose(ref Memory.mDefectBitmapReferenceWithMask);
                    Termination.SafeDispose(ref Memory.mDefectBitmapImage);
                    Termination.SafeDispose(ref Memory.mDefectBitmapMask);
                    Memory.mDefectBitmapReference = Memory.mRollMapDefectReferenceBuffer.ToBitmap();
                    Memory.mDefectBitmapReferenceWithMask = Memory.mRollMapDefectReferenceWithMaskBuffer.ToBitmap();
                    Memory.mDefectBitmapImage = Memory.mRollMapDefectImageBuffer.ToBitmap();
                    Memory.mDefectBitmapMask = Memory.mRollMapDefectMaskBuffer.ToBitmap();
                }
            }

            /// <summary>
            /// These four wrappers pass the reader's current entry and the target buffer to the
            /// matching extension method in TubeBase.
            /// </summary>
            private void AsReferenceImageToBuffer(Native.ExclusiveNativeBuffer aBuffer)
            {
                TubeBase.nqExclusiveNativeBufferFileExtension.AsReferenceImageToBuffer(rollMapExplorer.defectFileR.CurrentEntry, aBuffer);
            }

            private void AsReferenceWithMaskImageToBuffer(Native.ExclusiveNativeBuffer aBuffer)
            {
                TubeBase.nqExclusiveNativeBufferFileExtension.AsReferenceWithMaskImageToBuffer(rollMapExplorer.defectFileR.CurrentEntry, aBuffer);
            }

            private void AsDefectImageToBuffer(Native.ExclusiveNativeBuffer aBuffer)
            {
                TubeBase.nqExclusiveNativeBufferFileExtension.AsDefectImageToBuffer(rollMapExplorer.defectFileR.CurrentEntry, aBuffer);
            }

            private void AsDefectMaskToBgraBuffer(Native.ExclusiveNativeBuffer aBuffer)
            {
                TubeBase.nqExclusiveNativeBufferFileExtension.AsDefectMaskToBgraBuffer(rollMapExplorer.defectFileR.CurrentEntry, aBuffer);
            }

            /// <summary>
            /// Lane view whose values come from the reader's currently selected lane; move it with
            /// SelectLane or GetDefectiveLanes.
            /// </summary>
            public class rmeCurrentLane
            {
                private rmeCurrentEntry currentEntry;

                private rmeCurrentLane()
                {
                }

                protected internal rmeCurrentLane(rmeCurrentEntry aCurrentEntry)
                {
                    this.currentEntry = aCurrentEntry;
                }

                /// <summary>
                /// Real lane number as stored in the file, as opposed to the index used by
                /// SelectLane.
                /// </summary>
                public int RealLaneNumber { get { return currentEntry.baseCurrentLane.RealLaneNumber; } }
                public uint NumberOfDefectivePixels { get { return currentEntry.baseCurrentLane.NumberOfDefectivePixels; } }
                public uint ErrorDensityPercentMillions { get { return currentEntry.baseCurrentLane.ErrorDensityPercentMillions; } }
                public uint NumberOfDetectedBlobs { get { return currentEntry.baseCurrentLane.NumberOfDetectedBlobs; } }
                public uint NumberOfStoredBlobs { get { return currentEntry.baseCurrentLane.NumberOfStoredBlobs; } }
                public uint Attributes { get { return currentEntry.baseCurrentLane.Attributes; } }
            }

            /// <summary>
            /// Blob view whose values come from the reader's currently selected blob; SelectBlob
            /// moves it and rebuilds LiveDefectBitmap.
            /// </summary>
            public class rmeCurrentBlob
            {
                private rmeCurrentEntry currentEntry;

                private rmeCurrentBlob()
                {
                }

                protected internal rmeCurrentBlob(rmeCurrentEntry aCurrentEntry)
                {
                    this.currentEntry = aCurrentEntry;
                }

                public ushort Left { get { return currentEntry.baseCurrentBlob.Left; } }
                public ushort Top { get { return currentEntry.baseCurrentBlob.Top; } }
                public ushort Right { get { return currentEntry.baseCurrentBlob.Right; } }
                public ushort Bottom { get { return currentEntry.baseCurrentBlob.Bottom; } }
                public int Width { get { return currentEntry.baseCurrentBlob.Width; } }
                public int Height { get { return currentEntry.baseCurrentBlob.Height; } }
                public int NumberOfDefectPixels { get { return currentEntry.baseCurrentBlob.NumberOfDefectPixels; } }
                public int NumberOfLivePixels { get { return currentEntry.baseCurrentBlob.NumberOfLivePixels; } }
                public int NumberOfRleBlocks { get { return currentEntry.baseCurrentBlob.NumberOfRleBlocks; } }
                public nint VisualDataStream { get { return currentEntry.baseCurrentBlob.VisualDataStream; } }
                public int VisualDataLength { get { return currentEntry.baseCurrentBlob.VisualDataLength; } }

                /// <summary>
                /// Replaced on each SelectBlob, which disposes the previous one.
                /// </summary>
                public System.Drawing.Bitmap LiveDefectBitmap { get { return currentEntry.Memory.mLiveDefectBitmap; } }

                /// <summary>
                /// Builds the blob image in the shared live-defect buffer and converts it to a
                /// Bitmap.
                /// </summary>
                protected internal void PrepareImages()
                {
                    var liveDefectBuffer = currentEntry.Memory.mLiveDefect;

                    // Cleared first so pixels left by a larger earlier blob do not show in this
                    // one.
                    liveDefectBuffer.Clear();
                    ReconstructBgrDefectStream(liveDefectBuffer);
                    // The used area is set to the blob size after drawing, so the bitmap covers
                    // only Width by Height. For example, a 40 by 12 blob gives a 40 by 12 bitmap.
                    liveDefectBuffer.ColumnsInUse = Width;
                    liveDefectBuffer.RowsInUse = Height;
                    Termination.SafeDispose(ref currentEntry.Memory.mLiveDefectBitmap);
                    currentEntry.Memory.mLiveDefectBitmap = currentEntry.Memory.mLiveDefect.ToBitmap();
                }

                /// <summary>
                /// Passes the blob's run-length stream, its size and block count, plus the entry's
                /// registration offsets, to the buffer's own reconstruction.
                /// </summary>
                private void ReconstructBgrDefectStream(Native.ExclusiveNativeBuffer buffer)
                {
                    var blob = currentEntry.baseCurrentBlob;
                    var candidateMaskStream = blob.VisualDataStream;
                    var x = 0;
                    var y = 0;
                    var width = blob.Width;
                    var height = blob.Height;
                    var blocks = blob.NumberOfRleBlocks;
                    // Registration offsets come from the entry, not the blob, so every blob of an
                    // entry gets the same offset.
                    var beginColumn = currentEntry.RegX;
                    var beginRow = currentEntry.RegY;

                    buffer.ReconstructBgrDefectStream(
                        candidateMaskStream,
                        x,
                        y,
                        width,
                        height,
                        blocks,
                        beginColumn,
                        beginRow
                        );
                }
            }
        }

        /// <summary>
        /// Holds the five native buffers and the Bitmaps made from them; buffer sizes only grow
        /// when CreateBuffers is called again.
        /// </summary>
        protected internal class GDMemory : IDisposable
        {
            protected internal Native.ExclusiveNativeBuffer mRollMapDefectReferenceBuffer;
            protected internal Native.ExclusiveNativeBuffer mRollMapDefectReferenceWithMaskBuffer;
            protected internal Native.ExclusiveNativeBuffer mRollMapDefectImageBuffer;
            protected internal Native.ExclusiveNativeBuffer mRollMapDefectMaskBuffer;
            protected internal Native.ExclusiveNativeBuffer mLiveDefect;

            protected internal Bitmap mDefectBitmapReference;
            protected internal Bitmap mDefectBitmapReferenceWithMask;
            protected internal Bitmap mDefectBitmapImage;
            protected internal Bitmap mDefectBitmapMask;
            /// <summary>
            /// Released in DestroyBuffers like the other bitmaps.
            /// </summary>
            protected internal Bitmap mDefectPreparedBitmap;
            protected internal Bitmap mDefectResultBitmap;
            protected internal Bitmap mLiveDefectBitmap;

            private int currentWidth;
            private int currentHeight;

            /// <summary>
            /// Releases all buffers and bitmaps; called before new buffers are created and when the
            /// object is disposed.
            /// </summary>
            protected virtual void DestroyBuffers()
            {
                Termination.SafeDispose(ref mRollMapDefectReferenceBuffer);
                Termination.SafeDispose(ref mRollMapDefectReferenceWithMaskBuffer);
                Termination.SafeDispose(ref mRollMapDefectImageBuffer);
                Termination.SafeDispose(ref mRollMapDefectMaskBuffer);
                Termination.SafeDispose(ref mLiveDefect);

                Termination.SafeDispose(ref mDefectBitmapReference);
                Termination.SafeDispose(ref mDefectBitmapReferenceWithMask);
                Termination.SafeDispose(ref mDefectBitmapImage);
                Termination.SafeDispose(ref mDefectBitmapMask);
                Termination.SafeDispose(ref mDefectPreparedBitmap);
                Termination.SafeDispose(ref mDefectResultBitmap);
                Termination.SafeDispose(ref mLiveDefectBitmap);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// There is no disposed flag here, so every disposing call runs DestroyBuffers again.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (disposing)
                {
                    DestroyBuffers();
                }
            }

            /// <summary>
            /// Finalizer path passes false, so the native buffers and bitmaps are not touched.
            /// </summary>
            ~GDMemory()
            {
                Dispose(false);
            }

            /// <summary>
            /// Allocates buffers immediately, so the object is ready for drawing once it is
            /// constructed.
            /// </summary>
            public GDMemory(int aWidth, int aHeight)
            {
                CreateBuffers(aWidth, aHeight);
            }

            /// <summary>
            /// Destroys the current buffers, then recreates them at the larger of the stored and
            /// requested sizes.
            /// </summary>
            protected void CreateBuffers(int aWidth, int aHeight)
            {
                DestroyBuffers();
                // Sizes never shrink. For example, from 3200 by 6500, a request of 1000 by 8000
                // gives 3200 by 8000.
                currentWidth = currentWidth < aWidth ? aWidth : currentWidth;
                currentHeight = currentHeight < aHeight ? aHeight : currentHeight;
                InternalCreateBuffers(currentWidth, currentHeight);
            }

            /// <summary>
            /// Creates the five buffers at the same size, each with 102 rows added to the height.
            /// </summary>
            protected virtual void InternalCreateBuffers(int aWidth, int aHeight)
            {
                // The other arguments are passed unchanged to every buffer.
                mRollMapDefectReferenceBuffer = new Native.ExclusiveNativeBuffer(0, aWidth, aHeight + 102, false);
                mRollMapDefectReferenceWithMaskBuffer = new Native.ExclusiveNativeBuffer(0, aWidth, aHeight + 102, false);

                mRollMapDefectImageBuffer = new Native.ExclusiveNativeBuffer(0, aWidth, aHeight + 102, false);
                mRollMapDefectMaskBuffer = new Native.ExclusiveNativeBuffer(0, aWidth, aHeight + 102, false);
                mLiveDefect = new Native.ExclusiveNativeBuffer(0, aWidth, aHeight + 102, false);
            }
        }

    }
}
