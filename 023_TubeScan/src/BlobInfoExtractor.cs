using System.Collections.Generic;
using System.Drawing;
using TubeSpeedAlgorithms;
using TubeSystem.Objects.Orders;

namespace TubeScan
{
    /// <summary>
    /// The blobs the inspection's blob filters kept on the last repeat, in reference
    /// coordinates (moved back by the registration).
    /// </summary>
    internal class BlobInfoExtractor
    {
        private readonly List<Rectangle> m_Boxes = new List<Rectangle>();

        private BlobInfoExtractor(RollTicket rollTicket)
        {
            RollTicket = rollTicket;
        }

        /// <summary>
        /// The roll the blobs were found on.
        /// </summary>
        public RollTicket RollTicket { get; }

        /// <summary>
        /// The boxes of the blobs of all filters, in filter order, moved left by regX.
        /// </summary>
        public static BlobInfoExtractor ReadBlobInfos(nqBlobFilter[] blobFilters, int regX, RollTicket rollTicket)
        {
            var infos = new BlobInfoExtractor(rollTicket);
            foreach (nqBlobFilter filter in blobFilters)
            {
                for (int blob = 1; blob <= filter.GetBlobCount(); blob++)
                {
                    filter.GetBlobsBounds(blob, out int left, out int top, out int right, out int bottom);
                    infos.m_Boxes.Add(Rectangle.FromLTRB(left - regX, top, right - regX + 1, bottom + 1));
                }
            }
            return infos;
        }

        /// <summary>
        /// The box of blob index, or with index -1 the box round all blobs; false (and box
        /// unchanged) when there is none.
        /// </summary>
        public bool GetDefectBox(int index, ref Rectangle box)
        {
            if (index >= 0)
            {
                if (index >= m_Boxes.Count)
                {
                    return false;
                }
                box = m_Boxes[index];
                return true;
            }
            if (m_Boxes.Count == 0)
            {
                return false;
            }
            Rectangle all = m_Boxes[0];
            foreach (Rectangle b in m_Boxes)
            {
                all = Rectangle.Union(all, b);
            }
            box = all;
            return true;
        }
    }
}
