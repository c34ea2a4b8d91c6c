/*
 * Holds per-image defect sizes for one label, up to four images, plus the raw defect bit mask from
 * the last inspection. Queries compare stored sizes with a filter by enum order, so a filter
 * matches that size and every larger one. SetInspectionResult writes only the masked images, so
 * Reset is needed before a label is reused.
 */
using JalbeNix.Utils;
using System.Runtime.CompilerServices;
using TubeContracts.Enums;

namespace JalbeNix.RollCounter.Objects
{
    class Label
    {
        internal uint ImageDefectMask { get; private set; }
        /// <summary>
        /// Fixed at four slots; any imageCount passed to these methods must be at most 4, or
        /// indexing throws.
        /// </summary>
        private LaneDefectSize[] m_Images = new LaneDefectSize[4];

        internal LaneDefectSize[] Images => m_Images;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool IsDefective(LaneDefectSize filter, int imageCount)
        {
            // Irrelevant falls back to the raw inspection mask instead of the stored sizes.
            if (filter == LaneDefectSize.Irrelevant)
                return this.ImageDefectMask != 0;

            for (int i = 0; i < imageCount; i++)
            {
                if (m_Images[i] >= filter)
                    return true;
            }
            return false;

        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal int GetDefectiveImageCount(LaneDefectSize filter, int imageCount)
        {
            int defectCount = 0;
            for (int i = 0; i < imageCount; i++)
            {
                if (m_Images[i] >= filter) defectCount++;
            }
            return defectCount;
        }

        public int GetDefectiveImageCountOfSize(LaneDefectSize size, int imageCount)
        {
            int defectCount = 0;
            for (int i = 0; i < imageCount; i++)
            {
                // Counts exact matches only, unlike the >= comparisons in the other queries.
                if (m_Images[i] == size) defectCount++;
            }
            return defectCount;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void SetInspectionResult(LaneDefectSize size, int imageCount, uint imageMask)
        {
            ImageDefectMask = imageMask;
            for (int i = 0; i < imageCount; i++)
            {
                // Example: imageMask 0b0101 with imageCount 4 writes size to images 0 and 2, while
                // images 1 and 3 keep their earlier values.
                if ((imageMask & (1 << i)) > 0)
                {
                    m_Images[i] = size;
                }
            }
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal uint GetDefectMask(LaneDefectSize filter, int imageCount)
        {
            uint mask = 0;

            for (int i = 0; i < imageCount; i++)
            {
                if (m_Images[i] >= filter)
                {
                    // Example: if only images 1 and 3 meet the filter, the result is 0b1010.
                    mask |= (uint)(1 << i);
                }
            }
            return mask;

        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void Reset()
        {
            ImageDefectMask = 0;
            for (int i = 0; i < Images.Length; i++)
            {
                Images[i] = LaneDefectSize.Irrelevant;
            }
        }
    }
}
