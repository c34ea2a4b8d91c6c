/*
 * Runs camera capture on a background task and records throughput statistics each time enough
 * lines have been acquired. Start opens the device and launches Capture. Capture waits for stripes
 * until Stop sets the terminated flag, and Stop then waits for the task and returns its result.
 * The results list keeps growing across runs, and ResultsToFile writes it out as CSV.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using JalbeNix.MV.BlueFox;

namespace JalbeNix.MV
{
    internal class AcquisitionTask
    {
        private Task<bool> task;
        private bool terminated;
        /// <summary>
        /// Lines counted since the last recorded result; it is reset to zero when a result is taken
        /// and when capture ends.
        /// </summary>
        private volatile int linesProcessed;
        private TimeSpan? prevTimeStamp;
        private const double resolution = 0.1111;

        public bool IsRunning => task != null && !task.IsCompleted;

        public int LinesToReach { get; set; }

        public void Start(Camera cam)
        {
            cam.StartDevice();
            terminated = false;
            task = Task.Factory.StartNew<bool>(Capture, cam);
        }

        public bool Stop(Camera cam)
        {
            terminated = true;
            // Spins until Capture notices the flag, which can take one more wait of up to a
            // second; this must follow Start, because task is assigned there.
            do
            {
            } while (!task.IsCompleted);

            return task.Result;
        }

        private bool Capture(object args)
        {
            if (!(args is Camera cam))
            {
                return false;
            }

            mv.impact.acquire.Statistics stats = new mv.impact.acquire.Statistics(cam.Device);
            Vision.Contracts.ICameraStripe cameraStripe = null;
            Vision.Contracts.ICameraStripe prevStripe = null;
            int count = 0;
            Rectangle roi = cam.Settings.Aoi;
            while (!terminated)
            {
                bool ok = false;
                try
                {
                    ok = cam.WaitForImage(TimeSpan.FromMilliseconds(1000), out cameraStripe) == Vision.Enums.AcquisitionResult.Success;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }

                if (ok)
                {
                    count++;
                    // With LinesToReach at 21760 and a 2176-line AOI, the counter reaches 21760
                    // after ten stripes, so the eleventh stripe records a result and resets the
                    // counter; every later result likewise takes eleven stripes.
                    if (linesProcessed >= LinesToReach)
                    {
                        double megapixelsPerSecond = stats.framesPerSecond.read() * roi.Width * roi.Height / 1e6;
                        double mbytesPerSecond = stats.bandwidthConsumed.read() / 1000 / 4;
                        var result = new TaskResult
                        {
                            Aoi = roi,
                            TransferRate = mbytesPerSecond,
                            FramesPerSecond = stats.framesPerSecond.read(),
                            CaptureTimeSeconds = stats.captureTime_s.read(),
                            ImageProcessingTimeSeconds = stats.imageProcTime_s.read()
                        };
                        results.Add(result);
                        Console.WriteLine(result.ToString(true));

                        // speed (m/min) = lines * resolution (mm) / 1000 (m) / elapsed minutes
                        if (prevTimeStamp != null)
                        {
                            // prevTimeStamp is updated on every good stripe, so the interval
                            // covers one stripe of roi.Height lines; for 2176 lines taken 0.01 min
                            // apart this gives 2176 × 0.1111 / 1000 / 0.01 ≈ 24.18 m/min.
                            double speed = roi.Height * resolution / 1000 /
                                           (cameraStripe.TimeStamp - prevTimeStamp.Value).TotalMinutes;
                            Console.WriteLine("speed = " + speed.ToString("0.00") + " m/min");
                        }

                        linesProcessed = 0;
                    }
                    else
                    {
                        linesProcessed += roi.Height;
                    }

                    prevTimeStamp = cameraStripe.TimeStamp;
                }

                // The previous stripe is released only after the next wait returns, so the current
                // stripe stays locked while the code above uses it.
                prevStripe?.Unlock();
                prevStripe = cameraStripe;
            }

            // Cleanup runs only after the loop exits, so the device is stopped only once no
            // further wait can be in progress.
            cameraStripe?.Unlock();
            cam.FunctionInterface.imageRequestReset(0, 0);
            stats.reset();
            linesProcessed = 0;
            cam.StopDevice();
            return true;
        }

        private List<TaskResult> results = new List<TaskResult>();

        public void ResultsToFile(string fileName)
        {
            var sw = File.CreateText(fileName);
            sw.WriteLine(TaskResult.Header);
            results.ForEach(r => sw.WriteLine(r));
            sw.Close();
        }
    }
}
