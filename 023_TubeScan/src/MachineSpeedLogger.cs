/*
 * Logs machine speed from camera events and warns on sudden drops. Initialize resolves the camera
 * info and status message services, hooks the line-acquired and machine-stopped events, and starts
 * a timer that logs the current speed at a fixed interval while the machine runs. Each acquired
 * line logs a start, and logs the speed when it leaves a band around the last logged value. It
 * also drives a two-state check that warns, and can show a popup, when speed falls sharply within
 * a short window after passing a minimum. The public properties are persisted settings; their
 * setters recompute derived values and raise PropertyChanged only when the value differs.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using NLog;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Hardware;
using static JalbeNix.ServiceRegistry.ServiceExtensions;

namespace TubeScan
{
    [SaveAs("MachineSpeedLogger.xml")]
    [StoreIn(StoreIn.ApplicationAndGroup)]
    class MachineSpeedLogger : ISettings, INotifyPropertyChanged
    {
        private DispatcherTimer m_Timer = new DispatcherTimer();
        private static Logger log = LogManager.GetCurrentClassLogger();
        private bool m_Running;

        private int m_LogIntervalSeconds = 60;
        private int m_SpeedLogChangeThresholdPercent = 20;
        private double m_LastSpeed;

        /// <summary>
        /// These factors come from the 20 and 40 percent defaults. The setters recompute them only
        /// on a change, so these starting values must match those defaults.
        /// </summary>
        private double m_LowerThreshold = 1.0 - 0.20;
        private double m_UpperThreshold = 1.0 + 0.20;

        private int m_SpeedWarnChangeThresholdPercent = 40;
        public double m_LowerWarnThreshold = 1.0 - 0.40;
        private WarnState m_WarnState;
        /// <summary>
        /// The minimum speed in m/s that arms the drop check; WarnSpeedMperMin exposes it
        /// multiplied by 60.
        /// </summary>
        private double m_WarnSpeedMperS = 250 / 150.0;

        /// <summary>
        /// The window after each reference measurement in which a fall below the reference counts
        /// as sudden.
        /// </summary>
        private TimeSpan m_WarnInterval = TimeSpan.FromMilliseconds(60);
        private DateTime     m_lastMeasureTime;

        private double m_LastWarnSpeed;
        private MessageHandle m_Message;
        /// <summary>
        /// The empty handler lets NotifyPropertyChange raise the event without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (s, e) => { };

        public SettingsType[] Type => new[] { SettingsType.MachineSpeedLogger };

        private ICameraInfoService m_CameraInfoService;
        private IStatusMessageService m_StatusMessageService;
        private bool m_EnableWarnMessageBox;

        public Settingsgroup Settingsgroup => Settingsgroup.Application;

        public string Name => "MachineSpeedLogger";

        public bool Initialized => m_CameraInfoService != null && m_StatusMessageService != null;

        public void Initialize()
        {
            // A repeat call after success does nothing. If either service is not registered yet,
            // nothing is hooked and a later call tries again.
            if (Initialized)
                return;

            m_CameraInfoService = Services[ServiceType.CameraInfo] as ICameraInfoService;
            m_StatusMessageService = Services[ServiceType.StatusMessages] as IStatusMessageService;
            if (!Initialized)
                return;

            m_CameraInfoService.AcquiredLine += OnLineAcquired;
            m_CameraInfoService.MachineStopped += OnMachineStopped;

            m_Timer.Tick += OnTimer;
            // Uses the property value at this point; later LogIntervalSeconds changes update the
            // timer directly.
            m_Timer.Interval = TimeSpan.FromSeconds(LogIntervalSeconds);
            m_Timer.Start();
        }
        private void OnTimer(object sender, EventArgs e)
        {
            if (m_Running)
                log.Info("Machine speed: {0:0.0}m/s", m_CameraInfoService.CurrentSpeed);
        }

        private void OnMachineStopped(long obj)
        {
            if (m_Running)
                log.Info("Machine stopped");
            m_Running = false;
            // Zeroing the baseline makes the first positive speed after a restart fall outside the
            // band, so it gets logged.
            m_LastSpeed = 0.0;
        }

        private void OnLineAcquired(long obj)
        {
            if (!m_Running)
            {
                log.Info("Machine started");
                m_Running = true;
            }

            double currentSpeed = m_CameraInfoService.CurrentSpeed;
            // Example: with 2.0 m/s last logged and a 20 percent threshold, any speed below 1.6 or
            // above 2.4 is logged and becomes the new baseline. A speed of 0 against a baseline of
            // 0 is not logged.
            if (currentSpeed < m_LowerThreshold * m_LastSpeed || currentSpeed > m_UpperThreshold * m_LastSpeed)
            {
                m_LastSpeed = currentSpeed;
                log.Info("Machine speed changed: {0}m/s", currentSpeed);
            }

            // The state starts at WaitingForMinSpeed, the enum's first value.
            switch (m_WarnState)
            {
                case WarnState.WaitingForMinSpeed:
                    if (currentSpeed > m_WarnSpeedMperS)
                    {
                        m_WarnState = WarnState.SpeedReached;
                        m_lastMeasureTime = DateTime.Now;
                        m_LastWarnSpeed = currentSpeed;
                    }
                    break;
                case WarnState.SpeedReached:
                    var now = DateTime.Now;
                    // Once the window has passed, the current speed either renews the reference
                    // or, if below the minimum, disarms the check. Within the window, the speed is
                    // compared against the reference.
                    if (m_lastMeasureTime + m_WarnInterval < now)
                    {
                        if (currentSpeed < m_WarnSpeedMperS)
                            m_WarnState = WarnState.WaitingForMinSpeed;
                        else
                        {
                            m_LastWarnSpeed = currentSpeed;
                            m_lastMeasureTime = now;
                        }
                    }
                    else
                    {
                        // Example: a 2.0 m/s reference with a 40 percent warn threshold (factor
                        // 0.6) warns below 1.2 m/s. The check then disarms until the minimum is
                        // exceeded again.
                        if (currentSpeed < m_LastWarnSpeed * m_LowerWarnThreshold)
                        {
                            log.Warn("Machine speed dropped suddenly");
                            m_WarnState = WarnState.WaitingForMinSpeed;
                            if (m_EnableWarnMessageBox)
                            {
                                // The previous popup from this logger is closed before the new one
                                // opens, so repeated drops do not stack windows.
                                m_StatusMessageService.CloseMessage(m_Message);
                                m_Message = m_StatusMessageService.PopupMessage("Machine speed dropped suddenly.", null, null);
                            }
                        }
                    }
                    break;
            }
        }

        public int LogIntervalSeconds
        {
            get { return m_LogIntervalSeconds; }
            set
            {
                if (value != m_LogIntervalSeconds)
                {
                    m_LogIntervalSeconds = value;
                    // Applied to the running timer at once, so the new period takes effect without
                    // a restart.
                    m_Timer.Interval = TimeSpan.FromSeconds(value);
                    NotifyPropertyChange();
                }
            }
        }

        public int SpeedLogChangeThresholdPercent
        {
            get { return m_SpeedLogChangeThresholdPercent; }
            set
            {
                if (value != m_SpeedLogChangeThresholdPercent)
                {
                    m_SpeedLogChangeThresholdPercent = value;
                    m_LowerThreshold = 1.0 - (value / 100.0);
                    m_UpperThreshold = 1.0 + (value / 100.0);
                    NotifyPropertyChange();
                }
            }
        }

        public int SpeedWarnChangeThresholdPercent
        {
            get { return m_SpeedWarnChangeThresholdPercent; }
            set
            {
                if (value != m_SpeedWarnChangeThresholdPercent)
                {
                    m_SpeedWarnChangeThresholdPercent = value;
                    m_LowerWarnThreshold = 1.0 - (value / 100.0);
                    NotifyPropertyChange();
                }
            }
        }

        public double WarnCheckIntervalMillis
        {
            get { return m_WarnInterval.TotalMilliseconds; }
            set
            {
                if (value != m_WarnInterval.TotalMilliseconds)
                {
                    m_WarnInterval = TimeSpan.FromMilliseconds(value);
                    NotifyPropertyChange();
                }
            }
        }

        public double WarnSpeedMperMin
        {
            get { return m_WarnSpeedMperS * 60; }
            set
            {
                if (value != (m_WarnSpeedMperS * 60))
                {
                    // Stored in m/s; for example, 120 m/min becomes 2 m/s.
                    m_WarnSpeedMperS = value / 60;
                    NotifyPropertyChange();
                }
            }
        }

        public bool EnableWarnMessageBox
        {
            get { return m_EnableWarnMessageBox; }
            set
            {
                if (value != m_EnableWarnMessageBox)
                {
                    m_EnableWarnMessageBox = value;
                    NotifyPropertyChange();
                }
            }
        }

        private enum WarnState
        {
            WaitingForMinSpeed,
            SpeedReached,
        }

        public void Assign(object other)
        {
            // Copies through the setters, so the derived thresholds and the timer interval follow
            // and PropertyChanged fires for each value that differs. Objects of other types are
            // ignored.
            if (other is MachineSpeedLogger source)
            {
                LogIntervalSeconds = source.LogIntervalSeconds;
                SpeedLogChangeThresholdPercent = source.SpeedLogChangeThresholdPercent;
                SpeedWarnChangeThresholdPercent = source.SpeedWarnChangeThresholdPercent;
                WarnCheckIntervalMillis = source.WarnCheckIntervalMillis;
                WarnSpeedMperMin = source.WarnSpeedMperMin;
                EnableWarnMessageBox = source.EnableWarnMessageBox;
            }
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name when this is called from a setter.
        /// </summary>
        public void NotifyPropertyChange([CallerMemberName] string propertyName = "")
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
