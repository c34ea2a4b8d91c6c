using System;

namespace TubeRecorder.DefectFile
{
    /// <summary>
    /// Members the roll-map explorer (TubeExplorer) reads a defect file with, and the short
    /// write constructor of DefectFileService.
    /// </summary>
    public partial class nqDefectFile
    {
        /// <summary>
        /// Write mode without a reference size: the header's reference width and height stay 0;
        /// each reference entry carries its own size.
        /// </summary>
        public nqDefectFile(int aNqConst_MaxNoOfLanesForSIMDAlgorithms, int aNqConst_MaxImagesPerLane, string aFilePath, string aFileName, UInt32 aMaxNumberOfEntries,
            UInt32 aNumberOfActiveLanes)
            : this(aNqConst_MaxNoOfLanesForSIMDAlgorithms, aNqConst_MaxImagesPerLane, aFilePath, aFileName, aMaxNumberOfEntries, aNumberOfActiveLanes, 0, 0)
        {
        }

        /// <summary>
        /// Loads entry aReadIndex into CurrentEntry whatever its type, together with the pixels of
        /// its reference: a defect entry with its blob data and areas, a reference entry with its
        /// header. The reference is read again only when it is not the one loaded last, or always
        /// with suppressLastUsedReferenceCheck. Returns false when the entry can't be read.
        /// </summary>
        public bool GotoAndReadEntry(ulong aReadIndex, bool suppressLastUsedReferenceCheck = false)
        {
            if (suppressLastUsedReferenceCheck)
            {
                LastReadReference = UInt32.MaxValue;
            }

            if (!ReadReferenceEntry(aReadIndex))
            {
                return false;
            }

            try
            {
                var indexEntry = indexFile.GotoAndRead(aReadIndex);
                if (indexEntry == null)
                {
                    return false;
                }

                if (indexEntry.IsReference)
                {
                    // A reference that was loaded before is not read again, so its header is put
                    // back into CurrentEntry here.
                    CurrentEntry.ReadHeader(defectFileReadOnly, indexEntry.DefectFilmPosition);
                    defectFileEntries.CheckEntryConsistency(indexEntry, CurrentEntry, aReadIndex, indexEntry.DefectFilmPosition);
                    return true;
                }
            }
            catch (Exception ex)
            {
                logger.Warn(ex, "Couldn't read defect file entry with index {0} from file {1}", aReadIndex, fileName);
                return false;
            }

            return ReadDefectEntry(aReadIndex, null);
        }

        /// <summary>
        /// Views of the lane records and blob records of DefectFileEntryData.
        /// </summary>
        public static class EntryData
        {
            /// <summary>
            /// Cursor over the defective lanes of an entry, in lane order; SelectIndexedPosition
            /// chooses the lane the properties show.
            /// </summary>
            public class Lane
            {
                private readonly DefectFileEntryData entry;
                private int index = -1;

                internal Lane(DefectFileEntryData aEntry)
                {
                    entry = aEntry;
                }

                public void SelectIndexedPosition(uint aIndex)
                {
                    if (aIndex >= entry.NumberOfDefectiveLanes)
                    {
                        throw new ArgumentOutOfRangeException(nameof(aIndex), $"Entry {entry.CurrentEntryNumber} has {entry.NumberOfDefectiveLanes} defective lanes.");
                    }

                    index = (int) aIndex;
                }

                /// <summary>
                /// Lane number from 1 (lane index + 1).
                /// </summary>
                public int RealLaneNumber => Record.RealLaneNumber;

                public uint NumberOfDefectivePixels => Record.NumberOfDefectivePixels;

                /// <summary>
                /// Defect pixels per lane area in percent times a million: 1000000 is 1 %.
                /// </summary>
                public uint ErrorDensityPercentMillions => Record.ErrorDensityPercentMillions;

                /// <summary>
                /// Images of the lane with a defect.
                /// </summary>
                public uint NumberOfDetectedBlobs => Record.NumberOfDetectedBlobs;

                /// <summary>
                /// Images with a defect among those the inspection keeps per lane.
                /// </summary>
                public uint NumberOfStoredBlobs => Record.NumberOfStoredBlobs;

                /// <summary>
                /// Low byte: TubeContracts.Enums.LaneDefectSize (255 for none); from bit 8 the
                /// lane's TubeSystem.WasteState.
                /// </summary>
                public uint Attributes => Record.Attributes;

                internal void Reset()
                {
                    index = -1;
                }

                private DefectFileEntryData.LaneRecord Record
                {
                    get
                    {
                        if (index < 0 || index >= entry.NumberOfDefectiveLanes)
                        {
                            throw new InvalidOperationException("No defective lane is selected.");
                        }

                        return entry.GetLaneRecord(index);
                    }
                }
            }

            /// <summary>
            /// Header of one stored blob record and where its visual data starts in memory.
            /// </summary>
            public class Blob : DefectFileEntryBlob
            {
                internal Blob(DefectFileEntryData aEntry)
                    : base(aEntry)
                {
                }

                /// <summary>
                /// Start of the blob's run-length blocks and live pixels in the entry's blob data.
                /// </summary>
                public IntPtr VisualDataStream { get; internal set; }
            }
        }
    }
}
