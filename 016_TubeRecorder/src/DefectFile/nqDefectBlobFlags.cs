using System;
using TubeSpeedAlgorithms;

namespace TubeRecorder.DefectFile
{
    /// <summary>
    /// Flags at the start of each stored blob record; they are the bits the blob filter writes,
    /// together with the filter's own DefectFlags.
    /// </summary>
    [Flags]
    public enum nqDefectBlobFlags : ushort
    {
        /// <summary>
        /// The record's bounds are valid.
        /// </summary>
        dbfHasPosition = nqBlobFilter.BlobHasPosition,

        /// <summary>
        /// Run-length blocks of the defect pixels follow the record header.
        /// </summary>
        dbfHasDefectPixels = nqBlobFilter.BlobHasDefectPixels,

        /// <summary>
        /// One B, G, R triple of the live image per defect pixel follows the blocks.
        /// </summary>
        dbfHasLivePixels = nqBlobFilter.BlobHasLivePixels
    }
}
