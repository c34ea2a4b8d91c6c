using System;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using NLog;

namespace Brilato.Core.Services
{
    /// <summary>
    /// Finds where waste was removed from the web (rewinder): the inspection hands in the line
    /// histogram of every processed block; its brightness level is the mean of the histogram
    /// over the given lines. A level below the black threshold (FlashOffDetectionSettings) is
    /// dark: the waste starts there. It stops at the first block that is bright again and matches
    /// the reference (registration precision above 0.85, the value the inspection trusts a fine
    /// registration from). Without the threshold settings nothing is detected.
    /// </summary>
    public class WasteRemovalDetection : IWasteRemovalDetection
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// A block with a registration precision above this matches the reference.
        /// </summary>
        public const double RegisteredPrecision = 0.85;

        private ISettingsService m_SettingsService;
        private WasteRemovalDetectionSettings m_Settings;
        private readonly object m_Lock = new object();
        private bool m_Enabled;
        private bool m_InWaste;
        private long m_LastProcessedLines;
        private int? m_LastLevel;

        public WasteRemovalDetection()
        {
            this.Register();
        }

        public ServiceType ServiceType => ServiceType.WasteRemovalDetection;

        public bool Initialized => m_Settings != null;

        public event Action<int, long> OnWasteStart = (offsetRepeats, processedLines) => { };
        public event Action<long> OnWasteStop = processedLines => { };
        public event Action<int> OnWasteThresholdMeasurement = level => { };

        /// <summary>
        /// Needs the settings service and the WasteRemovalDetectionSettings (the waste offset
        /// handed on with OnWasteStart).
        /// </summary>
        public void Initialize()
        {
            if (Initialized)
            {
                return;
            }

            var settingsService = this.GetRegistry()[ServiceType.Settings] as ISettingsService;
            var settings = settingsService?[SettingsType.WasteRemovalDetectionSettings] as WasteRemovalDetectionSettings;
            if (settings == null)
            {
                return;
            }

            m_SettingsService = settingsService;
            m_Settings = settings;
        }

        /// <summary>
        /// Waste is only detected while enabled (the rewinder's waste rewinder is on). Disabling
        /// it during waste ends the waste.
        /// </summary>
        public bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                bool stopped = false;
                long lines;
                lock (m_Lock)
                {
                    m_Enabled = value;
                    if (!value && m_InWaste)
                    {
                        m_InWaste = false;
                        stopped = true;
                    }
                    lines = m_LastProcessedLines;
                }

                if (stopped)
                {
                    OnWasteStop(lines);
                }
            }
        }

        public bool InWaste
        {
            get
            {
                lock (m_Lock)
                {
                    return m_InWaste;
                }
            }
        }

        /// <summary>
        /// The last block checked was not dark. A reference is taken from the block the inspection
        /// has just handed in, so right after it is taken this tells whether the reference is
        /// bright enough to see waste against. True before any block was checked.
        /// </summary>
        public bool IsReferenceBrightEnough
        {
            get
            {
                int? level;
                lock (m_Lock)
                {
                    level = m_LastLevel;
                }
                return level == null || !IsDark(level.Value, Threshold);
            }
        }

        /// <summary>
        /// Checks one block: histogram holds a value per line; the first repeatHeight lines (two
        /// repeats) are the block.
        /// </summary>
        public void DetectWaste(long processedLines, double registrationPrecision, int[] histogram, int repeatHeight)
        {
            if (histogram == null)
            {
                throw new ArgumentNullException(nameof(histogram));
            }
            if (!Initialized)
            {
                throw new InvalidOperationException("WasteRemovalDetection not initialized");
            }

            int lines = Math.Min(repeatHeight, histogram.Length);
            FlashOffDetectionSettings threshold = Threshold;
            if (lines <= 0 || threshold == null)
            {
                return;
            }

            long sum = 0;
            for (int i = 0; i < lines; i++)
            {
                sum += histogram[i];
            }
            int level = (int)(sum / lines);
            bool dark = IsDark(level, threshold);

            bool started = false;
            bool stopped = false;
            lock (m_Lock)
            {
                m_LastLevel = level;
                m_LastProcessedLines = processedLines;
                if (m_Enabled && !m_InWaste && dark)
                {
                    m_InWaste = started = true;
                }
                else if (m_InWaste && !dark && registrationPrecision > RegisteredPrecision)
                {
                    m_InWaste = false;
                    stopped = true;
                }
            }

            if (threshold.MeasureThreshold)
            {
                OnWasteThresholdMeasurement(level);
            }
            if (started)
            {
                log.Info("Waste start at line {0} (level {1}, threshold {2})", processedLines, level, threshold.BlackThreshold);
                OnWasteStart(m_Settings.WasteOffsetRepeats, processedLines);
            }
            if (stopped)
            {
                log.Info("Waste stop at line {0} (level {1})", processedLines, level);
                OnWasteStop(processedLines);
            }
        }

        /// <summary>
        /// The threshold settings registered now; null while there are none.
        /// </summary>
        private FlashOffDetectionSettings Threshold => m_SettingsService?[SettingsType.FlashOffDetection] as FlashOffDetectionSettings;

        private static bool IsDark(int level, FlashOffDetectionSettings threshold)
        {
            return threshold != null && level < threshold.BlackThreshold;
        }
    }
}
