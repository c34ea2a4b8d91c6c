/*
 * Shows a topmost dialog for trigger matrix detection with a message, a threshold slider and an
 * auto-matrix flag, and runs a confirm or cancel callback before closing. The OK command's
 * availability comes from an optional OKEnabled delegate; while one is set, a background timer
 * forces WPF to re-query command states every 500 ms so the OK button follows the delegate.
 * Threshold and AutoMatrix are seeded straight into their fields in the constructor and then
 * changed through bindings. The window can also be driven through IMessageWindow via Show and
 * Close.
 */
using JalbeNix.ServiceRegistry.ServiceContracts;

using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using TubeWpfControls.Commands;

namespace TubeWpfControls
{
    /// <summary>
    /// Interaction logic for TriggerMatrixDetectionWindow.xaml
    /// </summary>
    public partial class TriggerMatrixDetectionWindow : CleanWindow, IMessageWindow
    {
        public ActionCommand CommandOK { get; private set; }
        public ActionCommand CommandCancel { get; private set; }

        private Func<bool> m_oKEnabled;
        public Func<bool> OKEnabled
        {
            get { return m_oKEnabled; }
            set
            {
                if (m_oKEnabled != value)
                {
                    m_oKEnabled = value;
                    // Polling is only needed while a delegate exists; setting null turns the timer
                    // off and CanConfirm then always allows OK.
                    m_timer.IsEnabled = value != null;
                }
            }
        }
        private string m_Message = string.Empty;
        public string Message
        {
            get { return m_Message; }
            set
            {
                if (value != m_Message)
                {
                    m_Message = value;
                    NotifyPropertyChange();
                }
            }
        }
        private Action m_OnConfirm = () => { /* do nothing */ };
        private Action m_OnCancel = () => { /* do nothing */ };
        /// <summary>
        /// Each tick calls CommandManager.InvalidateRequerySuggested, which makes CanConfirm run
        /// again and re-evaluate OKEnabled.
        /// </summary>
        private DispatcherTimer m_timer = new DispatcherTimer(TimeSpan.FromMilliseconds(500), DispatcherPriority.Background, (x, y) => CommandManager.InvalidateRequerySuggested(), Dispatcher.CurrentDispatcher);

        private double m_Threshold;
        public double Threshold
        {
            get { return m_Threshold; }
            set
            {
                if (value != m_Threshold)
                {
                    m_Threshold = value;

                    // Work triggered synchronously by the change notification runs with a wait
                    // cursor and the slider disabled, and both are restored afterwards.
                    Cursor oldCursor = Cursor;
                    Cursor = Cursors.Wait;
                    SliderThreshold.IsEnabled = false;
                    NotifyPropertyChange();
                    SliderThreshold.IsEnabled = true;
                    Cursor = oldCursor;
                }
            }
        }
        private bool m_AutoMatrix;
        public bool AutoMatrix
        {
            get { return m_AutoMatrix; }
            set
            {
                if (value != m_AutoMatrix)
                {
                    m_AutoMatrix = value;
                    NotifyPropertyChange();
                }
            }
        }


        public TriggerMatrixDetectionWindow(string message, Action onConfirm, Action onCancel, double threshold, bool automatrix)
        {
            // The backing fields are set directly because the Threshold setter touches
            // SliderThreshold, which exists only after InitializeComponent.
            m_Threshold = threshold;
            m_AutoMatrix = automatrix;

            DataContext = this;
            CommandOK = new ActionCommand(OK, CanConfirm);
            CommandCancel = new ActionCommand(Cancel);

            InitializeComponent();
            // A null callback keeps the do-nothing default, so OK and Cancel never need a null
            // check on it.
            if (onConfirm != null) m_OnConfirm = onConfirm;
            if (onCancel != null) m_OnCancel = onCancel;
            Message = message;

            Topmost = true;
        }

        #region Command Handlers

        private void OK(object o)
        {
            if (m_OnConfirm != null)
            {
                // The callback runs synchronously on the window's dispatcher and finishes before
                // the window closes.
                this.Dispatcher.Invoke(m_OnConfirm);
            }
            Close();
        }

        private void Cancel(object o)
        {
            if (m_OnCancel != null)
            {
                this.Dispatcher.Invoke(m_OnCancel);
            }
            Close();
        }

        private bool CanConfirm(object obj)
        {
            if (OKEnabled == null) return true;
            return OKEnabled();
        }

        #endregion

        #region IMessageWindow Support

        public new void Show()
        {
            base.Show();
            // Forces a layout pass right away so the window is measured and arranged as soon as it
            // is shown.
            UpdateLayout();
        }

        void IMessageWindow.Close()
        {
            Close();
        }
        #endregion
    }
}
