/*
 * Shows the net counters for one order: the window holds an order-name text and a
 * NetCountersControl, and its public methods and properties mostly pass straight through to that
 * control. The constructor resets the control for the starting job name and subscribes to
 * GD.SystemProvider.JobSaved so the shown name follows saved jobs, and OnClosing removes that
 * subscription. Cancel only hides the window, so the same instance and its counters can be shown
 * again.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

using TubeSystem.Objects.Orders;
using TubePDFHistory;
using Brilato.Core;

namespace TubeWpfControls.Workflow
{
    /// <summary>
    /// Interaction logic for WPFOrderNetCountersWindow.xaml
    /// </summary>
    public partial class WPFOrderNetCountersWindow : Window
    {
        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 524288;

        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The HWND exists by Loaded; clearing WS_SYSMENU in GWL_STYLE removes the caption's
            // system menu together with its close, minimize and maximize buttons.
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);
        }

        public WPFOrderNetCountersWindow(string defaultJobTitle)
        {
            InitializeComponent();
            OrderName.Text = defaultJobTitle;
            ResetOrderData(defaultJobTitle);
            GD.SystemProvider.JobSaved += new NamedSenderHandler(SystemProvider_JobSaved);
        }

        private void SystemProvider_JobSaved(string name)
        {
            // The handler may run off the UI thread; Invoke blocks until this method runs again on
            // the dispatcher thread, where CheckAccess is true and the text can be set.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    SystemProvider_JobSaved(name);
                }));
                return;
            }

            OrderName.Text = name;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // A new delegate for the same instance and method compares equal, so this removes the
            // constructor's subscription and the provider stops calling into this window.
            GD.SystemProvider.JobSaved -= new NamedSenderHandler(SystemProvider_JobSaved);
            base.OnClosing(e);
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Hide();
        }

        private void TestButton_Click(object sender, RoutedEventArgs e)
        {
            // Adds a fixed dummy roll and passes false, where AddRoll passes true.
            NetCountersControl.AddRoll(new RollTicket { RollID = "test", RollNumber = 1234567890 }, false);
        }

        public void UpdateRollInspectionCounters(PdfRollDefectHistory rollDefectHistory, int rollNumber, int activeLanes, bool InspectionOffAsDefect)
        {
            NetCountersControl.UpdateRollInspectionCounters(rollDefectHistory, rollNumber, activeLanes, InspectionOffAsDefect);
        }

        public void ResetOrderData(string newJobName)
        {
            NetCountersControl.ResetOrderData(newJobName);
            OrderName.Text = newJobName;
        }

        public int ReloadOrderData(string newJobName)
        {
            // A null name returns 1 and changes neither the title nor the control; otherwise the
            // control's result is returned unchanged.
            if (newJobName == null)
            {
                return 1;
            }

            OrderName.Text = newJobName;
            return NetCountersControl.ReloadOrderData(newJobName);
        }

        public void AddRoll(RollTicket rollDescription, int activeLanes)
        {
            // activeLanes is not forwarded; the control receives only the ticket and true.
            NetCountersControl.AddRoll(rollDescription, true);
        }

        public void Store(string jobName)
        {
            NetCountersControl.Store(jobName);
        }

        public long TotalNettoLabels
        {
            get { return NetCountersControl.TotalNettoLabels; }
        }

        public int TotalNettoRepeats
        {
            get { return NetCountersControl.TotalNettoRepeats; }
        }
    }
}
