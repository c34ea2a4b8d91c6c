/*
 * Shows status text in the main window's status label and manages popup message windows, sending
 * UI work through the main window's Invoke. Temporary text set with SetText starts a timer, and
 * its tick restores the machine status text through Reset. Each popup gets a new handle and is
 * kept in a dictionary under it, so ChangeMessage and CloseMessage can reach it; closing removes
 * InteractionWindow entries again. The fast-cut popup also writes its matrix detection settings
 * back into GD.SystemSettings as they change.
 */
using System.Collections.Generic;
using System;
using System.Windows.Threading;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeResources;
using TubeWpfControls;
using TubeWpfControls.Utilities;
using NLog;
using Brilato.Core;

namespace TubeScan
{
    class StatusMessageService : IStatusMessageService
    {
        static NLog.Logger log = LogManager.GetCurrentClassLogger();
        DispatcherTimer m_timer = new DispatcherTimer();
        MessageHandle m_Handle;
        Dictionary<MessageHandle, IMessageWindow> m_Windows = new Dictionary<MessageHandle, IMessageWindow>();

        public ServiceType ServiceType => ServiceType.StatusMessages;

        public StatusMessageService()
        {
            ServiceExtensions.Register(this);
            // The timer is not started here; only SetText starts it.
            m_timer.Tick += OnTimer;
        }

        private void OnTimer(object sender, EventArgs e)
        {
            // The timer fires once per temporary message: stopping it here and forcing Reset
            // restores the status text.
            m_timer.Stop();
            Reset(true);
        }

        public void SetText(string s, int durationSeconds)
        {
            // A new call restarts the timer, so the latest text gets its full duration and
            // whatever time the earlier one had left is dropped.
            m_timer.Stop();
            m_timer.Interval = TimeSpan.FromSeconds(durationSeconds);
            m_timer.Start();

            // ShowTemporaryMessage into the main GUIs label
            MainWindow.Invoke((Action)(() =>
            {
                Text = s;
            }
            ));
        }

        public void Reset(bool force)
        {
            // Unforced calls are ignored while a temporary message is showing, so they cannot cut
            // it short.
            if(force || !m_timer.IsEnabled)
            {
                MainWindow.Invoke((Action)(() =>
                {
                    // Stopped takes precedence; a running machine shows sync OK or no sync
                    // depending on SyncCorrectionEnabled.
                    var machineStatus = GD.Production.MachineStopped ? UserMessages.SYSTEM_STOPPED : (GD.Production.SyncCorrectionEnabled ? UserMessages.SYSTEM_RUNNING_SYNC_OK : UserMessages.SYSTEM_RUNNING_NO_SYNC); //The regular state
                    // Logs and writes only on a change, so repeated resets do not flood the log.
                    if (Text != machineStatus)
                    {
                        log.Info("Machine status changed to: " + machineStatus);
                        Text = machineStatus;
                    }
                }));
            }
        }

        private static TubeScanMain MainWindow => TubeScanMain.Instance;

        public string Text
        {
            get
            { 
                // This is not sent through Invoke; the callers here use it only inside Invoke.
                return MainWindow.StatusLabel.Text;
            }
            private set
            {
                MainWindow.StatusLabel.Text = value;
            }
        }

        public MessageHandle PopupMessage(string text, Action onConfirm, Action onCancel, Func<bool> CanOk = null)
        {
            // The handle is assigned inside the invoked delegate, so the caller gets Failed unless
            // the delegate has run by the time Invoke returns.
            MessageHandle result = MessageHandle.Failed;
            MainWindow.Invoke((Action)(() =>
            {
                m_Handle++;
                result = m_Handle;
                InteractionWindow wnd;
                // With no callbacks, a plain message is shown. A confirm callback alone uses the
                // overload taking false; otherwise both callbacks are passed.
                if(onConfirm == null && onCancel == null)
                   wnd = InteractionWindow.Show(text);
                else if(onCancel == null)
                    wnd = InteractionWindow.Show(text, onConfirm, false);
                else
                    wnd = InteractionWindow.Show(text, onConfirm, onCancel);

                wnd.OKEnabled = CanOk;
                wnd.Closed += Wnd_Closed;
                // The handle in Tag lets Wnd_Closed find the dictionary entry to remove.
                wnd.Tag = m_Handle;
                m_Windows.Add(m_Handle, wnd);
            }
            ));

            return result;
        }

        public MessageHandle PopupFastCutMessage(string text, Action onConfirm, Action onCancel, Func<bool> CanOk = null)
        {
            MessageHandle result = MessageHandle.Failed;
            MainWindow.Invoke((Action)(() =>
            {
                m_Handle++;
                result = m_Handle;
                
                // The stored gray value (0 to 255) is passed as a percentage; for example, 128
                // gives about 50.2.
                var wnd = new TriggerMatrixDetectionWindow(text, onConfirm, onCancel, 100.0 * GD.SystemSettings.ZoneProcessingConfiguration.AutoMatrixDetectionSettings.ThresholdAsGrayValue / 255.0, GD.SystemSettings.ZoneProcessingConfiguration.AutoMatrixDetectionSettings.Enabled);

                wnd.PropertyChanged += OnMatrixSettingsChanged;
                wnd.OKEnabled = CanOk;
                wnd.Closed += Wnd_Closed;
                wnd.Tag = m_Handle;

                wnd.Show();
                m_Windows.Add(m_Handle, wnd);
            }
            ));

            return result;
        }

        private void OnMatrixSettingsChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(TriggerMatrixDetectionWindow.AutoMatrix):
                    GD.SystemSettings.ZoneProcessingConfiguration.AutoMatrixDetectionSettings.Enabled = (sender as TriggerMatrixDetectionWindow).AutoMatrix;
                    // Each setting change is applied at once and followed by
                    // AfterLaneSeparatorChanged(true, false).
                    MainWindow.AfterLaneSeparatorChanged(true, false);
                    break;
                case nameof(TriggerMatrixDetectionWindow.Threshold):
                    {
                        // The window's percentage is of 255, the same scale it was given, e.g. 50
                        // percent gives 128.
                        double value = 255.0 * (sender as TriggerMatrixDetectionWindow).Threshold / 100.0;
                        GD.SystemSettings.ZoneProcessingConfiguration.AutoMatrixDetectionSettings.ThresholdAsGrayValue = (byte)Math.Round(value);

                        MainWindow.AfterLaneSeparatorChanged(true, false);
                    }
                    break;
            }
        }

        public bool ChangeMessage(MessageHandle message, string text)
        {
            // This is not sent to the UI thread. It returns false for an unknown handle or one
            // whose window has been removed.
            if(m_Windows.TryGetValue(message, out IMessageWindow wnd))
            {
                wnd.Message = text;
                return true;
            }
            return false;
        }

        private void Wnd_Closed(object sender, EventArgs e)
        {
            // For an InteractionWindow sender, removes its entry by the handle in Tag and unhooks
            // the handler.
            if(sender is InteractionWindow wnd)
            {
                m_Windows.Remove((MessageHandle)wnd.Tag);
                wnd.Closed -= Wnd_Closed;
            }
                
        }

        public void CloseMessage(MessageHandle handle)
        {
            MainWindow.Invoke((Action)(() =>
            {
                // An unknown handle does nothing; the dictionary entry is removed by the Closed
                // handler, not here.
                if(m_Windows.TryGetValue(handle, out IMessageWindow wnd))
                {
                    wnd.Close();
                }
            }
            ));
        }
    }
}
