/*
 * Simulates the camera device behind a simulated nqEye. Image memories are allocated on the
 * unmanaged heap and grouped into a ring sequence. No capture thread runs: WaitForNextImage
 * computes when the next frame is due (every period_us in free run, or the oldest queued software
 * trigger) and waits on the sync monitor until then. All state is guarded by sync, except xOffset
 * and framesToSkip, which use Volatile and Interlocked. ForceTrigger, StopLiveVideo, UnlockSeqBuf
 * and Close pulse the monitor so a waiting caller rechecks. Capture needs AllocImageMem,
 * AddToSequence, InitImageQueue and CaptureVideo, then WaitForNextImage and UnlockSeqBuf for each
 * frame.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace TubeHardware
{
    /// <summary>
    /// The device behind a simulated camera (nqEye.CreateSimulatedCamera): it delivers a frame
    /// every frame delay into the image memories of its sequence, from the recorded stream file
    /// (/usesim) or, without it, a generated web. Missed triggers and a sideways shift of
    /// the web can be simulated; its I2C bus keeps the values written.
    /// </summary>
    public class nqEyeSimulator
    {
        private readonly object sync = new object();
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private readonly Dictionary<int, Memory> memories = new Dictionary<int, Memory>();
        private readonly List<int> sequence = new List<int>();
        private readonly Queue<double> triggers = new Queue<double>();
        /// <summary>
        /// Counters indexed by capture status; Deliver increments only the
        /// IS_CAP_STATUS_API_NO_DEST_MEM entry.
        /// </summary>
        private readonly uint[] captureStatus = new uint[256];
        /// <summary>
        /// Keyed by device and register address; each entry holds its own copy of the bytes last
        /// written.
        /// </summary>
        private readonly Dictionary<(int, int), byte[]> i2cBus = new Dictionary<(int, int), byte[]>();
        private readonly double period_us;
        private readonly string streamPattern;
        private int nextMemoryId = 1;
        /// <summary>
        /// Ids start at 1, so the initial 0 never matches a memory and FreezeVideo fails until
        /// SetImageMem succeeds.
        /// </summary>
        private int activeMemoryId;
        /// <summary>
        /// Starts at -1 so the first delivery searches from sequence index 0.
        /// </summary>
        private int lastSequenceIndex = -1;
        private bool queueInitialized;
        private bool capturing;
        private double lastFrameTime_us;
        private long frameNumber;
        /// <summary>
        /// Added to by SimulateMissingTriggers from any thread and consumed by Deliver with
        /// Interlocked.Exchange.
        /// </summary>
        private int framesToSkip;
        private int xOffset;

        private class Memory
        {
            public IntPtr Pointer;
            public int Width, Height, Bits;
            public bool Locked;
            /// <summary>
            /// Image info from the last Fill, returned by GetImageInfo.
            /// </summary>
            public global::uEye.UEYEIMAGEINFO Info;
        }

        private class StreamImage
        {
            public int Width, Height;
            public byte[] Pixels;
        }

        internal nqEyeSimulator(int sensorWidth, int sensorHeight, int frameDelay_ms, string streamPattern)
        {
            SensorWidth = sensorWidth;
            SensorHeight = sensorHeight;
            // A frame delay of 0 or less becomes 1 ms; 40 ms gives a period of 40000 µs.
            period_us = Math.Max(1, frameDelay_ms) * 1000.0;
            this.streamPattern = streamPattern;
            // The AOI starts as the full sensor until nqEye.SetAoi changes it.
            Aoi = new Rectangle(0, 0, sensorWidth, sensorHeight);
        }

        internal int SensorWidth { get; }
        internal int SensorHeight { get; }
        internal Rectangle Aoi { get; set; }
        internal bool MirrorLeftRight { get; set; }
        internal bool MirrorUpDown { get; set; }
        /// <summary>
        /// Any mode other than IS_SET_TRIGGER_SOFTWARE makes NextFrameTime deliver frames every
        /// period.
        /// </summary>
        internal int TriggerMode { get; set; } = Native.IS_SET_TRIGGER_HI_LO;

        /// <summary>
        /// From the next frame on, the web appears shifted by xOffset pixels to the left.
        /// </summary>
        public void SimulateXOffset(int xOffset)
        {
            // Written without the lock; DrawWeb reads it with Volatile.Read, so the change shows
            // in the next drawn frame.
            Volatile.Write(ref this.xOffset, xOffset);
        }

        /// <summary>
        /// The next numberOfTriggers triggers are missed: their frames are not delivered, and the
        /// next frame comes that many frame periods later (time stamp and frame number).
        /// </summary>
        public void SimulateMissingTriggers(int numberOfTriggers)
        {
            // Counts of zero or less are ignored; repeated calls add up.
            if (numberOfTriggers > 0)
            {
                Interlocked.Add(ref framesToSkip, numberOfTriggers);
            }
        }

        /// <summary>
        /// Converts stopwatch ticks to microseconds using Stopwatch.Frequency.
        /// </summary>
        private double Now_us => clock.ElapsedTicks * 1e6 / Stopwatch.Frequency;

        internal int AllocImageMem(int width, int height, int bits, ref IntPtr pointer, ref int id)
        {
            // Only 8, 24 and 32 bits per pixel are accepted, which match the byte counts that
            // WritePixel handles.
            if (width <= 0 || height <= 0 || (bits != 8 && bits != 24 && bits != 32))
            {
                return Native.IS_INVALID_PARAMETER;
            }

            lock (sync)
            {
                var memory = new Memory { Width = width, Height = height, Bits = bits };
                // The size is computed in long: 1024 by 100 at 32 bits is 409600 bytes.
                memory.Pointer = Marshal.AllocHGlobal(new IntPtr((long)width * height * bits / 8));
                // Ids only increase and are never reused.
                id = nextMemoryId++;
                pointer = memory.Pointer;
                memories.Add(id, memory);
                return Native.IS_SUCCESS;
            }
        }

        internal int FreeImageMem(IntPtr pointer, int id)
        {
            lock (sync)
            {
                // Pointer and id must belong together, so a stale pointer cannot free another
                // memory.
                if (!memories.TryGetValue(id, out var memory) || memory.Pointer != pointer)
                {
                    return Native.IS_INVALID_MEMORY_POINTER;
                }

                // The memory leaves the sequence before it is freed, so Deliver never picks freed
                // memory.
                sequence.Remove(id);
                memories.Remove(id);
                Marshal.FreeHGlobal(pointer);
                return Native.IS_SUCCESS;
            }
        }

        internal int AddToSequence(IntPtr pointer, int id)
        {
            lock (sync)
            {
                if (!memories.TryGetValue(id, out var memory) || memory.Pointer != pointer)
                {
                    return Native.IS_INVALID_MEMORY_POINTER;
                }

                // Appended in call order; Deliver cycles through the sequence in this order.
                sequence.Add(id);
                return Native.IS_SUCCESS;
            }
        }

        internal int ClearSequence()
        {
            lock (sync)
            {
                sequence.Clear();
                // Resets the ring position so the next delivery starts at the first memory added.
                lastSequenceIndex = -1;
                return Native.IS_SUCCESS;
            }
        }

        internal int SetImageMem(IntPtr pointer, int id)
        {
            lock (sync)
            {
                if (!memories.TryGetValue(id, out var memory) || memory.Pointer != pointer)
                {
                    return Native.IS_INVALID_MEMORY_POINTER;
                }

                activeMemoryId = id;
                return Native.IS_SUCCESS;
            }
        }

        internal int InitImageQueue()
        {
            lock (sync)
            {
                // A queue without memories is refused.
                if (sequence.Count == 0)
                {
                    return Native.IS_NO_SUCCESS;
                }

                queueInitialized = true;
                return Native.IS_SUCCESS;
            }
        }

        internal int ExitImageQueue()
        {
            lock (sync)
            {
                queueInitialized = false;
                // Leaving the queue releases every memory, including frames still held by a
                // caller.
                foreach (var memory in memories.Values)
                {
                    memory.Locked = false;
                }

                return Native.IS_SUCCESS;
            }
        }

        internal int CaptureVideo()
        {
            lock (sync)
            {
                if (sequence.Count == 0)
                {
                    return Native.IS_NO_SUCCESS;
                }

                capturing = true;
                // The first free-run frame is due one period after this moment; triggers queued
                // before the start are discarded.
                lastFrameTime_us = Now_us;
                triggers.Clear();
                Monitor.PulseAll(sync);
                return Native.IS_SUCCESS;
            }
        }

        internal int StopLiveVideo()
        {
            lock (sync)
            {
                capturing = false;
                triggers.Clear();
                Monitor.PulseAll(sync);
                return Native.IS_SUCCESS;
            }
        }

        internal int ForceTrigger()
        {
            lock (sync)
            {
                // A software trigger is accepted only while capturing in software trigger mode;
                // otherwise nothing is queued.
                if (!capturing || TriggerMode != Native.IS_SET_TRIGGER_SOFTWARE)
                {
                    return Native.IS_NO_SUCCESS;
                }

                triggers.Enqueue(Now_us);
                Monitor.PulseAll(sync);
                return Native.IS_SUCCESS;
            }
        }

        /// <summary>
        /// Takes one frame into the active image memory at once.
        /// </summary>
        internal int FreezeVideo()
        {
            lock (sync)
            {
                // Fills with the current frameNumber without advancing it or locking the memory.
                if (!memories.TryGetValue(activeMemoryId, out var memory))
                {
                    return Native.IS_INVALID_MEMORY_POINTER;
                }

                Fill(memory, Now_us);
                return Native.IS_SUCCESS;
            }
        }

        /// <summary>
        /// Waits at most timeout_ms for the next frame, which stays locked until UnlockSeqBuf.
        /// </summary>
        internal int WaitForNextImage(uint timeout_ms, ref IntPtr pointer, ref int id)
        {
            lock (sync)
            {
                if (!queueInitialized)
                {
                    return Native.IS_NO_SUCCESS;
                }

                // Deadline in microseconds: a 500 ms timeout gives now plus 500000.
                double deadline = Now_us + timeout_ms * 1000.0;
                while (true)
                {
                    double due = NextFrameTime();
                    double now = Now_us;
                    // When no frame is due before the deadline, the call sleeps until the deadline
                    // or a pulse and then rechecks, because a trigger or stop may change the due
                    // time.
                    if (due > deadline)
                    {
                        if (now >= deadline)
                        {
                            return Native.IS_TIMED_OUT;
                        }

                        // Waits are at least 1 ms, so a short remaining time does not turn into a
                        // busy loop.
                        Monitor.Wait(sync, TimeSpan.FromMilliseconds(Math.Max(1, (deadline - now) / 1000.0)));
                        continue;
                    }

                    if (due > now)
                    {
                        Monitor.Wait(sync, TimeSpan.FromMilliseconds(Math.Max(1, (due - now) / 1000.0)));
                        // Woken early by a pulse, or the due time changed (new trigger, stop), so
                        // the loop recomputes instead of delivering.
                        if (NextFrameTime() != due || Now_us < due)
                        {
                            continue;
                        }
                    }

                    // Reached only when due is not later than now and not later than the deadline.
                    return Deliver(due, ref pointer, ref id);
                }
            }
        }

        private double NextFrameTime()
        {
            if (!capturing)
            {
                // Not capturing makes nothing due, so a waiter runs into its timeout.
                return double.MaxValue;
            }

            if (TriggerMode == Native.IS_SET_TRIGGER_SOFTWARE)
            {
                // The oldest queued trigger time, or nothing due when the queue is empty.
                return triggers.Count > 0 ? triggers.Peek() : double.MaxValue;
            }

            // Counting from the last due time rather than from the delivery time keeps the rate
            // fixed. Example: last 1000000 µs, period 40000 gives 1040000; a late caller gets
            // overdue frames at once.
            return lastFrameTime_us + period_us;
        }

        private int Deliver(double due, ref IntPtr pointer, ref int id)
        {
            if (TriggerMode == Native.IS_SET_TRIGGER_SOFTWARE)
            {
                // In software mode each delivery uses up the trigger it served.
                triggers.Dequeue();
            }

            lastFrameTime_us = due;
            // Missed triggers enlarge the step: frame 5 with 2 skipped triggers is followed by
            // frame 8, and the time stamp jumps with it.
            frameNumber += 1 + Interlocked.Exchange(ref framesToSkip, 0);

            Memory memory = null;
            // Round robin starting after the last memory used, skipping locked ones. With 3
            // memories and last index 1, it tries 2, then 0, then 1.
            for (int i = 1; i <= sequence.Count; i++)
            {
                int index = (lastSequenceIndex + i) % sequence.Count;
                var candidate = memories[sequence[index]];
                if (!candidate.Locked)
                {
                    memory = candidate;
                    lastSequenceIndex = index;
                    break;
                }
            }

            // With every memory locked the frame is lost: the time and frame number have already
            // advanced, and only the status counter records it.
            if (memory == null)
            {
                captureStatus[global::uEye.IS_CAP_STATUS_API_NO_DEST_MEM]++;
                return Native.IS_CAPTURE_STATUS;
            }

            Fill(memory, due);
            memory.Locked = true;
            pointer = memory.Pointer;
            id = sequence[lastSequenceIndex];
            return Native.IS_SUCCESS;
        }

        private void Fill(Memory memory, double time_us)
        {
            // Frames come from the stream file when one is present, otherwise from the drawn
            // pattern.
            var image = StreamImageOf(frameNumber);
            if (image != null)
            {
                CopyStreamImage(memory, image);
            }
            else
            {
                DrawWeb(memory);
            }

            // The time stamp is frameNumber times the period, counted in 0.1 µs: frame 3 at 40000
            // µs gives 1200000. InUse adds 1 because this memory is locked only after Fill.
            memory.Info = new global::uEye.UEYEIMAGEINFO
            {
                // The camera clock counts 0.1 µs; frame n is taken n frame periods after the start.
                u64TimestampDevice = (ulong)(frameNumber * period_us * 10),
                u64FrameNumber = (ulong)frameNumber,
                dwImageBuffers = (uint)sequence.Count,
                dwImageBuffersInUse = (uint)sequence.Count(s => memories[s].Locked) + 1
            };
        }

        /// <summary>
        /// The web as the camera sees it: web line y of the frame is line (frame - 1) * AOI height
        /// + y of a printed pattern of 64-pixel squares.
        /// </summary>
        private unsafe void DrawWeb(Memory memory)
        {
            int bytesPerPixel = memory.Bits / 8;
            var aoi = Aoi;
            int rows = Math.Min(aoi.Height, memory.Height);
            int columns = Math.Min(aoi.Width, memory.Width);
            int shift = Volatile.Read(ref xOffset);
            long firstLine = (frameNumber - 1) * aoi.Height;
            byte* start = (byte*)memory.Pointer.ToPointer();
            for (int row = 0; row < rows; row++)
            {
                // Up-down mirroring reverses the line order within the frame.
                long y = firstLine + (MirrorUpDown ? aoi.Height - 1 - row : row);
                // Rows advance by the memory width, so a narrower AOI leaves the rest of each row
                // untouched.
                byte* pixel = start + (long)row * memory.Width * bytesPerPixel;
                for (int column = 0; column < columns; column++)
                {
                    // Adding the shift moves the pattern left by xOffset pixels, and the AOI's x
                    // position takes part, so moving the AOI moves the view.
                    long x = aoi.X + (MirrorLeftRight ? aoi.Width - 1 - column : column) + shift;
                    // Squares of 64 pixels alternate by the parity of the square indices: x 70 and
                    // y 10 give 1 + 0, which is odd, so dark.
                    bool dark = (((x >> 6) + (y >> 6)) & 1) != 0;
                    byte b = (byte)(dark ? 60 : 220);
                    // Inside dark squares green rises with y, and in light squares red rises with
                    // x, so position within a square can be seen.
                    byte g = (byte)(dark ? 40 + (y & 0x3F) : 200);
                    byte r = (byte)(dark ? 40 : 180 + (x & 0x3F));
                    WritePixel(pixel, bytesPerPixel, b, g, r);
                    pixel += bytesPerPixel;
                }
            }
        }

        private static unsafe void WritePixel(byte* pixel, int bytesPerPixel, byte b, byte g, byte r)
        {
            if (bytesPerPixel == 1)
            {
                // Monochrome writes the mean of the three channels: 220, 200 and 180 give 200.
                pixel[0] = (byte)((b + g + r) / 3);
                return;
            }

            pixel[0] = b;
            pixel[1] = g;
            pixel[2] = r;
            if (bytesPerPixel == 4)
            {
                // The fourth byte of 32-bit pixels is always 0xFF.
                pixel[3] = 0xFF;
            }
        }

        /// <summary>
        /// The recorded rows go as they are: the recording camera mirrored them already.
        /// </summary>
        private unsafe void CopyStreamImage(Memory memory, StreamImage image)
        {
            int bytesPerPixel = memory.Bits / 8;
            int rows = Math.Min(image.Height, memory.Height);
            int columns = Math.Min(image.Width, memory.Width);
            byte* start = (byte*)memory.Pointer.ToPointer();
            for (int row = 0; row < rows; row++)
            {
                byte* pixel = start + (long)row * memory.Width * bytesPerPixel;
                for (int column = 0; column < columns; column++)
                {
                    // The source always has 4 bytes per pixel; the first three are passed as blue,
                    // green and red.
                    int source = (row * image.Width + column) * 4;
                    WritePixel(pixel, bytesPerPixel, image.Pixels[source], image.Pixels[source + 1], image.Pixels[source + 2]);
                    pixel += bytesPerPixel;
                }
            }
        }

        /// <summary>
        /// The frame's rows of the recorded stream (the raw file of nqCameraStreamWriter: rows of
        /// SensorWidth pixels of 4 bytes): the AOI height of rows after those of the frames before,
        /// from the start of the file again when it runs out; null without a stream.
        /// </summary>
        private StreamImage StreamImageOf(long frame)
        {
            // Without a readable stream file the result is null and Fill draws the pattern
            // instead.
            if (string.IsNullOrWhiteSpace(streamPattern) || !File.Exists(streamPattern))
            {
                return null;
            }

            int rowBytes = SensorWidth * 4;
            // One image covers full sensor-width rows, as many as the AOI is high.
            var image = new StreamImage { Width = SensorWidth, Height = Aoi.Height, Pixels = new byte[rowBytes * Aoi.Height] };
            using (var stream = new FileStream(streamPattern, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                long fileRows = stream.Length / rowBytes;
                if (fileRows == 0)
                {
                    return null;
                }

                for (int row = 0; row < image.Height; row++)
                {
                    // Rows wrap around the file. Example: 1000 rows in the file, AOI height 300,
                    // frame 4, row 150 gives (900 + 150) % 1000 = 50. Frame 0 from FreezeVideo
                    // reads like frame 1.
                    stream.Position = (Math.Max(0, frame - 1) * image.Height + row) % fileRows * rowBytes;
                    stream.Read(image.Pixels, row * rowBytes, rowBytes);
                }
            }

            return image;
        }

        internal int UnlockSeqBuf(IntPtr pointer)
        {
            lock (sync)
            {
                // Found by pointer alone, because a caller unlocking a buffer holds only its
                // pointer.
                var memory = memories.Values.FirstOrDefault(m => m.Pointer == pointer);
                if (memory == null)
                {
                    return Native.IS_INVALID_MEMORY_POINTER;
                }

                memory.Locked = false;
                // Wakes any waiter so that it rechecks its condition.
                Monitor.PulseAll(sync);
                return Native.IS_SUCCESS;
            }
        }

        internal IEnumerable<(IntPtr pointer, int id)> SequenceMemories()
        {
            lock (sync)
            {
                // ToList is called inside the lock, so the caller gets a snapshot that later
                // sequence changes do not affect.
                return sequence.Select(id => (memories[id].Pointer, id)).ToList();
            }
        }

        internal int GetImageInfo(int id, ref global::uEye.UEYEIMAGEINFO info)
        {
            lock (sync)
            {
                if (!memories.TryGetValue(id, out var memory))
                {
                    return Native.IS_INVALID_PARAMETER;
                }

                info = memory.Info;
                return Native.IS_SUCCESS;
            }
        }

        internal void GetCaptureStatus(ref global::uEye.UEYE_CAPTURE_STATUS_INFO info)
        {
            lock (sync)
            {
                // The caller gets a copy of the counters, and the total is summed in long before
                // the cast.
                info.adwCapStatusCnt_Detail = (uint[])captureStatus.Clone();
                info.dwCapStatusCnt_Total = (uint)captureStatus.Sum(c => (long)c);
            }
        }

        internal void ResetCaptureStatus()
        {
            lock (sync)
            {
                Array.Clear(captureStatus, 0, captureStatus.Length);
            }
        }

        internal void WriteI2C(int deviceAddress, int registerAddress, byte[] data, int length)
        {
            lock (sync)
            {
                // Stores only the first length bytes; a later write to the same register replaces
                // them.
                var copy = new byte[length];
                Array.Copy(data, copy, length);
                i2cBus[(deviceAddress, registerAddress)] = copy;
            }
        }

        /// <summary>
        /// What was last written to the register; a register never written reads as zeros.
        /// </summary>
        internal void ReadI2C(int deviceAddress, int registerAddress, byte[] data)
        {
            lock (sync)
            {
                Array.Clear(data, 0, data.Length);
                if (i2cBus.TryGetValue((deviceAddress, registerAddress), out var stored))
                {
                    // Stored data shorter than the buffer leaves the remaining bytes zero; longer
                    // data is cut off.
                    Array.Copy(stored, data, Math.Min(data.Length, stored.Length));
                }
            }
        }

        /// <summary>
        /// Ends the capture and frees all image memory.
        /// </summary>
        internal void Close()
        {
            lock (sync)
            {
                capturing = false;
                queueInitialized = false;
                sequence.Clear();
                foreach (var memory in memories.Values)
                {
                    // Every pointer handed out becomes invalid; the pulse below releases any
                    // waiter, which then times out because nothing is captured.
                    Marshal.FreeHGlobal(memory.Pointer);
                }

                memories.Clear();
                Monitor.PulseAll(sync);
            }
        }

        /// <summary>
        /// The simulation's stand-in for the camera driver's version: the program's version, as
        /// the simulated cameras report it.
        /// </summary>
        public static string GetDLLVersion()
        {
            return "Simulation " + TubeSystem.nqTubeScanVersion.TubeScanAssemblyVersion;
        }
    }
}
