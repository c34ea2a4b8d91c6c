using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Brilato.Core;
using Native;

namespace TubeTraverse
{
    /// <summary>
    /// The traversing camera's work with the stripe cameras: the sync LEDs it lights (their code
    /// tells where in a stripe it took an image; the trigger positions are queued in
    /// GD.TCProduction), and the stabilization of its images in Y by partial line averages (per
    /// row, the mean grey of a few columns) of the reference and the live image.
    /// </summary>
    public class nqTraversingCameraCode
    {
        public static nqTraversingCameraCode Instance { get; } = new nqTraversingCameraCode();

        /// <summary>
        /// Whether a trigger position lies within range lines from startLine; one read up to a
        /// stripe (stripeHeight lines) before startLine counts too, as the LEDs are read once
        /// per stripe. latestIndex gets the ring buffer top line of the last such trigger.
        /// </summary>
        public bool IsLedCodeWithinLines(Queue<AbsLine_TopLine> triggers, long startLine, int range, int stripeHeight, ref int latestIndex)
        {
            bool found = false;
            foreach (AbsLine_TopLine trigger in triggers.ToArray())
            {
                if (trigger.AbsLine >= startLine - stripeHeight && trigger.AbsLine < startLine + range)
                {
                    latestIndex = trigger.TopLine;
                    found = true;
                }
            }
            return found;
        }

        /// <summary>
        /// Finds the trigger in the repeat now processed, the repeatHeight lines from
        /// processedLines + registrationY: the triggers before it are dropped, the first in it
        /// is taken (its absolute line into triggerPosition) and its line within the repeat is
        /// given; int.MaxValue when there is none.
        /// </summary>
        public int LocateTraversingCameraSequence_lines(int repeatHeight, Queue<AbsLine_TopLine> triggers, long processedLines, int registrationY, ref long triggerPosition)
        {
            long start = processedLines + registrationY;
            while (triggers.Count > 0 && triggers.Peek().AbsLine < start)
            {
                triggers.Dequeue();
            }
            if (triggers.Count == 0 || triggers.Peek().AbsLine >= start + repeatHeight)
            {
                return int.MaxValue;
            }
            triggerPosition = triggers.Dequeue().AbsLine;
            return (int)(triggerPosition - start);
        }

        /// <summary>
        /// Copies the master camera's stripe (width pixels, stripeHeight rows) into the image of
        /// the sync LEDs off or on.
        /// </summary>
        public unsafe void TakeTraversingCameraSyncLedsImage(ExclusiveNativeBuffer image, IntPtr stripe, int stripeHeight, int width)
        {
            width = Math.Min(width, image.Width);
            stripeHeight = Math.Min(stripeHeight, image.Height);
            image.Lock();
            try
            {
                for (int row = 0; row < stripeHeight; row++)
                {
                    Buffer.MemoryCopy((byte*)stripe.ToPointer() + (long)row * width * 4, (byte*)image.MemoryPtr.ToPointer() + row * (long)image.Stride, width * 4, width * 4);
                }
                image.ColumnsInUse = width;
                image.RowsInUse = stripeHeight;
            }
            finally
            {
                image.Unlock();
            }
        }

        /// <summary>
        /// The code of the sync LEDs in the stripe (width pixels, stripeHeight rows): bit i is
        /// set when LED i (at ledX[i] from the left, ledY[i] lines from the middle of the stripe;
        /// mirrored as the camera image is) is brighter than its threshold, its grey the mean of
        /// B, G and R. -1 when a LED lies outside the stripe.
        /// </summary>
        public unsafe int ReadTraversingCameraSyncLedsState(int width, bool mirrorLeftRight, bool mirrorUpDown, IntPtr stripe, int[] ledX, int[] ledY, byte[] threshold, int stripeHeight)
        {
            int code = 0;
            byte* pixels = (byte*)stripe.ToPointer();
            for (int i = 0; i < Math.Min(ledX.Length, Math.Min(ledY.Length, threshold.Length)); i++)
            {
                int x = mirrorLeftRight ? width - 1 - ledX[i] : ledX[i];
                int y = stripeHeight / 2 + (mirrorUpDown ? -ledY[i] : ledY[i]);
                if (x < 0 || x >= width || y < 0 || y >= stripeHeight)
                {
                    return -1;
                }
                byte* pixel = pixels + ((long)y * width + x) * 4;
                if ((pixel[0] + pixel[1] + pixel[2]) / 3 > threshold[i])
                {
                    code |= 1 << i;
                }
            }
            return code;
        }

