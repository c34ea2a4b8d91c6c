using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TubeContracts.Enums;

namespace JalbeNix.RollCounter.Objects
{
    /// <summary>
    /// The labels of one repeat, one label per lane, each holding the images of its lane. Bit n of
    /// the lane masks stands for lane n, so a repeat holds at most 32 lanes.
    /// </summary>
    class Lanes
    {
        internal const int MaxLanes = 32;
        /// <summary>
        /// A label holds the defect sizes of at most four images.
        /// </summary>
        internal const int MaxImagesPerLane = 4;

        private Label[] m_Labels = new Label[0];
        private int m_LaneCount;
        private int m_ImagesPerLane;

        /// <summary>
        /// Bit n set means lane n was switched off for this repeat.
        /// </summary>
        internal uint LaneNotInspectedMask { get; private set; }

        internal int LabelCount => m_LaneCount;
        internal int ImageCountPerLane => m_ImagesPerLane;
        internal int ImageCount => m_LaneCount * m_ImagesPerLane;

        internal int NotInspectedLabelCount
        {
            get
            {
                int count = 0;
                for (int lane = 0; lane < m_LaneCount; lane++)
                {
                    if (!IsLaneInspected(lane))
                        count++;
                }
                return count;
            }
        }

        internal int NotInspectedImageCount => NotInspectedLabelCount * m_ImagesPerLane;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal int NotInspectedImageCountOfLane(int lane)
        {
            if (!IsLane(lane) || IsLaneInspected(lane))
                return 0;

            return m_ImagesPerLane;
        }

