/*
 * Holds repeat geometry: height, width, resolution, lane count, images per lane, rotation, web
 * width and per-lane left/width pairs. It can derive a copy scaled to a given width. InPixels
 * builds such a copy once, dividing every length by the resolution, and caches it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TubeSystem.Objects.Orders
{

    [Serializable]
    public struct LaneSize
    {
        public LaneSize(double aLeft, double aWidth)
        {
            Left = aLeft;
            Width = aWidth;
        }

        public double Left { get; private set; }
        public double Width { get; private set; }
    }

    [Serializable]
    public class RepeatConfig
    {
        /// <summary>
        /// Cache for InPixels, filled on first read. No setter in this class touches the source
        /// values afterwards.
        /// </summary>
        private RepeatConfig inPixels;

        public RepeatConfig() { }

        public RepeatConfig(double aRepeatHeight, double aRepeatWidth, double aResolution, int aLaneCount, int aImagesPerLane, bool aRotateLiveImage, double aWebWidth, LaneSize[] aLanes)
        {
            RepeatHeight = aRepeatHeight; RepeatWidth = aRepeatWidth; Resolution = aResolution;
            LaneCount = aLaneCount; ImagesPerLane = aImagesPerLane; RotateLiveImage = aRotateLiveImage;
            WebWidth = aWebWidth;
            // Copies the array so later changes by the caller do not reach this object. A null
            // aLanes makes Clone throw here, while the copy constructor accepts null Lanes.
            Lanes = (LaneSize[])aLanes.Clone();
        }

        public RepeatConfig(RepeatConfig other)
        {
            RepeatHeight = other.RepeatHeight;
            RepeatWidth = other.RepeatWidth;
            Resolution = other.Resolution;
            LaneCount = other.LaneCount;
            ImagesPerLane = other.ImagesPerLane;
            RotateLiveImage = other.RotateLiveImage;
            WebWidth = other.WebWidth;
            Lanes = (LaneSize[])other.Lanes?.Clone();
        }

        public double RepeatHeight { get; private set; }
        public double RepeatWidth { get; private set; }
        public double Resolution { get; private set; }
        public int LaneCount { get; private set; }
        public int ImagesPerLane { get; private set; }
        public bool RotateLiveImage { get; private set; }
        public double WebWidth { get; private set; }
        public LaneSize[] Lanes { get; private set; }
        [XmlIgnore]
        public RepeatConfig InPixels
        {
            get
            {
                if (this.inPixels == null)
                {
                    // The target width is RepeatWidth / Resolution, so the factor in ScaleToWidth
                    // equals Resolution. For example, RepeatWidth 300 at Resolution 0.5 scales to
                    // 600, a lane left of 10 becomes 20, and Resolution becomes 1.
                    this.inPixels = this.ScaleToWidth((double)(this.RepeatWidth / this.Resolution));
                }
                return this.inPixels;
            }
        }

        /// <summary>
        /// The factor is RepeatWidth / width, and each length is divided by it. A RepeatWidth of 0
        /// gives factor 0 and a null result. WebWidth is left at its default in the copy.
        /// </summary>
        public RepeatConfig ScaleToWidth(double width)
        {
            var factor = RepeatWidth / width;
            if (factor == 0) { return null; }
            return new RepeatConfig
            {
                RepeatHeight = this.RepeatHeight / factor,
                RepeatWidth = this.RepeatWidth / factor,
                Resolution = this.Resolution / factor,
                RotateLiveImage = this.RotateLiveImage,
                LaneCount = this.LaneCount,
                ImagesPerLane = this.ImagesPerLane,
                Lanes = LaneSizesPx(this.Lanes, factor),
            };
        }

        /// <summary>
        /// Divides each lane's left and width by the given value, which is the scale factor. A null
        /// input yields an empty array.
        /// </summary>
        private static LaneSize[] LaneSizesPx(LaneSize[] value, double aResolution)
        {
            List<LaneSize> retVal = new List<LaneSize>();

            if (value != null)
            {
                for (int i = 0; i < value.Length; i++)
                {
                    retVal.Add(new LaneSize(value[i].Left / aResolution, value[i].Width / aResolution));
                }
            }

            return retVal.ToArray();
        }
    }
}
