using System;
using System.Collections.Generic;
using System.Drawing;
using Native;
using TubeContracts.Structs;
using TubeSpeedAlgorithms;

namespace Brilato.Core
{
    /// <summary>
    /// The templates of the fine inspection, made from the reference: the min and max images
    /// (for every pixel and colour the smallest and largest value of the reference within Grid
    /// pixels round it, widened by the channel's light and colour tolerance of the high resolution
    /// inspection settings; a live pixel outside the band is a defect) and the
    /// inspection zones (which pixels are inspected and how: 0 not, 1 lane area, 2 secondary
    /// zone, 3 matrix zone, in the first byte of a pixel). The templates are written into the
    /// shadow buffers the getters give, which the program swaps in when the result says so.
    /// </summary>
    public class nqFineInspection
    {
        public const byte ZoneNone = 0;
        public const byte ZoneLane = 1;
        public const byte ZoneSecondary = 2;
        public const byte ZoneMatrix = 3;

        private readonly Func<ExclusiveNativeBuffer> m_Reference;
        private readonly Func<ExclusiveNativeBuffer> m_Min;
        private readonly Func<ExclusiveNativeBuffer> m_Max;
        private readonly Func<ExclusiveNativeBuffer> m_Zones;

        public nqFineInspection(Func<ExclusiveNativeBuffer> reference, Func<ExclusiveNativeBuffer> minShadow, Func<ExclusiveNativeBuffer> maxShadow, Func<ExclusiveNativeBuffer> zonesShadow)
        {
            m_Reference = reference;
            m_Min = minShadow;
            m_Max = maxShadow;
            m_Zones = zonesShadow;
        }

        /// <summary>
        /// Pixels round a reference pixel whose values widen its band.
        /// </summary>
        public int Grid { get; set; } = 1;

        /// <summary>
        /// Stopwatch ticks of the steps of the min/max comparison of an inspection pass.
        /// </summary>
        public class TimeProfileCreateMinMax
        {
            public long TicksSum;
            public long TicksBlur;
            public long TicksSplit;
            public long TicksMinMax;
            public long TicksErode;
            public long TicksDilate;

            public void Reset()
            {
                TicksSum = TicksBlur = TicksSplit = TicksMinMax = TicksErode = TicksDilate = 0;
            }
        }

        /// <summary>
        /// Stopwatch ticks of the steps of the defect detection that follows the comparison.
        /// </summary>
        public class TimeProfileDefectDetect
        {
            public long TicksSum;
            public long TicksComparision;
            public long TicksLaneMask;
            public long TicksMorphology;
            public long TicksBlobFilter;
            public long TicksErrorAssign;

            public void Reset()
            {
                TicksSum = TicksComparision = TicksLaneMask = TicksMorphology = TicksBlobFilter = TicksErrorAssign = 0;
            }
        }

        public void Signed_GenerateMinMaxImagesAndInspectionZones(bool reinitializeZones, bool calculateMinMaxTemplates, bool calculateInspectionZonesTemplates,
            IEnumerable<nqShape> exclusionRegions, LANEstruc[] lanes, nqTemplateGeneratorResult result)
        {
            Signed_GenerateMinMaxImagesAndInspectionZonesMultipleZones(reinitializeZones, calculateMinMaxTemplates, calculateInspectionZonesTemplates,
                exclusionRegions, null, null, lanes, result);
        }

