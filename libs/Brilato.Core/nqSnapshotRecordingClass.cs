using System;
using System.Drawing;
using System.IO;
using System.Threading;
using Native;
using NLog;

namespace Brilato.Core
{
    /// <summary>
    /// Snapshot recording: while it runs, the processing thread offers each processed repeat
    /// (CanAcceptSnapshot, AcceptSnaphsot) and one in every minimum snapshot distance (in camera
    /// lines) is copied into the shared snapshot memory and saved by the recording thread as an
    /// image file in the destination folder, named after the job and its web position (m or ft).
    /// A repeat that comes while the last one is still being saved is not taken. The thread
    /// ends on Dispose or when a file cannot be written; ThreadStop tells so (on the recording
    /// thread, with the context of the creating thread).
    /// </summary>
    public class nqSnapshotRecordingClass : IDisposable
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();
        private static int s_LastThreadID;

        private readonly ExclusiveNativeBuffer m_SharedMemory;
        private readonly bool m_IsMetric;
        private readonly string m_JobName;
        private readonly long m_MinimumDistance_lines;
        private readonly double m_CameraResolution_mm;
        private readonly string m_Destination;
        private readonly ImageFileFormat m_Format;
        private readonly AutoResetEvent m_SnapshotReady = new AutoResetEvent(false);
        private readonly Thread m_Thread;
        private readonly SynchronizationContext m_Context;
        private readonly int m_ThreadID = Interlocked.Increment(ref s_LastThreadID);
        private volatile bool m_Busy;
        private volatile bool m_Stop;
        private long m_LastAcceptedLine = long.MinValue;
        private long m_SnapshotLine;
        private int m_SnapshotRepeat;

        public nqSnapshotRecordingClass(ExclusiveNativeBuffer shareMemory, bool isMetric, string snapshotJobName, long minimumSnapshotDistance_lines,
            double cameraResolution_mm, string destination, ImageFileFormat fileFormat)
        {
            m_SharedMemory = shareMemory;
            m_IsMetric = isMetric;
            m_JobName = snapshotJobName;
            m_MinimumDistance_lines = minimumSnapshotDistance_lines;
            m_CameraResolution_mm = cameraResolution_mm;
            m_Destination = destination;
            m_Format = fileFormat ?? ImageFileFormat.Default;
            m_Context = SynchronizationContext.Current ?? new SynchronizationContext();
            m_Thread = new Thread(Run) { Name = "SnapshotRecording #" + m_ThreadID, IsBackground = true };
            m_Thread.Start();
        }

        /// <summary>
        /// Raised with the thread's ID when the recording thread ends.
        /// </summary>
        public event Action<int> ThreadStop;

        /// <summary>
        /// True when a repeat at processedLines would be taken: the thread runs and is idle, and
        /// the last snapshot lies at least the minimum distance back.
        /// </summary>
        public bool CanAcceptSnapshot(long processedLines)
        {
            return !m_Stop && !m_Busy && (m_LastAcceptedLine == long.MinValue || processedLines - m_LastAcceptedLine >= m_MinimumDistance_lines);
        }

        /// <summary>
        /// Copies the used part of the repeat into the snapshot memory and has it saved.
        /// </summary>
        public void AcceptSnaphsot(long processedLines, ExclusiveNativeSnapshootBuffer image, int repeatCount)
        {
            if (!CanAcceptSnapshot(processedLines))
            {
                return;
            }
            m_Busy = true;
            var used = new Rectangle(0, 0, Math.Min(image.ColumnsInUse, m_SharedMemory.Width), Math.Min(image.RowsInUse, m_SharedMemory.Height));
            m_SharedMemory.Lock();
            try
            {
                image.GetRectangle(used, m_SharedMemory.MemoryPtr);
                m_SharedMemory.ColumnsInUse = m_SharedMemory.Width;
                m_SharedMemory.RowsInUse = used.Height;
            }
            finally
            {
                m_SharedMemory.Unlock();
            }
            m_LastAcceptedLine = processedLines;
            m_SnapshotLine = processedLines;
            m_SnapshotRepeat = repeatCount;
            m_SnapshotReady.Set();
        }

        public void Dispose()
        {
            m_Stop = true;
            m_SnapshotReady.Set();
            if (Thread.CurrentThread != m_Thread)
            {
                m_Thread.Join(5000);
            }
        }

        /// <summary>
        /// File name of a snapshot: job, web position (m or ft, one decimal) and repeat.
        /// </summary>
        public string FileName(long processedLines, int repeatCount)
        {
            double position_mm = processedLines * m_CameraResolution_mm;
            string position = m_IsMetric ? $"{position_mm / 1000.0:0.0}m" : $"{position_mm / 304.8:0.0}ft";
            return $"{m_JobName}_{position}_R{repeatCount}{m_Format.Extension}".Replace(',', '.');
        }

        private void Run()
        {
            SynchronizationContext.SetSynchronizationContext(m_Context);
            try
            {
                Directory.CreateDirectory(m_Destination);
                while (true)
                {
                    m_SnapshotReady.WaitOne();
                    if (m_Stop)
                    {
                        break;
                    }
                    string file = Path.Combine(m_Destination, FileName(m_SnapshotLine, m_SnapshotRepeat));
                    m_SharedMemory.Lock();
                    try
                    {
                        using (Bitmap bitmap = m_SharedMemory.ToBitmap())
                        {
                            bitmap.Save(file, m_Format.Format);
                        }
                    }
                    finally
                    {
                        m_SharedMemory.Unlock();
                    }
                    m_Busy = false;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, "Snapshot recording to {0} stopped", m_Destination);
            }
            finally
            {
                m_Stop = true;
                ThreadStop?.Invoke(m_ThreadID);
            }
        }
    }
}
