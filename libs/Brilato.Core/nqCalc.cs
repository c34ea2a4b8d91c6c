using System;
using Native;
using TubeContracts.Structs;

namespace Brilato.Core
{
    /// <summary>
    /// Calculations of the processing: where a workflow signal is due, the registration
    /// histograms, the min/max images of the reference and the inspection zones. Images are
    /// buffers of B, G, R, A bytes; a grey value is the mean of B, G and R.
    /// </summary>
    public static class nqCalc
    {
        /// <summary>
        /// The camera line at which a signal for repeat signalRepeat is due, when the camera is
        /// at repeat currentRepeat now (GD.Statistic.AccumulatedLines0): a repeat is
        /// CameraRepeatHeightCorrected_lines lines.
        /// </summary>
        public static long CalculateWorkflowSignalPosition_lines(int signalRepeat, int currentRepeat)
        {
            return GD.Statistic.AccumulatedLines0 + (long)(signalRepeat - currentRepeat) * GD.Settings.CameraRepeatHeightCorrected_lines;
        }

        /// <summary>
        /// The histograms of the reference, one repeat of repeatHeight rows after the extraLines
        /// rows above it: refY a value per row (the mean grey of the columns histX to
        /// histX + histW), refX a value per column in use (the mean grey of the repeat's rows);
        /// each scaled so that white is maxValue.
        /// </summary>
        public static void CalculateHistogramOnReference(ExclusiveNativeBuffer reference, int histX, int histW, int repeatHeight, int maxValue, int[] refX, int[] refY, int extraLines)
        {
            reference.Lock();
            try
            {
                RowProfile(reference, extraLines, histX, histW, repeatHeight, maxValue, refY, 0);
                ColumnProfile(reference, extraLines, repeatHeight, maxValue, refX);
            }
            finally
            {
                reference.Unlock();
            }
        }

        /// <summary>
        /// Registers the repeat in the snapshot (extraLines rows above it) with the reference
        /// histograms: the live histograms are made as on the reference (actY over the rows half
        /// a repeat above to half a repeat below the repeat), and the shift with the smallest
        /// mean difference (squared with useSquares) is taken: in Y over a whole repeat, in X up
        /// to webMovementXMax pixels. dif2X and dif2Y get that difference per shift, from the
        /// most negative shift on. A web not faster than the zero speed threshold (m/min, the
        /// short average speed) gives no shift. mayBeWrong is
        /// handed on with the result.
        /// </summary>
        public static sRegistration CalculateHistogramForSnapshootLong4(bool mayBeWrong, ExclusiveNativeSnapshootBuffer snapshot, int histX, int histW, bool useSquaresForX, bool useSquaresForY,
            int repeatHeight, int maxValue, int webMovementXMax, double zeroSpeedThreshold_m_per_min, int[] actX, int[] refX, int[] actY, int[] refY, int[] dif2X, int[] dif2Y, int extraLines)
        {
            var result = new sRegistration { MayBeWrong = mayBeWrong };
            repeatHeight = Math.Min(repeatHeight, Math.Min(refY.Length, actY.Length / 2));
            bool webMoves = GD.Statistic.HardwareBasedShortAverageMachineSpeed_m_per_sec * 60 > zeroSpeedThreshold_m_per_min;
            if (!webMoves || repeatHeight <= 0)
            {
                return result;
            }

            int half = repeatHeight / 2;
            snapshot.Lock();
            try
            {
                RowProfile(snapshot, extraLines - half, histX, histW, 2 * repeatHeight, maxValue, actY, 0);
                ColumnProfile(snapshot, extraLines, repeatHeight, maxValue, actX);
            }
            finally
            {
                snapshot.Unlock();
            }

            result.RegY = BestShift(actY, half, refY, repeatHeight, -half, repeatHeight - half - 1, useSquaresForY, dif2Y);
            int columns = Math.Min(snapshot.ColumnsInUse, Math.Min(refX.Length, actX.Length));
            result.RegX = BestShift(actX, 0, refX, columns, -webMovementXMax, webMovementXMax, useSquaresForX, dif2X);
            return result;
        }

        /// <summary>
        /// The shift from minShift to maxShift at which act (its index offset for shift 0) fits
        /// the length values of reference best: the smallest mean of the absolute or squared
        /// differences over the values both have. differences gets the mean per shift.
        /// </summary>
        internal static int BestShift(int[] act, int offset, int[] reference, int length, int minShift, int maxShift, bool useSquares, int[] differences)
        {
            int best = 0;
            double bestDifference = double.MaxValue;
            for (int shift = minShift; shift <= maxShift; shift++)
            {
                double sum = 0;
                int count = 0;
                for (int i = Math.Max(0, -shift - offset); i < length && i + shift + offset < act.Length; i++)
                {
                    double d = act[i + shift + offset] - reference[i];
                    sum += useSquares ? d * d : Math.Abs(d);
                    count++;
                }
                double mean = count > 0 ? sum / count : double.MaxValue;
                if (shift - minShift < differences.Length)
                {
                    differences[shift - minShift] = (int)Math.Min(int.MaxValue, mean);
                }
                if (mean < bestDifference || (mean == bestDifference && Math.Abs(shift) < Math.Abs(best)))
                {
                    bestDifference = mean;
                    best = shift;
                }
            }
            return best;
        }

