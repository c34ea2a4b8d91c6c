using System;

namespace Brilato.Core
{
    public static partial class GD
    {
        /// <summary>
        /// Counters and measurements of the running production.
        /// </summary>
        public static class Statistic
        {
            /// <summary>
            /// Camera lines acquired by each stripe camera since the start.
            /// </summary>
            public static long[] AccumulatedLines { get; } = new long[StripeCameraSlots];

            /// <summary>
            /// Camera lines acquired by the master camera since the start (AccumulatedLines[0]).
            /// </summary>
            public static long AccumulatedLines0
            {
                get { return AccumulatedLines[0]; }
                set { AccumulatedLines[0] = value; }
            }

            /// <summary>
            /// Web speed averaged over the last stripes, in metres per second.
            /// </summary>
            public static double AverageMachineSpeed_m_per_sec { get; set; }
            /// <summary>
            /// Camera lines the inspection has processed since the start, and since the counters
            /// were last reset (the snapshot recording counts on these).
            /// </summary>
            public static long ProcessedLines;
            public static long CurrentLastProcessedLines;

            /// <summary>
            /// Lines acquired but not yet processed.
            /// </summary>
            public static long LineLag => AccumulatedLines0 - ProcessedLines;

            /// <summary>
            /// Web speed from the camera time stamps of the last stripes, in metres per second.
            /// </summary>
            public static double HardwareBasedShortAverageMachineSpeed_m_per_sec { get; private set; }

            /// <summary>
            /// Timings (ticks) of the steps: the shortest, the average and the longest, raised on
            /// every measurement.
            /// </summary>
            public static event Action<long, double, long> NewStoreStripeStatisticEvent;
            public static event Action<long, double, long> NewGuiFrameTimeStatisticEvent;
            public static event Action<long, double, long> NewRegistrationHistogramMethodStatisticEvent;
            public static event Action<long, double, long> NewRegistrationNCCMethodStatisticEvent;
            public static event Action<long, double, long> NewInspectionStatisticEvent;
            public static event Action<long, double, long> NewProcessNewStripesStatisticEvent;
            public static event Action<long, double, long> NewLineLagStatisticEvent;

            /// <summary>
            /// Raised with every new stripe: lines acquired and processed, and the lags at which
            /// the status LED turns yellow, red and a message is shown.
            /// </summary>
            public static event Action<long, long, long, long, long> NewDataOverrunEvent;

            /// <summary>
            /// Raised when the counters are brought into step, so the status LED is reset.
            /// </summary>
            public static event Action ResetStatusLedEvent;

            private static readonly StatisticEntry s_StoreStripe = new StatisticEntry();
            private static readonly StatisticEntry s_GuiFrame = new StatisticEntry();
            private static readonly StatisticEntry s_RegistrationHistogram = new StatisticEntry();
            private static readonly StatisticEntry s_RegistrationNCC = new StatisticEntry();
            private static readonly StatisticEntry s_Inspection = new StatisticEntry();
            private static readonly StatisticEntry s_ProcessNewStripes = new StatisticEntry();
            private static readonly StatisticEntry s_LineLag = new StatisticEntry();
            private static nqAveragedValue s_ShortSpeed = new nqAveragedValue(10);
            private static nqAveragedValue s_Speed = new nqAveragedValue(100);
            private static ulong s_LastHardwareTimestamp;

            private static void Register(StatisticEntry entry, long ticks, Action<long, double, long> handler)
            {
                entry.Add(ticks);
                handler?.Invoke(entry.MinTime, entry.AvgTime, entry.MaxTime);
            }

            public static void RegisterStoreStripeTime(long ticks) => Register(s_StoreStripe, ticks, NewStoreStripeStatisticEvent);
            public static void RegisterGuiFrameTime(long ticks) => Register(s_GuiFrame, ticks, NewGuiFrameTimeStatisticEvent);
            public static void RegisterRegistrationHistogramMethodTime(long ticks) => Register(s_RegistrationHistogram, ticks, NewRegistrationHistogramMethodStatisticEvent);
            public static void RegisterRegistrationNCCMethodTime(long ticks) => Register(s_RegistrationNCC, ticks, NewRegistrationNCCMethodStatisticEvent);
            public static void RegisterInspectionTime(long ticks) => Register(s_Inspection, ticks, NewInspectionStatisticEvent);
            public static void RegisterProcessNewStripesTime(long ticks) => Register(s_ProcessNewStripes, ticks, NewProcessNewStripesStatisticEvent);

            /// <summary>
            /// A stripe arrived: each camera acquired its stripe and the stripes of its missed
            /// triggers (written to acquiredLines); the lines are counted and the speed is taken
            /// from the time stamp (units of 100 ns).
            /// </summary>
            public static void NewStripeArrived(int[] missedTriggers, ulong hardwareTimestamp, int[] acquiredLines, int numberOfStripeCameras)
            {
                for (int i = 0; i < numberOfStripeCameras; i++)
                {
                    acquiredLines[i] = (1 + missedTriggers[i]) * GD.Settings.CameraStripeHeight_lines;
                    AccumulatedLines[i] += acquiredLines[i];
                }

                if (s_LastHardwareTimestamp != 0 && hardwareTimestamp > s_LastHardwareTimestamp)
                {
                    double seconds = (hardwareTimestamp - s_LastHardwareTimestamp) * 1e-7;
                    double speed = acquiredLines[0] * GD.Settings.CameraResolution_mm / 1000.0 / seconds;
                    s_ShortSpeed.PushOnly(speed);
                    s_Speed.PushOnly(speed);
                    HardwareBasedShortAverageMachineSpeed_m_per_sec = s_ShortSpeed.AverageValue;
                    AverageMachineSpeed_m_per_sec = s_Speed.AverageValue;
                }
                s_LastHardwareTimestamp = hardwareTimestamp;

                Register(s_LineLag, LineLag, NewLineLagStatisticEvent);
                long ringLines = Memory?.StripedBitmapRingBuffer?.Height ?? 0;
                NewDataOverrunEvent?.Invoke(AccumulatedLines0, ProcessedLines, ringLines / 4, ringLines / 2, ringLines * 3 / 4);
            }

            /// <summary>
            /// A repeat of the given height was processed.
            /// </summary>
            public static void RepeatProcessed(long processedLines, long skippedLines)
            {
                ProcessedLines += processedLines + skippedLines;
                CurrentLastProcessedLines += processedLines + skippedLines;
            }

            public static void ResetCurrentLastProcessedLinesCounters()
            {
                CurrentLastProcessedLines = 0;
            }

            public static void ResetAverageMachineSpeedStatistic()
            {
                s_ShortSpeed = new nqAveragedValue(10);
                s_Speed = new nqAveragedValue(100);
                s_LastHardwareTimestamp = 0;
                HardwareBasedShortAverageMachineSpeed_m_per_sec = 0;
                AverageMachineSpeed_m_per_sec = 0;
            }

            /// <summary>
            /// Brings the counters into step after the cameras restarted: every camera counts the
            /// lines of the master, nothing is pending.
            /// </summary>
            public static void SynchroniseStatisticCounters(int numberOfStripeCameras)
            {
                for (int i = 1; i < numberOfStripeCameras; i++)
                    AccumulatedLines[i] = AccumulatedLines0;
                ProcessedLines = AccumulatedLines0;
                ResetStatusLedEvent?.Invoke();
            }
        }
    }
}
