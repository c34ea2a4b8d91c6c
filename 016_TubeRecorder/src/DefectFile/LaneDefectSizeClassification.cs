/*
 * Tracks, for each lane, the largest defect size seen and which lanes received small, medium or
 * large defects. Classificate walks every blob of each blob filter that reports defects. For each
 * blob it derives medium and large pixel thresholds from the roll-map settings and sizes the blob.
 * It then maps the blob's horizontal bounds to lanes and raises those lanes' sizes and mask bits.
 * ClassificateCoarse instead marks lanes Large directly from an inspection result grid. Results
 * accumulate across calls until Reset clears them.
 */
namespace TubeRecorder.DefectFile
{
    using TubeSpeedAlgorithms;
    using TubeSystem.Objects.Orders;
    using TubeContracts.Configuration;
    using TubeContracts.Enums;
    using JalbeNix.ServiceRegistry;
    using JalbeNix.ServiceRegistry.ServiceContracts;
    using System;
    using System.Runtime.CompilerServices;

    public class LaneDefectSizeClassification
    {
        /// <summary>
        /// Largest size seen per lane, indexed by lane number; it holds 20 lanes, so lane indexes
        /// from the range calculation or from LaneCount must stay below 20.
        /// </summary>
        public LaneDefectSize[] Lanes = new LaneDefectSize[20];
        /// <summary>
        /// Bit n set means lane n received at least one small blob; the three masks are set
        /// independently, so one lane can appear in several of them.
        /// </summary>
        public uint NormalDefectLanesMask;
        public uint MediumDefectLanesMask;
        public uint LargeDefectLanesMask;
        /// <summary>
        /// Resolved once when the object is constructed; its mode flag and thresholds are read
        /// again for every blob.
        /// </summary>
        private IRollMapExtendedSettings rollMapSettings = (ServiceExtensions.Services[ServiceType.Settings] as ISettingsService)[SettingsType.RollMapExtended] as IRollMapExtendedSettings;

