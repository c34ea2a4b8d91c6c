using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using TubeContracts.Enums;

using TubeWpfControls.Commands;

namespace TubeWpfControls.Utilities
{
    /// <summary>
    /// A message window with OK and Cancel. OK runs its confirm action, Cancel its cancel action;
    /// both then close the window. Closing it by code (<see cref="IMessageWindow.Close"/>) runs
    /// neither. An <see cref="InteractionWindowStatus"/> gives other looks: only a close button,
    /// a warning, or no buttons at all.
    /// </summary>
    public partial class InteractionWindow : CleanWindow, IMessageWindow
    {
        public ActionCommand CommandOK { get; private set; }
        public ActionCommand CommandCancel { get; private set; }

        private Func<bool> m_OKEnabled;
        /// <summary>
        /// Asked whether OK may be pressed; null always allows it. While set, the command states
        /// are re-queried every 500 ms, so OK follows the predicate's result.
        /// </summary>
        public Func<bool> OKEnabled
        {
            get { return m_OKEnabled; }
            set
            {
                if (m_OKEnabled != value)
                {
                    m_OKEnabled = value;
                    m_Timer.IsEnabled = value != null;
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
                    m_Message = value ?? string.Empty;
                    NotifyPropertyChange();
                }
            }
        }

        /// <summary>
        /// True while the OK button is shown; only a shown OK answers the Enter key.
        /// </summary>
        public bool OkBtn
        {
            get { return ButtonOK.Visibility == Visibility.Visible; }
            set
            {
                ButtonOK.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                ButtonOK.IsDefault = value;
            }
        }

        private readonly Action m_OnConfirm;
        private readonly Action m_OnCancel;

        /// <summary>
        /// Created disabled; it runs only while <see cref="OKEnabled"/> is set.
        /// </summary>
        private readonly DispatcherTimer m_Timer = new DispatcherTimer(TimeSpan.FromMilliseconds(500), DispatcherPriority.Background, (x, y) => CommandManager.InvalidateRequerySuggested(), Dispatcher.CurrentDispatcher) { IsEnabled = false };

        /// <summary>
        /// A message with an OK button.
        /// </summary>
        public InteractionWindow(string message)
            : this(message, null, null, false)
        {
        }

        /// <summary>
        /// A message with OK, which runs onOk, and a Cancel button when showCancel is set.
        /// </summary>
        public InteractionWindow(string message, Action onOk, bool showCancel)
            : this(message, onOk, null, showCancel)
        {
        }

        /// <summary>
        /// A message with OK, which runs onOk, and Cancel, which runs onCancel. Without a cancel
        /// action only OK is shown.
        /// </summary>
        public InteractionWindow(string message, Action onOk, Action onCancel)
            : this(message, onOk, onCancel, onCancel != null)
        {
        }

        /// <summary>
        /// A message whose look and buttons follow the status.
        /// </summary>
        public InteractionWindow(string message, InteractionWindowStatus status)
            : this(message, null, null, false)
        {
            switch (status)
            {
                case InteractionWindowStatus.Cancel:
                    OkBtn = false;
                    ButtonCancel.Content = "Close";
                    ButtonCancel.IsDefault = true;
                    ShowCancelButton(true);
                    break;
                case InteractionWindowStatus.Exclamation:
                    SymbolExclamation.Visibility = Visibility.Visible;
                    break;
                case InteractionWindowStatus.NoWait:
                    OkBtn = false;
                    ShowCancelButton(false);
                    ButtonPanel.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        private InteractionWindow(string message, Action onConfirm, Action onCancel, bool showCancel)
        {
            m_OnConfirm = onConfirm;
            m_OnCancel = onCancel;

            DataContext = this;
            CommandOK = new ActionCommand(OK, CanConfirm);
            CommandCancel = new ActionCommand(Cancel);

            InitializeComponent();

            OkBtn = true;
            ShowCancelButton(showCancel);
            Message = message;
            Topmost = true;

            Closed += (s, e) => m_Timer.Stop();
        }

        /// <summary>
        /// Only a shown Cancel answers the Escape key.
        /// </summary>
        private void ShowCancelButton(bool show)
        {
            ButtonCancel.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            ButtonCancel.IsCancel = show;
        }

        #region Show

        /// <summary>
        /// Creates and shows a message with an OK button.
        /// </summary>
        public static InteractionWindow Show(string message)
        {
            return ShowWindow(new InteractionWindow(message));
        }

        /// <summary>
        /// Creates and shows a message with OK, which runs onOk, and Cancel when showCancel is
        /// set.
        /// </summary>
        public static InteractionWindow Show(string message, Action onOk, bool showCancel)
        {
            return ShowWindow(new InteractionWindow(message, onOk, showCancel));
        }

        /// <summary>
        /// Creates and shows a message with OK, which runs onOk, and Cancel, which runs onCancel.
        /// </summary>
        public static InteractionWindow Show(string message, Action onOk, Action onCancel)
        {
            return ShowWindow(new InteractionWindow(message, onOk, onCancel));
        }

        private static InteractionWindow ShowWindow(InteractionWindow window)
        {
            window.Show();
            return window;
        }

        #endregion

        #region Command Handlers

        /// <summary>
        /// The window closes even when the action throws.
        /// </summary>
        private void OK(object o)
        {
            try
            {
                m_OnConfirm?.Invoke();
            }
            finally
            {
                Close();
            }
        }

        private void Cancel(object o)
        {
            try
            {
                m_OnCancel?.Invoke();
            }
            finally
            {
                Close();
            }
        }

        private bool CanConfirm(object o)
        {
            return OKEnabled == null || OKEnabled();
        }

        #endregion

        #region IMessageWindow Support

        /// <summary>
        /// Shows the window and lays it out at once, so it has its size right away.
        /// </summary>
        public new void Show()
        {
            base.Show();
            UpdateLayout();
        }

        void IMessageWindow.Close()
        {
            Close();
        }

        #endregion
    }
}
