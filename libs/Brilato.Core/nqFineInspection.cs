using System;
using System.Collections.Generic;
using System.Drawing;
using Native;
using TubeContracts.Structs;

namespace Brilato.Core
{
    /// <summary>
    /// The templates of the fine inspection, made from the reference: the min and max images
    /// (for every pixel and colour the smallest and largest value of the reference within Grid
    /// pixels round it, widened by Tolerance; a live pixel outside the band is a defect) and the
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
        /// Gray values the band is widened by on either side.
        /// </summary>
        public int Tolerance { get; set; } = 16;

        /// <summary>
        /// Stopwatch ticks of the steps of the min/max template creation.
        /// </summary>
        public struct TimeProfileCreateMinMax
        {
            public long TicksSum;
            public long TicksBlur;
            public long TicksSplit;
            public long TicksMinMax;
            public long TicksErode;
            public long TicksDilate;

            public void Reset()
            {
                this = default(TimeProfileCreateMinMax);
            }
        }

        /// <summary>
        /// Stopwatch ticks of the steps of the defect detection.
        /// </summary>
        public struct TimeProfileDefectDetect
        {
            public long TicksSum;
            public long TicksComparision;
            public long TicksLaneMask;
            public long TicksMorphology;
            public long TicksBlobFilter;
            public long TicksErrorAssign;

            public void Reset()
            {
                this = default(TimeProfileDefectDetect);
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
                        Mark(map, new Rectangle(lane.left_pos, 0, lane.width, zones.RowsInUse), ZoneLane, false);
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

        private unsafe void CreateMinMax(ExclusiveNativeBuffer reference, ExclusiveNativeBuffer min, ExclusiveNativeBuffer max)
        {
            int width = reference.ColumnsInUse;
            int height = reference.RowsInUse;
            int grid = Math.Max(0, Grid);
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
                        pLo[c] = (byte)Math.Max(0, vMin - Tolerance);
                        pHi[c] = (byte)Math.Min(255, vMax + Tolerance);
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
