using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using Brilato.Core;
using TubeContracts.Pattern;

namespace TubeWpfControls
{
    /// <summary>
    /// One figure of the performance monitor: its current value and the highest value seen since
    /// the monitor started.
    /// </summary>
    public class PerformanceValue : NotifyPropertyChanged
    {
        private double m_Value;
        private double m_Peak;

        public PerformanceValue(string name, string unit)
        {
            Name = name;
            Unit = unit;
        }

        public string Name { get; }

        public string Unit { get; }

        public double Value
        {
            get { return m_Value; }
            set
            {
                m_Value = value;
                NotifyPropertyChange();
                if (value > m_Peak)
                {
                    m_Peak = value;
                    NotifyPropertyChange(nameof(Peak));
                }
            }
        }

        public double Peak => m_Peak;
    }

    /// <summary>
    /// The figures of the performance monitor (the settings window's additional measures): the
    /// processor share and memory of the program, its threads and handles, the garbage
    /// collections and the machine speed. Refresh reads them anew; the processor share is that of
    /// the time since the last Refresh, over all processors.
    /// </summary>
    public class PerformanceMonitoringViewModel
    {
        private const double BytesPerMegabyte = 1024.0 * 1024.0;

        private readonly PerformanceValue m_Cpu = new PerformanceValue("Processor", "%");
        private readonly PerformanceValue m_WorkingSet = new PerformanceValue("Working set", "MB");
        private readonly PerformanceValue m_PrivateMemory = new PerformanceValue("Private memory", "MB");
        private readonly PerformanceValue m_ManagedHeap = new PerformanceValue("Managed heap", "MB");
        private readonly PerformanceValue m_Threads = new PerformanceValue("Threads", "");
        private readonly PerformanceValue m_Handles = new PerformanceValue("Handles", "");
        private readonly PerformanceValue m_Collections = new PerformanceValue("Garbage collections", "");
        private readonly PerformanceValue m_MachineSpeed = new PerformanceValue("Machine speed", "m/min");

        private TimeSpan m_LastProcessorTime;
        private DateTime m_LastRefreshUtc;

        public PerformanceMonitoringViewModel()
        {
            Values = new ObservableCollection<PerformanceValue>
            {
                m_Cpu, m_WorkingSet, m_PrivateMemory, m_ManagedHeap, m_Threads, m_Handles, m_Collections, m_MachineSpeed
            };
            using (Process process = Process.GetCurrentProcess())
            {
                m_LastProcessorTime = process.TotalProcessorTime;
            }
            m_LastRefreshUtc = DateTime.UtcNow;
        }

        public ObservableCollection<PerformanceValue> Values { get; }

        /// <summary>
        /// Reads every figure anew.
        /// </summary>
        public void Refresh()
        {
            using (Process process = Process.GetCurrentProcess())
            {
                DateTime now = DateTime.UtcNow;
                TimeSpan processorTime = process.TotalProcessorTime;
                double elapsed_ms = (now - m_LastRefreshUtc).TotalMilliseconds;
                if (elapsed_ms > 0)
                {
                    // Example: 250 ms of processor time in 1000 ms on 4 processors is 6.25 %.
                    m_Cpu.Value = (processorTime - m_LastProcessorTime).TotalMilliseconds / elapsed_ms / Environment.ProcessorCount * 100.0;
                }
                m_LastProcessorTime = processorTime;
                m_LastRefreshUtc = now;

                m_WorkingSet.Value = process.WorkingSet64 / BytesPerMegabyte;
                m_PrivateMemory.Value = process.PrivateMemorySize64 / BytesPerMegabyte;
                m_Threads.Value = process.Threads.Count;
                m_Handles.Value = process.HandleCount;
            }
            m_ManagedHeap.Value = GC.GetTotalMemory(false) / BytesPerMegabyte;
            m_Collections.Value = GC.CollectionCount(0) + GC.CollectionCount(1) + GC.CollectionCount(2);
            m_MachineSpeed.Value = GD.Statistic.AverageMachineSpeed_m_per_sec * 60.0;
        }
    }
}