        public void Reset()
        {
            NormalDefectLanesMask = 0;
            MediumDefectLanesMask = 0;
            LargeDefectLanesMask = 0;
            Array.Clear(Lanes, 0, Lanes.Length);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Classificate(nqBlobFilter[] blobFilters, RepeatConfig cfg)
        {
            // The rotation width stays 0 unless the live image is rotated, in which case the
            // repeat width, rounded to whole pixels, is used for lane mapping.
            int offsetRotatedLiveImage = 0;
            if (cfg != null && cfg.RotateLiveImage)
            {
                offsetRotatedLiveImage = (int)Math.Round(cfg.RepeatWidth);
            }

            for (var filterIndex = 0; filterIndex < blobFilters.Length; filterIndex++)
            {
                nqBlobFilter blobFilter = blobFilters[filterIndex];
                if (!blobFilter.HasDefects)
                {
                    continue;
                }

                int blobCount = blobFilter.GetBlobCount();
                // Blob numbers are 1-based, so the loop runs from 1 through the count inclusive.
                for (int blobNumber = 1; blobNumber <= blobCount; blobNumber++)
                {
                    LaneErrorSizeClassification(cfg.Lanes, offsetRotatedLiveImage, blobFilter, blobNumber);
                }
            }
        }


        /// <summary>
        /// Method classify (in coarse mode) each lane.
        /// </summary>
        /// <param name="inspectionResults">The inspection results.</param>
        /// <param name="cfg">The configuration.</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void ClassificateCoarse(int[,] inspectionResults, RepeatConfig cfg)
        {
            // Any nonzero result for any image of a lane marks the whole lane Large; this path
            // never writes Medium, Small or the other two masks.
            for (var laneIndex = 0; laneIndex < cfg.LaneCount; laneIndex++)
            {
                for (var imageNumber = 0; imageNumber < cfg.ImagesPerLane; imageNumber++)
                {
                    if (inspectionResults[imageNumber, laneIndex + 1] != 0) //+1 because of Axis
                    {
                        Lanes[laneIndex] = LaneDefectSize.Large;
                        LargeDefectLanesMask |= (uint)1 << laneIndex;
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void LaneErrorSizeClassification(LaneSize[] laneConfig, int rotationWidth, nqBlobFilter blobFilter, int blobNumber)
        {
            int mediumDefectPixels, largeDefectPixels;

            // Relative mode scales the thresholds from the filter's minimum tile. For example, a
            // 10 by 20 tile at 50 percent density gives 200 * 50 / 100 = 100 pixels, so factors 2
            // and 5 give medium 200 and large 500; integer division truncates.
            if (rollMapSettings.UseRelativeDefectSizeClassification)
            {
                // calculate the area of one min area tile in the mask
                int maxAreaPixels = blobFilter.MinAreaHeight * blobFilter.MinAreaWidth;
                // Calculate the number of pixels which fill the minimum density of one tile
                int pixelInOne100Percent = maxAreaPixels * blobFilter.MinAreaDensityInPercent / 100;

                // Factor of >=1x Minimum area of tile density
                mediumDefectPixels = pixelInOne100Percent * rollMapSettings.MediumSizeFactor;

                // Factor of >=1x Minimum area of tile density
                largeDefectPixels = pixelInOne100Percent * rollMapSettings.LargeSizeFactor;
            }
            else
            {
                mediumDefectPixels = rollMapSettings.MediumSizeAbsolutePX;
                largeDefectPixels = rollMapSettings.LargeSizeAbsolutePX;
            }

            LaneErrorSizeClassificationAbsolute(laneConfig, rotationWidth, mediumDefectPixels, largeDefectPixels, blobFilter, blobNumber);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void LaneErrorSizeClassificationAbsolute(LaneSize[] laneConfig, int rotationWidth, int mediumDefectPixels, int largeDefectPixels, nqBlobFilter blobFilter, int blobNumber)
        {
            int blobPixelCount = blobFilter.GetBlobsPixelCount(blobNumber);

            // Blobs with no pixels are ignored and touch no lane.
            if (blobPixelCount <= 0)
            {
                return;
            }

            // A negative threshold becomes int.MaxValue, so that size class is effectively never
            // reached.
            if (largeDefectPixels < 0)
            {
                largeDefectPixels = int.MaxValue;
            }

            if (mediumDefectPixels < 0)
            {
                mediumDefectPixels = int.MaxValue;
            }

            // Find the large or medium defect_pixels.
            LaneDefectSize newSize = LaneDefectSize.Small;
            // Large is tested first, so it wins when both thresholds are met. With thresholds 200
            // and 500, a 300-pixel blob is Medium and a 150-pixel blob stays Small.
            if (blobPixelCount >= largeDefectPixels)
            {
                newSize = LaneDefectSize.Large;
            }
            else if (blobPixelCount >= mediumDefectPixels)
            {
                newSize = LaneDefectSize.Medium;
            }

            // Get the horizontal bounds of the blob.
            blobFilter.GetBlobsBounds(blobNumber, out var minX, out _, out var maxX, out _);

            // Get X-range of affected lanes.
            LaneRange.Calculate(laneConfig, rotationWidth, minX, maxX, out var xmin, out var xmax);

            // Mark the affected lanes.
            for (int lane = xmin; lane <= xmax; lane++)
            {
                uint laneMask = (uint)1 << lane;

                // The stored size only rises, relying on the enum order Small < Medium < Large, so
                // a later smaller blob never downgrades a lane.
                if (newSize > Lanes[lane])
                {
                    Lanes[lane] = newSize;
                }

                // Unlike Lanes, the masks record every class that hit the lane, so a lane already
                // marked Large still gets its Normal bit from a small blob.
                switch (newSize)
                {
                    case LaneDefectSize.Medium: MediumDefectLanesMask |= laneMask; break;
                    case LaneDefectSize.Large: LargeDefectLanesMask |= laneMask; break;
                    default: NormalDefectLanesMask |= laneMask; break;
                }
            }
        }
    }
}
