using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using NLog;

namespace AuxiliaryFunctions
{
    /// <summary>
    /// A thread of the program was seen for the first time.
    /// </summary>
    public delegate void NewThreadEvent(ThreadInfo info);

    /// <summary>
    /// A thread of the program has new figures.
    /// </summary>
    public delegate void ThreadUpdateEvent(ThreadInfo info);

    /// <summary>
    /// A thread of the program (its system id) has ended.
    /// </summary>
    public delegate void ThreadCloseEvent(uint unmanagedId);

    /// <summary>
    /// One thread of the program as the thread list shows it. The managed figures (id,
    /// background, pool, apartment) are known for the thread that updates the list only; the
    /// others leave them empty and carry the name the system knows them by (Linux).
    /// </summary>
    public class ThreadInfo
    {
        public uint ID { get; internal set; }
        public string ManagedID { get; internal set; } = string.Empty;
        public string Name { get; internal set; } = string.Empty;

        /// <summary>
        /// Percent of one processor's time the thread used since the previous update.
        /// </summary>
        public double CpuUsage { get; internal set; }

        public string Priority { get; internal set; } = string.Empty;
        public string IsBackground { get; internal set; } = string.Empty;
        public string IsThreadPoolThread { get; internal set; } = string.Empty;
        public string ThreadState { get; internal set; } = string.Empty;
        public string ApartmentState { get; internal set; } = string.Empty;
    }

    /// <summary>
    /// CPU use of the program's threads, measured between two calls of UpdateThreadList, which
    /// reports new, changed and ended threads through its events; and the load of the program
    /// and the idle time of the machine over the same span.
    /// </summary>
    public static class ThreadCpu
    {
        private static Logger log = LogManager.GetCurrentClassLogger();
        private static readonly object s_Lock = new object();
        private static readonly Dictionary<uint, TimeSpan> s_LastThreadTimes = new Dictionary<uint, TimeSpan>();
        private static DateTime s_LastUpdate = DateTime.MinValue;
        private static TimeSpan s_LastProcessTime;
        private static long[] s_LastSystemTimes;

        public static event NewThreadEvent CallNewThread;
        public static event ThreadUpdateEvent CallThreadUpdate;
        public static event ThreadCloseEvent CallThreadClose;

        /// <summary>
        /// Percent of all processors' time the program used between the last two updates.
        /// </summary>
        public static double OverallLoad { get; private set; }

        /// <summary>
        /// Percent of all processors' time the machine was idle between the last two updates
        /// (the processor counters of /proc/stat where the system has them); 100 before the
        /// second update.
        /// </summary>
        public static double IdleCpuUsage { get; private set; } = 100;

        /// <summary>
        /// Forgets the threads and times seen so far: the next update finds every thread new.
        /// </summary>
        public static void Clear()
        {
            lock (s_Lock)
            {
                s_LastThreadTimes.Clear();
                s_LastUpdate = DateTime.MinValue;
                s_LastSystemTimes = null;
            }
        }

        /// <summary>
        /// Reads the threads of the program and raises CallNewThread, CallThreadUpdate and
        /// CallThreadClose; the first call finds every thread new, with no use yet.
        /// </summary>
        public static void UpdateThreadList()
        {
            var raised = new List<Action>();
            lock (s_Lock)
            {
                DateTime now = DateTime.UtcNow;
                double elapsedMs = s_LastUpdate == DateTime.MinValue ? 0 : (now - s_LastUpdate).TotalMilliseconds;
                s_LastUpdate = now;
                using (Process process = Process.GetCurrentProcess())
                {
                    TimeSpan processTime = process.TotalProcessorTime;
                    if (elapsedMs > 0)
                    {
                        OverallLoad = Percent((processTime - s_LastProcessTime).TotalMilliseconds, elapsedMs * Environment.ProcessorCount);
                    }
                    s_LastProcessTime = processTime;

                    var seen = new HashSet<uint>();
                    foreach (ThreadSample sample in Directory.Exists(TaskFolder) ? ReadTasks() : ReadProcessThreads(process))
                    {
                        ThreadInfo info = ToInfo(sample, elapsedMs, out bool isNew);
                        seen.Add(info.ID);
                        raised.Add(isNew ? (Action)(() => CallNewThread?.Invoke(info)) : () => CallThreadUpdate?.Invoke(info));
                    }

                    foreach (uint ended in s_LastThreadTimes.Keys.Where(id => !seen.Contains(id)).ToList())
                    {
                        s_LastThreadTimes.Remove(ended);
                        raised.Add(() => CallThreadClose?.Invoke(ended));
                    }
                }
                UpdateIdle();
            }

            // The handlers run outside the lock; a window may update itself from them.
            raised.ForEach(a => a());
        }

        /// <summary>
        /// The system's figures of one thread.
        /// </summary>
        private class ThreadSample
        {
            public uint ID;
            public TimeSpan Time;
            public string Priority;
            public string State;
            public bool IsCurrent;
            public string Name = string.Empty;
        }