        /// <summary>
        /// Makes the templates asked for into the shadow buffers and sets the flags of result.
        /// The zones: the enabled lanes, less the exclusion regions; secondary and matrix zones
        /// inside the lanes are marked as such. reinitializeZones clears the zone buffer first.
        /// </summary>
        public void Signed_GenerateMinMaxImagesAndInspectionZonesMultipleZones(bool reinitializeZones, bool calculateMinMaxTemplates, bool calculateInspectionZonesTemplates,
            IEnumerable<nqShape> exclusionRegions, IEnumerable<nqShape> secondaryInspectionZones, IEnumerable<nqShape> matrixInspectionZones, LANEstruc[] lanes, nqTemplateGeneratorResult result)
        {
            ExclusiveNativeBuffer reference = m_Reference();
            if (calculateMinMaxTemplates)
            {
                CreateMinMax(reference, m_Min(), m_Max());
                result.NewMinMaxReady = true;
            }

            if (calculateInspectionZonesTemplates)
            {
                ExclusiveNativeBuffer zones = m_Zones();
                if (reinitializeZones)
                {
                    zones.Clear();
                }
                zones.ColumnsInUse = reference.ColumnsInUse;
                zones.RowsInUse = reference.RowsInUse;
                var map = new byte[zones.ColumnsInUse, zones.RowsInUse];
                foreach (LANEstruc lane in lanes ?? new LANEstruc[0])
                {
                    if (lane.enabled)
                    {
                        var (left, right) = Columns(lane, zones.ColumnsInUse);
                        Mark(map, new Rectangle(left, 0, right - left, zones.RowsInUse), ZoneLane, false);
                    }
                }
                MarkAll(map, secondaryInspectionZones, ZoneSecondary, true);
                MarkAll(map, matrixInspectionZones, ZoneMatrix, true);
                MarkAll(map, exclusionRegions, ZoneNone, true);
                WriteZones(zones, map);
                result.NewInspectionZonesReady = true;
                result.NewInspectionZonesLanes = lanes;
            }
        }

        /// <summary>
        /// Compares the live image with the min/max images of the fine inspection (colour pixels
        /// as CreateMinMax makes them); see Compare.
        /// </summary>
        public static int DetectDefects(ExclusiveNativeBuffer live, int regX, ExclusiveNativeBuffer min, ExclusiveNativeBuffer max, ExclusiveNativeBuffer zones,
            ExclusiveNativeBuffer featureMap, ExclusiveNativeBuffer overlay, LANEstruc[] lanes, int imagesPerLane, int[,] results)
        {
            return Compare(live, regX, new[] { min, min, min }, new[] { max, max, max }, 1, zones, featureMap, overlay, lanes, imagesPerLane, results);
        }

        /// <summary>
        /// Compares the live image with min/max images kept as one buffer per channel (the coarse
        /// inspection's nqRGBBuffers: the channel's value in the first byte of a pixel); see Compare.
        /// </summary>
        public static int DetectDefectsInChannels(ExclusiveNativeBuffer live, int regX, nqRGBBuffers min, nqRGBBuffers max, ExclusiveNativeBuffer zones,
            ExclusiveNativeBuffer featureMap, ExclusiveNativeBuffer overlay, LANEstruc[] lanes, int imagesPerLane, int[,] results)
        {
            return Compare(live, regX, new[] { min.B, min.G, min.R }, new[] { max.B, max.G, max.R }, 0, zones, featureMap, overlay, lanes, imagesPerLane, results);
        }

