// Stand-in for Matrix Vision's native mvDeviceManager driver: the request queues and frame timing of the simulated device.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace mvDeviceManager
{
    /// <summary>
    /// Runs the simulated sensor: while started it produces frames at the device's frame rate,
    /// fills the oldest queued request with each one and hands it to the result queue. A frame
    /// that finds no queued request is lost. Time stamps are the device clock in microseconds.
    /// </summary>
    public sealed class AcquisitionEngine
    {
        private readonly SimulatedDevice device;
        private readonly object sync = new object();
        private readonly Queue<SimRequest> waiting = new Queue<SimRequest>();
        private readonly Queue<SimRequest> results = new Queue<SimRequest>();
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private readonly FramePattern pattern = new FramePattern();
        private readonly Queue<KeyValuePair<double, long>> window = new Queue<KeyValuePair<double, long>>();
        private SimRequest[] requests = new SimRequest[0];
        private int nextFree;
        private Thread thread;
        private volatile bool running;
        private long frameNr;
        private double captureTimeSum;
        private double procTimeSum;
        private long frameCount;

        internal AcquisitionEngine(SimulatedDevice device)
        {
            this.device = device;
        }

        public bool IsRunning => running;

        public bool RequestsInUse
        {
            get
            {
                lock (sync) return requests.Any(r => r.State != RequestState.Idle);
            }
        }

        public int RequestCount
        {
            get
            {
                lock (sync) return requests.Length;
            }
        }

        /// <summary>
        /// Frames per second over the last second of device time.
        /// </summary>
        public double FramesPerSecond
        {
            get
            {
                lock (sync)
                {
                    if (window.Count < 2) return 0;
                    return (window.Count - 1) / (window.Last().Key - window.Peek().Key) * 1e6;
                }
            }
        }

        /// <summary>
        /// Image bytes delivered into the requests per second over the last second, in KB/s.
        /// </summary>
        public double BandwidthConsumed_KBps
        {
            get
            {
                lock (sync)
                {
                    if (window.Count < 2) return 0;
                    long bytes = window.Skip(1).Sum(w => w.Value);
                    return bytes / ((window.Last().Key - window.Peek().Key) / 1e6) / 1000;
                }
            }
        }

        public double AverageCaptureTime_s
        {
            get
            {
                lock (sync) return frameCount == 0 ? 0 : captureTimeSum / frameCount;
            }
        }

        /// <summary>
        /// Mean time spent writing the pattern into a request, measured.
        /// </summary>
        public double AverageImageProcTime_s
        {
            get
            {
                lock (sync) return frameCount == 0 ? 0 : procTimeSum / frameCount;
            }
        }

        public void ResetStatistics()
        {
            lock (sync)
            {
                window.Clear();
                captureTimeSum = 0;
                procTimeSum = 0;
                frameCount = 0;
            }
        }

        /// <summary>
        /// Sets the number of requests; requests below the new count keep their buffers.
        /// </summary>
        public void SetRequestCount(int count)
        {
            lock (sync)
            {
                if (count == requests.Length)
                {
                    return;
                }

                var old = requests;
                requests = new SimRequest[count];
                for (int i = 0; i < count; i++)
                {
                    requests[i] = i < old.Length ? old[i] : new SimRequest(sync, i);
                }

                for (int i = count; i < old.Length; i++)
                {
                    old[i].Dispose();
                }

                RebuildQueues();
                nextFree = 0;
            }
        }

        public SimRequest GetRequest(int nr)
        {
            lock (sync) return nr >= 0 && nr < requests.Length ? requests[nr] : null;
        }

        /// <summary>
        /// Queues the next free request, taking them in turn so that every buffer is used.
        /// </summary>
        public int QueueRequest()
        {
            lock (sync)
            {
                for (int n = 0; n < requests.Length; n++)
                {
                    var request = requests[(nextFree + n) % requests.Length];
                    if (request.State == RequestState.Idle)
                    {
                        nextFree = (request.Number + 1) % requests.Length;
                        request.State = RequestState.Waiting;
                        request.Delivered = false;
                        if (waiting.Count == 0)
                        {
                            request.WaitingSince_us = NowUs;
                        }

                        waiting.Enqueue(request);
                        return ErrorCodes.NoError;
                    }
                }

                return ErrorCodes.NoFreeRequestAvailable;
            }
        }

        /// <summary>
        /// Waits for the next result and returns its request number, or WaitForRequestFailed when
        /// none arrives in time. A negative timeout waits without limit.
        /// </summary>
        public int WaitFor(int timeout_ms)
        {
            var deadline = timeout_ms < 0 ? double.MaxValue : clock.Elapsed.TotalMilliseconds + timeout_ms;
            lock (sync)
            {
                while (results.Count == 0)
                {
                    double left = deadline - clock.Elapsed.TotalMilliseconds;
                    if (left <= 0)
                    {
                        return ErrorCodes.WaitForRequestFailed;
                    }

                    Monitor.Wait(sync, TimeSpan.FromMilliseconds(Math.Min(left, int.MaxValue)));
                }

                var request = results.Dequeue();
                request.Delivered = true;
                return request.Number;
            }
        }

        /// <summary>
        /// Gives a result the application holds back to the free pool.
        /// </summary>
        public int Unlock(int nr)
        {
            lock (sync)
            {
                var request = nr >= 0 && nr < requests.Length ? requests[nr] : null;
                if (request == null)
                {
                    return ErrorCodes.InvalidRequestNumber;
                }

                if (request.State != RequestState.Ready || !request.Delivered)
                {
                    return ErrorCodes.RequestCantBeUnlocked;
                }

                request.State = RequestState.Idle;
                request.Delivered = false;
                return ErrorCodes.NoError;
            }
        }

        public int AttachUserBuffer(int nr, IntPtr buffer, int size)
        {
            lock (sync)
            {
                var request = GetRequest(nr);
                if (request == null) return ErrorCodes.InvalidRequestNumber;
                if (request.State != RequestState.Idle) return ErrorCodes.RequestAlreadyInUse;
                if (buffer == IntPtr.Zero || size <= 0) return ErrorCodes.InvalidParameter;
                request.UserBuffer = buffer;
                request.UserBufferSize = size;
                return ErrorCodes.NoError;
            }
        }

        public int DetachUserBuffer(int nr)
        {
            lock (sync)
            {
                var request = GetRequest(nr);
                if (request == null) return ErrorCodes.InvalidRequestNumber;
                if (request.State != RequestState.Idle) return ErrorCodes.RequestAlreadyInUse;
                request.UserBuffer = IntPtr.Zero;
                request.UserBufferSize = 0;
                request.Data = IntPtr.Zero;
                return ErrorCodes.NoError;
            }
        }

        /// <summary>
        /// Takes back every queued request and every result not yet fetched; results the
        /// application holds stay locked.
        /// </summary>
        public int Reset()
        {
            lock (sync)
            {
                foreach (var request in waiting.Concat(results))
                {
                    request.State = RequestState.Idle;
                    request.Delivered = false;
                }

                waiting.Clear();
                results.Clear();
                return ErrorCodes.NoError;
            }
        }

        public int Start()
        {
            if (!device.IsOpen)
            {
                return ErrorCodes.DeviceNotOpen;
            }

            lock (sync)
            {
                if (running)
                {
                    return ErrorCodes.NoError;
                }

                running = true;
                if (waiting.Count > 0)
                {
                    waiting.Peek().WaitingSince_us = NowUs;
                }

                thread = new Thread(Run) { IsBackground = true, Name = "mvBlueFOX3 simulation " + device.Serial };
                thread.Start();
            }

            return ErrorCodes.NoError;
        }

        public int Stop()
        {
            Thread toJoin;
            lock (sync)
            {
                running = false;
                toJoin = thread;
                thread = null;
                Monitor.PulseAll(sync);
            }

            if (toJoin != null && toJoin != Thread.CurrentThread)
            {
                toJoin.Join();
            }

            return ErrorCodes.NoError;
        }

        private double NowUs => clock.Elapsed.Ticks / 10.0;

        private void Run()
        {
            double due = NowUs;
            while (running)
            {
                double period = 1e6 / device.FrameRate;
                double now = NowUs;
                TimeOutWaitingRequest(now);
                if (now < due)
                {
                    Thread.Sleep((int)Math.Min(20, Math.Max(1, (due - now) / 1000)));
                    continue;
                }

                ProduceFrame(due);
                due += period;
                // A device that fell far behind (an overloaded machine) starts its timing anew
                // instead of delivering a burst of stale frames.
                if (now - due > Math.Max(100 * period, 200000))
                {
                    due = now;
                }
            }
        }

        /// <summary>
        /// A request at the head of the queue that the device could not fill within the request
        /// timeout is returned with a timeout result (0 means no timeout).
        /// </summary>
        private void TimeOutWaitingRequest(double now)
        {
            int timeout_ms = device.RequestTimeout_ms;
            if (timeout_ms <= 0)
            {
                return;
            }

            lock (sync)
            {
                if (waiting.Count > 0 && now - waiting.Peek().WaitingSince_us > timeout_ms * 1000.0)
                {
                    var request = waiting.Dequeue();
                    request.Result = RequestResult.Timeout;
                    request.Data = IntPtr.Zero;
                    request.Timestamp_us = (long)now;
                    request.State = RequestState.Ready;
                    results.Enqueue(request);
                    if (waiting.Count > 0) waiting.Peek().WaitingSince_us = now;
                    Monitor.PulseAll(sync);
                }
            }
        }

        private void ProduceFrame(double timestamp)
        {
            var geometry = device.Geometry;
            double captureTime = device.CaptureTime_s;
            SimRequest request;
            lock (sync)
            {
                if (waiting.Count == 0)
                {
                    frameNr++;
                    return;
                }

                request = waiting.Dequeue();
                request.State = RequestState.Capturing;
                if (waiting.Count > 0) waiting.Peek().WaitingSince_us = timestamp;
            }

            int size = geometry.Width * geometry.Height * geometry.BytesPerPixel;
            bool fits;
            var target = request.Target(size, out fits);
            var watch = Stopwatch.StartNew();
            if (fits)
            {
                // Every frame is a synthetic test pattern chosen by geometry and frame number;
                // gain, black level, lookup table and colour settings on the device never change
                // its pixels.
                pattern.Fill(target, geometry, frameNr);
            }

            watch.Stop();

            lock (sync)
            {
                request.Result = fits ? RequestResult.OK : RequestResult.BufferTooSmall;
                request.Data = fits ? target : IntPtr.Zero;
                request.Width = geometry.Width;
                request.Height = geometry.Height;
                request.BytesPerPixel = geometry.BytesPerPixel;
                request.Timestamp_us = (long)timestamp;
                request.FrameNr = frameNr++;
                request.State = RequestState.Ready;
                results.Enqueue(request);

                window.Enqueue(new KeyValuePair<double, long>(timestamp, fits ? size : 0));
                while (window.Count > 2 && timestamp - window.Peek().Key > 1e6)
                {
                    window.Dequeue();
                }

                // The capture time added here is the device model's exposure plus readout time,
                // not a measured time.
                captureTimeSum += captureTime;
                procTimeSum += watch.Elapsed.TotalSeconds;
                frameCount++;
                Monitor.PulseAll(sync);
            }
        }

        private void RebuildQueues()
        {
            var keepWaiting = waiting.Where(r => r.Number < requests.Length).ToList();
            var keepResults = results.Where(r => r.Number < requests.Length).ToList();
            waiting.Clear();
            results.Clear();
            keepWaiting.ForEach(waiting.Enqueue);
            keepResults.ForEach(results.Enqueue);
        }
    }
}
