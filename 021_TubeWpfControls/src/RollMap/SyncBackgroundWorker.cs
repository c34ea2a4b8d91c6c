using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;

namespace TubeWpfControls.RollMap
{
    /// <summary>
    /// Controls that redraw from a background worker; their host starts, pauses and stops it.
    /// </summary>
    public interface IHasSyncBackgroundWorker
    {
        SyncBackgroundWorker backgroundWorker { get; }
        void StartWorker();
        void StopWorker();
        void PauseWorker();
        void ResumeWorker();
    }

    /// <summary>
    /// A background worker that runs a tick at a fixed interval until it is cancelled, and can be
    /// paused in between. A window whose closing waits for the worker is closed when the worker
    /// has completed.
    /// </summary>
    public class SyncBackgroundWorker : BackgroundWorker
    {
        private readonly Action m_Tick;
        private readonly int m_IntervalMs;
        private readonly ManualResetEventSlim m_Running = new ManualResetEventSlim(true);
        private Window m_ClosePending;

        /// <summary>
        /// The tick runs on the worker thread, every intervalMs while not paused.
        /// </summary>
        public SyncBackgroundWorker(Action tick, int intervalMs)
        {
            m_Tick = tick;
            m_IntervalMs = intervalMs;
            WorkerSupportsCancellation = true;
            Completed = true;
            RunWorkerCompleted += OnRunWorkerCompleted;
        }

        /// <summary>
        /// True before the start and after the worker has ended.
        /// </summary>
        public bool Completed { get; private set; }

        public bool Paused => !m_Running.IsSet;

        public void Start()
        {
            if (IsBusy)
                return;
            Completed = false;
            m_Running.Set();
            RunWorkerAsync();
        }

        public void Stop()
        {
            if (IsBusy)
                CancelAsync();
            m_Running.Set();
        }

        public void Pause()
        {
            m_Running.Reset();
        }

        public void Resume()
        {
            m_Running.Set();
        }

        /// <summary>
        /// Closes the window once the worker has completed, at once when it already has.
        /// </summary>
        public void SetClosePendig(Window window)
        {
            if (Completed)
            {
                window.Close();
                return;
            }
            m_ClosePending = window;
        }

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            while (!CancellationPending)
            {
                // A paused worker waits here; a stop wakes it so it can end.
                m_Running.Wait();
                if (CancellationPending)
                    break;
                m_Tick();
                Thread.Sleep(m_IntervalMs);
            }
            e.Cancel = true;
        }

        private void OnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Completed = true;
            Window window = m_ClosePending;
            m_ClosePending = null;
            window?.Close();
        }
    }
}