        /// <summary>
        /// A pixel x, y of the reference (the live pixel x + regX, y; the live image is already
        /// shifted by the Y registration) is inspected where the zone pixel is not 0 in its colour
        /// bytes, and is a defect where a colour lies outside its min/max band. A defect pixel is
        /// set to 0xFF in the feature map byte of its zone (blue: lane area, green: secondary zone,
        /// red: matrix zone), red in the overlay, and counted in results[image, lane + 1] (column
        /// 0 is the axis) of the enabled lane holding column x, the image being the row's share
        /// of imagesPerLane. Returns the number of defect pixels.
        /// </summary>
        private static unsafe int Compare(ExclusiveNativeBuffer live, int regX, ExclusiveNativeBuffer[] min, ExclusiveNativeBuffer[] max, int channelStep, ExclusiveNativeBuffer zones,
            ExclusiveNativeBuffer featureMap, ExclusiveNativeBuffer overlay, LANEstruc[] lanes, int imagesPerLane, int[,] results)
        {
            int width = zones.ColumnsInUse;
            int height = Math.Min(zones.RowsInUse, live.RowsInUse);
            featureMap.ColumnsInUse = overlay.ColumnsInUse = width;
            featureMap.RowsInUse = overlay.RowsInUse = zones.RowsInUse;
            featureMap.Clear();
            overlay.Clear();
            Array.Clear(results, 0, results.Length);

            var laneOfColumn = new int[width];
            for (int x = 0; x < width; x++)
            {
                laneOfColumn[x] = -1;
            }
            for (int lane = 0; lanes != null && lane < lanes.Length && lane + 1 < results.GetLength(1); lane++)
            {
                if (lanes[lane].enabled)
                {
                    var (left, right) = Columns(lanes[lane], width);
                    for (int x = Math.Max(0, left); x < Math.Min(width, right); x++)
                    {
                        laneOfColumn[x] = lane;
                    }
                }
            }

            int defects = 0;
            live.Lock();
            try
            {
                byte* liveStart = (byte*)live.MemoryPtr.ToPointer();
                for (int y = 0; y < height; y++)
                {
                    byte* liveRow = liveStart + live.ApplyOffset(live.TopLine, y) * live.Stride;
                    byte* zoneRow = Row(zones, y);
                    byte* mapRow = Row(featureMap, y);
                    byte* overlayRow = Row(overlay, y);
                    int image = Math.Min(imagesPerLane - 1, y * imagesPerLane / Math.Max(1, zones.RowsInUse));
                    for (int x = Math.Max(0, -regX); x < width && x + regX < live.Width; x++)
                    {
                        byte* zone = zoneRow + x * 4;
                        if ((zone[0] | zone[1] | zone[2]) == 0)
                        {
                            continue;
                        }
                        byte* pixel = liveRow + (x + regX) * 4;
                        bool defect = false;
                        for (int c = 0; c < 3 && !defect; c++)
                        {
                            byte lo = Row(min[c], y)[x * 4 + c * channelStep];
                            byte hi = Row(max[c], y)[x * 4 + c * channelStep];
                            defect = pixel[c] < lo || pixel[c] > hi;
                        }
                        if (!defect)
                        {
                            continue;
                        }
                        defects++;
                        int kind = zone[0] == ZoneSecondary || zone[0] == ZoneMatrix ? zone[0] : ZoneLane;
                        mapRow[x * 4 + kind - 1] = 0xFF;
                        mapRow[x * 4 + 3] = 0xFF;
                        overlayRow[x * 4 + 2] = overlayRow[x * 4 + 3] = 0xFF;
                        if (laneOfColumn[x] >= 0 && image >= 0 && image < results.GetLength(0))
                        {
                            results[image, laneOfColumn[x] + 1]++;
                        }
                    }
                }
            }
            finally
            {
                live.Unlock();
            }
            return defects;
        }

        /// <summary>
        /// Counts the pixels of the blobs the filters kept into results[image, lane + 1]: a blob
        /// belongs to the enabled lane that holds its middle column and to the image of its middle
        /// row (columns, rows: the inspected columns and rows of a repeat). Returns the number of
        /// blobs.
        /// </summary>
        public static int AssignBlobs(nqBlobFilter[] blobFilters, LANEstruc[] lanes, int imagesPerLane, int columns, int rows, int[,] results)
        {
            Array.Clear(results, 0, results.Length);
            int blobs = 0;
            foreach (nqBlobFilter filter in blobFilters)
            {
                for (int blob = 1; blob <= filter.GetBlobCount(); blob++, blobs++)
                {
                    filter.GetBlobsBounds(blob, out int left, out int top, out int right, out int bottom);
                    int x = (left + right) / 2;
                    int image = Math.Min(imagesPerLane - 1, (top + bottom) / 2 * imagesPerLane / Math.Max(1, rows));
                    for (int lane = 0; lanes != null && lane < lanes.Length && lane + 1 < results.GetLength(1); lane++)
                    {
                        var (laneLeft, laneRight) = Columns(lanes[lane], columns);
                        if (lanes[lane].enabled && x >= laneLeft && x < laneRight && image >= 0 && image < results.GetLength(0))
                        {
                            results[image, lane + 1] += filter.GetBlobsPixelCount(blob);
                            break;
                        }
                    }
                }
            }
            return blobs;
        }

        /// <summary>
        /// The image columns of a lane (its positions are reference window pixels), as the coarse
        /// inspection zones give them: with the live image turned, turned within width columns
        /// as nqCalc.RotateInspectionZones turns the coarse zones.
        /// </summary>
        private static (int left, int right) Columns(LANEstruc lane, int width)
        {
            var (left, right) = nqCalc.LaneColumns(lane, GD.Settings.UserControlWindowScaleWidth, Math.Max(1, GD.Settings.DefectInspectionSetting.GridX));
            return GD.Settings.RotateLiveImage ? (width - right, width - left) : (left, right);
        }

