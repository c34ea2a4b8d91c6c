/*
 * Keeps three identically configured nqBlobFilter objects for a given stripe width and repeat
 * height, and owns them. UpdateBlobFilters rebuilds the set only when either value changes, and
 * disposes the old filters first, so callers can call it repeatedly without rebuilding each time.
 * Dispose releases the current set.
 */
using System;
using TubeSpeedAlgorithms;

namespace TubeScan
{
    class BlobFilters: IDisposable
    {
        /// <summary>
        /// Starting at -1 makes the constructor's first UpdateBlobFilters call see a change and
        /// build the filters. Passing -1 for both values is the exception: it leaves Filters null.
        /// </summary>
        private int m_stripeWidth = -1;
        private int m_repeatHeightLines = -1;
        
        public BlobFilters(int stripeWidth, int repeatHeightLines)
        {
            UpdateBlobFilters(stripeWidth, repeatHeightLines);
        }

        public void UpdateBlobFilters(int stripeWidth, int repeatHeightLines)
        {
            if (m_stripeWidth != stripeWidth || m_repeatHeightLines != repeatHeightLines)
            {
                // The old filters are disposed before the fields change, and Filters stays null
                // until the new array is assigned.
                DisposeFilters();

                m_stripeWidth = stripeWidth;
                m_repeatHeightLines = repeatHeightLines;

                Filters = CreateDefaultBlobFilters();
            }
        }

        public nqBlobFilter[] Filters { get; private set; }

        private nqBlobFilter[] CreateDefaultBlobFilters()
        {
            return new nqBlobFilter[]
                            {
                                CreateDefaultBlobFilter(),
                                CreateDefaultBlobFilter(),
                                CreateDefaultBlobFilter(),
                            };
        }

        private nqBlobFilter CreateDefaultBlobFilter()
        {
            // The area minimums are copied from the blob minimums after the initializer, so
            // changing MinBlobWidth or MinBlobHeight here also moves MinAreaWidth and
            // MinAreaHeight.
            var filter = new nqBlobFilter(m_stripeWidth, m_repeatHeightLines, 1)
            {
                MinBlobWidth    = 12,
                MinBlobHeight   = 12,
                CoupledSizeFiltering    = false,
                AreaSubFilterEnabled    = true,
            };
            filter.MinAreaWidth             = filter.MinBlobWidth;
            filter.MinAreaHeight            = filter.MinBlobHeight;
            filter.MinAreaDensityInPercent  = 100;
            filter.MinBlobExclusionWidth    = 2;
            filter.MinBlobExclusionHeight   = 2;
            filter.MinBlobSplashWidth       = 3;                
            filter.MinBlobSplashHeight      = 3;

            return filter;
        }

        public void Dispose()
        {
            DisposeFilters();
        }

        private void DisposeFilters()
        {
            // Covers repeated Dispose calls and the first build, when there are no filters yet.
            if (Filters == null)
            {
                return;
            }

            foreach (var blobFilter in Filters)
            {
                blobFilter.Dispose();
            }

            Filters = null;
        }
    }
}