        /// <summary>
        /// Linux lists a process's threads in /proc/self/task, each with its stat line; the
        /// thread's own folder is /proc/thread-self.
        /// </summary>
        private const string TaskFolder = "/proc/self/task";

        /// <summary>
        /// The kernel counts thread times in ticks of 1/100 s (USER_HZ).
        /// </summary>
        private const double LinuxTicksPerSecond = 100;

        private static IEnumerable<ThreadSample> ReadTasks()
        {
            uint? current = ReadStat("/proc/thread-self/stat")?.ID;
            foreach (string task in Directory.GetDirectories(TaskFolder))
            {
                ThreadSample sample = ReadStat(Path.Combine(task, "stat"));
                if (sample != null)
                {
                    sample.IsCurrent = sample.ID == current;
                    yield return sample;
                }
            }
        }

        /// <summary>
        /// A stat line: "tid (name) state ... utime stime ... priority ...", the name in brackets
        /// may hold blanks. Null when the thread ended meanwhile.
        /// </summary>
        private static ThreadSample ReadStat(string path)
        {
            try
            {
                string line = File.ReadAllText(path);
                int open = line.IndexOf('(');
                int close = line.LastIndexOf(')');
                string[] fields = line.Substring(close + 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                long ticks = long.Parse(fields[11]) + long.Parse(fields[12]);
                return new ThreadSample
                {
                    ID = uint.Parse(line.Substring(0, open).Trim()),
                    State = fields[0],
                    Time = TimeSpan.FromSeconds(ticks / LinuxTicksPerSecond),
                    Priority = fields[15],
                    Name = line.Substring(open + 1, close - open - 1)
                };
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is FormatException || ex is ArgumentException || ex is IndexOutOfRangeException)
            {
                log.Trace(ex, "{0} could not be read", path);
                return null;
            }
        }

        private static IEnumerable<ThreadSample> ReadProcessThreads(Process process)
        {
            uint current = (uint)AppDomain.GetCurrentThreadId();
            var samples = new List<ThreadSample>();
            foreach (ProcessThread thread in process.Threads)
            {
                try
                {
                    samples.Add(new ThreadSample
                    {
                        ID = (uint)thread.Id,
                        Time = thread.TotalProcessorTime,
                        Priority = thread.PriorityLevel.ToString(),
                        State = thread.ThreadState.ToString(),
                        IsCurrent = (uint)thread.Id == current
                    });
                }
                catch (Exception ex) when (ex is InvalidOperationException || ex is System.ComponentModel.Win32Exception || ex is NotSupportedException)
                {
                    // The thread ended while it was read.
                    log.Trace(ex, "Thread {0} could not be read", thread.Id);
                }
            }
            return samples;
        }

        private static ThreadInfo ToInfo(ThreadSample sample, double elapsedMs, out bool isNew)
        {
            var info = new ThreadInfo { ID = sample.ID, Name = sample.Name, Priority = sample.Priority, ThreadState = sample.State };
            isNew = !s_LastThreadTimes.TryGetValue(info.ID, out TimeSpan last);
            info.CpuUsage = isNew || elapsedMs <= 0 ? 0 : Percent((sample.Time - last).TotalMilliseconds, elapsedMs);
            s_LastThreadTimes[info.ID] = sample.Time;
            if (sample.IsCurrent)
            {
                Thread managed = Thread.CurrentThread;
                info.ManagedID = managed.ManagedThreadId.ToString();
                info.Name = managed.Name ?? string.Empty;
                info.IsBackground = managed.IsBackground.ToString();
                info.IsThreadPoolThread = managed.IsThreadPoolThread.ToString();
                info.ApartmentState = managed.GetApartmentState().ToString();
            }
            return info;
        }

        /// <summary>
        /// The idle share of the processor counters (user, nice, system, idle, iowait, ...) of
        /// the first line of /proc/stat since the last update.
        /// </summary>
        private static void UpdateIdle()
        {
            const string stat = "/proc/stat";
            if (!File.Exists(stat))
            {
                return;
            }
            try
            {
                string cpu = File.ReadLines(stat).FirstOrDefault(l => l.StartsWith("cpu ", StringComparison.Ordinal));
                if (cpu == null)
                {
                    return;
                }
                long[] times = cpu.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Skip(1).Select(long.Parse).ToArray();
                if (s_LastSystemTimes != null && times.Length > 3 && s_LastSystemTimes.Length == times.Length)
                {
                    double total = times.Sum() - s_LastSystemTimes.Sum();
                    double idle = times[3] - s_LastSystemTimes[3];
                    IdleCpuUsage = total > 0 ? Percent(idle, total) : IdleCpuUsage;
                }
                s_LastSystemTimes = times;
            }
            catch (Exception ex) when (ex is IOException || ex is FormatException || ex is UnauthorizedAccessException)
            {
                log.Trace(ex, "The processor counters could not be read");
            }
        }

        private static double Percent(double part, double whole)
        {
            return Math.Max(0, Math.Min(100, 100 * part / whole));
        }
    }
}