        private static unsafe byte* Row(ExclusiveNativeBuffer buffer, int y)
        {
            return (byte*)buffer.MemoryPtr.ToPointer() + buffer.ApplyOffset(buffer.TopLine, y) * buffer.Stride;
        }

        private unsafe void CreateMinMax(ExclusiveNativeBuffer reference, ExclusiveNativeBuffer min, ExclusiveNativeBuffer max)
        {
            int width = reference.ColumnsInUse;
            int height = reference.RowsInUse;
            int grid = Math.Max(0, Grid);
            HRLightInspectionSettings light = GD.Settings.HRLightInspectionSetting;
            HRColorInspectionSettings color = GD.Settings.HRColorInspectionSetting;
            // B, G, R order of the pixel bytes.
            var tolerance = new[]
            {
                light.LightToleranceBlue + color.ColorToleranceBlue,
                light.LightToleranceGreen + color.ColorToleranceGreen,
                light.LightToleranceRed + color.ColorToleranceRed
            };
            min.ColumnsInUse = max.ColumnsInUse = width;
            min.RowsInUse = max.RowsInUse = height;
            byte* src = (byte*)reference.MemoryPtr.ToPointer();
            byte* lo = (byte*)min.MemoryPtr.ToPointer();
            byte* hi = (byte*)max.MemoryPtr.ToPointer();
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    byte* pLo = lo + min.ApplyOffset(min.TopLine, y) * min.Stride + x * 4;
                    byte* pHi = hi + max.ApplyOffset(max.TopLine, y) * max.Stride + x * 4;
                    for (int c = 0; c < 3; c++)
                    {
                        int vMin = 255, vMax = 0;
                        for (int dy = Math.Max(0, y - grid); dy <= Math.Min(height - 1, y + grid); dy++)
                        {
                            byte* row = src + reference.ApplyOffset(reference.TopLine, dy) * reference.Stride;
                            for (int dx = Math.Max(0, x - grid); dx <= Math.Min(width - 1, x + grid); dx++)
                            {
                                int v = row[dx * 4 + c];
                                vMin = Math.Min(vMin, v);
                                vMax = Math.Max(vMax, v);
                            }
                        }
                        pLo[c] = (byte)Math.Max(0, Math.Min(255, Math.Round(vMin - tolerance[c])));
                        pHi[c] = (byte)Math.Max(0, Math.Min(255, Math.Round(vMax + tolerance[c])));
                    }
                    pLo[3] = pHi[3] = 0xFF;
                }
            }
        }

        private static void MarkAll(byte[,] map, IEnumerable<nqShape> shapes, byte value, bool insideLanesOnly)
        {
            if (shapes == null)
            {
                return;
            }
            foreach (nqShape shape in shapes)
            {
                Mark(map, new Rectangle(shape.Location, shape.Size), value, insideLanesOnly);
            }
        }

        private static void Mark(byte[,] map, Rectangle area, byte value, bool insideLanesOnly)
        {
            int right = Math.Min(map.GetLength(0), area.Right);
            int bottom = Math.Min(map.GetLength(1), area.Bottom);
            for (int x = Math.Max(0, area.Left); x < right; x++)
            {
                for (int y = Math.Max(0, area.Top); y < bottom; y++)
                {
                    if (!insideLanesOnly || map[x, y] != ZoneNone)
                    {
                        map[x, y] = value;
                    }
                }
            }
        }

        private static unsafe void WriteZones(ExclusiveNativeBuffer zones, byte[,] map)
        {
            byte* start = (byte*)zones.MemoryPtr.ToPointer();
            for (int y = 0; y < map.GetLength(1); y++)
            {
                byte* row = start + zones.ApplyOffset(zones.TopLine, y) * zones.Stride;
                for (int x = 0; x < map.GetLength(0); x++)
                {
                    row[x * 4] = map[x, y];
                }
            }
        }
    }
}