        /// <summary>
        /// The partial line averages of the image: for the searchWindowHeight rows from the
        /// stabilization's top margin, the mean grey of the numberOfColumns columns from
        /// firstColumn; a mean not above threshold counts 0. They go to the live averages, and
        /// with takeReferenceImage to the reference averages as well (native int arrays, made or
        /// made larger here). animatePartialLines paints each mean into its row's columns to
        /// show them. averageHeight gets the rows averaged. False when the image is in use.
        /// </summary>
        public unsafe bool ComputeTraversingCameraImages(ReaderWriterLockSlim imageLock, ExclusiveNativeBuffer image, int imageWidth, int searchWindowHeight, int referencePatternHeight,
            ref int referenceLength, int firstColumn, int numberOfColumns, int threshold, ref IntPtr liveAverage, bool animatePartialLines, bool takeReferenceImage,
            ref IntPtr referenceAverage, ref int liveLength, ref int averageHeight)
        {
            bool locked = animatePartialLines ? imageLock.TryEnterWriteLock(0) : imageLock.TryEnterReadLock(0);
            if (!locked)
            {
                return false;
            }
            try
            {
                int top = Math.Max(0, Math.Min(GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.SkipMargin.Top, image.Height - searchWindowHeight));
                int rows = Math.Min(searchWindowHeight, image.Height - top);
                int left = Math.Max(0, firstColumn);
                int right = Math.Min(Math.Min(imageWidth, image.Width), firstColumn + numberOfColumns);
                if (rows < referencePatternHeight || right <= left)
                {
                    return false;
                }
                Allocate(ref liveAverage, ref liveLength, rows);
                if (takeReferenceImage)
                {
                    Allocate(ref referenceAverage, ref referenceLength, rows);
                }

                image.Lock();
                try
                {
                    for (int y = 0; y < rows; y++)
                    {
                        byte* row = (byte*)image.MemoryPtr.ToPointer() + (top + y) * (long)image.Stride;
                        long sum = 0;
                        for (int x = left; x < right; x++)
                        {
                            sum += row[x * 4] + row[x * 4 + 1] + row[x * 4 + 2];
                        }
                        int mean = (int)(sum / (3 * (right - left)));
                        int value = mean > threshold ? mean : 0;
                        ((int*)liveAverage.ToPointer())[y] = value;
                        if (takeReferenceImage)
                        {
                            ((int*)referenceAverage.ToPointer())[y] = value;
                        }
                        if (animatePartialLines)
                        {
                            for (int x = left; x < right; x++)
                            {
                                row[x * 4] = row[x * 4 + 1] = row[x * 4 + 2] = (byte)mean;
                            }
                        }
                    }
                }
                finally
                {
                    image.Unlock();
                }
                averageHeight = rows;
                return true;
            }
            finally
            {
                if (animatePartialLines)
                    imageLock.ExitWriteLock();
                else
                    imageLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Finds the reference pattern (the patternHeight averages in the middle of the
        /// reference's searchWindowHeight) in the live averages: registrationY gets its shift
        /// from the middle, the result is the normalized cross correlation there (1: the same
        /// profile; 0 when either has no contrast or there are no averages).
        /// </summary>
        public unsafe double ComputeTraversingCameraRegistration(IntPtr referenceAverage, IntPtr liveAverage, int patternHeight, int searchWindowHeight, ref int registrationY)
        {
            if (referenceAverage == IntPtr.Zero || liveAverage == IntPtr.Zero || patternHeight <= 0 || patternHeight > searchWindowHeight)
            {
                return 0;
            }
            int* reference = (int*)referenceAverage.ToPointer();
            int* live = (int*)liveAverage.ToPointer();
            int middle = (searchWindowHeight - patternHeight) / 2;
            double bestQuality = 0;
            int bestShift = 0;
            for (int start = 0; start <= searchWindowHeight - patternHeight; start++)
            {
                double quality = Correlation(reference + middle, live + start, patternHeight);
                if (quality > bestQuality)
                {
                    bestQuality = quality;
                    bestShift = start - middle;
                }
            }
            registrationY = bestShift;
            return bestQuality;
        }

        private static unsafe double Correlation(int* a, int* b, int length)
        {
            double meanA = 0, meanB = 0;
            for (int i = 0; i < length; i++)
            {
                meanA += a[i];
                meanB += b[i];
            }
            meanA /= length;
            meanB /= length;
            double ab = 0, aa = 0, bb = 0;
            for (int i = 0; i < length; i++)
            {
                ab += (a[i] - meanA) * (b[i] - meanB);
                aa += (a[i] - meanA) * (a[i] - meanA);
                bb += (b[i] - meanB) * (b[i] - meanB);
            }
            return aa > 0 && bb > 0 ? ab / Math.Sqrt(aa * bb) : 0;
        }

        private static void Allocate(ref IntPtr array, ref int length, int needed)
        {
            if (array == IntPtr.Zero || length < needed)
            {
                if (array != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(array);
                }
                array = Marshal.AllocHGlobal(needed * sizeof(int));
            }
            length = needed;
        }
    }
}