        /// <summary>
        /// For rows rows of the image from firstRow on, the mean grey of the columns histX to
        /// histX + histW (those in use), scaled to maxValue, into profile from index start.
        /// </summary>
        private static unsafe void RowProfile(ExclusiveNativeBuffer image, int firstRow, int histX, int histW, int rows, int maxValue, int[] profile, int start)
        {
            int left = Math.Max(0, histX);
            int right = Math.Min(image.ColumnsInUse, histX + histW);
            byte* memory = (byte*)image.MemoryPtr.ToPointer();
            for (int y = 0; y < rows && start + y < profile.Length; y++)
            {
                long bufferRow = image.ApplyOffset(image.TopLine, firstRow + y);
                long sum = 0;
                if (bufferRow >= 0 && bufferRow < image.Height)
                {
                    byte* row = memory + bufferRow * image.Stride;
                    for (int x = left; x < right; x++)
                    {
                        sum += row[x * 4] + row[x * 4 + 1] + row[x * 4 + 2];
                    }
                }
                profile[start + y] = right > left ? (int)(sum * maxValue / (765L * (right - left))) : 0;
            }
        }

        /// <summary>
        /// For each column in use, the mean grey of rows rows from firstRow on, scaled to
        /// maxValue.
        /// </summary>
        private static unsafe void ColumnProfile(ExclusiveNativeBuffer image, int firstRow, int rows, int maxValue, int[] profile)
        {
            int columns = Math.Min(image.ColumnsInUse, profile.Length);
            var sums = new long[columns];
            int counted = 0;
            byte* memory = (byte*)image.MemoryPtr.ToPointer();
            for (int y = 0; y < rows; y++)
            {
                long bufferRow = image.ApplyOffset(image.TopLine, firstRow + y);
                if (bufferRow < 0 || bufferRow >= image.Height)
                {
                    continue;
                }
                byte* row = memory + bufferRow * image.Stride;
                for (int x = 0; x < columns; x++)
                {
                    sums[x] += row[x * 4] + row[x * 4 + 1] + row[x * 4 + 2];
                }
                counted++;
            }
            for (int x = 0; x < columns; x++)
            {
                profile[x] = counted > 0 ? (int)(sums[x] * maxValue / (765L * counted)) : 0;
            }
        }