        /// <summary>
        /// Column lane + 1 of inspectionResults holds lane n (column 0 is not a lane), row i image i;
        /// a value above zero is a defect. laneDefectMask and imageLineDefectDetected are
        /// overwritten with the lanes and the image rows of this repeat that hold a defect; lanes
        /// switched off in laneStates are left out of both.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void SetInspectionResult(
            LaneDefectSize[] laneDefects,
            int images,
            int lanes,
            ref uint laneDefectMask,
            int[,] inspectionResults,
            bool[] laneStates,
            bool[] imageLineDefectDetected)
        {
            SetLayout(lanes, images);

            if (imageLineDefectDetected != null)
                Array.Clear(imageLineDefectDetected, 0, imageLineDefectDetected.Length);

            uint notInspectedMask = 0;
            uint defectMask = 0;
            for (int lane = 0; lane < lanes; lane++)
            {
                if (!laneStates[lane])
                {
                    notInspectedMask |= 1u << lane;
                    continue;
                }

                uint imageMask = 0;
                for (int image = 0; image < images; image++)
                {
                    if (inspectionResults[image, lane + 1] > 0)
                        imageMask |= 1u << image;
                }

                if (imageMask == 0)
                    continue;

                m_Labels[lane].SetInspectionResult(laneDefects[lane], images, imageMask);
                defectMask |= 1u << lane;

                if (imageLineDefectDetected == null)
                    continue;

                for (int image = 0; image < images && image < imageLineDefectDetected.Length; image++)
                {
                    if ((imageMask & (1u << image)) != 0)
                        imageLineDefectDetected[image] = true;
                }
            }

            LaneNotInspectedMask = notInspectedMask;
            laneDefectMask = defectMask;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void SetNotInspected(int lanes, int images, uint lanesNotInspectedMask)
        {
            SetLayout(lanes, images);
            LaneNotInspectedMask = lanesNotInspectedMask;
        }

        /// <summary>
        /// A lane that was switched off counts as defective only with defectForNotInspected.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool HasDefect(LaneDefectSize size, bool defectForNotInspected)
        {
            for (int lane = 0; lane < m_LaneCount; lane++)
            {
                if (IsLaneInspected(lane) ? m_Labels[lane].IsDefective(size, m_ImagesPerLane) : defectForNotInspected)
                    return true;
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal int GetDefectiveLabelCount(LaneDefectSize size, bool defectForNotInspected)
        {
            int count = 0;
            for (int lane = 0; lane < m_LaneCount; lane++)
            {
                if (IsLaneInspected(lane) ? m_Labels[lane].IsDefective(size, m_ImagesPerLane) : defectForNotInspected)
                    count++;
            }
            return count;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal int GetDefectiveImageCount(LaneDefectSize size, bool defectForNotInspected)
        {
            int count = 0;
            for (int lane = 0; lane < m_LaneCount; lane++)
                count += GetDefectiveImageCountPerLane(lane, defectForNotInspected, size);
            return count;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal int GetDefectiveImageCountPerLane(int laneID, bool inspectionOffAsDefect, LaneDefectSize sizeFilter)
        {
            if (!IsLane(laneID))
                return 0;

            if (!IsLaneInspected(laneID))
                return inspectionOffAsDefect ? m_ImagesPerLane : 0;

            return m_Labels[laneID].GetDefectiveImageCount(sizeFilter, m_ImagesPerLane);
        }

        /// <summary>
        /// Counts only images of exactly this size; lanes switched off have none.
        /// </summary>
        internal int GetDefectiveImageCountOfSize(LaneDefectSize size)
        {
            int count = 0;
            for (int lane = 0; lane < m_LaneCount; lane++)
                count += GetDefectiveImageCountOfLaneOfSize(lane, size);
            return count;
        }

        internal int GetDefectiveImageCountOfLaneOfSize(int lane, LaneDefectSize size)
        {
            if (!IsLane(lane) || !IsLaneInspected(lane))
                return 0;

            return m_Labels[lane].GetDefectiveImageCountOfSize(size, m_ImagesPerLane);
        }

        /// <summary>
        /// Every defective image (0-based within the lane) of the inspected lanes; a filter keeps only
        /// the sizes at or above it, null keeps all.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal (int imageID, int lane, LaneDefectSize size)[] GetDefects(LaneDefectSize? sizeFilter)
        {
            var defects = new List<(int imageID, int lane, LaneDefectSize size)>();
            for (int lane = 0; lane < m_LaneCount; lane++)
            {
                if (!IsLaneInspected(lane))
                    continue;

                var label = m_Labels[lane];
                for (int image = 0; image < m_ImagesPerLane; image++)
                {
                    if ((label.ImageDefectMask & (1u << image)) == 0)
                        continue;

                    var size = label.Images[image];
                    if (sizeFilter == null || size >= sizeFilter.Value)
                        defects.Add((image, lane, size));
                }
            }
            return defects.ToArray();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void Reset()
        {
            for (int lane = 0; lane < m_Labels.Length; lane++)
                m_Labels[lane].Reset();

            m_LaneCount = 0;
            m_ImagesPerLane = 0;
            LaneNotInspectedMask = 0;
        }

        /// <summary>
        /// Grows the labels to the lane count; every label starts without a result.
        /// </summary>
        private void SetLayout(int lanes, int images)
        {
            if (lanes < 0 || lanes > MaxLanes)
                throw new ArgumentOutOfRangeException(nameof(lanes), lanes, "A repeat holds 0 to " + MaxLanes + " lanes.");
            if (images < 0 || images > MaxImagesPerLane)
                throw new ArgumentOutOfRangeException(nameof(images), images, "A lane holds 0 to " + MaxImagesPerLane + " images.");

            if (m_Labels.Length < lanes)
            {
                int oldLength = m_Labels.Length;
                Array.Resize(ref m_Labels, lanes);
                for (int lane = oldLength; lane < lanes; lane++)
                    m_Labels[lane] = new Label();
            }

            for (int lane = 0; lane < m_Labels.Length; lane++)
                m_Labels[lane].Reset();

            m_LaneCount = lanes;
            m_ImagesPerLane = images;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private bool IsLane(int lane) => lane >= 0 && lane < m_LaneCount;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private bool IsLaneInspected(int lane) => (LaneNotInspectedMask & (1u << lane)) == 0;
    }
}