        /// <summary>
        /// The min/max images of the reference, a channel in each buffer of min and max (its
        /// value in the B, G and R bytes): each pixel gets the smallest and the largest value of
        /// its gridX by gridY cell, less and plus the light tolerance of the channel, and with
        /// useColorTolerance its colour tolerance as well (within 0 to 255).
        /// </summary>
        public static unsafe void CalculateMinMaxOnCurrentBufferChannels(ExclusiveNativeBuffer reference, nqRGBBuffers min, nqRGBBuffers max, int gridX, int gridY,
            double lightToleranceRed, double lightToleranceGreen, double lightToleranceBlue, bool useColorTolerance, double colorToleranceRed, double colorToleranceGreen, double colorToleranceBlue)
        {
            int width = reference.ColumnsInUse;
            int height = reference.RowsInUse;
            gridX = Math.Max(1, gridX);
            gridY = Math.Max(1, gridY);
            // B, G, R order of the pixel bytes.
            var minimum = new[] { min.B, min.G, min.R };
            var maximum = new[] { max.B, max.G, max.R };
            var tolerance = new[]
            {
                lightToleranceBlue + (useColorTolerance ? colorToleranceBlue : 0),
                lightToleranceGreen + (useColorTolerance ? colorToleranceGreen : 0),
                lightToleranceRed + (useColorTolerance ? colorToleranceRed : 0)
            };

            reference.Lock();
            try
            {
                byte* source = (byte*)reference.MemoryPtr.ToPointer();
                for (int c = 0; c < 3; c++)
                {
                    minimum[c].ColumnsInUse = maximum[c].ColumnsInUse = width;
                    minimum[c].RowsInUse = maximum[c].RowsInUse = height;
                    byte* lo = (byte*)minimum[c].MemoryPtr.ToPointer();
                    byte* hi = (byte*)maximum[c].MemoryPtr.ToPointer();
                    for (int cellY = 0; cellY < height; cellY += gridY)
                    {
                        for (int cellX = 0; cellX < width; cellX += gridX)
                        {
                            int vMin = 255, vMax = 0;
                            for (int y = cellY; y < Math.Min(height, cellY + gridY); y++)
                            {
                                byte* row = source + reference.ApplyOffset(reference.TopLine, y) * reference.Stride;
                                for (int x = cellX; x < Math.Min(width, cellX + gridX); x++)
                                {
                                    vMin = Math.Min(vMin, row[x * 4 + c]);
                                    vMax = Math.Max(vMax, row[x * 4 + c]);
                                }
                            }
                            byte low = (byte)Math.Max(0, Math.Min(255, Math.Round(vMin - tolerance[c])));
                            byte high = (byte)Math.Max(0, Math.Min(255, Math.Round(vMax + tolerance[c])));
                            for (int y = cellY; y < Math.Min(height, cellY + gridY); y++)
                            {
                                byte* rowLo = lo + minimum[c].ApplyOffset(minimum[c].TopLine, y) * minimum[c].Stride;
                                byte* rowHi = hi + maximum[c].ApplyOffset(maximum[c].TopLine, y) * maximum[c].Stride;
                                for (int x = cellX; x < Math.Min(width, cellX + gridX); x++)
                                {
                                    rowLo[x * 4] = rowLo[x * 4 + 1] = rowLo[x * 4 + 2] = low;
                                    rowHi[x * 4] = rowHi[x * 4 + 1] = rowHi[x * 4 + 2] = high;
                                    rowLo[x * 4 + 3] = rowHi[x * 4 + 3] = 0xFF;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                reference.Unlock();
            }
        }

        /// <summary>
        /// The inspection zones of rows by columns pixels: the columns of the first numberOfLanes
        /// lanes that are enabled (lanes in pixels of the main window, scaleWidth window pixels
        /// to an image pixel; their edges rounded down to whole cells of gridX columns) get
        /// nqFineInspection.ZoneLane in the B byte, the lane (from 1) in the G byte and, with
        /// the rows split in imagesPerLane images, the image (from 1) in the R byte; laneAreas
        /// gets the lane of each column, 0 where none is.
        /// </summary>
        public static unsafe void CalculateInspectionZones(ExclusiveNativeBuffer zones, int[] laneAreas, int rows, int columns, int imagesPerLane, int numberOfLanes, int gridX,
            float scaleWidth, LANEstruc[] lanes)
        {
            columns = Math.Min(Math.Min(columns, zones.Width), laneAreas.Length);
            gridX = Math.Max(1, gridX);
            imagesPerLane = Math.Max(1, imagesPerLane);
            Array.Clear(laneAreas, 0, laneAreas.Length);
            for (int lane = 0; lane < Math.Min(numberOfLanes, lanes.Length); lane++)
            {
                if (!lanes[lane].enabled || scaleWidth <= 0)
                {
                    continue;
                }
                var (left, right) = LaneColumns(lanes[lane], scaleWidth, gridX);
                for (int x = Math.Max(0, left); x < Math.Min(columns, right); x++)
                {
                    laneAreas[x] = lane + 1;
                }
            }

            zones.ColumnsInUse = columns;
            zones.RowsInUse = rows;
            zones.ClearUsedLines();
            byte* memory = (byte*)zones.MemoryPtr.ToPointer();
            for (int y = 0; y < zones.RowsInUse; y++)
            {
                byte* row = memory + zones.ApplyOffset(zones.TopLine, y) * zones.Stride;
                byte image = (byte)Math.Min(imagesPerLane, (long)y * imagesPerLane / Math.Max(1, rows) + 1);
                for (int x = 0; x < columns; x++)
                {
                    if (laneAreas[x] > 0)
                    {
                        row[x * 4] = nqFineInspection.ZoneLane;
                        row[x * 4 + 1] = (byte)laneAreas[x];
                        row[x * 4 + 2] = image;
                    }
                }
            }
        }

        /// <summary>
        /// The image columns from left to right (not included) of a lane whose positions are
        /// reference window pixels (scaleWidth window pixels an image column), on the grid.
        /// </summary>
        public static (int left, int right) LaneColumns(LANEstruc lane, float scaleWidth, int gridX)
        {
            return ((int)(lane.left_pos / scaleWidth) / gridX * gridX, (int)(lane.Right / scaleWidth) / gridX * gridX);
        }

        /// <summary>
        /// Turns the zones in use by 180 degrees, as a rotated live image is.
        /// </summary>
        public static unsafe void RotateInspectionZones(ExclusiveNativeBuffer zones)
        {
            int width = zones.ColumnsInUse;
            int height = zones.RowsInUse;
            int* memory = (int*)zones.MemoryPtr.ToPointer();
            for (int y = 0; y < (height + 1) / 2; y++)
            {
                int* top = memory + zones.ApplyOffset(zones.TopLine, y) * zones.Width;
                int* bottom = memory + zones.ApplyOffset(zones.TopLine, height - 1 - y) * zones.Width;
                for (int x = 0; x < (y == height - 1 - y ? width / 2 : width); x++)
                {
                    int pixel = top[x];
                    top[x] = bottom[width - 1 - x];
                    bottom[width - 1 - x] = pixel;
                }
            }
        }
    }
}
